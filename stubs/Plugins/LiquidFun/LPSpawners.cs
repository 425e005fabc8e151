// Plug-in stand-in for the LiquidFun wrapper: the particle spawner and accelerator components; the accelerator keeps
// its Active switch, and spawning makes no particles, as nothing here steps the world.
using UnityEngine;

public abstract class LPSpawner : MonoBehaviour
{
    public void StartSpawning()
    {
    }

    public void StopSpawning()
    {
    }
}

public class LPParticleSpawner : LPSpawner
{
}

public class LPParticleAccelerator : MonoBehaviour
{
    public bool Active;
}
