/*
 * A ToyCar that stops on any OnBoxTriggerEnter notification, and plays the bicycle sound only the
 * first time its exhaust is opened.
 */
using UnityEngine;
using FrameWork;
using Game;

public class Bicycle : ToyCar {

	private const string MSG_BICYCLECOLLIDER="MSG_BICYCLECOLLIDER";

	private bool played;

	protected override void registerMsg(){
		// The observer is registered by method name, so it must match the overridden handler.
		NotificationCenter.DefaultCenter().AddObserver(this,"OnBoxTriggerEnter");
	}

	protected override void OnBoxTriggerEnter(Notification note){

		stop();
	}

	public override void setOpenExhaustPipe(){
		setOpenTank ();
		if (!played) {
			var snd = MonoExtension.Boot<BootStrap> (this).bicycleSound;
			if (snd != null) {
				snd.handle (FMODUnity.EmitterGameEvent.None, gameObject);
				snd.play ();
			}
			played = true;
		}
	}

}
