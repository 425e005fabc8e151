/*
 * Pushes a slime particle group with a force that grows with the number of surrounding particles.
 * Each physics step counts the particles of system 1 within 0.6 of the slime's centre on both
 * axes, and applies force in proportion to how many exceed the slime's own count.
 */
using UnityEngine;

public class Buoyance : MonoBehaviour {


	public LPParticleGroupCircle slime;
	
	public float scale =0.1f;
	
	private LPManager lpman;
	private int partsNum;
	
	void Start()
	{
		lpman = FindObjectOfType<LPManager>();
		// The count is taken once, so later changes to the group size are not seen.
		partsNum=slime.GetParticleCount();
	}
	
	void FixedUpdate()
	{
		Vector3 center = slime.GetCenter();
		if(partsNum > 0)
		{
			int count=0;
			LPParticleSystem normalSystem =lpman.getParticle(1);
			var particles = normalSystem.Particles; // Get ManagedParticles.
			foreach(LPParticle particle in particles)
			{
				Vector2 diff = particle.Position-center;
				if(Mathf.Abs(diff.x)<0.6&&Mathf.Abs(diff.y)<0.6)
				{
					count+=1;
				}
				
			}
			if(count-partsNum >0)
			{
				// Example: 50 particles nearby, partsNum 30 and scale 0.1 give a force of 2.
				LPAPIParticleGroups.ApplyForceToParticleGroup(slime.GetPtr(),0,(count-partsNum)*scale);
			}
		}
	}

}
