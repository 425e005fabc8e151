/*
 * A persistent bootstrap component. The first instance to wake becomes the shared instance and
 * survives scene loads. It then runs the subclass hooks loadConfig, initDB and registerController
 * in that order, while any later copy destroys its own GameObject. On Start it calls connectNet
 * and then loadResource; both do nothing unless overridden. Every frame it pumps EventManager and
 * Timer, and getFont and changeFont pick the Chinese or English font from the system language.
 */
using UnityEngine;
using System;

namespace FrameWork
{
    public abstract class ABootStrap : MonoBehaviour
    {

        public TextAsset langCNText;
        public TextAsset langENText;

        public Font EnFont;

        public Font CnFont;

        [HideInInspector]
        public bool isChinese;

        /// <summary>
        /// Set by the first Awake and not cleared anywhere in this class.
        /// </summary>
        private static ABootStrap _instance;

        protected abstract void registerController();

        protected abstract void loadConfig();

        protected abstract void initDB();

        /// <summary>
        /// Returns null both before any bootstrap has woken and when the stored instance is not a
        /// T, because "as" yields null instead of throwing.
        /// </summary>
        public static T GetInstance<T>() where T : ABootStrap
        {
            return _instance as T;
        }

        private void Awake()
        {

            // A second bootstrap removes its whole GameObject before any hook runs, so config, DB
            // and controllers are set up only once.
            if (_instance != null)
            {
                Destroy(gameObject);
                return;
            }

            _instance = this;

            DontDestroyOnLoad(gameObject);
            // Subclasses may rely on this order: config first, then the DB, then controllers.
            loadConfig();
            initDB();
            registerController();

        }

        private void Start()
        {
			
            connectNet();
            loadResource();
		
           
        }

        /// <summary>
        /// 获取当前系统字体
        /// </summary>
        /// <returns></returns>
        public Font getFont()
        {
			string inistr =string.Empty;
            if (!string.IsNullOrEmpty(inistr))
            {
                isChinese = inistr.Equals("schinese");

            }
            else
            {

                // Any system language other than Chinese, simplified or traditional, falls back to
                // EnFont. This method also sets isChinese as a side effect.
                isChinese = Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.ChineseTraditional;

            }
            if (isChinese)
            {
                return CnFont;
            }
            else
            {
                return EnFont;
            }
        }

        /// <summary>
        /// Sets isChinese from the system language alone and passes the matching font to
        /// Utils.ChangeFont.
        /// </summary>
        protected void changeFont()
        {
            isChinese = Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.ChineseTraditional;
            if (isChinese)
            {
                Utils.ChangeFont(CnFont);
            }
            else
            {
                Utils.ChangeFont(EnFont);
            }
        }

        protected virtual void Update()
        {

            // FixedUpdate makes the same EventManager call with true; Timer advances only here,
            // once per rendered frame.
            EventManager.update(false);
            Timer.update();
        }

        protected virtual void FixedUpdate()
        {
            EventManager.update(true);
        }
        protected virtual void connectNet()
        {

           
        }

        protected virtual void loadResource()
        {
        }
    }
}
