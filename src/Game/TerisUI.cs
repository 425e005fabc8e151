/*
 * Controls the menu panel over the Tetris game. Awake finds five child button objects, wires each
 * SceneButton click to a handler, and starts in the NEWGAME layout. setUIType switches between the
 * start layout (single, multi, exit) and the pause layout (continue, restart, exit). Single and
 * multi start a new game on the linked TetrisGame and continue resumes it, while restart and exit
 * broadcast events through EventManager. Each handler plays a snapshot event on the BootStrap, and
 * most of them hide the panel. setUIType touches every button field, so it only works after Awake
 * has filled them in.
 */
using UnityEngine;
using FrameWork;

namespace Game
{
    public class TerisUI : BaseEntity
    {
        GameObject btnContinue = null;

        GameObject btnRestart = null;

        GameObject btnExit = null;
        GameObject btnSingle = null;
        GameObject btnMulti = null;

        /// <summary>
        /// Holds the current layout; setUIType and onSingle write it.
        /// </summary>
        [HideInInspector]
        public TerisUIType type;
        /// <summary>
        /// The single and multi handlers check it before use.
        /// </summary>
        public TetrisGame terisGame;
        //// Use this for initialization
        void Awake()
        {
            btnContinue = this.gameObject.F("continue");
            btnRestart = this.gameObject.F("restart");
            btnExit = this.gameObject.F("exit");
            btnSingle = this.gameObject.F("singler");
            btnMulti = this.gameObject.F("multi");

            setBtnClick(btnContinue, onContinue);
            setBtnClick(btnRestart, onRestart);
            setBtnClick(btnExit, onExit);
            setBtnClick(btnSingle, onSingle);
            setBtnClick(btnMulti, onMulti);
            // Starting in the new-game layout means only single, multi and exit are visible at
            // first.
            setUIType(TerisUIType.NEWGAME);

        }
        void Start()
        {
        }
        public void onSingle(GameObject obj)
        {

            if (terisGame)
            {
                terisGame.onNewGame(PlayType.SINGLE);
            }
            // The panel hides itself once the new game has been requested.
            this.gameObject.SetActive(false);

            ABootStrap.GetInstance<BootStrap>().playSnapEvent((int)TetrisSnapsEvent.PAUSEOUT);
            type = TerisUIType.START;
        }
        public void onMulti(GameObject obj)
        {

            if (terisGame)
            {
                terisGame.onNewGame(PlayType.MULTI);
            }
            this.gameObject.SetActive(false);

            ABootStrap.GetInstance<BootStrap>().playSnapEvent((int)TetrisSnapsEvent.PAUSEOUT);

        }
        public void setUIType(TerisUIType type)
        {
            this.type = type;


            // START and NEWGAME share the start layout; every other type gets the pause layout.
            if ((type == TerisUIType.START) || type == TerisUIType.NEWGAME)
            {
                btnSingle.SetActive(true);

                btnExit.SetActive(true);
                btnMulti.SetActive(true);

                btnContinue.SetActive(false);
                btnRestart.SetActive(false);


            }
            else
            {
                btnSingle.SetActive(false);
                btnMulti.SetActive(false);

                btnExit.SetActive(true);
                btnContinue.SetActive(true);
                btnRestart.SetActive(true);
            }
        }

        public void onContinue(GameObject obj)
        {
            terisGame.gameStart();

            ABootStrap.GetInstance<BootStrap>().playSnapEvent((int)TetrisSnapsEvent.PAUSEOUT);
            this.gameObject.SetActive(false);
        }



        public void onRestart(GameObject obj)
        {
            // Restart goes out as an EventManager event with the RESTART snapshot value as its
            // payload, not as a direct call on TetrisGame.
            EventManager.dispatchEvent((int)EventSystem.ON_RESTART, (int)TetrisSnapsEvent.RESTART);

            // Restores normal time scale so the restarted game does not keep a paused or slowed
            // clock.
            Time.timeScale = 1.0f;

            ABootStrap.GetInstance<BootStrap>().playSnapEvent((int)TetrisSnapsEvent.PAUSEIN);

            this.gameObject.SetActive(false);
        }

        public void onExit(GameObject obj)
        {
            // Quit, save config (with true) and clear cache are dispatched in that order, before
            // the exit snapshot plays.
            EventManager.dispatchEvent((int)EventSystem.ON_QUIT_GAME);
            EventManager.dispatchEvent((int)EventSystem.ON_SAVE_CONFIG, true);
            EventManager.dispatchEvent((int)EventSystem.ON_CLEAR_CACHE);

            ABootStrap.GetInstance<BootStrap>().playSnapEvent((int)TetrisSnapsEvent.TETRISOUT);

            Time.timeScale = 1.0f;
        }

        delegate void func(GameObject obj);
        /// <summary>
        /// Objects without a SceneButton component are skipped without error. The anonymous
        /// delegate captures btnObj, so each handler receives its own button's object.
        /// </summary>
        private void setBtnClick(GameObject btnObj, func onClick)
        {
            SceneButton btn = btnObj.GetComponent<SceneButton>();
            if (btn != null)
            {
                btn.onClick.AddListener(delegate
                {
                    onClick(btnObj);
                });
                // Hover goes to an empty handler.
                btn.deleOnPointerEnter = onpointerEnter;
            }
        }
        public void onpointerEnter(SceneButton btn)
        {
        }

    }



}
