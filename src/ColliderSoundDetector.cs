/*
 * When an object named like target enters this trigger, plays triggerSound as a trigger-enter
 * emitter event; when an object named bike_01 enters, dispatches event 20014.
 */
using FrameWork;
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class ColliderSoundDetector : MonoBehaviour
{
    /// <summary>
    /// 触发的音效
    /// </summary>
    public SoundEvent triggerSound;
    public GameObject target;
    void OnTriggerEnter2D(Collider2D other)
    {
        if (triggerSound != null && other.gameObject.name == target.name)
        {
            triggerSound.handle(FMODUnity.EmitterGameEvent.TriggerEnter, gameObject);
        }
        if (other.name == "bike_01")
        {
            EventManager.dispatchEvent(20014);
        }
    }

}
