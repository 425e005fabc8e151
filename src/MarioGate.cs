/*
 * A click on this object starts dragging a liquid-physics mouse joint. From then on, every frame
 * activates the joint and aims it at the cursor's world point, and nothing in this class clears
 * the flags that turn dragging on.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using Game;
using FrameWork;

public class MarioGate : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerEnterHandler, IPointerUpHandler{
	public LPJointMouse mj;
	private Mariobros marioGame;
	private bool canGet = true;
	private bool buttonactive = false;
	// Use this for initialization
	void Start () {
		marioGame = FindObjectOfType<Mariobros>();
		mj.Initialise(LiquidManager.instance.LpMan);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(!canGet && buttonactive)
		{
			// Adding 20 to z sets how far in front of the camera the cursor is projected.
			var worldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition + new Vector3(0, 0, 20));
			mj.ActiveMouseJoint(true);
			mj.SetTarget(worldPos);
		}
	}

	public void OnPointerClick (PointerEventData eventData)
	{
		canGet = false;
		buttonactive = true;
	}
	public void OnPointerEnter (PointerEventData eventData)
	{

	}
	public void OnPointerDown (PointerEventData eventData)
	{
	}
	public void OnPointerUp(PointerEventData eventData)
	{
	}
}
