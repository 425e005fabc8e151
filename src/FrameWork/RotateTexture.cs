/*
 * Rotates the object's local Z angle downward in fixed steps every 0.04 s from a coroutine started
 * in Start. A full turn takes oneCircleTime seconds.
 */
using UnityEngine;
using System.Collections;

namespace FrameWork
{
public class RotateTexture : MonoBehaviour {
    private float _degree;
    private float _delta;
    private const float inter = 0.04f;
    public float oneCircleTime = 2f;

	void Start () {
        _degree = 360f;
        // The default 2 s gives 50 steps of 7.2 degrees.
        _delta = 360f / (oneCircleTime / inter); 
        StartCoroutine(rotateProgress());
	}
	
    IEnumerator rotateProgress()
    {
        while (true)
        {
            yield return new WaitForSeconds(inter);
            _degree -= _delta;
            if (_degree <= 0)
            {
                _degree += 360;
            }
            Vector3 vec = transform.localEulerAngles;
            vec.z = _degree;
            transform.localEulerAngles = vec;
        }
    }
}
}
