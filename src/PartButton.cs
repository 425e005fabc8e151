/*
 * A Button2 that turns grey and starts its spawner when pressed, and turns white and stops it when
 * released.
 */
using UnityEngine;

public class PartButton : Button2
{
	public LPSpawner Spawner;

	public override Button2 BeOnClicked()
	{
		GetComponent<SpriteRenderer>().color = Color.gray;
		On = true;
		this.Spawner.StartSpawning();
		// Returning itself lets the caller keep it as the active button so it can be released
		// later.
		return this;
	}

	public override void BeOffClicked()
	{
		GetComponent<SpriteRenderer>().color = Color.white;
		On = false;
		this.Spawner.StopSpawning();
	}
}
