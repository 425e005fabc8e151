/*
 * Hands a world position straight to the mouse joint as its target.
 */
using UnityEngine;

public class MoveLadle : MonoBehaviour
{		
	public LPJointMouse mj;

	void Start ()
	{
	}

	public void MoveIt(Vector3 pos)
	{
		mj.SetTarget(pos);
	}
}
