/*
 * Each fixed-step loop pushes the particles inside one fixture's shape along the target's
 * direction, with a force scaled by the pump strength read from BootStrap at construction; it
 * stays stopped until IsRunning is set.
 */
using System;
using UnityEngine;
using FrameWork;

namespace Game
{
    public class PumpLiquid:BaseLoop
    {
	    
		private Target _target;
        private IntPtr _shapePtr;

        private Transform _shapeTrans;
		
		private float _strength;
		
		private LPManager _lpMan;
		
		private int _index;
		
	    public PumpLiquid(Target target, LPFixture pf)
	    {
		    LoopInFixed = true;
		    IsRunning = false;
			_strength = this.Boot<BootStrap>().pumpStrength ;
			_lpMan = this.Boot<BootStrap>().LpManager;
			_shapePtr = pf.GetShape();
            _shapeTrans = pf.transform;
			_target = target;
			_index = target.index;
	    }
	    

	    public override void loop()
	    {
		    if (_target.source == null || _shapePtr.isPtrEmpty())
		    {
			    return;
		    }
		    LPParticleSystem _particleSys = _lpMan.getParticle(_index);
            int[] IDs = _particleSys.GetParticlesInShape(_shapePtr, _shapeTrans);
			// The force is applied only when at least two particles are inside the shape.
			if (IDs.Length > 1){
				 Vector2 Force = _target.getDirect()*_strength;
				 LPAPIParticles.ApplyForceToSelectedParticles(_particleSys.GetPtr(), IDs, Force.x, Force.y);
			}


	    }
    }
}
