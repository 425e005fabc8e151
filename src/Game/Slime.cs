/*
 * Turns a slime blob's circle collider into a trigger and reacts to overlaps. If isSlime is set
 * and the blob touches a Slime of the other type, it dispatches GAME_OVER with false. While it
 * stays inside a collider tagged DestoryerSlime, it destroys this object's LP fixture and
 * dispatches ANIMATION_OVER with the parent GameObject.
 */
using UnityEngine;

namespace Game
{
    public class Slime : MonoBehaviour
    {
        public enum Slime_Type
        {
            SLIMEA,
            SLIMEB
        }
        public bool isSlime = false;
        public Slime_Type type;
        void Start()
        {
            CircleCollider2D collider = GetComponent<CircleCollider2D>();
            if(collider != null)
            {
                // Trigger mode makes overlaps raise the OnTrigger callbacks below instead of a
                // physical collision response.
                collider.isTrigger = true;
            }
        }

        void Update()
        {
            
        }

        private void OnTriggerEnter2D(Collider2D collidedObject)
        {
            Slime slime = collidedObject.GetComponent<Slime>();
            if (slime != null)
            {
                // Only the instance with isSlime set reports. Contact with a same-type slime, or
                // with a collider that has no Slime component, never ends the game.
                if (slime.type != this.type&&isSlime)
                {
                    Debug.Log("Slime script send gameover 44");
                    FrameWork.EventManager.dispatchEvent((int)Game.GameState.GAME_OVER, false);
                }
            }
        }

        private void OnTriggerStay2D(Collider2D collidedObject)
        {
            if(collidedObject.tag == "DestoryerSlime")
            {
                LPShapeTools.DestroyLPFixture(gameObject);
                // This uses Stay rather than Enter, so it fires on every physics step for as long
                // as the overlap lasts. It needs this object to have a parent transform.
                FrameWork.EventManager.dispatchEvent((int)Game.GameState.ANIMATION_OVER, gameObject.transform.parent.gameObject);
            }
        }
    }
}
