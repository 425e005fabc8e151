using UnityEngine;

public class taptogglepump : MonoBehaviour
{
	public LPParticleAccelerator pump;

	void Update ()
	{
		if (Input.touchCount > 0)
		{
			if (Input.touches[0].phase == TouchPhase.Began)
			{
				// Each new tap flips the state, which persists until the next tap.
				pump.Active = !pump.Active;
			}
		}
		// A touch also raises a simulated mouse press, so the mouse counts only without touches.
		else if (Input.GetMouseButtonDown(0))
		{
			pump.Active = !pump.Active;
		}
	}
}
