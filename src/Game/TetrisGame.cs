/*
 * Drives the game through Unity time and host events: startGame freezes time behind the menu,
 * onNewGame resets isGameOver, restarts time and begins one or both boards, and the boards report
 * back through addLines and playerOut. GameOver sets isGameOver, which those reports and the
 * Escape toggle check, so one game ends once. A win records the game in the saved config and exits
 * after five seconds; a loss asks the host to replay after three.
 */
using System.Collections;
using FrameWork;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The falling-block FC game on the "Prefab/Tetris" root. TerisUI starts it with one board (SINGLE) or two
    /// (MULTI). A single game is won by clearing linesToWin rows and lost when its board tops out; in MULTI the
    /// board that tops out loses and the other side wins.
    /// </summary>
    public class TetrisGame : FcGameBase
    {
        public TerisUI terisUI;
        public TetrisPlayer player01;
        public TetrisPlayer player02;
        public int linesToWin = 10;

        public override void startGame()
        {
            terisUI.gameObject.SetActive(true);
            terisUI.setUIType(TerisUIType.NEWGAME);
            ABootStrap.GetInstance<BootStrap>().playSnapEvent((int)TetrisSnapsEvent.PAUSEIN);
            Time.timeScale = 0;
        }

        public override void reStartGame(PlayType type)
        {
            // Only the menu modes start a game at once; Edit or a board side reopens the start
            // menu.
            if (type == PlayType.SINGLE || type == PlayType.MULTI)
            {
                terisUI.gameObject.SetActive(false);
                onNewGame(type);
            }
            else
            {
                startGame();
            }
        }

        public override void onNewGame(PlayType type)
        {
            curPlayType = type;
            isGameOver = false;
            Time.timeScale = 1;
            // In MULTI the first board plays as PLAYER01 and the second is switched on as
            // PLAYER02; otherwise the second board stays inactive.
            player01.begin(type == PlayType.MULTI ? PlayType.PLAYER01 : PlayType.SINGLE);
            player02.gameObject.SetActive(type == PlayType.MULTI);
            if (type == PlayType.MULTI)
            {
                player02.begin(PlayType.PLAYER02);
            }
        }

        public void gameStart()
        {
            Time.timeScale = 1;
        }

        void Update()
        {
            // Escape toggles the pause menu, except in Edit or after the game ended: opening gives
            // the PAUSE layout, scale 0 and the pause-in snapshot, while closing restores scale 1
            // and plays pause-out.
            if (curPlayType == PlayType.Edit || isGameOver || !Input.GetKeyDown(KeyCode.Escape))
            {
                return;
            }
            bool open = !terisUI.gameObject.activeSelf;
            terisUI.gameObject.SetActive(open);
            if (open)
            {
                terisUI.setUIType(TerisUIType.PAUSE);
            }
            Time.timeScale = open ? 0 : 1;
            ABootStrap.GetInstance<BootStrap>().playSnapEvent((int)(open ? TetrisSnapsEvent.PAUSEIN : TetrisSnapsEvent.PAUSEOUT));
        }

        /// <summary>
        /// A board cleared rows.
        /// </summary>
        public void addLines(TetrisPlayer player)
        {
            // Only a single game is won by rows; with linesToWin 10, a board reaching 10 lines
            // wins once, since isGameOver then blocks repeats.
            if (curPlayType == PlayType.SINGLE && player.lines >= linesToWin && !isGameOver)
            {
                EventManager.dispatchEvent(EventKey.GAME_WIN_OVER, true);
                GameOver(true);
            }
        }

        /// <summary>
        /// A board topped out: the host shows gameover, or the other side's win, and in MULTI ends the game as won.
        /// </summary>
        public void playerOut(TetrisPlayer player)
        {
            if (isGameOver)
            {
                return;
            }
            EventManager.dispatchEvent(EventKey.GAME_WIN_OVER, false, player);
            // The board's own playType decides: a SINGLE board ends the game as lost, while a
            // MULTI board only sends PLAYER_GAMEOVER and leaves isGameOver false.
            if (player.playType == PlayType.SINGLE)
            {
                GameOver(false);
            }
            else
            {
                EventManager.dispatchEvent(EventKey.PLAYER_GAMEOVER);
            }
        }

        public override void GameOver(bool isWin)
        {
            isGameOver = true;
            SoundEvent sound = isWin ? this.Boot<BootStrap>().terisWinSound : this.Boot<BootStrap>().terisLoseSound;
            if (sound != null)
            {
                sound.play();
            }
            if (isWin)
            {
                Singleton<GConfig>.Instance.betaExtraGame.Add(Constant.ITEM_TETRIS_GAME);
                Singleton<GConfig>.Instance.saveData();
                StartCoroutine(ienumeratorGameOver());
            }
            else
            {
                StartCoroutine(ienumeratorReplayGame());
            }
        }

        IEnumerator ienumeratorGameOver()
        {
            // WaitForSeconds counts scaled time, so these delays run only while the time scale is
            // above zero.
            yield return new WaitForSeconds(5f);
            EventManager.dispatchEvent(EventID.EV_HIDE_ITEM, true);
            EventManager.dispatchEvent(EventKey.EXIT_GAME);
        }

        IEnumerator ienumeratorReplayGame()
        {
            yield return new WaitForSeconds(3f);
            EventManager.dispatchEvent(EventKey.REPLAY_GAME, Constant.ITEM_TETRIS_GAME);
        }
    }
}
