/*
 * Base for a game mode. It holds the play type and a game-over flag and offers empty hooks to
 * override, and a restart just reruns startGame, ignoring the given type.
 */
using System;
using FrameWork;

namespace Game
{
    public class FcGameBase : BaseEntity
    {
        public PlayType curPlayType = PlayType.Edit;

        public bool isGameOver = false;

        public virtual void startGame()
        {}

        public virtual void reStartGame(PlayType type)
        {
            startGame();
        }

        public virtual void onNewGame(PlayType type)
        {}

        public virtual void GameOver(bool isWin)
        {}
    }
}
