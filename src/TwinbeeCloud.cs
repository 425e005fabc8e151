/*
 * Cloud that falls from the top after Init pushes it with cloudApplyForce. While at or above
 * noShotHeight it fires thunder at the gun every cloudShotInterval. When particles of system 3 are
 * inside its fixture it becomes shot: it removes them, spawns a bell and one last thunder at its
 * position, and asks to be destroyed. Falling below cloudCreateMinY also removes it, and if
 * IsCloudOutsideWithBellDie is set and it was never shot, it reports a loss. markDestroy stops all
 * further work, since the object stays alive for its disappear animation.
 */
using UnityEngine;
using Game;

public class TwinbeeCloud : MonoBehaviour {

	private TwinbeeGame twinbeeGame;
	public LPBody cloudBody;
	public LPFixture fixture;	//particle typeflag Twinbee_cloudType
	public GameObject disappearAnim;
	public GameObject cloudBg;

	//行为控制
	private int status;		//0 init 1 shot
	private bool inited;
	
	//射击
	private float nextShotRemain = 1.0f;
	/// <summary>
	/// Local y below which the cloud stops firing but keeps falling.
	/// </summary>
	private float noShotHeight = -1.5f;

	private bool markDestroy;

	void Awake()
	{
		twinbeeGame = Object.FindObjectOfType<TwinbeeGame>();
		inited = true;
	}

	// Use this for initialization
	void Start () {
	
	}

	public void Init()
	{
		cloudBody.Initialise(LiquidManager.instance.LpMan);
		status = 0;
		// The first thunder comes one second after Init.
		nextShotRemain = 1.0f;
		LPAPIBody.ApplyForceToCentreOfBody(cloudBody.GetPtr(), 0f, twinbeeGame.cloudApplyForce);
		markDestroy = false;
		inited = true;
	}
	// Update is called once per frame
	void Update () {
		if(markDestroy)
		{
			return;
		}

		//射击行为
		if(transform.localPosition.y >= noShotHeight)
		{
			if(nextShotRemain <= 0)
			{
				shot();
				nextShotRemain = twinbeeGame.cloudShotInterval;
			}
			nextShotRemain -= Time.deltaTime;
		}

		if(transform.localPosition.y < twinbeeGame.cloudCreateMinY)
		{
			if(status == 0 && twinbeeGame.IsCloudOutsideWithBellDie)
			{
				FrameWork.EventManager.dispatchEvent(EVENT.Twinbee_shotWrong, this.transform.position);
			}

			FrameWork.EventManager.dispatchEvent(EVENT.Twinbee_destroyCloud, this);
			markDestroy = true;
		}
	}

	void FixedUpdate()
	{
		if(markDestroy)
		{
			return;
		}
		
		//粒子接触检查
		if(LiquidManager.instance.getParticleNum(fixture, 3) > 0 && (status == 0))
		{
			//the particle is destroy and shot
			LPAPIParticleSystems.DestroyParticlesInShape(LiquidManager.instance.LpMan.getParticle(1).GetPtr(), fixture.GetShape(), transform.position.x, transform.position.y, 0f, false);
			Debug.Log("shot cloud, generate bell");
			// status 1 marks the cloud as shot, so falling out afterwards never reports a loss and
			// the contact check cannot run twice.
			status = 1;

			FrameWork.EventManager.dispatchEvent(EVENT.Twinbee_createBell, transform.position.x, transform.position.y, transform.position.z);

			shot();
			//kill self
			FrameWork.EventManager.dispatchEvent(EVENT.Twinbee_destroyCloud, this);
			markDestroy = true;
		}
	}

	void shot()
	{
		FrameWork.EventManager.dispatchEvent(EVENT.Twinbee_shotThunder, transform.position.x, transform.position.y, transform.position.z);
	}

	//云消失的动画
	public void playDisappearAnim()
	{
		cloudBg.SetActive(false);
		disappearAnim.SetActive(true);
	}
}
