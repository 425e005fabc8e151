/*
 * Moves a ball child towards its "target" child by one step each time the UP_CHAPTER_BALL event
 * arrives. init splits the distance into ttimes equal steps, and after enough steps the item under
 * the ball becomes pickable.
 */
using UnityEngine;
using FrameWork;
using System.Collections.Generic;
using Game;

public class ArcadeView : BaseEntity {

	GameObject sevendragonBall;
	GameObject target;
	Vector3 targetDir;
	Vector3 targetPos;

	public float ttimes=3;
	int curTimes=0;

	public override void init()
	{
		sevendragonBall =GoExtension.F (this.gameObject, "1starball");
		target =GoExtension.F (sevendragonBall, "target");
		targetDir = Vector3.zero;
		if(target!=null)
		{
			targetPos = target.transform.position;
			targetDir = targetPos - sevendragonBall.transform.position;
			// With ttimes = 3, each step covers one third of the distance to the target.
			targetDir *= 1 / ttimes;
		}
	}

	public void ballUp()
	{
		if(curTimes<ttimes)
		{
			sevendragonBall.transform.position+=targetDir;
			curTimes+=1;
		}
		if(curTimes>=4)
		{
			transform.FindChild("1starball/bg/Item_1starball").GetComponent<PickItemEvent>().setCanPick(true,true);
		}

	}

	/// <summary>
	/// Subscribes this entity to UP_CHAPTER_BALL only.
	/// </summary>
	public override List<int> EventList {
		get {
			var eventIDs = new List<int>();
			eventIDs.Add((int)EventID.UP_CHAPTER_BALL);
			return eventIDs;	
		}
	}
	
	public override void handleEvent(int eventID, params object[] paramList)
	{
		if (eventID == (int)EventID.UP_CHAPTER_BALL)
		{
			ballUp();
		}

	}
}
