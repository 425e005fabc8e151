/*
 * Drives a menu panel with four buttons, each wired in Awake to a handler. Every handler plays a
 * snapshot event through BootStrap and sets Time.timeScale back to 1. setShowMode switches between
 * a new-game layout and a continue/restart layout. Hovering a button selects it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using FrameWork;

namespace Game
{

    public class MariobrosUI : BaseEntity
    {

        public GameObject btnContinue;
        public GameObject btnRestart;
        public GameObject btnExit;
        public GameObject btnNewGame;


        /// <summary>
        /// Buttons in wiring order; each SceneButton's index is its position here, which
        /// onpointerEnter relies on.
        /// </summary>
        private List<SceneButton> btnList;
        private int id = 0;

        private delegate void func(GameObject obj);

        private bool InNewGame = true;

        void Awake()
        {
            btnList = new List<SceneButton>();
            setBtnClick(btnContinue, onContinue);
            setBtnClick(btnRestart, onRestart);
            setBtnClick(btnExit, onExit);
            setBtnClick(btnNewGame, onNewGame);
        }

        void Start()
        {
            
            
        }

        public void onContinue( GameObject obj)
        {
            ABootStrap.GetInstance<BootStrap>().playSnapEvent(2);
            Time.timeScale = 1;
            this.gameObject.SetActive(false);
        }

        public void onRestart(GameObject obj)
        {
           
            // Unlike continue, restart dispatches a menu data load before resuming.
            EventManager.dispatchEvent(SaveEventType.LOAD_MENU_DATA, 7);
            ABootStrap.GetInstance<BootStrap>().playSnapEvent(1);
            Time.timeScale = 1;
            this.gameObject.SetActive(false);
        }

        public void onExit(GameObject obj)
        {
            // Exit saves progress and switches the sound state (BGM on, loops stopped), but unlike
            // the other handlers it leaves the panel active.
            EventManager.dispatchEvent(SaveEventType.SAVE_PROCESS);

            EventManager.dispatchEvent(SoundEventType.BGM, true);
           
            EventManager.dispatchEvent(SoundEventType.STOP_LOOP_SOUND);
            ABootStrap.GetInstance<BootStrap>().playSnapEvent(0);
            Time.timeScale = 1;

        }

        private void onNewGame(GameObject obj)
        {
            ABootStrap.GetInstance<BootStrap>().playSnapEvent(2);
            Time.timeScale = 1;
            this.gameObject.SetActive(false);
            // Only this handler clears InNewGame, which IsInNewGame reports.
            InNewGame = false;
        }

        private void setBtnClick(GameObject btnObj, func onClick)
        {
            SceneButton btn = btnObj.GetComponent<SceneButton>();
            // The index is read before Add, so it equals the button's position in btnList.
            btn.index = btnList.Count;
            btnList.Add(btn);

            if (btn != null)
            {
                btn.onClick.AddListener(()=> {
                    onClick(btnObj);
                });
                btn.deleOnPointerEnter = this.onpointerEnter;
            }
        }

        public void onpointerEnter(SceneButton btn)
        {
            this.id = btn.index;
            // Keeps id in step with the hovered button, so the selection follows the pointer.
            btnList[id].Select();
        }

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
