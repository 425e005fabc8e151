/*
 * Starts a sound when the attached LPBody spins faster than limitVelocity and stops it through
 * AudioManager once it slows down; soundIsPlaying makes each change happen only once.
 */
using UnityEngine;
using FrameWork;
using FMODUnity;

public class WaterWheelSoundDetector : MonoBehaviour {

    private LPBody waterWheel;
    public float limitVelocity = 0.2f;
    public SoundEvent sound;

    private bool soundIsPlaying;


    void Start()
    {
        this.waterWheel = this.GetComponent<LPBody>();
    }
	
	void Update () 
    {
        if (LPAPIBody.GetBodyAngularVelocity(waterWheel.GetPtr()) > limitVelocity && !soundIsPlaying && sound != null)
        {
            this.sound.handle(EmitterGameEvent.None, this.gameObject);
            this.sound.play();
            Debug.Log("Start water wheel sound");
            soundIsPlaying = true;
        }
        // The comparison is inclusive, so with the default 0.2 an angular velocity of exactly 0.2
        // stops the sound while 0.21 starts it.
        if (LPAPIBody.GetBodyAngularVelocity(waterWheel.GetPtr()) <= limitVelocity && soundIsPlaying && sound != null)
        {
            AudioManager.instance.stopSound(sound);
            Debug.Log("End water wheel sound");
            soundIsPlaying = false;
        }
	}
}
