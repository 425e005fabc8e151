/*
 * A fish unit whose alive and dead looks are switched by setFishState. When an Animal-tagged
 * collider touches it, it is marked dead, its own sprite is hidden and deadSprite shown, and
 * destroyFish runs five seconds later to remove its LP fixture and GameObject.
 */
using UnityEngine;


namespace Game
{
    public class Fish : BaseUnit
    {
        public Renderer deadSprite;
        public bool isDead;
        // Use this for initialization
        protected override void Awake()
        {
            base.Awake();
        }
        protected override void OnTriggerEnter2D(Collider2D collidedObject)
        {
            if (collidedObject.gameObject.tag == "Animal")
            {
                isDead = true;
                setFishState(false);
            }
        }

        public void setFishState(bool isAlive)
        {
            if (isAlive)
            {
                sprite.enabled = true;
                sprite.material.color = new Color(1, 1, 1, 1);
                deadSprite.material.color = new Color(1, 1, 1, 0);
            }
            else
            {
                sprite.enabled = false;
                deadSprite.material.color = new Color(1, 1, 1, 1);
                // Invoke finds destroyFish by name, so renaming that method silently stops the
                // delayed removal.
                Invoke("destroyFish", 5f);
            }
        }

        public void destroyFish()
        {
            LPShapeTools.DestroyLPFixture(gameObject);
            Destroy(gameObject);
        }
    }
}
