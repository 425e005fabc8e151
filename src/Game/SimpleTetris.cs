/*
 * Plays a one-shot tetris animation that ends in released liquid, and the piece type decides which
 * variant plays. When the inspector-assigned longshape enters this trigger, that shape and the
 * gameboy_7 background are destroyed, gameboy_1's background is shown and the type becomes LONG. A
 * GAME_EXIT event calls startGame, which plays the animator state for the current type and, three
 * seconds later, hands the matching particle group to LiquidManager. GAME_STOP instead dispatches
 * GAME_EXIT_TRIGGER for the FC mini-game. The isLiquid and animationPlayed flags let the sequence
 * start at most once per instance.
 */
using FrameWork;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace Game
{
    public class SimpleTetris : BaseEntity
    {
        private const string gamebody_idele = "gameboy_idele";
        private const string gamebody_1     = "gameboy_1";
        private const string gamebody_2     = "gameboy_2"; 
        public GameObject longshape;
        private GameObject tetrisGame;
        private GameObject tetrisBox;
        private Animator terisAnimator;
        private LPParticleGroup lique1;
        private LPParticleGroup lique2;
        private SpriteRenderer gamebody1;
        private SpriteRenderer gamebody7;
        private TetrisType type = TetrisType.GUAIZI;
        private bool isLiquid = false;
        private bool isFcgameEntry = false;
        private bool animationPlayed = false;

        void Start()
        {
            tetrisGame = GoExtension.F(gameObject, "tetris_01");
            tetrisBox = GoExtension.F(gameObject, "gameBoy");
            isLiquid = false;
            terisAnimator = GoExtension.F<Animator>(tetrisGame, "game");
            lique1 = GoExtension.F<LPParticleGroup>(gameObject, "Lique/liquid1");
            lique2 = GoExtension.F<LPParticleGroup>(gameObject, "Lique/liquid7");
            gamebody1 = GoExtension.F<SpriteRenderer>(gameObject, "gameboy_1/bg");
            gamebody7 = GoExtension.F<SpriteRenderer>(gameObject, "gameboy_7/bg");
            // Stays hidden until a long shape enters; LongShapeEntry is the only place that shows
            // it.
            gamebody1.enabled = false;
            type = TetrisType.GUAIZI;
        }

        private void OnTriggerEnter2D(Collider2D collidedObject)
        {
            // Only the one object assigned to longshape counts; any other collider passing through
            // the trigger is ignored.
            if (collidedObject.gameObject == longshape)
            {
                LongShapeEntry(collidedObject.gameObject);
            }
        }

        private void LongShapeEntry(GameObject longShape)
        {
            // Because this is set before startGame runs, the later call plays gameboy_2 and
            // releases liquid7 instead of gameboy_1 and liquid1.
            type = TetrisType.LONG;
            if (longShape.gameObject.GetComponent<LPFixtureBox>())
            {
                // The fixture is removed through its own Delete call before the GameObject is
                // destroyed; shapes without an LPFixtureBox go straight to Destroy.
                longShape.gameObject.GetComponent<LPFixtureBox>().Delete();
            }
            Destroy(longShape.gameObject);
            Destroy(gamebody7.gameObject);
            gamebody1.enabled = true;
            EventManager.dispatchEvent((int)GameState.GAME_FC_LONG_SHAPE_ENTRY);
        }

        //启动游戏
        public void startGame()
        {
            if (isLiquid)
            {
                return;
            }
            if (animationPlayed) {
                return;
            }
            if (terisAnimator != null)
            {
                // Set before anything plays, so any later call, including another GAME_EXIT,
                // returns at the first check.
                isLiquid = true;
                terisAnimator.enabled = true;
                if (type == TetrisType.GUAIZI)
                {
                    Debug.Log("play gamebody_1");
                    terisAnimator.Play(gamebody_1);
                    animationPlayed = true;
                }
                else
                {
                    Debug.Log("play gameboy_2");
                    terisAnimator.Play(gamebody_2);
                    animationPlayed = true;
                }
                // This only happens when an Animator was found. With a null animator neither flag
                // is set, so a later call can still start the sequence.
                StartCoroutine(showLiquid(3f));
            }
        }

        private IEnumerator showLiquid(float time)
        {

            // WaitForSeconds counts scaled time, so while Time.timeScale is 0 the liquid does not
            // appear.
            yield return new WaitForSeconds(time);
            // The type is read after the wait, so a long shape that enters during those three
            // seconds switches the release to lique2.
            if (type == TetrisType.GUAIZI)
            {
                LiquidManager.instance.showLiquid(lique1);
            }
            else
            {
                LiquidManager.instance.showLiquid(lique2);
            }
        }

        public override List<int> EventList
        {
            get
            {
                // A new list is built on every read. It holds the two IDs that handleEvent tests
                // for.
                List<int> list = new List<int>();
                list.Add((int)GameState.GAME_STOP);
                list.Add((int)GameState.GAME_EXIT);
                return list;
            }
        }

        public override void handleEvent(int eventID, params object[] paramList)
        {
            if (eventID == (int)GameState.GAME_STOP)
            {
                isFcgameEntry = false;
                // The FC mini-game type and the string "1" are passed as the event's parameters.
                EventManager.dispatchEvent((int)GameState.GAME_EXIT_TRIGGER, MiniGameType.FC, "1");
            }
            else if (eventID == (int)GameState.GAME_EXIT && isFcgameEntry == false)
            {
                startGame();
            }
        }
    }
}
