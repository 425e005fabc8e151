/*
 * 手推车以及砖块都有2个BoxCollider2D。其中有一个为子物体。
 * 该脚本挂载在子物体上，有一个public变量，挂载自己的母物体。
 * 并且同时将子物体的碰撞属性设为勾选isTrigger
 * 最终效果，当和其他Box类之间碰撞时，自身停下，但是不影响其他物体的碰撞行为
 */ 
using UnityEngine;
using FrameWork;

public class BoxcolliderTriger : MonoBehaviour {

    /// <summary>
    /// The one collider whose entry posts the notification and plays the sound.
    /// </summary>
    public BoxCollider2D Colloder;
	public SoundEvent enterSound;
	private bool played;
   
	// Use this for initialization
	void Start () {
        // The own collider is forced to be a trigger, so it reports contacts without blocking.
        if(GetComponent<BoxCollider2D>() != null)
            GetComponent<BoxCollider2D>().isTrigger =true;
    }
    /// <summary>
    /// 碰撞检测，发送通知
    /// </summary>
    /// <param name="collidedObject"></param>
    void OnTriggerEnter2D(Collider2D collidedObject)
    {
       // Compares collider references; the sound plays at most once for each component instance.
       if (collidedObject == Colloder)
        {
            NotificationCenter.DefaultCenter().PostNotification
              (this, "OnBoxTriggerEnter", collidedObject);
			if(enterSound!=null&&!played)
			{
				enterSound.handle(FMODUnity.EmitterGameEvent.None,gameObject);
				enterSound.play();
				played = true;
			}
        }
        else if (collidedObject.gameObject.name.Equals("cube_heart"))
       {
			// An object named "cube_heart" posts the same notification, but without the sound.
			NotificationCenter.DefaultCenter().PostNotification
			(this, "OnBoxTriggerEnter", collidedObject);
		}
    }
}
