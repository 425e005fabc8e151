/*
 * Runs a liquid colour-mixing puzzle in which three target colours must each be matched by the
 * liquid in a container box before a gate opens. Each fixed step, ColorGame advances a flow timer
 * while particles touch the trigger fixture, samples the colours inside the box, and passes them
 * to checkColor. The lose check runs whenever any colour is present, and the match check runs only
 * once the timer passes the trigger time. Each ColorConfig holds one target's success flag, tint
 * and progress ring, and all configs drive one shared sound emitter. Three successes call winGame,
 * which disables the targets and opens the gate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FrameWork;
using FMODUnity;

namespace Game
{
    public class ColorGame : MonoBehaviour
    {
        //水面容器判定框
        Vector3 _boxPos;
        /// <summary>
        /// The box position and size are copied once in Start, so the colour query does not follow
        /// the container if it moves later.
        /// </summary>
        Vector2 _boxSize;
        //是否开启窗口
        public bool showUI = false;
        //获得数量
        int _successNum = 0;
        /// <summary>
        /// These are fractions of the sampled colours. A success needs a rate above winRate, and a
        /// lose colour above loseRate undoes a success.
        /// </summary>
        public float winRate = 0.85f;
        public float perfectRate = 0.95f;
        public float loseRate = 0.85f;
        public float playSoundRate = 0.6f;
        public ColorConfig[] configs;
        public Target Target_R;
        public Target Target_Y;
        public Target Target_B;
        public Target Target_Des;
        public GateEvent switchFixture;
        public SoundEvent winSound;
        public SoundEvent loseSound;
        public AchieveTipShower acheveTipShower;
        private StudioEventEmitter _progressSound;

        void Start()
        {
            // 初始化数据
            _triggerFix = this.F<LPFixture>("checkEdge/trigger");
            BoxCollider2D container = this.F<BoxCollider2D>("checkEdge/container");
            //获取进程音量触发器
            _progressSound = this.Get<StudioEventEmitter>();
            _boxPos = container.transform.position;
            _boxSize = container.size;
            _triggerTime = this.Boot<BootStrap>().triggerTime;
            // 配置颜色挑战
            foreach (var it in configs)
            {
                // Every config gets the same emitter and later sets its own named parameter on it.
                it.init(_progressSound);
            }
            _successNum = 0;
            if (winSound != null)
                winSound.handle(EmitterGameEvent.LiquidEvent, gameObject);
            if (loseSound != null)
                loseSound.handle(EmitterGameEvent.LiquidEvent, gameObject);
        }

        //水的计时器，流动时触发，不流动时扣除，到一定时间判定颜色差异
        float _countTimer;
        float _triggerTime;
        LPFixture _triggerFix;

        void FixedUpdate()
        {
            // After three successes no further checks run, so a lose colour can no longer undo the
            // win.
            if (_successNum >= 3) return;
            if (LiquidManager.instance.existParticle(_triggerFix, 1))
            {
                // A negative timer left by a pause in flow is reset rather than paid back, so
                // renewed flow starts counting near zero.
                if (_countTimer < 0) _countTimer = Time.fixedDeltaTime;
                _countTimer += Time.fixedDeltaTime;
            }
            else
            {
                // Clamping and then subtracting 0.1 stops match checks on the first step without
                // flow. For example, a trigger time of 1.0 becomes 0.9, which is no longer above
                // it.
                if (_countTimer > _triggerTime) _countTimer = _triggerTime;
                _countTimer -= .1f;
            }
            var colors = LiquidManager.instance.getAllColors(_boxPos, _boxSize, 1);
            if (colors.Count > 0)
                checkColor(colors, false, Time.frameCount);
            if (_countTimer > _triggerTime)
                checkColor(colors, true, Time.frameCount);
        }

        //检查水的颜色
        void checkColor(List<Color> colors, bool checkSuccess, int frameCount)
        {
            if (checkSuccess)
            {
                foreach (var it in configs)
                {
                    if (it.Successful) continue;
                    // Order matters here. setColor may set Successful, and setSound then does
                    // nothing, so a config that has just won keeps the parameter value that
                    // setColor left. The ring is redrawn only every fourth frame unless the rate
                    // already reaches winRate.
                    float rate = LiquidManager.instance.getColorPercent(it.TargetColor, colors);
                    //胜利检查
                    it.setColor(rate, winRate, perfectRate);
                    //音乐检查
                    it.setSound(rate, playSoundRate);
                    //进度检查
                    if (frameCount % 4 == 0 || rate >= winRate)
                        it.setProgress(rate, winRate);
                    if (it.Successful)
                    {
                        _successNum++;
                        if (winSound != null)
                            winSound.play();
                    }

                    if (_successNum == 3)
                        winGame();
                }
            }
            #region 失败判定
            else
            {
                foreach (var it in configs)
                {
                    if (it.Successful && it.loseColors.Length > 0)
                    {
                        foreach (var color in it.loseColors)
                        {
                            if (LiquidManager.instance.getColorPercent(color, colors) > loseRate)
                            {
                                it.win2Lose();
                                // 显示提示
                                if (acheveTipShower)
                                {
                                    acheveTipShower.setActive();
                                    acheveTipShower.showTips(true);
                                }
                                // 播放音效
                                if (loseSound != null)
                                    loseSound.play();
                                // The break stops a config that matches several lose colours from
                                // lowering the count more than once.
                                _successNum--;
                                break;
                            }
                        }
                    }
                }
            }
            #endregion
        }

        void OnGUI()
        {
            if (showUI && GUI.Button(new Rect(20, 10, 80, 20), "完成颜色挑战"))
            {
                winGame();
            }
        }

        public void winGame()
        {
            UIManager.instance.showErrorMsg((int)ErrorIds.GateOpened, 3);
            var gate = transform.parent.F<GateEvent>("gate/Gate");
            if (Target_R)
                Target_R.disableTarget();
            if (Target_B)
                Target_B.disableTarget();
            if (Target_Y)
                Target_Y.disableTarget();
            if (Target_Des)
                Target_Des.disableTarget();
            if (switchFixture)
            {
                switchFixture.openGate(false, true);
                switchFixture.disableClick();
            }
            gate.OpenGate();
        }
    }

    /// <summary>
    /// Per-target state that init reads from the target's children: the colour to match, a sprite
    /// whose tint shows how close the mix is, and a ring whose texture offset shows progress.
    /// </summary>
    [Serializable]
    public class ColorConfig
    {
        private bool _soundPamam = false;
        public GameObject target;
        public Color[] loseColors;

        /// <summary>
        /// init raises this flag and the first setSound clears it, so each config tries to start
        /// the emitter only once.
        /// </summary>
        private bool _notPlay = false;
        StudioEventEmitter _soundEvent;
        /// <summary>
        /// The name is also the emitter parameter that this config sets to its rate.
        /// </summary>
        public string name;

        public bool Successful
        {
            get;
            set;
        }
        public SpriteRenderer ProgressRender
        {
            get;
            set;
        }
        /// <summary>
        /// 挑战颜色
        /// </summary>
        public Color TargetColor
        {
            get;
            set;
        }
        public bool ResetDefault
        {
            get;
            set;
        }
        /// <summary>
        /// 点亮的颜色
        /// </summary>
        public Color LightDefault
        {
            get;
            set;
        }
        /// <summary>
        /// 目标进度环
        /// </summary>
        public MeshRenderer TargetProgressRing
        {
            get;
            set;
        }

        public void init(StudioEventEmitter ev)
        {
            // With no target, only an error is logged. The renderers stay unset, but the sound
            // fields are still filled.
            if (target == null)
            {
                UnityEngine.Debug.LogError("ColorGame脚本必须挂接target，出错了");
            }
            else
            {
                Successful = false;
                TargetColor = target.F<SpriteRenderer>("targetColor").color;
                ProgressRender = target.F<SpriteRenderer>("progress");
                TargetProgressRing = target.F<MeshRenderer>("ring");
                LightDefault = ProgressRender.color;
            }
            _notPlay = true;
            _soundEvent = ev;
        }

        public void win2Lose()
        {
            Successful = false;
            ProgressRender.color = LightDefault;
            // An offset of 0.5 is what setProgress gives for a rate of zero, which shows an empty
            // ring.
            TargetProgressRing.material.mainTextureOffset = new Vector2(.5f, 0);
        }

        public void setProgress(float rate, float winRate)
        {
            // For example, rate 0.6 gives offset 0.2, while any rate at or above winRate is
            // treated as 1 and gives offset 0, a full ring.
            if (rate >= winRate) rate = 1f;
            TargetProgressRing.material.mainTextureOffset = new Vector2((1f - rate) * .5f, 0f);
        }

        public void setSound(float rate, float soundRate)
        {
            if (_soundEvent != null && !Successful)
            {
                // The emitter is shared by all configs, so it is started only when not already
                // playing.
                if (_notPlay)
                {
                    if (!_soundEvent.IsPlaying())
                    {
                        _soundEvent.Play();
                    }
                    _notPlay = false;
                }
                _soundEvent.SetParameter(name, rate);
            }
        }

        public void setColor(float rate, float winRate, float perfectRate)
        {
            // With winRate 0.85 and perfectRate 0.95, rate 0.97 takes the first branch, 0.9 takes
            // the second, which also zeroes the sound parameter, and 0.5 tints the sprite grey at
            // half brightness.
            if (rate > perfectRate)
            {
                ProgressRender.color = Color.white;
                Successful = true;
                UIManager.instance.showErrorMsg((int)ErrorIds.ColorSImple, 3);
            }
            else if (rate > winRate)
            {
                ProgressRender.color = Color.white;
                Successful = true;
                UIManager.instance.showErrorMsg((int)ErrorIds.ColorSImple, 3);
                if (_soundEvent != null)
                    _soundEvent.SetParameter(name, 0);
            }
            else
            {
                ProgressRender.color = new Color(rate, rate, rate);
            }
        }
    }
}
