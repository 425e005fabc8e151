/*
 * Removes liquid particles and tagged objects inside a fixture while it is open. Each physics step
 * it deletes the particles of system index that lie in its shape, and its 2D trigger destroys
 * objects tagged "Destoryer" together with their fixtures. setOpen opens at once but closes only
 * after ten seconds.
 */
using System;
using UnityEngine;
using FrameWork;

namespace Game
{
    [RequireComponent(typeof(LPFixture))]
    public class Destroyer : MonoBehaviour
    {
	    public bool isOpen = false;
		public bool destroyItem = false;
		public bool destroyLiquid = true;
		public int index = 0;
		IntPtr _shapePtr;
		LPParticleSystem _particle;
		// Use this for initialization
		void Start () {
			_particle = LiquidManager.instance.LpMan.getParticle(index);
			_shapePtr = this.Get<LPFixture>().GetShape();
		}
		
		
		void OnTriggerEnter2D(Collider2D other)
		{
			
			if (destroyItem && isOpen
			    && other.gameObject.tag == "Destoryer"){
					LPFixture fixture = other.gameObject.Get<LPFixture>();
					if (fixture != null)
					{
						fixture.Remove();
					}
					GameObject.Destroy(other.gameObject);
			}
			
		}
		
		void FixedUpdate(){
			if (destroyLiquid && isOpen && !_shapePtr.isPtrEmpty() )
			{
                	LPAPIParticleSystems.DestroyParticlesInShape(_particle.GetPtr(), _shapePtr, this.transform.position.x, this.transform.position.y, 0.0f, false);
			}
		}
		public void setOpen(bool open){
			if (!open){
				this.Invoke("closeDestroy",10);
			}else{
				// Cancels a pending close, so a reopen is not shut by an earlier setOpen(false).
				CancelInvoke();
				isOpen = true;
			}
		}
		
		void closeDestroy(){
			isOpen = false;
		}
    }
}
