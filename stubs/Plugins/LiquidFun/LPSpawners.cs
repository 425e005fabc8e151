// Plug-in stand-in for the LiquidFun wrapper: the particle spawner and accelerator components. A spawning spawner
// makes one particle a fixed step at its position; an active accelerator pushes the particles inside its fixture.
using UnityEngine;

public abstract class LPSpawner : MonoBehaviour
{
    public int ParticleSystemImIn;
    public Color _Color = Color.white;
    public Vector2 InitialVelocity = Vector2.zero;

    bool _spawning;

    public void StartSpawning()
    {
        _spawning = true;
    }

    public void StopSpawning()
    {
        _spawning = false;
    }

    void FixedUpdate()
    {
        LPManager manager = _spawning ? FindObjectOfType<LPManager>() : null;
        LPParticleSystem system = manager != null ? manager.getParticle(ParticleSystemImIn) : null;
        if (system != null)
        {
            system.Add(transform.position, InitialVelocity, _Color, 0f, 0, null);
        }
    }
}

public class LPParticleSpawner : LPSpawner
{
}

public class LPParticleAccelerator : MonoBehaviour
{
    public bool Active;
    public int ParticleSystemImIn;
    public Vector2 Force = Vector2.up;

    void FixedUpdate()
    {
        LPFixture fixture = Active ? GetComponent<LPFixture>() : null;
        LPManager manager = fixture != null ? FindObjectOfType<LPManager>() : null;
        LPParticleSystem system = manager != null ? manager.getParticle(ParticleSystemImIn) : null;
        if (system != null)
        {
            Vector3 position = transform.position;
            system.ApplyForce(system.Inside(fixture, position.x, position.y, transform.eulerAngles.z * Mathf.Deg2Rad), Force);
        }
    }
}
