/*
 * Gun driven by the game. shot() emits one particle into particle system 3 from the gun's
 * position, aimed along _target's direction at the game's current shot force. The game calls the
 * buff and colour methods when levels change, and the wind effect is hidden at Start.
 */
using UnityEngine;
using Game;

public class TwinbeeEmitter : MonoBehaviour {

	public LPParticleSystem fireSys;
	private LPManager LpMan;
	LPParticle bullet = new LPParticle();
	public LPParticleGroup _pg;
	public Target _target;
	private TwinbeeGame twinbeeGame;
	public ParticleSystem redParticle;
	public ParticleSystem blueParticle;
	public GameObject windParticle;

	//颜色变化
	private Color normalColor = new Color(168 / 255.0f, 247 / 255.0f, 1, 70 / 255.0f);
	private Color redColor = new Color(1, 0.4f, 0.4f, 70 / 255.0f);

	void Awake()
	{
		twinbeeGame = FindObjectOfType<TwinbeeGame>();
	}

	// Use this for initialization
	void Start () {
		LpMan = Object.FindObjectOfType<LPManager>();
		fireSys = LpMan.getParticle(3);
		_pg._Color = normalColor;
		bullet._Color = normalColor;
		windParticle.SetActive(false);
	}

	public void shot()
	{
		bullet.Position = this.transform.position;
		// The direction is normalised, so only getShotForce sets the speed, for example 250 at
		// shot level 3.
		bullet.Velocity = _target.getDirect().normalized * twinbeeGame.getShotForce();  

		fireSys.CreateParticle(bullet, 128);

		FrameWork.SoundEvent sound = FrameWork.MonoExtension.Boot<Game.BootStrap>(this).twinbeeShotSound;
		if(sound != null)
		{
			sound.play();
		}
	}

	public void getRedBuff()
	{
		// Plays only when not already running, so repeated pickups do not restart the effect.
		if(redParticle.isPaused || redParticle.isStopped)
		{
			redParticle.Play();
		}
	}

	public void getBlueBuff()
	{
		if(blueParticle.isPaused || blueParticle.isStopped)
		{
			blueParticle.Play();
		}
	}

	//0 常态 1 红色增强
	public void setShotColor(int type)
	{
		// Only 0 keeps the normal colour; any other value gives red.
		if(type == 0)
		{
			bullet._Color = normalColor;
		}
		else
		{
			bullet._Color = redColor;
		}
	}

	//0 无 1 风
	public void setWindParticle(bool show)
	{
		windParticle.SetActive(show);

	}


}
