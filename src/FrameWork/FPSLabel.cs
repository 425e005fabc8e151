/*
 * Draws a smoothed frame time and FPS readout with IMGUI, plus a total particle count when Start
 * finds an LPManager in the scene. Font sizes scale with screen width against a 1500-pixel base.
 * They are recomputed in every OnGUI, so a change in resolution takes effect.
 */
using UnityEngine;

namespace FrameWork
{
    public class FPSLabel:MonoBehaviour
    {
        private const int screenBase = 1500;
        private float _deltaTime = 0.0f;
        private LPManager _lpMan;
        private GUIStyle _style1;
        private GUIStyle _style2;
        public Color fpsColor=Color.red;
        public Color particleColor=Color.blue;
        public int fpsSize = 30;
        public int particleSize=25;

	    void Start()
	    {
            _lpMan = FindObjectOfType<LPManager>();
            _style1 = new GUIStyle();
            _style1.alignment = TextAnchor.UpperLeft;
	        // Integer math, e.g. fpsSize 30 on a 750-pixel-wide screen gives 30*750/1500 = 15.
	        _style1.fontSize=fpsSize *Screen.width/ screenBase;
	        _style1.normal.textColor=fpsColor;
            _style2 = new GUIStyle();
            _style2.alignment = TextAnchor.UpperLeft;
            _style2.fontSize = particleSize * Screen.width / screenBase;
            _style2.normal.textColor = particleColor;
	    }

	      private void OnGUI()
	    {
	   
	        // Exponential smoothing moves the average 10% toward the latest frame time, e.g. an
	        // average of 0.020 and a 0.030 frame gives 0.021.
	        _deltaTime += (Time.deltaTime - _deltaTime) * 0.1f;
	        _style1.fontSize=fpsSize *Screen.width/ screenBase;
                _style2.fontSize = particleSize * Screen.width / screenBase;
	        float msec = _deltaTime * 1000.0f;
	        float fps = 1.0f / _deltaTime;
	        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
	        GUILayout.Label(text, _style1);
                if (_lpMan != null)
                {
                    int allParNum = 0;
                    // With one system, element 0 is read directly; with no systems the count stays
                    // 0.
                    if (_lpMan.ParticleSystems.Length == 1)
                    {
                        allParNum = _lpMan.ParticleSystems[0].Particles.Count;
                    }
                    else if (_lpMan.ParticleSystems.Length > 1)
                    {
                        foreach (var item in _lpMan.ParticleSystems)
                        {
                            allParNum += item.Particles.Count;
                        }
                    }
                    text = string.Format("{0:0} paritcles", allParNum);
                    GUILayout.Label(text, _style2);

                }

	    }
    }
}
