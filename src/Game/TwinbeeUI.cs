/*
 * Controls the menu panel over the Twinbee game by wiring four child buttons: continue, restart,
 * exit and new game. Wiring also stores each SceneButton in btnList along with its index, so
 * hovering over a button selects it through that index. setShowMode swaps between the new-game
 * layout and the pause layout. IsInNewGame reports whether a new game has been started from this
 * panel yet. Continue and new game find the TwinbeeGame in the scene and call it directly, while
 * restart and exit broadcast events through EventManager; every handler resets the time scale to
 * 1.
 */
using System.Collections.Generic;
using UnityEngine;
using FrameWork;
using System.Linq;
using UnityEngine.UI;

namespace Game
{
    public class TwinbeeUI : BaseEntity
    {
        GameObject btnContinue = null;

        GameObject btnRestart = null;

        GameObject btnExit = null;

        GameObject btnNewGame = null;
        /// <summary>
        /// Entry i is the button whose index field is i, because setBtnClick takes the index from
        /// the list count before adding.
        /// </summary>
        List<SceneButton> btnList;
        int id;

        /// <summary>
        /// Starts true and becomes false after the first new game; nothing here sets it back to
        /// true.
        /// </summary>
        bool InNewGame = true;
        //// Use this for initialization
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

            // Time scale is restored before resuming, so the game does not continue with a paused
            // clock.
            Time.timeScale = 1.0f;
            this.gameObject.SetActive(false);

            ABootStrap.GetInstance<BootStrap>().playSnapEvent((int)TetrisSnapsEvent.PAUSEOUT);

            // FindObjectOfType searches the scene on every press.
            GameObject.FindObjectOfType<TwinbeeGame>().ContinueGame();
        }

        public void onRestart(GameObject obj)//new game
        {
            // This is the same restart event the Tetris menu sends, with the Twinbee restart value
            // as its payload.
            EventManager.dispatchEvent((int)EventSystem.ON_RESTART, (int)TetrisSnapsEvent.GAMETWINBEERESTART);
            ABootStrap.GetInstance<BootStrap>().playSnapEvent((int)TetrisSnapsEvent.PAUSEIN);
            Time.timeScale = 1.0f;
            this.gameObject.SetActive(false);

        }

        public void onExit(GameObject obj)
        {
            EventManager.dispatchEvent((int)EventSystem.ON_QUIT_GAME);
            // Quit, save config and clear cache are sent in the same order as in the Tetris menu.
            EventManager.dispatchEvent((int)EventSystem.ON_SAVE_CONFIG, true);
            EventManager.dispatchEvent((int)EventSystem.ON_CLEAR_CACHE);

            ABootStrap.GetInstance<BootStrap>().playSnapEvent((int)TetrisSnapsEvent.TETRISOUT);
            Time.timeScale = 1.0f;
        }

        public void onNewGame(GameObject obj)
        {
            Time.timeScale = 1.0f;

            this.gameObject.SetActive(false);

            ABootStrap.GetInstance<BootStrap>().playSnapEvent((int)TetrisSnapsEvent.PAUSEOUT);

            GameObject.FindObjectOfType<TwinbeeGame>().NewGame();
            // After this, IsInNewGame returns false for the rest of this panel's life.
            InNewGame = false;
        }
        delegate void func(GameObject obj);
        private void setBtnClick(GameObject btnObj, func onClick)
        {
            SceneButton btn = btnObj.GetComponent<SceneButton>();
            if (btn != null)
            {
                // For example, continue, restart, exit and newgame get indexes 0 to 3 when all
                // four have the component. A button without the component leaves no gap, so the
                // later buttons shift down by one.
                btn.index = btnList.Count;
                btnList.Add(btn);
                btn.onClick.AddListener(delegate
                {
                    onClick(btnObj);
                });
                btn.deleOnPointerEnter = onpointerEnter;
            }
        }
        public void onpointerEnter(SceneButton btn)
        {
            // Moves the UI selection to the button under the pointer.
            id = btn.index;
            btnList[id].Select();
        }

        public void setShowMode(bool isNewGame)
        {
            if (isNewGame)
            {
                // Exit is not touched here and keeps its current state in both layouts.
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
