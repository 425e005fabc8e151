/*
 * Subscribes an empty per-frame handler to BootStrap's update event on construction.
 */
using UnityEngine;
using FrameWork;
using Game;

public class TimeManager : Singleton<TimeManager>{

	protected TimeManager ()
	{
		BootStrap.GetInstance<Game.BootStrap> ().onUpdate += onTimeUpdate;
	}

	public void onTimeUpdate()
	{
	}
}
