/*
 * Thunder bolt that falls at thunderYSpd while drifting toward the gun, and removes itself on its
 * first trigger contact, reporting a loss if that contact is the gun.
 */
using UnityEngine;
using Game;

public class TwinbeeThunder : MonoBehaviour {

	private TwinbeeGame twinbeeGame;
	private bool inited;
	private bool markDestroy;
	// Use this for initialization
	void Start () {
		twinbeeGame = FindObjectOfType<TwinbeeGame>();
	}
	
	// Update is called once per frame
	void Update () {
		if(inited)
		{
			Vector3 gunPosition = twinbeeGame.getGunPosition();
			Vector3 dis = gunPosition - transform.position;
			Vector3 direct = dis.normalized;
			// Drift scales with the x part of the unit vector to the gun: a gun straight below
			// gives none, and one far to the side gives nearly thunderXSpd.
			transform.position = new Vector3(transform.position.x + direct.x * twinbeeGame.thunderXSpd * Time.deltaTime, transform.position.y + twinbeeGame.thunderYSpd * Time.deltaTime, transform.position.z + direct.z);
			// Depth is pinned to local z 0.2 after each move.
			transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0.2f);
		}

	}

	public void Init()
	{
		markDestroy = false;
		inited = true;
	}
	
	void OnTriggerEnter(Collider col)
	{
		if(markDestroy)
		{
			return;
		}

		// Any collider ends the bolt; only the gun also loses the round.
		if(col.gameObject.name == "gun")
		{
			//endgame
			Debug.Log("Being shoted by thunder, you die, gameover");
			FrameWork.EventManager.dispatchEvent(EVENT.Twinbee_shotWrong, this.transform.position);
		}

		FrameWork.EventManager.dispatchEvent(EVENT.Twinbee_destroyThunder, this);
		markDestroy = true;
	}
}
