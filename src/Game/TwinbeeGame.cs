/*
 * Runs one round of a shooting minigame. Update scrolls the background, reads input to fire, move
 * and aim the gun, spawns clouds on a curve-timed schedule and checks the bell count against
 * bellToWin. FixedUpdate reads the contacts of particle system 3 on each physics step, calls hit()
 * on bodies named "bell" and removes the touching particles. Clouds, bells and thunder report back
 * through the event manager, and handleEvent spawns or destroys objects, grants buffs or ends the
 * round. startGame must run first: it sets inited, shows the UI and freezes time with IsPause set,
 * and ContinueGame or NewGame clear IsPause. Once isOver is set, Update and FixedUpdate return at
 * once and handleEvent ignores every event, including any later result.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Game
{
	public class TwinbeeGame : FcGameBase {

		//游戏对象
		public TwinbeeEmitter gunEmitter;
		/// <summary>
		/// Its material's texture offset moves each unpaused frame to scroll the background, and it
		/// is hidden while the UI is open.
		/// </summary>
		public MeshRenderer bgRender;
		/// <summary>
		/// Shows bellNum, and m_text2 shows bellToWin; both are rewritten every unpaused frame.
		/// </summary>
		public TextMesh m_text;
		public TextMesh m_text2;
		/// <summary>
		/// Placed at the point of a losing event and shown for one second before the loss is
		/// reported.
		/// </summary>
		public GameObject wrongTag;

		//------移动设定-------
		[Tooltip("初始移动等级")]
		private	int moveLv = 0;
		/// <summary>
		/// Local x for m_text while bellNum is one digit; twoNumPosX is used from 10 up.
		/// </summary>
		private float oneNumPosX = -4.43f;
		private float twoNumPosX = -4.7f;
		/// <summary>
		/// Local x bounds of the gun; a step past either edge snaps the gun to that bound at (gunY,
		/// gunZ).
		/// </summary>
		private	float minX = -7.5f;
		private float maxX = -0.4f;
		private float gunY = -2.6f;
		private float gunZ = 0.2f;
		[Tooltip("初始武器移动速度")]
		public float moveSpd = 0.1f;
		[Tooltip("最高移动速度等级")]
		public int maxMoveLv = 3;
		[Tooltip("每级增加的移动速度")]
		public float addtionSpd = 0.05f;

		//------射击设定-------
		[Tooltip("初始射击等级")]
		private int shotLv = 0;
		[Tooltip("初始射击间隙")]
		public float shotInterval = 1f;
		[Tooltip("最高射击等级")]
		public int maxShotLv = 3;
		[Tooltip("每级减少的射击间隔")]
		public float shotReduce = 0.2f;	//每级射击间隔减少
		/// <summary>
		/// Seconds until the gun may fire again. It keeps counting below zero while the button is
		/// up, so the next press fires at once.
		/// </summary>
		private float nextShotTime = 0;
		[Tooltip("射击的初始力度")]
		public float shotForce = 100.0f;
		[Tooltip("每级增加的射击力度")]
		public float shotForceAddPerLv = 50.0f; //每级增加的射击力度
		[Tooltip("buff持续时间")]
		public float buffTime = 10;


		//-----云层设定-------

		private float cloudCreateMinX = -1.15f;
		private float cloudCreateMaxX = -6.8f;
		[Tooltip("云层出现间隙")]
		public AnimationCurve cloudCreateCurve;
		[Tooltip("云层消失的Y轴位置,不需要修改")]
		public float cloudCreateMinY = -2.5f;	//不需要修改
		[Tooltip("云中有铃铛消失是否判负")]
		public bool IsCloudOutsideWithBellDie = false;	//玩家射中云后铃铛消失是否判负
		private float cloudCreateMaxY = 2.3f;
		public	float cloudCreateIntervalBase = 3f;
		/// <summary>
		/// Counts down to the next cloud; its starting value is the delay before the first cloud.
		/// </summary>
		private float currCloudCreateInterval = 1.5f;

		//-----背景控制-------
		private Vector2 currBgUV = new Vector2(0, 0);
		[Tooltip("背景滚动速度")]
		public float bgScrollSpd = 1f;			//背景滚动速度

		//------时间控制-------
		public float currGameTime;
		[Tooltip("云的射击间隔")]
		public float cloudShotInterval = 4f;	//云射击间隔			
		[Tooltip("云的飞行速度,给予云层的初始力")]
		public float cloudApplyForce = -110f;
		[Tooltip("闪电的水平速度")]
		public float thunderXSpd = 2.5f;	//闪电下降水平速度
		[Tooltip("闪电的垂直速度")]
		public float thunderYSpd = -3f;		//闪电下降垂直速度

		/// <summary>
		/// Only normalises time for the cloud curve; reaching it does not end the round, while
		/// collecting bellToWin bells does.
		/// </summary>
		public float winTime = 60f;
		public int bellToWin = 8;

		/// <summary>
		/// Goes up by one on each buff pickup event of either colour; a neutral bell adds nothing.
		/// </summary>
		private int bellNum = 0;


		/// <summary>
		/// Live spawned objects, kept so OnDestroy can clear any that remain; each destroy handler
		/// takes its entry out.
		/// </summary>
		private List<TwinbeeCloud> cloudList = new List<TwinbeeCloud>();
		private List<TwinbeeThunder> thunderList = new List<TwinbeeThunder>();
		private List<TwinbeeBell> bellList = new List<TwinbeeBell>();

		private bool inited;
		private bool isOver;
		/// <summary>
		/// Particle system 3, fetched on the first physics step; the gun fires into the same index.
		/// </summary>
		private LPParticleSystem sys;

		//Start UI
		private bool isOpenUI;
		/// <summary>
		/// While true, Update returns right after the Escape check, so there is no input,
		/// scrolling, win check or spawning.
		/// </summary>
		private bool IsPause;
		public GameObject objTwinbeeUI;      		


		/// <summary>
		/// Level indicators: entry i is shown while i is below the level, for i up to the smaller
		/// of the array length and the max level.
		/// </summary>
		public GameObject[] shotSpdLvTips;
		public GameObject[] moveSpdLvTips;


		void Awake()
		{
		}

		public override void startGame()
		{
			inited = true;

			//startUI
			IsPause = false;
			if(objTwinbeeUI)
			{
				// true selects the UI's start mode; the Escape path passes false.
				objTwinbeeUI.GetComponent<TwinbeeUI>().setShowMode(true);
				objTwinbeeUI.SetActive(true);
				bgRender.gameObject.SetActive(false);
				FrameWork.ABootStrap.GetInstance<BootStrap>().playSnapEvent(1);
			}

			//init state
			currBgUV = new Vector2(0, 0);
			bellNum = 0;
			UpdateMoveSpdLvTips();
			UpdateShotSpdLvTips();

			// With time frozen, FixedUpdate stops being called and Time.deltaTime is 0, so nothing
			// moves until play resumes.
			Time.timeScale = 0;
			IsPause = true;
		}

		void Update()
		{
			if(isOver)
			{
				return;
			}

			//if start
			if(inited)
			{
				//press ESC can restart
				if(Input.GetKeyDown(KeyCode.Escape))
				{
					// Escape is ignored while the UI is in its new game state.
					if(objTwinbeeUI.GetComponent<TwinbeeUI>().IsInNewGame())
					{
						return;
					}

					// Escape toggles the UI: it opens when hidden and closes when shown.
					isOpenUI = !objTwinbeeUI.gameObject.activeSelf;	//object取反
					
					//open UI
					if(isOpenUI)
					{
						IsPause = true;
						objTwinbeeUI.GetComponent<TwinbeeUI>().setShowMode(false);
						objTwinbeeUI.SetActive(true);
						bgRender.gameObject.SetActive(false);
						FrameWork.ABootStrap.GetInstance<BootStrap>().playSnapEvent(1);
						Time.timeScale = 0;
					}
					else
					{
						IsPause = false;
						objTwinbeeUI.SetActive(false);
						bgRender.gameObject.SetActive(true);
						FrameWork.ABootStrap.GetInstance<BootStrap>().playSnapEvent(2);
						Time.timeScale = 1;
					}
				}

				if(IsPause)
				{
					return;
				}

				//背景卷轴滚动
				currBgUV = new Vector2(currBgUV.x, currBgUV.y + bgScrollSpd * Time.deltaTime);
				bgRender.material.mainTextureOffset = currBgUV;
				//时间计算
				currGameTime += Time.deltaTime;

				// For example, 9 uses oneNumPosX and 10 uses twoNumPosX.
				if(bellNum >= 10)
				{
					m_text.transform.localPosition = new Vector3(twoNumPosX, m_text.transform.localPosition.y, m_text.transform.localPosition.z);
				}
				else
				{
					m_text.transform.localPosition = new Vector3(oneNumPosX, m_text.transform.localPosition.y, m_text.transform.localPosition.z);
				}
				m_text.text = bellNum.ToString();
				m_text2.text = bellToWin.ToString();

				//检测胜利条件
				if(bellNum >= bellToWin)
				{
					// Once the result handler sets isOver, Update returns at its top and does not
					// reach this again.
					FrameWork.EventManager.dispatchEvent(EVENT.Twinbee_result, true);
					return;
				}

				//玩家控制
				//射击
				if (Input.GetMouseButton(0)) 
				{
					if(nextShotTime <= 0)
					{
						gunEmitter.shot();
						// Reload time shortens by shotReduce per level; with the defaults, level 3
						// gives 1 - 3 × 0.2 = 0.4 s.
						nextShotTime = shotInterval - shotLv * shotReduce;
					}

				}

				nextShotTime -= Time.deltaTime;
				
				//移动
				if (Input.GetKey(KeyCode.A))
				{
		    		// Speed is moveSpd plus addtionSpd per move level, so level 2 gives 0.1 + 2 ×
		    		// 0.05 = 0.2 units per second with the defaults. A step that would cross minX
		    		// snaps to it instead.
		    		if (gunEmitter.transform.localPosition.x - (moveSpd + moveLv * addtionSpd) * Time.deltaTime > minX)
					{
						gunEmitter.transform.localPosition = new Vector3(gunEmitter.transform.localPosition.x - (moveSpd + moveLv * addtionSpd) * Time.deltaTime, gunEmitter.transform.localPosition.y, gunEmitter.transform.localPosition.z);
					}
					else
					{
						// The snap also resets y and z to gunY and gunZ.
						gunEmitter.transform.localPosition = new Vector3(minX, gunY, gunZ);
					}
				}

				if (Input.GetKey(KeyCode.D))
				{
					if (gunEmitter.transform.localPosition.x + (moveSpd + moveLv * addtionSpd) * Time.deltaTime < maxX)
					{
						gunEmitter.transform.localPosition = new Vector3(gunEmitter.transform.localPosition.x + (moveSpd + moveLv * addtionSpd) * Time.deltaTime, gunEmitter.transform.localPosition.y, gunEmitter.transform.localPosition.z);
					}
					else
					{
						gunEmitter.transform.localPosition = new Vector3(maxX, gunY, gunZ);
					}
				}

				//控制炮管方向
				Vector3 target = Camera.main.ScreenToWorldPoint(Input.mousePosition + new Vector3(0,0,20));  
				// The mouse is projected 20 units into the scene. Atan2 gives the angle from +x,
				// and subtracting 90 makes straight up 0; the clamp keeps the barrel within ±90
				// degrees. A target up and to the left at 135 degrees becomes 45.
				float angle = Mathf.Atan2(target.y - gunEmitter.transform.position.y, target.x - gunEmitter.transform.position.x) * Mathf.Rad2Deg - 90;  
				if(angle < -90)
				{
					angle = -90;
				}
				if(angle > 90)
				{
					angle = 90;
				}
				gunEmitter.transform.localEulerAngles = new Vector3(0, 0, angle);  

				//生成云层
				currCloudCreateInterval -= Time.deltaTime;
				if(currCloudCreateInterval <= 0)
				{
					createCloud();

					//下一个的Interval
					float percent = currGameTime / winTime;
					if(percent > 1)
					{
						percent = 1;
					}
					float next = cloudCreateCurve.Evaluate(percent) * cloudCreateIntervalBase;
					Debug.Log("curve: " + cloudCreateCurve.Evaluate(percent) + " nextTime: " + next);
					currCloudCreateInterval = next;
				}
			}
		}

		void FixedUpdate()
		{
			if(isOver)
			{
				return;
			}


			if(sys == null)
			{
				sys = LiquidManager.instance.LpMan.getParticle(3);
			}

			//检测碰撞
			if(inited)
			{
				// Each entry pairs one particle with one body it touches, so a bell touched by
				// several particles gets several hit() calls in one step.
				List<LPSystemFixPartContact> contacts = sys.GetBodyContacts();
				
				for (int i = 0; i < contacts.Count; i++)
				{
					if(LiquidManager.instance.LpMan.allBodies[contacts[i].BodyIndex] != null)
					{
						// Bodies are matched by GameObject name, which createBell sets to "bell".
						if(LiquidManager.instance.LpMan.allBodies[contacts[i].BodyIndex].name == "bell")
						{
							LiquidManager.instance.LpMan.allBodies[contacts[i].BodyIndex].GetComponent<TwinbeeBell>().hit();
						}
					}
				}	

				if(contacts.Count > 0)
				{
					// A particle can touch more than one body, so its index is kept only once
					// before removal.
					List<int> particleIndexList = new List<int>();
					foreach (var c in contacts)
					{
						if(!particleIndexList.Contains(c.ParticleIndex))
						{
							particleIndexList.Add(c.ParticleIndex);
						}
					}
					
					// The count goes in front of the indices, so particles 4 and 9 give [2, 4, 9].
					particleIndexList.Insert(0, particleIndexList.Count);
					StartCoroutine(destroySelectedParticles(particleIndexList));
				}
				
			}

		}

		private IEnumerator destroySelectedParticles(List<int> indices)
		{
			// Yielding a plain value resumes the coroutine on the next frame, so the particles are
			// removed one frame after the contacts were read.
			yield return 0.1f;
			//销毁这些位置的粉末
			LPAPIParticles.DestroySelectedParticles(sys.GetPtr(), indices.ToArray());
		}

		//事件
		public override List<int> EventList
		{
			// These are the event ids routed to handleEvent; a new list is built on each read.
			get{
				List<int> arr = new List<int>();
				arr.Add(EVENT.Twinbee_createBell);
				arr.Add(EVENT.Twinbee_shotThunder);
				arr.Add(EVENT.Twinbee_hitGreenstone);
				arr.Add(EVENT.Twinbee_hitYellowstone);
				arr.Add(EVENT.Twinbee_result);	
				arr.Add(EVENT.Twinbee_destroyThunder);
				arr.Add(EVENT.Twinbee_destroyBell);
				arr.Add(EVENT.Twinbee_destroyCloud);
				arr.Add(EVENT.Twinbee_shotWrong);
				return arr;
			}
		}

		//定义响应事件
		public override void handleEvent(int eventID, params System.Object[] paramList)
		{
			if(eventID == EVENT.Twinbee_result)
			{
				// A finished round takes no second result.
				if(isOver)
				{
					return;
				}
				isOver = true;
				// paramList[0] is a bool: true from the bell-count check in Update, false from the
				// wrongTag timer.
				bool isWin = (bool)paramList[0];
				if(isWin)
				{
					FrameWork.SoundEvent sound = FrameWork.MonoExtension.Boot<Game.BootStrap>(this).twinbeeWinSound;
					if(sound != null)
					{
						sound.play();
					}
				}
				else
				{
					FrameWork.SoundEvent sound = FrameWork.MonoExtension.Boot<Game.BootStrap>(this).twinbeeLoseSound;
					if(sound != null)
					{
						sound.play();
					}
				}
				GameOver(isWin);
			}

			// After the round ends, every other event is dropped, so late spawns, destroys and
			// pickups have no effect.
			if(isOver)
			{
				return;
			}
			
			//创建铃铛
			if(eventID == EVENT.Twinbee_createBell)
			{
				Vector3 generatePos = new Vector3((float)System.Convert.ToDouble(paramList[0]), (float)System.Convert.ToDouble(paramList[1]), (float)System.Convert.ToDouble(paramList[2]));
				createBell(generatePos);
			}

			//创建闪电
			if(eventID == EVENT.Twinbee_shotThunder)
			{
				Vector3 generatePos = new Vector3((float)System.Convert.ToDouble(paramList[0]), (float)System.Convert.ToDouble(paramList[1]), (float)System.Convert.ToDouble(paramList[2]));
				createThunder(generatePos);
			}

			//Buff
			if(eventID == EVENT.Twinbee_hitGreenstone)
			{
				// The level stops at maxMoveLv, but each pickup still restarts the decay timer and
				// counts toward bellNum.
				if(moveLv < maxMoveLv)
				{
					moveLv++;
				}

				// Cancelling the pending decay gives each pickup a full buffTime before the level
				// drops. With buffTime 10, level 3 falls to 2 at 10 s, to 1 at 20 s and to 0 at 30
				// s.
				CancelInvoke("ReduceMoveLv");
				Debug.Log("Curr Move Lv: " + moveLv);
				UpdateMoveSpdLvTips();
				gunEmitter.getBlueBuff();
				Invoke("ReduceMoveLv", buffTime);

				//计数
				bellNum ++;
			}
			
			//Buff
			if(eventID == EVENT.Twinbee_hitYellowstone)
			{
				if(shotLv < maxShotLv)
				{
					shotLv++;
				}

				// Same restart rule as the move buff; the shot level also shortens the reload,
				// raises getShotForce and recolours bullets.
				CancelInvoke("ReduceShotLv");
				Debug.Log("Curr Shot Lv: " + shotLv);
				UpdateShotSpdLvTips();
				gunEmitter.getRedBuff();
				Invoke("ReduceShotLv", buffTime);

				//计数
				bellNum ++;
			}

			if(eventID == EVENT.Twinbee_destroyThunder)
			{
				// paramList[0] is the object that sent the event.
				TwinbeeThunder thunder = (TwinbeeThunder)paramList[0];
				destroyThunder(thunder);
			}

			if(eventID == EVENT.Twinbee_destroyBell)
			{
				TwinbeeBell bell = (TwinbeeBell)paramList[0];
				destroyBell(bell);
			}

			if(eventID == EVENT.Twinbee_destroyCloud)
			{
				TwinbeeCloud cloud = (TwinbeeCloud)paramList[0];
				destroyCloud(cloud);
			}

			if(eventID == EVENT.Twinbee_shotWrong)
			{
				// This is the losing path for a bell entering a trigger other than the gun,
				// thunder reaching the gun, and, when enabled, an unshot cloud falling out.
				Vector3 appearPos = (Vector3)paramList[0];

				wrongTag.transform.position = appearPos;
				wrongTag.SetActive(true);

				// The callback undoes the freeze, hides the marker and reports the loss. If
				// several such events arrive, the result handler keeps only the first.
				FrameWork.Timer.create(() => {
					Time.timeScale = 1;
					wrongTag.SetActive(false);
					FrameWork.EventManager.dispatchEvent(EVENT.Twinbee_result, false);
				} , 1f, true);

				Time.timeScale = 0;				
			}
		}


		//游戏结束
		public override void GameOver(bool isWin)
		{

			FrameWork.EventManager.dispatchEvent(EVENT.Game_stopTiming, isWin);

			// Only a win is saved to GConfig. Both coroutines use WaitForSeconds, which counts
			// scaled time and so does not advance while Time.timeScale is 0.
			if(isWin)
			{
				//记录到gconfig
				FrameWork.Singleton<GConfig>.Instance.betaExtraGame.Add(Constant.ITEM_TWINBEE_GAME);
				FrameWork.Singleton<GConfig>.Instance.saveData();
				StartCoroutine(ienumeratorGameOver());
			}
			else
			{
				StartCoroutine(ienumeratorReplayGame());
			}
		}

		private IEnumerator ienumeratorGameOver()
		{
			yield return new WaitForSeconds(5f);
			FrameWork.EventManager.dispatchEvent(EVENT.FcGame_isWin, true);	//回到剧情界面
			FrameWork.EventManager.dispatchEvent(EVENT.FcGame_claimReward);
		}

		private IEnumerator ienumeratorReplayGame()
		{
			yield return new WaitForSeconds(3f);
			// Requests a replay of this console type three seconds after a loss.
			FrameWork.EventManager.dispatchEvent(EVENT.FcGame_replay, (int)GameConsoleType.TwinBee);
		}

		//生成云层
		private void createCloud()
		{
			//随机生成时间和云层位置
			GameObject cloud = FrameWork.ResManager.createSingle("Prefab/Twinbee/Cloud");
			cloud.transform.parent = this.transform;
			// x is picked between the two bounds, and y starts at cloudCreateMaxY, the top of the
			// field.
			cloud.transform.localPosition = new Vector3(Random.Range(cloudCreateMinX, cloudCreateMaxX), cloudCreateMaxY, 0.1f);
			cloud.transform.localScale = Vector3.one;
			cloud.name = "Cloud";

			TwinbeeCloud c = cloud.GetComponent<TwinbeeCloud>();
			// Init gives the cloud its downward push and resets its shot state.
			c.Init();
			cloudList.Add(c);
		}
		
		//生成铃铛
		private void createBell(Vector3 appearPos)
		{
			GameObject bell = FrameWork.ResManager.createSingle("Prefab/Twinbee/bell");
			bell.transform.parent = this.transform;
			// The world position puts the bell where the cloud was; then only its local z is
			// forced to 0.21.
			bell.transform.position = appearPos;
			bell.transform.localPosition = new Vector3(bell.transform.localPosition.x, bell.transform.localPosition.y, 0.21f);
			bell.transform.localScale = Vector3.one;
			// FixedUpdate finds bells by this exact name.
			bell.name = "bell";
			
			TwinbeeBell b = bell.GetComponent<TwinbeeBell>();
			b.Init();
			bellList.Add(b);
		}
		
		//生成闪电
		private void createThunder(Vector3 thunderPos)
		{
			GameObject thunder = FrameWork.ResManager.createSingle("Prefab/Twinbee/thunder");
			thunder.transform.parent = this.transform;
			thunder.transform.position = thunderPos;
			// Same placement as bells, with depth forced to local z 0.1.
			thunder.transform.localPosition = new Vector3(thunder.transform.localPosition.x, thunder.transform.localPosition.y, 0.1f);
			thunder.transform.localScale = Vector3.one;
			thunder.name = "thunder";
			
			TwinbeeThunder t = thunder.GetComponent<TwinbeeThunder>();
			t.Init();
			thunderList.Add(t);
	 
			FrameWork.SoundEvent sound = FrameWork.MonoExtension.Boot<Game.BootStrap>(this).twinbeeCloudShotSound;
			if(sound != null)
			{
				sound.play();
			}
		}

		//摧毁闪电
		private void destroyThunder(TwinbeeThunder thunder)
		{
			// Thunder is fully destroyed, unlike bells and clouds.
			thunderList.Remove(thunder);
			Destroy(thunder.gameObject);
		}
		
		//摧毁铃铛
		private void destroyBell(TwinbeeBell bell)
		{
			// Bells are not destroyed: the sprite is hidden and the physics fixture removed, and
			// the GameObject stays in place.
			bellList.Remove(bell);
			//destroy collider

			bell.GetComponent<SpriteRenderer>().enabled = false;
			LPShapeTools.DestroyLPFixture(bell.gameObject);
		}
		
		//摧毁云朵
		private void destroyCloud(TwinbeeCloud cloud)
		{
			// Removing the fixture stops the cloud colliding while its disappear animation plays.
			cloudList.Remove(cloud);
			cloud.playDisappearAnim();
			LPShapeTools.DestroyLPFixture(cloud.gameObject);
		}
		
		public Vector3 getGunPosition()
		{
			return gunEmitter.transform.position;
		}
		
		public float getShotForce()
		{
			// With the defaults, level 2 gives 100 + 2 × 50 = 200.
			return shotForce + shotLv * shotForceAddPerLv;
		}
		
		private void ReduceMoveLv()
		{
			// Drops one level per buffTime and schedules itself again until the level reaches 0.
			if(moveLv > 0)
			{
				moveLv--;
			}
			
			if(moveLv > 0)
			{
				Invoke("ReduceMoveLv", buffTime);
			}

			//表现
			UpdateMoveSpdLvTips();
		}
		
		private void ReduceShotLv()
		{
			if(shotLv > 0)
			{
				shotLv--;
			}
			
			if(shotLv > 0)
			{
				Invoke("ReduceShotLv", buffTime);
			}

			//表现
			UpdateShotSpdLvTips();
		}
		


		//继续游戏
		public void ContinueGame()
		{
			// Only clears the pause flag and shows the background; Time.timeScale is left as it
			// is.
			IsPause = false;
			bgRender.gameObject.SetActive(true);
		}

		//新游戏
		public void NewGame()
		{
			// Same steps as ContinueGame; no round state is reset here.
			IsPause = false;
			bgRender.gameObject.SetActive(true);
		}

		//处理销毁
		void OnDestroy()
		{
			// Walked backwards because each destroy call removes its entry from the list.
			for(int i = cloudList.Count - 1; i >= 0; --i)
			{
				destroyCloud(cloudList[i]);
			}
			for(int i = bellList.Count - 1; i >= 0; --i)
			{
				destroyBell(bellList[i]);
			}
			for(int i = thunderList.Count - 1; i >= 0; --i)
			{
				destroyThunder(thunderList[i]);
			}

			// Stops any pending buff decay calls.
			CancelInvoke();

		}

		/// <summary>
		/// Also tells the gun the level, and any level above 0 gives red bullets.
		/// </summary>
		private void UpdateShotSpdLvTips()
		{
			//时间表现
			for(int i = 0; i < maxShotLv; ++i)
			{
				if(i < shotSpdLvTips.Length)
				{
					if(i < shotLv)
					{
						shotSpdLvTips[i].SetActive(true);
					}
					else
					{
						shotSpdLvTips[i].SetActive(false);
					}
				}
				
			}

			//颜色变化
			gunEmitter.setShotColor(shotLv);
		}

		private void UpdateMoveSpdLvTips()
		{
			//时间表现
			for(int i = 0; i < maxMoveLv; ++i)
			{
				if(i < moveSpdLvTips.Length)
				{
					if(i < moveLv)
					{
						moveSpdLvTips[i].SetActive(true);
					}
					else
					{
						moveSpdLvTips[i].SetActive(false);
					}
				}
				
			}	

			//风吹粒子效果
			if(moveLv == 0)
			{
				// The wind effect shows whenever a move level is active.
				gunEmitter.setWindParticle(false);
			}
			else
			{
				gunEmitter.setWindParticle(true);
			}
		}
	}
}
