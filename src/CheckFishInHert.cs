/*
 * When an Animal-tagged collider enters, schedules a Timer callback (5f) that destroys its Fish if
 * it still exists, and sends the fish-in-heart achievement event only for a fish not marked dead.
 */
using UnityEngine;
using FrameWork;
using Game;

public class CheckFishInHert : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D collidedObject)
    {
        if (collidedObject.tag == "Animal")
        {
            Fish fish = collidedObject.GetComponent<Fish>();
            Timer.create(() =>
            {
                if (fish)
                    fish.destroyFish();
            }, 5f, true, 1, null);

            // Only a live fish raises the achievement event.
            if (fish && !fish.isDead)
                EventManager.dispatchEvent(EventID.ACHIEVE_FISH_IN_HEART);
        }
    }
}
