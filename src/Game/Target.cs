/*
 * A gate marker that drives a PumpLiquid or an EmitLiquid, created at Start from its type and
 * registered with the EventManager loop. Update forwards changes of isOpen and frequency to them.
 * openTarget can open it for a set time, after which Update closes it. When IsShowLine is set, a
 * scrolling line is drawn from source to this gate.
 */
using UnityEngine;
using FrameWork;
using Game;

namespace Game
{
    public class Target : MonoBehaviour
    {  
        public Transform source;

        public E_GateType type;

        public bool isOpen;

        public int index;

		public float frequency = 0.5f;

		public bool isActive = true;

		private Vector2 _direct;

		private PumpLiquid _pump;

		private EmitLiquid _emit;

		private bool _lastOpen;

		private float _openTime;

		private float _lastFreq;

		private LineRenderer lineRender;
		private bool _isShowLine;
		/// <summary>
		/// The setter uses lineRender, which is fetched in Start, so it must not be set earlier.
		/// </summary>
		public bool IsShowLine{
			get{ return _isShowLine; }
			set{
				_isShowLine = value;
				lineRender.enabled = value;
			}
		}
		public Color lineColor = Color.blue;

		private Vector3 _vert = new Vector3(0f, 0.5f, 0f);
		private Vector3 _horz = new Vector3(0.5f, 0f, 0f);

		// Use this for initialization
		void Start ()
		{
			// Seeding _lastOpen from isOpen keeps the first Update from re-sending the starting
			// state.
			_lastOpen = isOpen;
			// -1 means no auto-close timer is running.
			_openTime = -1f;
			_lastFreq = frequency;
			if (type == E_GateType.PUMP && _pump == null)
			{
				createPump();
			}
			if (type == E_GateType.EMITTER && _emit == null)
			{
				createEmitter();
			}
			lineRender = GetComponent<LineRenderer>();
		}


		void OnDrawGizmos()
		{
			Gizmos.color = Color.red;
			Gizmos.DrawLine(transform.position - _vert, transform.position + _vert);
			Gizmos.DrawLine(transform.position - _horz, transform.position + _horz);
			Gizmos.color = lineColor;
			if (source != null)
			{
				Gizmos.DrawLine(source.position, transform.position);
			}
		}

		Vector2 offset=Vector2.zero;
		public void disableTarget()
		{
			isOpen = false;
			// Calls Update directly so the closed state reaches the pump or emitter before
			// isActive stops all further updates.
			Update();
			isActive = false;
		}
		// Update is called once per frame
		void Update ()
		{
			if(!isActive)
				return;
			if (isOpen != _lastOpen)
			{

				if (_emit != null)
				{
					_emit.IsRunning = isOpen;
				}

				if (_pump != null)
				{
					_pump.IsRunning = isOpen;
				}

				_lastOpen = isOpen;
			}

			// Counts down only while open with a timer; for example, openTarget(2) sets isOpen
			// back to false after about 2 seconds, and the next Update passes that on.
			if (isOpen && _openTime > 0f)
			{
				_openTime -= Time.deltaTime;
				if (_openTime <= 0f)
				{
					isOpen = !isOpen;
				}
			}

			// An approximate float comparison, so only real changes are forwarded to the emitter.
			if (!Utils.equalFloat(_lastFreq, frequency))
			{
				if (_emit != null)
				{
					_emit.setFrequency(frequency);
				}
				_lastFreq = frequency;
			}
			if (IsShowLine && lineRender != null)
			{
				// Needs source whenever the line is shown.
				Vector2 sourcePos = source.position;
				Vector2 targetPos = this.transform.position;
				Vector2 diffPosition = sourcePos - targetPos;
                lineRender.SetWidth (0.3f, 0.3f);
                lineRender.SetPositions(new Vector3[] { sourcePos, targetPos });

				// The offset moves by 20 a second, so the line texture scrolls at a steady speed.
				offset.x -= Time.deltaTime*20;
				// The texture repeats twice per unit of length, so a 3-unit line gets a scale of 6
				// and keeps an even pattern density.
				Vector2 scale = new Vector2(diffPosition.magnitude*2,1);
				lineRender.material.SetTextureScale ("_MainTex",scale);
				lineRender.material.SetTextureOffset ("_MainTex",offset);
			}
		}

		/// <summary>
		/// Draws the centre line, and for each i from 1 draws two copies offset 0.005 to either
		/// side across the line; sin and cos are the line's angle.
		/// </summary>
		void drawGizmosLine(int size,Vector3 start,Vector3 end)
		{
			float offsetGap=0.005f;
			start.z = 0;
			end.z = 0;
			float distance = Vector3.Distance (start, end);
			float sin = (end.y - start.y) / distance;
			float cos = (end.x - start.x) / distance;
			for (int i = 0; i < size; i++) {
				if(i==0)
					Gizmos.DrawLine (start, end);
				else
				{
					float xLeft = start.x-offsetGap*sin;
					float yLeft = start.y+offsetGap*cos;
					float xRightStart = end.x-offsetGap*sin;
					float yRightStart = end.y+offsetGap*cos;
					Gizmos.DrawLine (new Vector3(xLeft,yLeft), new Vector3(xRightStart,yRightStart));

					float xRight = start.x+offsetGap*sin;
					float yRight = start.y-offsetGap*cos;
					float xRightEnd = end.x+offsetGap*sin;
					float yRightEnd = end.y-offsetGap*cos;
					Gizmos.DrawLine (new Vector3(xRight,yRight), new Vector3(xRightEnd,yRightEnd));
				}


			}
		}

		private void createPump()
		{
			// The pump takes its fixture from a parent; without one it logs an error and no pump
			// is created.
			LPFixture fixture = MonoExtension.GetParent<LPFixture>(this);
			if(fixture == null)
			{
				Debug.LogError("抽水事件的父物件必须绑定LPFixtureBox，创建pump失败!");
				return;
			}

			_pump = new PumpLiquid(this, fixture);
			EventManager.addLoop(_pump);

			_pump.IsRunning = isOpen;
		}

		private void createEmitter()
		{
			// The emitter needs a parent particle group; without one it logs an error and nothing
			// is created.
			LPParticleGroup parGroup = MonoExtension.GetParent<LPParticleGroup>(this);
			if(parGroup == null)
			{
				Debug.LogError("发射事件的父物件必须绑定LPParticleGroup!");
				return;
			}

			_emit = new EmitLiquid(this, parGroup, frequency);
			EventManager.addLoop(_emit);

			_emit.IsRunning = isOpen;
		}

		/// <summary>
		/// The first bool, if given, sets the state; otherwise the state toggles. Opening with time
		/// 0 or less starts no timer, so the gate stays open.
		/// </summary>
		public void openTarget(float time, params bool[] paramList)
		{
			bool hasParam = false;
			bool param = false;
			if (paramList.Length > 0)
			{
				hasParam = true;
				param = paramList[0];
			}

			if (hasParam)
			{
				isOpen = param;
			}
			else
			{
				isOpen = !isOpen;
			}

			if (isOpen)
			{
				_openTime = time;
			}
			else
			{
				_openTime = -1f;
			}
		}

		/// <summary>
		/// Returns the unnormalized vector from source to this gate; source must be set.
		/// </summary>
		public Vector2 getDirect()
		{
			Vector3 vec = transform.position - source.position;
			_direct.x = vec.x;
			_direct.y = vec.y;
			return _direct;
		}
	}

}
