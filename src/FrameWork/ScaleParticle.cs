/*
 * Each frame, scales every child particle system's start size by the magnitude of this object's
 * local scale, using base values captured in Awake. Where a system has a ParticleSystemRenderer,
 * its length and velocity scales are scaled the same way.
 */
using UnityEngine;

namespace FrameWork
{
public class ScaleParticle : MonoBehaviour {
 
    ParticleSystem[] particles;
    /// <summary>
    /// Flat list holding, for each system, start size and then, only if a renderer exists, length
    /// and velocity scale. Update reads it back in the same order, so the systems and renderers
    /// must not change after Awake.
    /// </summary>
    System.Collections.Generic.List<float> initialSizes = new System.Collections.Generic.List<float>();
    void Awake()
    {
        particles = gameObject.GetComponentsInChildren<ParticleSystem>();
        if (particles != null && particles.Length > 0)
        {
            foreach (ParticleSystem parti in particles)
            {
                //get all scale information
                initialSizes.Add(parti.startSize);

                ParticleSystemRenderer renderer = parti.GetComponent<ParticleSystemRenderer>();
                if (renderer)
                {
                    initialSizes.Add(renderer.lengthScale);
                    initialSizes.Add(renderer.velocityScale);
                }
            }
        }
    }

	public void Update () {
        int ix = 0;
        if (particles != null && particles.Length > 0)
        {
            foreach (ParticleSystem parti in particles)
            {
                // Magnitude, not a single axis: a scale of (1,1,1) has magnitude √3 ≈ 1.73, so
                // sizes become about 1.73 times the captured values.
                parti.startSize = initialSizes[ix++] * gameObject.transform.localScale.magnitude;
                ParticleSystemRenderer renderer = parti.GetComponent<ParticleSystemRenderer>();
                if (renderer)
                {
                    renderer.lengthScale = initialSizes[ix++] * gameObject.transform.localScale.magnitude;
                    renderer.velocityScale = initialSizes[ix++] * gameObject.transform.localScale.magnitude;
                }
            }
        }
    }
	}
}
