/*
 * Shows a click effect and plays the click sound on a mouse click, where a click means pressed and
 * released within 5 pixels. A click raycasts from the main camera with 3D physics: the effect
 * spawns only on an object named "MouseEffect", while any hit plays the sound. Nothing happens in
 * action mode, while paused, or while the FCGame window is shown.
 */
using UnityEngine;
using FrameWork;
using Game;
public class MouseEffect : MonoBehaviour {
	public GameObject clickEffect;
	public GameObject clickWrong;


	private Vector3 beginPos;

	// Update is called once per frame
	void Update () {
		if (ABootStrap.GetInstance<BootStrap>().onActionMode || Time.timeScale == 0 || ViewManager.GetInstance().localWindowID == UIFrameWork.WindowID.WindowID_FCGame)
			return;
		if(Input.GetMouseButtonUp(0)){
			Vector3 endPos=Input.mousePosition;
			if(Vector3.Distance(endPos,beginPos)<5){
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit; 
				if (Physics.Raycast(ray, out hit)) { 
					if(hit.collider.gameObject.name=="MouseEffect"){
						GameObject star = Instantiate (clickEffect,hit.point , Quaternion.identity);
                        Destroy(star, 1.5f);
					}
					var snd = MonoExtension.Boot<Game.BootStrap>(this).clickSound;
					if (snd != null)
						snd.play();
				}
			}
		}
		// The press position is recorded after the release check, and each release is measured
		// against it.
		if(Input.GetMouseButtonDown(0))
			beginPos=Input.mousePosition;


	}

	/// <summary>
	/// Spawns the wrong-click effect at the given point and removes it after 1.5 seconds.
	/// </summary>
	public void playWrong(Vector3 position){
		GameObject star = Instantiate (clickWrong,position, Quaternion.identity);
		Destroy (star, 1.5f);
	}
}
