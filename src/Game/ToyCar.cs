/*
 * Drives a toy car whose two wheel motors stay off until liquid is detected. On each fixed step it
 * asks LiquidManager whether particles touch the tank trigger and the pipe trigger. When either
 * has gathered more than the bootstrap's triggerTime of contact, that trigger's fixture becomes a
 * sensor. The pipe also turns every brake fixture into a sensor and dispatches GAME_TRIGGER_STATE
 * with AchieveColor. After that the wheel motors follow the pipe's activated flag, and an
 * OnBoxTriggerEnter notification stops them and opens the tank.
 */
using UnityEngine;
using Game;
using System.Collections.Generic;
using FrameWork;
namespace Game
{
    public class ToyCar : MonoBehaviour
    {
        const string Msg_OnBoxTriggerEnter = "MSG_TOYCARCOLLIDER";
        public LPJointWheel frontwheel;   // 两个轮子
        public LPJointWheel backwheel;
        public LPFixtureBox tankTrigger;
        public LPFixtureBox pipeTrigger;
        public GameObject brake;  // 摩擦块
        bool isActiveTank = false;
        bool isActivePipe = false;
        bool isMotor = false;// 是否可以驱动 
        float tankTimer = 0f;
        float pipeTimer = 0f;
        public string AchieveColor = "255,0,142,100";


        /// <summary>
        /// Maps each CollisionGroupIndex to the first LPFixtureBox found with it in this car's
        /// hierarchy. If two fixtures share an index, whichever GetComponentsInChildren returned
        /// first is kept.
        /// </summary>
        Dictionary<int, LPFixtureBox> boxList = new Dictionary<int, LPFixtureBox>();
        // Use this for initialization
        void Start()
        {
            frontwheel.HasMotor = false;    // 两个轮子是否工作
            backwheel.HasMotor = false;
            isMotor = false;
            LPFixtureBox[] boxes = GetComponentsInChildren<LPFixtureBox>();
            foreach (LPFixtureBox box in boxes)
            {
                if (boxList.ContainsKey(box.CollisionGroupIndex) == false)
                {
                    boxList[box.CollisionGroupIndex] = box;
                }
            }
            registerMsg();
        }

        protected virtual void registerMsg()
        {
            NotificationCenter.DefaultCenter().AddObserver(this, "OnBoxTriggerEnter");
        }

        protected virtual void OnBoxTriggerEnter(Notification note)
        {
            string type = note.data as string;
            stop();
        }

        //打开水箱的盖子
        public void setOpenTank()
        {
            // The sensor flag is set on the box registered in Start for the trigger's group index,
            // not on tankTrigger itself; these are the same object only if no other child shares
            // the index.
            boxList[tankTrigger.CollisionGroupIndex].IsSensor = true;
        }
        //停止转动
        public void stop()
        {
            // stop leaves isMotor unchanged. FixedUpdate therefore does not switch the motors back
            // on unless isActivePipe later differs from isMotor.
            frontwheel.HasMotor = false;    // 轮子电机设为false
            backwheel.HasMotor = false;
            setOpenTank();
        }

        //打开出水管
        public virtual void setOpenExhaustPipe()
        {
            boxList[pipeTrigger.CollisionGroupIndex].IsSensor = true;
        }
        private void FixedUpdate()
        {
            if (!isActiveTank)
            {
                if (LiquidManager.instance.existParticle(tankTrigger))
                {
                    // Contact time adds up across steps and is never reset when particles leave.
                    // For example, with a 0.125 s fixed step and a triggerTime of 0.5, the fourth
                    // step with particles reaches exactly 0.5, which is not above the threshold,
                    // so the tank opens on the fifth (0.625).
                    tankTimer += Time.fixedDeltaTime;
                    if (tankTimer > ABootStrap.GetInstance<BootStrap>().triggerTime)  //如果触发时间 超过阀值
                    {
                        isActiveTank = true;
                        setOpenTank();  //水箱盖子打开
                    }
                }
            }
            //出水口
            if (!isActivePipe)
            {
                if (LiquidManager.instance.existParticle(pipeTrigger))
                {
                    pipeTimer += Time.fixedDeltaTime;
                    if (pipeTimer > ABootStrap.GetInstance<BootStrap>().triggerTime)
                    {
                        isActivePipe = true;
                         if (brake != null) //变速箱 但摩擦块 与两个轮子摩擦(只要接触 就会不动)
                         {
                             var brakes = brake.GetComponents<LPFixtureBox>();
                             foreach(var b in brakes)
                             {
                                 // Sensor fixtures no longer collide physically, so the brake
                                 // stops holding the wheels before the motors are enabled at the
                                 // end of this same step.
                                 b.IsSensor = true;
                             }
                             
                         }
                        setOpenExhaustPipe();
                        EventManager.dispatchEvent((int)GameState.GAME_TRIGGER_STATE, AchieveColor);
                    }
                }
            }
            // The motors are written only when the pipe state differs from the last applied value.
            // In practice this runs once after the pipe activates, and it does not undo a later
            // stop().
            if (isMotor != isActivePipe)
            {
                frontwheel.HasMotor = isActivePipe;  //出水口
                backwheel.HasMotor = isActivePipe;
                isMotor = isActivePipe;
            }
        }
    }


}
