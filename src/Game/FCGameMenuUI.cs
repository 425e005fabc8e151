/*
 * Main menu for four extra minigames plus an exit button. Awake finds the five child buttons,
 * wires each click through setBtnClick and gives the four game buttons a white tint and enabled
 * colliders. Start tags each game whose item ID is in GConfig's betaExtraGame list. When all four
 * are present it shows a generated code and writes that code to BetaCode.dat if the file does not
 * exist yet. Each game handler dispatches PLAY_EXTRA_GAME with its console type, followed by two
 * transition events; exit loads the SceneID_Logo2 scene.
 */
using UnityEngine;
using FrameWork;
using UnityEngine.UI;
using System.Collections.Generic;
using UIFrameWork;
using Game;
using System;

namespace Game
{
    public class FCGameMenuUI : BaseEntity
    {
        GameObject btnTetris;
		GameObject btnBalloonFight;
		GameObject btnMario;
        GameObject btnTwinbee;
        GameObject btnExit;
        private delegate void func(GameObject obj);
        private List<SceneButton> btnList;
        private int id;

        /// <summary>
        /// Tag objects that InitTags shows for each game whose item constant is in betaExtraGame.
        /// </summary>
        public GameObject tetrisTag;
        public GameObject balloonTag;
        public GameObject marioTag;
        public GameObject twinbeeTag;
        /// <summary>
        /// Holds the generated code when all four games are in betaExtraGame, otherwise an empty
        /// string.
        /// </summary>
        public TextMesh textBetaCode;
        

        private bool InNewGame = true;
        public FCGameMenuUI() { }
        public FCGameMenuUI(bool inNewGame)
        {
        }

        void Awake()
        {
            btnList = new List<SceneButton>();
            btnTetris = this.gameObject.F("tetris");
			btnBalloonFight = this.gameObject.F("balloonfight");
			btnMario = this.gameObject.F("mario");
            btnTwinbee = this.gameObject.F("twinbee");
            btnExit = this.gameObject.F("exit");

            setBtnClick(btnTetris, onTetris);
			setBtnClick(btnBalloonFight, onBalloonFight);
			setBtnClick(btnMario, onMario);
            setBtnClick(btnTwinbee, onTwinbee);
            setBtnClick(btnExit, onExit);

            // Every game button is set to a white tint with its collider enabled, so all four are
            // visible and clickable once Awake has run.
            btnTetris.GetComponent<SpriteRenderer>().color = Color.white;
            btnTetris.GetComponent<BoxCollider2D>().enabled = true;

            btnMario.GetComponent<SpriteRenderer>().color = Color.white;
            btnMario.GetComponent<BoxCollider2D>().enabled = true;


            btnBalloonFight.GetComponent<SpriteRenderer>().color = Color.white;
            btnBalloonFight.GetComponent<BoxCollider2D>().enabled = true;


            btnTwinbee.GetComponent<SpriteRenderer>().color = Color.white;
            btnTwinbee.GetComponent<BoxCollider2D>().enabled = true;
        }

        void Start()
        {
            InitTags();
			
        }

        void InitTags()
        {
            // Each tag is shown exactly when its item constant is in betaExtraGame and hidden
            // otherwise.
            if (Singleton<GConfig>.Instance.betaExtraGame.Contains(Constant.ITEM_TETRIS_GAME))
            {
                tetrisTag.SetActive(true);
            }
            else
            {
                tetrisTag.SetActive(false);
            }

            if (Singleton<GConfig>.Instance.betaExtraGame.Contains(Constant.ITEM_BALLOONFIGHT_GAME))
            {
                balloonTag.SetActive(true);
            }
            else
            {
                balloonTag.SetActive(false);
            }

            if (Singleton<GConfig>.Instance.betaExtraGame.Contains(Constant.ITEM_MARIOBROS_GAME))
            {
                marioTag.SetActive(true);
            }
            else
            {
                marioTag.SetActive(false);
            }

            if (Singleton<GConfig>.Instance.betaExtraGame.Contains(Constant.ITEM_TWINBEE_GAME))
            {
                twinbeeTag.SetActive(true);
            }
            else
            {
                twinbeeTag.SetActive(false);
            }

            // The code appears only when all four constants are present; if any is missing, the
            // text is cleared.
            if (Singleton<GConfig>.Instance.betaExtraGame.Contains(Constant.ITEM_TETRIS_GAME) &&
                Singleton<GConfig>.Instance.betaExtraGame.Contains(Constant.ITEM_BALLOONFIGHT_GAME) &&
                Singleton<GConfig>.Instance.betaExtraGame.Contains(Constant.ITEM_TWINBEE_GAME) &&
                Singleton<GConfig>.Instance.betaExtraGame.Contains(Constant.ITEM_MARIOBROS_GAME))
            {
                // The first three codes are joined with dashes and the fourth goes on a new line;
                // codes A, B, C, D give "A-B-C\r\nD". generateCode has to return at least four
                // entries.
                string[] codes = BetaUtil.generateCode();
                textBetaCode.text = codes[0] + "-" + codes[1] + "-" + codes[2] + "\r\n" + codes[3];


                // The file is written only once; an existing BetaCode.dat is left unchanged.
                if (!FrameWork.FileManager.isExists("BetaCode.dat"))
                {
                    string content = codes[0] + "-" + codes[1] + "-" + codes[2] + "\r\n" + codes[3];
                    JsonHelper.writeFileUnderExe("BetaCode.dat", content);
                }
            }
            else
            {
                textBetaCode.text = string.Empty;
            }
        }

        public void onTetris(GameObject obj)
        {
            Debug.Log("play tetris");

            // PLAY_EXTRA_GAME carries the console type first, then the before and after transition
            // events follow with empty arguments. The other game handlers repeat this order with
            // their own console type.
            EventManager.dispatchEvent((int)BootStrap.BOOTSTPAPEVENT.PLAY_EXTRA_GAME, new object[] { (int)GameConsoleType.Tetirs });
            EventManager.dispatchEvent((int)CVS_TRAN.CVS_TRAN_BEFORE_TETRIS, new object[] {});
            EventManager.dispatchEvent((int)CVS_TRAN.CVS_TRAN_AFTER_TETRIS, new object[] {});
        }

		public void onBalloonFight(GameObject obj)
		{
            Debug.Log("play balloonfight");

            EventManager.dispatchEvent((int)BootStrap.BOOTSTPAPEVENT.PLAY_EXTRA_GAME, new object[] { (int)GameConsoleType.BalloonFight });
            EventManager.dispatchEvent((int)CVS_TRAN.CVS_TRAN_BEFORE_TETRIS, new object[] {});
            EventManager.dispatchEvent((int)CVS_TRAN.CVS_TRAN_AFTER_TETRIS, new object[] { });
		}

		public void onMario(GameObject obj)
		{
            Debug.Log("play mario");

            EventManager.dispatchEvent((int)BootStrap.BOOTSTPAPEVENT.PLAY_EXTRA_GAME, new object[] { (int)GameConsoleType.Mario });
            EventManager.dispatchEvent((int)CVS_TRAN.CVS_TRAN_BEFORE_TETRIS, new object[] {});
            EventManager.dispatchEvent((int)CVS_TRAN.CVS_TRAN_AFTER_TETRIS, new object[] { });
		}

		public void onTwinbee(GameObject obj)
		{
            Debug.Log("play twinbee");

            EventManager.dispatchEvent((int)BootStrap.BOOTSTPAPEVENT.PLAY_EXTRA_GAME, new object[] { (int)GameConsoleType.TwinBee });
            EventManager.dispatchEvent((int)CVS_TRAN.CVS_TRAN_BEFORE_TETRIS, new object[] {});
            EventManager.dispatchEvent((int)CVS_TRAN.CVS_TRAN_AFTER_TETRIS, new object[] { });
		}

        public void onExit(GameObject obj)
        {
            Debug.Log("exit");

            // Exit loads the scene registered under SceneID_Logo2 in SceneInBuild.
            Singleton<DWSceneManager>.Instance.loadScene(UIResourceDefine.SceneInBuild[SceneID.SceneID_Logo2]);
        }
        
        
        
        /// <summary>
        /// Buttons get indexes 0 to 4 in Awake's call order (tetris, balloonfight, mario, twinbee,
        /// exit), and onpointerEnter uses these indexes to find them in btnList.
        /// </summary>
        private void setBtnClick(GameObject btnObj, func onClick)
        {
            SceneButton btn = btnObj.GetComponent<SceneButton>();
            btn.index = btnList.Count;
            btnList.Add(btn);
            if (btn != null)
            {
                btn.onClick.AddListener(() =>
                {
                    onClick.Invoke(btnObj);
                });
                btn.deleOnPointerEnter = onpointerEnter;
            }
        }

        /// <summary>
        /// Hovering a button makes it the selected one and stores its index in id.
        /// </summary>
        public void onpointerEnter(SceneButton btn)
        {
            this.id = btn.index;
            btnList[id].Select();
        }

    }
}
