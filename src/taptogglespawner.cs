/*
 * Each new tap or left click flips the on flag and starts or stops the spawner to match.
 */
using UnityEngine;

public class taptogglespawner : MonoBehaviour
{
	public LPParticleSpawner spawner;
	
	private bool on;

	void Update ()
	{
		// && binds tighter than ||, so this reads as a touch that just began, or a left mouse
		// press.
		if (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began || Input.GetMouseButtonDown(0))
		{
			on = !on;
			if (on)
			{
				spawner.StartSpawning();
			}
			else
			{
				spawner.StopSpawning();
			}
		}
	}
}
