/*
 * Bell spawned from a shot cloud. Init pushes its physics body upward, and each particle contact
 * the game finds in FixedUpdate calls hit(), which pushes it up again and may recolour it. After
 * firstChangeNum hits it takes mode 1 or 2 at random, and from secondChangeNum hits it flips once
 * to the other. Entering the gun's trigger reports the buff for its mode, and entering any other
 * trigger reports a loss; either way it asks once to be destroyed.
 */
using UnityEngine;

public class TwinbeeBell : MonoBehaviour {

	public LPBody bellBody;
	public SpriteRenderer bell;

	private int hitCount;
	private int mode;	//0 none 1.fire 2.wind
	private int lastMode;
	private bool endChange;		//只有最后一次的颜色变化生效
	public  int firstChangeNum = 6;	//打多少次开始判断变色
	public	int secondChangeNum = 15;	//最多打击次数
	private bool markDestroy;	//防止body多次发送信息

	private float soundCD = 1;
	private float currSoundTime;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

		if(currSoundTime > 0)
		{
			currSoundTime -= Time.deltaTime;
		}
	}

	public void Init()
	{
		mode = 0;
		lastMode = 0;
		endChange = false;
		hitCount = 0;
		bellBody.Initialise(Game.LiquidManager.instance.LpMan);
		LPAPIBody.ApplyForceToCentreOfBody(bellBody.GetPtr(), 0f, 100f);
		markDestroy = false;
	}

	void OnTriggerEnter(Collider col)
	{
		if(markDestroy)
		{
			return;
		}

		if(col.gameObject.name == "gun")
		{
			// Mode 0 grants nothing but still plays the pickup sound and is removed.
			if(mode == 0)
			{
			}
			else if(mode == 1)
			{
				FrameWork.EventManager.dispatchEvent(EVENT.Twinbee_hitYellowstone);
			}
			else if(mode == 2)
			{
				FrameWork.EventManager.dispatchEvent(EVENT.Twinbee_hitGreenstone);
			}

			FrameWork.SoundEvent sound = FrameWork.MonoExtension.Boot<Game.BootStrap>(this).twinbeeGetBellSound;
			if(sound != null)
			{
				sound.play();
			}
		}
		else
		{
			//game over
			Debug.Log("GameOver for bell fall out of bound");
			FrameWork.EventManager.dispatchEvent(EVENT.Twinbee_shotWrong, this.transform.position);
		}

		FrameWork.EventManager.dispatchEvent(EVENT.Twinbee_destroyBell, this);
		markDestroy = true;
	}

	public void hit()
	{
		LPAPIBody.ApplyForceToCentreOfBody(bellBody.GetPtr(), 0f, 30f);
		hitCount++;

		// With the defaults, hit 6 picks a mode, hits 7 to 14 change nothing, and hit 15 flips it;
		// endChange stops any later flips.
		if(hitCount >= secondChangeNum)
		{
			if(!endChange)
			{
				if(mode == 1) //fire ->wind
				{
					bell.color = new Color(0.4f, 0.4f, 1);
					mode = 2;
					endChange = true;
				}
				else if(mode == 2)
				{
					bell.color = new Color(1, 0.4f, 0.4f);
					mode = 1;
					endChange = true;
				}
			}

		}
		else if(hitCount >= firstChangeNum)
		{
			//first change
			if(lastMode == 0)
			{
				// Runs only once because lastMode is set below; there is an even chance of mode 1
				// or mode 2.
				int roll = Random.Range(0, 100);

				if(roll < 50)
				{
					bell.color = new Color(1, 0.4f, 0.4f);
					mode = 1;
				}
				else
				{
					bell.color = new Color(0.4f, 0.4f, 1);
					mode = 2;
				}

				lastMode = mode;
			}

		}

		//播放音效有CD
		if(currSoundTime <= 0)
		{
			FrameWork.SoundEvent sound = FrameWork.MonoExtension.Boot<Game.BootStrap>(this).twinbeeShotBellSound;
			if(sound != null)
			{
				sound.play();
			}
			// At most one hit sound plays per soundCD seconds, counted down in Update.
			currSoundTime = soundCD;
		}
	}
}
