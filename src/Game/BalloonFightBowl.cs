/*
 * Runs one draggable bowl that collects liquid particles and judges their colour. Pointer down and
 * up switch a mouse joint that drags the bowl to the cursor, and dispatch camera pause and resume
 * events. Every fifth frame Update counts the particles in the check boxes and blends their
 * colours. The red and blue bowls warn when wrong-coloured water comes in, and the third warning
 * breaks the bowl and ends the game as a loss. destroyBowl tears the bowl down once and stops all
 * further checks.
 */
using UnityEngine;
using FrameWork;
using UnityEngine.EventSystems;

namespace Game
{
	public class BalloonFightBowl : MonoBehaviour, IPointerClickHandler,IPointerEnterHandler,IPointerDownHandler, IPointerUpHandler
	{
		public LPJointMouse mj;
		public LPFixtureBox[] checkBoxs;
		public GameObject warningSignal;
		public GameObject completeSignal;
		public GameObject breakAnim;
		public GameObject bowlBg;
		public SpriteRenderer bowlSprite; //warning 时改变其sprite达成动画效果
		public Sprite[] bowlAnimFrame; //使用普通sprite代替动画

		private BalloonFightGame balloonGame;
		/// <summary>
		/// Colour code set by BalloonFightGame.Awake: 0 red, 1 purple, 2 blue.
		/// </summary>
		private int bowlColor = 0;

		private bool firstCheck = true; // 玩家端输入第一滴水时，颜色是0的情况给予容错
		private bool buttonactive;
		private int lastParticleNum = 0; //同种颜色的粒子数目在变化时检查颜色是否正确
		private float lastColorPercent = 0.0f;
		private bool isPlayedSound = false; //音效播放次数
		private bool destroyMark = false;
		private int warningTime = 0;
		// Use this for initialization
		void Start()
		{
			balloonGame = FindObjectOfType<BalloonFightGame>();
			mj.Initialise(LiquidManager.instance.LpMan);
		}
		
		public void setColor(int color){
			bowlColor = color;
		}

		// Update is called once per frame
		void Update()
		{
			if (destroyMark)
				return;
			// Unless the button went down this frame, the joint is switched off while SpawnOnPlay
			// is set; the block below turns it back on while the pointer is held.
			if (Input.GetMouseButtonDown(0))
			{                
			}
			else if (mj.SpawnOnPlay)
			{
				mj.ActiveMouseJoint(false);
				
			}
			
			if (buttonactive)
			{
				// The z offset of 20 gives ScreenToWorldPoint a depth in front of the camera.
				Vector3 mouseWorld = Camera.main.ScreenToWorldPoint(Input.mousePosition + new Vector3(0, 0, 20.0f));
				
				mj.ActiveMouseJoint(true);
				
				mj.SetTarget(mouseWorld);
			}
			
			if(Time.frameCount % 5 != 0)
				return;

			int currParticleNum = getBowlParticleNum();
			switch(bowlColor){
				case 0:
					float currPercent = LiquidManager.instance.getColorPercent(Color.red , getBowlParticleColor());
					// Inflow is judged only after more than five new particles since the last
					// recorded count; smaller gains leave lastParticleNum unchanged, so they add
					// up.
					if (currParticleNum - lastParticleNum > 5){
						lastParticleNum = currParticleNum;

						//第一次流入的水要检测颜色
						if (firstCheck){
							Color currColor = getBowlParticleColor();
							// Until a sample shows some red, each inflow step with zero red is a
							// warning; after that, steps are judged by a drop in purity.
							if (currColor.r == 0){
								warningSignal.SetActive(true);
								addWarningTime();
								Invoke("CancelSignal", 1.5f);
								SoundEvent warningSound = this.Boot<BootStrap>().balloonWrongColorSound;
								if (warningSound != null){
									warningSound.play();
								}
								
							}
							else
							{
								firstCheck = false;
							}
						}else if ( currPercent - lastColorPercent < -0.02){ 
							warningSignal.SetActive(true);
							addWarningTime();
							Invoke("CancelSignal", 1.5f);
							SoundEvent warningSound = this.Boot<BootStrap>().balloonWrongColorSound;
							if (warningSound != null){
								warningSound.play();
							}
							
						}
					}
					// Updated on every sample, not only on inflow steps, so the drop test compares
					// consecutive samples.
					lastColorPercent = currPercent;
					if (currParticleNum >= balloonGame.redCheckToWinNum && currPercent >= balloonGame.redErrorPercent){
						ShowSuccess(true);
					}else{
						ShowSuccess(false);
					}
					break;
				// Purple gets no warnings; only the success marker follows its count and purity.
				case 1:
					float currPercent2 = LiquidManager.instance.getColorPercent(new Color(1,0,1) , getBowlParticleColor());
					if (currParticleNum >= balloonGame.purpleCheckToWinNum && currPercent2 >= balloonGame.purpleErrorPercent){
						ShowSuccess(true);
					}else{
						ShowSuccess(false);
					}
					break;
				// Same steps as the red branch, testing the blue channel and blue purity.
				case 2:
					float currPercent3 = LiquidManager.instance.getColorPercent(Color.blue , getBowlParticleColor());
					if (currParticleNum - lastParticleNum > 5){
						lastParticleNum = currParticleNum;
						//第一次流入的水要检测颜色
						if (firstCheck){
							Color currColor = getBowlParticleColor();
							if (currColor.b == 0){
								warningSignal.SetActive(true);
								addWarningTime();
								Invoke("CancelSignal", 1.5f);
								SoundEvent warningSound = this.Boot<BootStrap>().balloonWrongColorSound;
								if (warningSound != null){
									warningSound.play();
								}
								
							}
							else
							{
								firstCheck = false;
							}
						}else if ( currPercent3 - lastColorPercent < -0.02){ 
							warningSignal.SetActive(true);
							addWarningTime();
							Invoke("CancelSignal", 1.5f);
							SoundEvent warningSound = this.Boot<BootStrap>().balloonWrongColorSound;
							if (warningSound != null){
								warningSound.play();
							}
							
						}
					}
					lastColorPercent = currPercent3;
					if (currParticleNum >= balloonGame.blueCheckToWinNum && currPercent3 >= balloonGame.blueErrorPercent){
						ShowSuccess(true);
					}else{
						ShowSuccess(false);
					}
					break;
			}
			
		}
		
		public void OnPointerClick(PointerEventData eventData)
		{

		}
		
		public void OnPointerEnter(PointerEventData eventData)
		{
		}
		
		public void OnPointerDown(PointerEventData eventData)
		{
			buttonactive = true;
			EventManager.dispatchEvent(EventID.EV_CAMER_PAUSE);

		}
		
		public void OnPointerUp(PointerEventData eventData)
		{
			EventManager.dispatchEvent(EventID.EV_CAMER_RESUME);
			buttonactive = false;
		}

		public Color getBowlParticleColor(){
			int totalNum = getBowlParticleNum();
			// Weighted mean of each box's average colour by its share of all particles: 10 red
			// (1,0,0) and 30 blue (0,0,1) give (0.25,0,0.75). An empty bowl returns black.
			Color finalColor = new Color(0,0,0);
			if (totalNum == 0){
				return finalColor;
			}
			for ( int i=0; i < checkBoxs.Length; i++){
				Color colorPart = LiquidManager.instance.getAverageColor(checkBoxs[i],3) * LiquidManager.instance.getParticleNum(checkBoxs[i], 3)/(float)totalNum ;
				finalColor.r += colorPart.r;
				finalColor.g += colorPart.g;
				finalColor.b += colorPart.b;
			}
			return finalColor;
		}

		public int getBowlParticleNum(){
			int total = 0;
			for (int j = 0; j < checkBoxs.Length; j++){
				total += LiquidManager.instance.getParticleNum(checkBoxs[j], 3);
			}
			return total;
		}

		void OnDestroy(){
			CancelInvoke("CancelSignal");
		}

		void CancelSignal(){
			warningSignal.SetActive(false);
		}

		void addWarningTime(){

			warningTime ++;
			// Shows one more sprite frame per warning and holds the last frame once warnings
			// outnumber frames.
			if (warningTime >= bowlAnimFrame.Length)
				bowlSprite.sprite = bowlAnimFrame[bowlAnimFrame.Length - 1];
			else
				bowlSprite.sprite = bowlAnimFrame[warningTime - 1];
			// Reaching three warnings dispatches the broken and loss events.
			if(warningTime >= 3){
				EventManager.dispatchEvent(Const.E_BALLOONFIGHT_BROKEN, bowlColor);
				EventManager.dispatchEvent(Const.E_GAME_OVER, false);
			}
		}

		public void ShowSuccess(bool isSuccess){
			completeSignal.SetActive(isSuccess);
			// The complete sound plays once per bowl, even if the marker turns off and on again.
			if (isSuccess && !isPlayedSound){
				SoundEvent sound = this.Boot<BootStrap>().balloonCompleteSound;
				if (sound != null){
					sound.play();
				}
				isPlayedSound = true;
			}
		}

		public void destroyBowl(){
			// destroyMark makes repeat calls do nothing and makes Update return at once; the
			// object is destroyed 1.8 seconds later, after the break animation shows.
			if (!destroyMark){
				destroyMark = true;
				mj.Delete();
				LPShapeTools.DestroyLPFixture(gameObject);
				bowlBg.SetActive(false);
				breakAnim.SetActive(true);
				Timer.create(()=>
				{
					Object.DestroyObject(gameObject);
				},1.8f);
			}
		}
	}
}
