/*
 * Moves one balloon across the play area and turns it into liquid when it hits a trigger. Init
 * places it at the left or right start edge by type, with a random height and horizontal speed.
 * Update slows that speed each frame and starts a climb once it drops to the game's rising limit.
 * On contact it reports its position and type as an event and destroys itself.
 */
using UnityEngine;
using FrameWork;

public class BalloonObject : MonoBehaviour {

	private float x_velocity;
	private float y_velocity;
	
	private Game.BalloonFightGame balloonGame;

	private bool inited = false;
	private bool enableYSpd = false;
	private int type = 1;
	/// <summary>
	/// Reads balloonGame, so it relies on Awake having already run.
	/// </summary>
	public void Init(int m_type){
		type = m_type;
		name = "player" + type;
		if(m_type == 1){
			transform.localPosition = new Vector3(balloonGame.minStartX,Random.Range(balloonGame.minStartY,balloonGame.maxStartY),0.2f);
		}else if(m_type == 2){
			transform.localPosition = new Vector3(balloonGame.maxStartX,Random.Range(balloonGame.minStartY,balloonGame.maxStartY),0.2f);
			
		}
		
		x_velocity = Random.Range(balloonGame.minStartVelocity, balloonGame.maxStartVelocity);
		y_velocity = balloonGame.velocityRisingSpdY;
		inited = true;
	}
	void Awake(){
		balloonGame = FindObjectOfType<Game.BalloonFightGame>();
	}
	void Update(){
		if (inited){
			float inSpeedY = 0;
			if (enableYSpd){
				inSpeedY = balloonGame.velocityRisingSpdY;
			}
			if (type == 1){
				transform.localPosition += new Vector3(x_velocity*Time.deltaTime,inSpeedY*Time.deltaTime,0);
				x_velocity -= balloonGame.velocityFallingSpdX*Time.deltaTime;
			}
			else if (type == 2){
				transform.localPosition += new Vector3(-x_velocity*Time.deltaTime,inSpeedY*Time.deltaTime,0);
				x_velocity -= balloonGame.velocityFallingSpdX*Time.deltaTime;
			}
			// With the default field values (start speed at most 1.2, limit 4) this holds on the
			// first frame, so balloons climb at once.
			if (x_velocity <= balloonGame.risingLimitSpd){
				enableYSpd = true;
			}
			if (x_velocity <= 0){
				x_velocity = 0;
			}
		}
	}

	void OnTriggerEnter(Collider col){
			EventManager.dispatchEvent(Const.E_WATER_FALLING_WHILE_PLAYING, transform.position.x, transform.position.y, transform.position.z, type);
		Destroy(gameObject);
	}
}
