/*
 * Emits a particle group from a target at a set interval, timed with Time.realtimeSinceStartup
 * rather than scaled time. Each emission launches the group along the target's current direction,
 * into the particle system chosen by the target's index.
 */
using UnityEngine;
using FrameWork;

namespace Game
{
    //调用的时候直接 _emitLiquid = new.., 开始和停止有_emitLiquid.IsRunning = true/false来控制
    public class EmitLiquid:BaseLoop
    {
	    private float _realTime;
		private Target _target;
        private LPParticleGroup _pg;
		
		private float _frequency;
		
		private LPManager _lpMan;
		
		private int _index;
		
	    /// <summary>
	    /// Starts stopped; set IsRunning to true to begin emitting a group every frequency seconds
	    /// of real time.
	    /// </summary>
	    public EmitLiquid(Target target, LPParticleGroup pg, float frequency)
	    {
		    LoopInFixed = true;
		    IsRunning = false;
			_lpMan = this.Boot<BootStrap>().LpManager;
			_pg = pg;
			_target = target;
			_index = target.index;
			
			setFrequency(frequency);
			
	    }
	  
	    public void setFrequency(float frequency){
		    _frequency = frequency;
		    // Zero or negative input becomes the 0.01-second floor.
		    if (_frequency <= 0.01f){
			    _frequency = 0.01f;
		    }
	    }

	    public override void loop()
	    {
		    if (_target.source == null || _pg == null)
		    {
			    return;
		    }
		    if (Time.realtimeSinceStartup > _realTime)
		    {
			    _pg.LinearVelocity = _target.getDirect();
			    _pg.Initialise(_lpMan.getParticle(_index));
				    // The next emission is due one interval after this one, so a loop that skips
				    // several intervals emits once, not in a burst.
				    _realTime = Time.realtimeSinceStartup + _frequency;
									
		    }
	    }
	    
	    public override bool IsRunning
	    {
		    get
		    {
			    return base.IsRunning;
		    }
		
		    set
		    {
			    base.IsRunning = value;
			    // Backdating by one second makes the next loop emit at once after any change of
			    // IsRunning.
			    _realTime = Time.realtimeSinceStartup - 1;
		    }
	    }
    }
}
