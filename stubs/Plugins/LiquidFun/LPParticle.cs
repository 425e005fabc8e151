// Plug-in stand-in for the LiquidFun wrapper: the managed particle record, the particle/body contact record and the
// particle material; plain data.
using System;
using UnityEngine;

/// <summary>
/// One particle as the game reads and writes it. _Color is a Unity colour (0-1); the native buffers carry 0-255.
/// </summary>
[Serializable]
public class LPParticle
{
    public Vector3 Position;
    public Color _Color;
    public float LifeTime;
    public float Weight;
    public Vector3 Velocity;
    public int UserData;

    // The group that created this particle, when one did.
    [NonSerialized]
    internal object group;
}

public struct LPSystemFixPartContact
{
    public int BodyIndex;
    public int ParticleIndex;
}

/// <summary>
/// The stand-in keeps no material flags, so every material is plain water (flags 0).
/// </summary>
public class LPParticleMaterial
{
    public int GetInt()
    {
        return 0;
    }
}
