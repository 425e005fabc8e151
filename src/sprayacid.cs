/*
 * Moves a target object to the pointer and runs the particle spawner while a touch or the left
 * mouse button is held.
 */
using UnityEngine;

public class sprayacid : MonoBehaviour
{
    public GameObject target;

    public LPParticleSpawner spawner;

	void Update ()
	{
		if (Input.touchCount > 0)
		{
			target.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Input.touches[0].position.x, Input.touches[0].position.y));
			if (Input.touches[0].phase == TouchPhase.Began)
			{
				spawner.StartSpawning();
			}
			else if (Input.touches[0].phase == TouchPhase.Ended || Input.touches[0].phase == TouchPhase.Canceled)
			{
				spawner.StopSpawning();
			}
		}
		// This line runs every frame, even when touches exist, so the mouse position overrides the
		// touch position set above.
		target.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		if (Input.GetMouseButtonDown(0))
		{
			spawner.StartSpawning();
		}
		// Release stops spawning whichever input started it.
		if (Input.GetMouseButtonUp(0))
		{
			spawner.StopSpawning();
		}
	}
}
