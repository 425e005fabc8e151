/*
 * Base trigger that counts how long particles of system 0 stay in its fixture. Once that time
 * exceeds the bootstrap's triggerTime, it activates and fades the sprite's alpha along an
 * ease-in-out curve over ChangeTime seconds.
 */
using UnityEngine;
using FrameWork;

namespace Game
{
	public class BaseUnit : MonoBehaviour {
		public Renderer sprite;
		public LPFixtureBox trigger;
		protected BoxCollider2D box2D;
		
		protected AnimationCurve curve;
		protected float nowtime;
		protected float ChangeTime=1;
		protected bool isActive=false;
		public bool isShow;
		
		/// <summary>
		/// Direction of the fade; 1 advances nowtime forward.
		/// </summary>
		protected float mult=1;

		private float triggerTimer;
		protected virtual void Awake()
		{	triggerTimer = 0;
			isActive = false;
			curve=AnimationCurve.EaseInOut(0,0f,1,1);
			box2D=GetComponent<BoxCollider2D>();
			if(box2D!=null)
				box2D.isTrigger = true;
			
		}

		protected virtual void Update()
		{
			// The timer only accumulates while particles are present and is not reset when they
			// leave.
			if(!isActive&&trigger!=null&&LiquidManager.instance.existParticle(trigger,0))
			{
				// The frame's time is added, so the count follows seconds whatever the frame rate.
				triggerTimer+=Time.deltaTime;
				if(triggerTimer>ABootStrap.GetInstance<BootStrap>().triggerTime)
				{
					isActive = true;
					isShow = true ;
				}
				
			}
			if(isActive&&isShow)
				showSprite();
		}

		protected virtual void OnTriggerEnter2D(Collider2D collidedObject)
		{
			Debug.Log("fish collider");
		}

		void showSprite()
		{
			if(curve!=null&&sprite!=null)
			{
				float curValue=0;
				nowtime+=Time.deltaTime*mult;
				if(nowtime>=ChangeTime)
				{
					isShow = true ;
					mult =1;
				}
				else if(nowtime<= 0)
				{
					mult = 1;
					isShow =true;
				}
				// Alpha follows the ease curve; for example, nowtime 0.5 with ChangeTime 1 gives
				// an alpha of 0.5.
				curValue=curve.Evaluate(nowtime/ChangeTime);
				sprite.material.color = new Color(1,1,1,curValue);
			}
		}
	}
}
