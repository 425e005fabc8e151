/*
 * Drives an in-game menu of four scene buttons. Awake finds the continue, restart, exit and
 * new-game children, wires each click to a handler and stores the buttons in order, so hovering
 * one selects it. Every handler resets Time.timeScale to 1. Continue, restart and new game also
 * hide the menu, while restart and exit dispatch EventManager events. setShowMode swaps which
 * buttons are visible, and IsInNewGame reports whether new game has been chosen yet.
 */
using UnityEngine;
using FrameWork;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Game
{
    public class BalloonFightUI : BaseEntity
    {
        GameObject btnContinue;
        GameObject btnRestart;
        GameObject btnExit;
        GameObject btnNewGame;
        private delegate void func(GameObject obj);
        private List<SceneButton> btnList;
        private int id;
        /// <summary>
        /// Starts true and only onNewGame clears it; nothing here sets it back.
        /// </summary>
        private bool InNewGame = true;
        // Use this for initialization
        void Awake()
        {
            btnList = new List<SceneButton>();
            btnContinue = this.gameObject.F("continue");
            btnRestart = this.gameObject.F("restart");
            btnExit = this.gameObject.F("exit");
            btnNewGame = this.gameObject.F("newgame");

            setBtnClick(btnContinue, onContinue);
            setBtnClick(btnRestart, onRestart);
            setBtnClick(btnExit, onExit);
            setBtnClick(btnNewGame, onNewGame);
        }

        void Start()
        {

        }

        public void onContinue(GameObject obj)
        {
            Time.timeScale = 1;
            this.gameObject.SetActive(false);
            ABootStrap.GetInstance<BootStrap>().playSnapEvent(2);
        }
        public void onRestart(GameObject obj)
        {
            // Restart is requested for GameConsoleType.BalloonFight before the menu hides and time
            // resumes.
            EventManager.dispatchEvent((int) BootStrap.BOOTSTPAPEVENT.BOOTSTRAP_RESTART, new object[] { (int)GameConsoleType.BalloonFight });
            Time.timeScale = 1;
            this.gameObject.SetActive(false);
            ABootStrap.GetInstance<BootStrap>().playSnapEvent(1);
        }
        public void onExit(GameObject obj)
        {
            // Exit leaves the menu active and sends three events in order: output mode, show the
            // item bar (true), then continue.
            EventManager.dispatchEvent((int)BootStrap.BOOTSTPAPEVENT.BOOTSTRAP_OUTPUTMODE, new object[] { });
            EventManager.dispatchEvent((int)ItemController.EItemSatuts.ItemSetShow, new object[] { true });
            EventManager.dispatchEvent((int)BootStrap.BOOTSTPAPEVENT.BOOTSTRAP_CONTINUE, new object[] { });
            Time.timeScale = 1;
            ABootStrap.GetInstance<BootStrap>().playSnapEvent(0);
        }
        private void onNewGame(GameObject obj) 
        {
            Time.timeScale = 1;
            this.gameObject.SetActive(false);
            InNewGame = false;
            ABootStrap.GetInstance<BootStrap>().playSnapEvent(2);
        }

        /// <summary>
        /// A button's index is its position in btnList, which onpointerEnter uses to look it back
        /// up. The lambda captures btnObj, so the handler receives the clicked object.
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
        /// Hovering selects the button by index, keeping mouse hover and the selected UI element in
        /// step.
        /// </summary>
        public void onpointerEnter(SceneButton btn)
        {
            this.id = btn.index;
            btnList[id].Select();
        }

        /// <summary>
        /// true shows only new game; false shows continue and restart and hides new game. The exit
        /// button is not touched.
        /// </summary>
        public void setShowMode(bool isNewGame)
        {
            if (isNewGame)
            {
                btnContinue.gameObject.SetActive(false);
                btnRestart.gameObject.SetActive(false);
                btnNewGame.gameObject.SetActive(true);
            }
			else
			{
                btnContinue.gameObject.SetActive(true);
                btnRestart.gameObject.SetActive(true);
                btnNewGame.gameObject.SetActive(false);
			}
        }

        public bool IsInNewGame()
        {
            return InNewGame;
        }
    }
}
