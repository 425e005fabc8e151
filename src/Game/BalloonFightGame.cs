/*
 * Drives the balloon-fight minigame: it spawns balloons, turns their bursts into liquid and
 * decides win or loss. startGame arms the first spawn and opens the rules panel with time frozen.
 * Update then spawns balloons on a curve-driven schedule, toggles the panel on Escape, and every
 * checkInterval seconds measures spilled liquid and tests the three bowls. Bowls and balloons
 * report through EventManager, and handleEvent turns those events into liquid, bowl destruction,
 * the wrong-tag pause and the game-over flow. GameOver records a win and returns to the level, or
 * reloads the minigame after a loss.
 */
using UnityEngine;
using System.Collections;
using FrameWork;
using System.Collections.Generic;

namespace Game{
	
	public class BalloonFightGame : FcGameBase
	{
		
		[Tooltip ("左边界坐标")]
		public float minStartX = -7.7f;
		[Tooltip ("右边界坐标")]
		public float maxStartX = -0.25f;
		[Tooltip ("气球可能出现的最低位置")]
		public float minStartY = 0.25f;
		[Tooltip ("气球可能出现的最高位置")]
		public float maxStartY = 1.7f;
		[Tooltip ("气球最小水平初速度")]
		public float minStartVelocity = 0.3f;
		[Tooltip ("气球最大水平出速度")]
		public float maxStartVelocity = 1.2f;
		[Tooltip ("气球水平衰减速度")]
		public float velocityFallingSpdX = 3f;
		[Tooltip ("气球上升速度")]
		public float velocityRisingSpdY = 2f;
		[Tooltip ("当气球水平速度低于该值时开始上升")]
		public float risingLimitSpd = 4f;
		[Tooltip ("气球爆炸产生的例子半径")]
		public float liquidRadius = 0.2f;
		
		[Tooltip ("漏出的粒子数量大于该值即失败")]
		public int limitOutsideParticleNum = 100;
		[Tooltip ("红瓶例子数量大于该值时才开始检测")]
		public int limitRedParticleIgnoreNum = 30;
		[Tooltip ("红瓶达成条件需要装的粒子数")]
		public int redCheckToWinNum = 60;
		[Tooltip ("红瓶允许颜色误差阈值")]
		public float redErrorPercent = 0.85f;
		[Tooltip ("紫瓶例子数量大于该值时才开始检测")]
		public int limitPurpleParticleIgnoreNum = 30;
		[Tooltip ("紫瓶达成条件需要装的粒子数")]
		public int purpleCheckToWinNum = 60;
		[Tooltip ("紫瓶允许颜色误差阈值")]
		public float purpleErrorPercent = 0.65f;
		[Tooltip ("蓝瓶例子数量大于该值时才开始检测")]
		public int limitBlueParticleIgnoreNum = 30;
		[Tooltip ("蓝瓶达成条件需要装的粒子数")]
		public int blueCheckToWinNum = 60;
		[Tooltip ("蓝瓶允许颜色误差阈值")]
		public float blueErrorPercent = 0.85f;
		private float checkInterval = 0.3f;

        [Tooltip("气球出现的最小间隔时间")]
		public float balloonCreateMinInterval = 0.8f;
		[Tooltip("气球出现的最大间隔时间")]
		public float balloonCreateMaxInterval = 1.8f;
		
		[Tooltip("游戏时长设定")]
		public float balloonGameTimeSetting = 60f;
		/// <summary>
		/// Seconds of running play; while Time.timeScale is 0, deltaTime is 0, so paused time does
		/// not count.
		/// </summary>
		private float currBalloonGameTime = 0;
		[Tooltip("气球出现间隔曲线")]
		public AnimationCurve balloonCreateCurve;
		[Tooltip("气球出现基础间隔")]
		public float balloonGameCreateBaseTime = 1;
		
		public BalloonFightBowl redBowl, purpleBowl, blueBowl;
		public LPFixtureBox wholeContainer;
		public TextMesh m_statusText;
		public GameObject m_waterObj;
		public GameObject deadLine;
		public GameObject wrongTag;
        
		private float currCheckTime = 0;
		private float nextCreateTime = 0;
		
		private bool running = false;
		/// <summary>
		/// Spawn counts per colour, used by generateBalloon to steer the next colour toward the
		/// rarer one.
		/// </summary>
		private int redBalloonNum = 0;
		private int blueBalloonNum = 0;
		
		
		public GameObject objBalloonFightUI;
		private bool isOpenUI = false;
		private bool IsPause = false;
		
		
		

		// Use this for initialization
		void Awake()
		{
			m_statusText.text = string.Empty;
			redBowl.setColor(0);
			purpleBowl.setColor(1);
			blueBowl.setColor(2);
		}

		public override
		void startGame()
		{
			nextCreateTime = Random.Range(balloonCreateMinInterval, balloonCreateMaxInterval);
				
			if(objBalloonFightUI)
			{
				objBalloonFightUI.GetComponent<BalloonFightUI>().setShowMode(true);
				objBalloonFightUI.SetActive(true);
				//暂停游戏
				ABootStrap.GetInstance<BootStrap>().playSnapEvent(1);
			
			}

			// Play stays frozen behind the rules panel until timeScale is set back to 1.
			IsPause = true;
			Time.timeScale = 0;
			
			running = true;
			redBalloonNum = 0;
			blueBalloonNum = 0;
		}

		void Update(){
			if (running){
				currBalloonGameTime += Time.deltaTime;
				//按esc键调出小游戏规则界面
				if(Input.GetKeyDown(KeyCode.Escape)) 
				{
					// While the panel is in its new-game mode, Escape is ignored.
					if(objBalloonFightUI.GetComponent<BalloonFightUI>().IsInNewGame())
					{
						return;
					}
				
				
					isOpenUI = !objBalloonFightUI.gameObject.activeSelf;
					if(isOpenUI)//显示面板
					{
						//游戏暂停
						IsPause = true;
						objBalloonFightUI.GetComponent<BalloonFightUI>().setShowMode(false);
						objBalloonFightUI.SetActive(true);
						ABootStrap.GetInstance<BootStrap>().playSnapEvent(1);
						Time.timeScale = 0;
					}
					else//关闭面板
					{
						IsPause = false;
						objBalloonFightUI.SetActive(false);
						ABootStrap.GetInstance<BootStrap>().playSnapEvent(2);
						Time.timeScale = 1;
					}
						
				}

				currCheckTime += Time.deltaTime;
				if (currCheckTime >= checkInterval){
						// Spilled particles are those of system 3 inside wholeContainer; the water
						// sprite rises with their share of the limit, e.g. 50 of 100 puts it 0.405
						// above -3.58.
						int outSideParticle = getParticleOutside();
						float particlePercent = (float) outSideParticle / (float)limitOutsideParticleNum;
						float fullPercentY = 0.81f ;
						float realChangedPosY = fullPercentY * particlePercent;
						m_waterObj.transform.localPosition = new Vector3(-4.25f, -3.58f + realChangedPosY,0);
						// Spilling more than the limit stops play and starts the wrong-tag
						// sequence, which ends in a loss a second later through handleEvent.
						if (outSideParticle > limitOutsideParticleNum){

							Debug.Log ("GameOver because of outside particle num");
							running = false;
							EventManager.dispatchEvent(Const.E_WRONG_TIME_OUT, deadLine.transform.position);
						}
					// The running test keeps a spill loss in the same check from also reporting a
					// win.
					if (checkWin() && running){
						Debug.Log ("Win!");
						running = false;
						EventManager.dispatchEvent(Const.E_GAME_OVER, true);
					}
					// Subtracting the interval instead of zeroing keeps the leftover time, so
					// checks average one per checkInterval seconds.
					currCheckTime = currCheckTime - checkInterval;		
				}
	
				if (nextCreateTime <= 0 ){
					generateBalloon();
					// Progress is clamped to 1, so after balloonGameTimeSetting seconds the
					// curve's end value sets the wait; at 30 of 60 seconds the wait is curve(0.5)
					// times the base time.
					float maxTime = currBalloonGameTime/balloonGameTimeSetting > 1?1:currBalloonGameTime/balloonGameTimeSetting;
					nextCreateTime = balloonCreateCurve.Evaluate( maxTime )* balloonGameCreateBaseTime;
				}else{
					nextCreateTime -= Time.deltaTime;
				}
			}
		}

		public override List<int> EventList
		{
			get
			{
				var list = new List<int>();
				list.Add(Const.E_WATER_FALLING_WHILE_PLAYING);
				list.Add(Const.E_GAME_OVER);
                list.Add(Const.E_BALLOONFIGHT_BROKEN);
                list.Add(Const.E_WRONG_TIME_OUT);
                return list;
			}
		}

		public override void handleEvent(int eventID, params object[] paramList)
		{
			if (eventID == Const.E_WATER_FALLING_WHILE_PLAYING ){
				// Balloons send their position as separate boxed floats, so each is converted back
				// to double, then to float.
				Vector3 liquidPos = new Vector3((float)System.Convert.ToDouble(paramList[0]), (float)System.Convert.ToDouble(paramList[1]), (float)System.Convert.ToDouble(paramList[2]));
				createLiquidByPrefab(liquidPos, System.Convert.ToInt32(paramList[3]));
			}

			if (eventID == Const.E_GAME_OVER)
			{
				running = false;
				bool isSuccess = (bool)paramList[0];
				if (isSuccess){
					SoundEvent sound =  this.Boot<BootStrap>().balloonWinSound;
					if (sound != null){
						sound.play();
					}
				}else{
					SoundEvent sound = this.Boot<BootStrap>().balloonLoseSound;
					if (sound != null){
						sound.play();
					}
				}
				GameOver(isSuccess);
			}

			if( eventID == Const.E_BALLOONFIGHT_BROKEN){
				// A broken bowl stops play and is torn down, and its field is cleared by colour
				// code: 0 red, 1 purple, 2 blue.
				running = false;
				int type = (int)paramList[0];
				switch(type){
					case 0: redBowl.destroyBowl(); redBowl = null; break;
					case 1: purpleBowl.destroyBowl();  purpleBowl = null; break;
					case 2: blueBowl.destroyBowl();  blueBowl = null; break;
				}
			}

			if (eventID == Const.E_WRONG_TIME_OUT){
				Vector3 pos = (Vector3)paramList[0];
                wrongTag.transform.position = pos;
				wrongTag.SetActive(true);
				// Time is frozen while the wrong tag shows; after one second the timer restores
				// it, hides the tag and reports a loss.
				Timer.create(()=>{
                	Time.timeScale = 1;
					wrongTag.SetActive(false);
					EventManager.dispatchEvent(Const.E_GAME_OVER, false);
				}, 1f);
				Time.timeScale = 0;
			}
		}

		public override void GameOver(bool isWin)
		{
			EventManager.dispatchEvent(Const.E_GAME_RESULT, isWin);
			
			// A win adds this minigame to the saved extra-game list and returns to the level after
			// 5 seconds; a loss reloads the minigame after 3.
			if(isWin) 
			{
				GConfig.Instance.betaExtraGame.Add(Constant.ITEM_BALLOONFIGHT_GAME);
				GConfig.Instance.saveData();//保存游戏状态
				StartCoroutine(ienumeratorGameOver());
			}
			else
			{
				
				StartCoroutine(ienumeratorReplayGame());
			}

		}
		
		System.Collections.IEnumerator ienumeratorGameOver()
		{
			yield return new WaitForSeconds(5f);
					
			EventManager.dispatchEvent(Const.E_LOAD_LEVEL, true);
			EventManager.dispatchEvent(Const.E_CLOSE_GAME);
		}
		
		System.Collections.IEnumerator ienumeratorReplayGame()
		{
			yield return new WaitForSeconds(3f);
			
			EventManager.dispatchEvent(Const.E_RELOAD_GAME, (int)GameConsoleType.BalloonFight);//重新打开游戏
		}

		/// <summary>
		/// Builds a liquid circle in code: type 1 is blue, type 2 is red, and any other type keeps
		/// the component's default colour.
		/// </summary>
		private void createLiquid(Vector3 liquidPos, int liquidType){
			GameObject newBody = new GameObject("body");
			newBody.transform.parent = transform;
			newBody.transform.position = liquidPos;
			var circle = newBody.AddComponent<LPParticleGroupCircle>();
			circle.Radius = liquidRadius;
			circle.UserData = 1;
			if (liquidType == 1){
				circle._Color = Color.blue;
			}else if (liquidType == 2){
				circle._Color = Color.red;
			}
			circle.Initialise(LiquidManager.instance.LpMan.getParticle(3));
		}

		/// <summary>
		/// Balloon type 1 becomes blue water and every other type red, matching generateBalloon's
		/// counts; particles go into system 3, the one the bowls and wholeContainer count.
		/// </summary>
		private void createLiquidByPrefab(Vector3 liquidPos, int liquidType){
			GameObject newBody = null;
			if (liquidType == 1){
				newBody = ResManager.createSingle("Prefab/BalloonFight/BalloonWaterBlue");
			}else{
				newBody = ResManager.createSingle("Prefab/BalloonFight/BalloonWaterRed");
			}
			newBody.transform.parent = transform;
			newBody.transform.position = liquidPos;
			var circle = newBody.GetComponent<LPParticleGroupCircle>();
			circle.Initialise(LiquidManager.instance.LpMan.getParticle(3));
			SoundEvent sound = this.Boot<BootStrap>().balloonExplodeSound;
			if (sound != null){
				sound.play();
			}
		}

		private int getParticleOutside(){
			return LiquidManager.instance.getParticleNum(wholeContainer, 3);
		}

		/// <summary>
		/// Bowls with fewer particles than the ignore count always pass; above it the purity must
		/// be strictly greater than the threshold, while the bowl's own marker accepts equality.
		/// </summary>
		private bool redBowlCheck(){
			int num = redBowl.getBowlParticleNum();
			if (num < limitRedParticleIgnoreNum)
				return true;
			float percent = LiquidManager.instance.getColorPercent(Color.red, redBowl.getBowlParticleColor());
			return (percent > redErrorPercent);
		}

		private bool purpleBowlCheck(){
			int num = purpleBowl.getBowlParticleNum();
			if (num < limitPurpleParticleIgnoreNum)
				return true;
			float percent = LiquidManager.instance.getColorPercent(new Color(1,0,1), purpleBowl.getBowlParticleColor());
			return (percent > purpleErrorPercent);
		}

		private bool blueBowlCheck(){
			int num = blueBowl.getBowlParticleNum();
			if (num < limitBlueParticleIgnoreNum)
				return true;
			float percent = LiquidManager.instance.getColorPercent(Color.blue, blueBowl.getBowlParticleColor());
			return (percent > blueErrorPercent);
		}

		private bool checkWin(){
			// A win needs each bowl to reach its count and pass its purity check; with the default
			// values the count (60) is above the ignore limit (30), so purity is always tested.
			if (redBowl.getBowlParticleNum() >= redCheckToWinNum && redBowlCheck() && purpleBowl.getBowlParticleNum() >= purpleCheckToWinNum && purpleBowlCheck() && blueBowl.getBowlParticleNum() >= blueCheckToWinNum && blueBowlCheck()){
				return true;
			}
			return false;
		}

		private void generateBalloon(){
			Vector3 mouseWorld = Camera.main.ScreenToWorldPoint(Input.mousePosition + new Vector3(0, 0, 20.0f));
			int objType = Random.Range(1, 3);
			int blueChance = 50;
			// With both colours spawned, blue's chance is 100 minus its share: 3 blue and 1 red
			// give 100 - 75 = 25, so blue is drawn when the 0 to 99 roll is below 25.
			if (blueBalloonNum == 0 || redBalloonNum == 0){
				blueChance = 50;
			}else{
				blueChance = 100 - (int)((float)blueBalloonNum/(float)(blueBalloonNum + redBalloonNum)*100);
			}
			int ranRate = Random.Range(0, 100);
			Debug.Log ("random: " + ranRate + " limit: "+blueChance);
			if (ranRate < blueChance){
				objType = 1;
			}else{
				objType = 2;
			}
			
			GameObject newObj = null;
			
			if (objType == 1){
				newObj = FrameWork.ResManager.createSingle("Prefab/BalloonFight/BalloonFightPlayer1");
				blueBalloonNum ++;
			}else if(objType == 2){
				newObj = FrameWork.ResManager.createSingle("Prefab/BalloonFight/BalloonFightPlayer2");
				redBalloonNum ++;
			}
			newObj.transform.parent = transform;
			
			newObj.transform.position = mouseWorld;
			newObj.transform.localPosition = new Vector3(newObj.transform.localPosition.x, newObj.transform.localPosition.y, 0.1f);
			newObj.transform.localScale = Vector3.one;
			newObj.name = "TestCreatePlayer";
			newObj.GetComponent<BalloonObject>().Init(objType);

			//音效
			SoundEvent sound = this.Boot<BootStrap>().balloonFlySound;
			if (sound != null){
				sound.play();
			}
		}
		
	}
    
}
