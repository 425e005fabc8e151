/*
 * Routes the first touch and the left mouse button either to a Button2 under the pointer or to the
 * ladle. A press that hits a collider calls BeOnClicked and keeps the returned button until
 * release calls BeOffClicked. While a button is held the ladle stays put; otherwise it follows the
 * pointer in world space.
 */
using UnityEngine;

public class TouchManager : MonoBehaviour

{

	public MoveLadle ladle;
	
	private Button2 activebutton;
	
	private bool buttonactive;

	void Start()
	{
	
	}

		
	void Update ()
	{
		if (Input.touchCount > 0) {
			// Only the frame a touch begins is hit-tested, so sliding onto a button later does not
			// press it.
			if (Input.touches [0].phase == TouchPhase.Began) {
				RaycastHit2D hit = Physics2D.Raycast (Camera.main.ScreenToWorldPoint (new Vector3 (Input.touches [0].position.x, Input.touches [0].position.y)), Vector2.zero);
				if (hit.collider != null) {
					activebutton = hit.collider.gameObject.GetComponent<Button2> ().BeOnClicked ();
					buttonactive = true;
				}
			} else if (Input.touches [0].phase == TouchPhase.Ended || Input.touches [0].phase == TouchPhase.Canceled) {
				// A touch that began on empty space recorded no button, so its release does
				// nothing here.
				if (buttonactive) {
					activebutton.BeOffClicked ();
					buttonactive = false;
				}
			}
			// The ladle follows during the Began, Moved and Stationary phases, including the Began
			// frame of a press that missed every collider.
			if (!buttonactive && Input.touches [0].phase != TouchPhase.Ended && Input.touches [0].phase != TouchPhase.Canceled) {
				ladle.MoveIt (Camera.main.ScreenToWorldPoint (new Vector3 (Input.touches [0].position.x, Input.touches [0].position.y)));
			}
		}
		// The mouse goes through the same press, release and follow steps, tracked through the
		// same activebutton and buttonactive fields.
		if (Input.GetMouseButtonDown (0)) {
			
			RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
			if (hit.collider != null) {
				activebutton = hit.collider.gameObject.GetComponent<Button2> ().BeOnClicked ();
				buttonactive = true;
			}
		} else if (buttonactive && Input.GetMouseButtonUp(0))
		{	
			activebutton.BeOffClicked();
			buttonactive = false;
		}
		
		// Following needs the button held; a click that pressed a Button2 keeps the ladle still
		// until release.
		if (!buttonactive && Input.GetMouseButton (0)) {
			ladle.MoveIt (Camera.main.ScreenToWorldPoint (Input.mousePosition));
		}	
	}
}
