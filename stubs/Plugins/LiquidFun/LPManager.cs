// Plug-in stand-in for the LiquidFun wrapper: the world as a component that keeps its gravity, its particle systems
// and the registry of its bodies (allBodies, by body index).
using System;
using System.Collections.Generic;
using UnityEngine;

public class LPManager : MonoBehaviour
{
    // Systems made when the scene configured none: indices 0 to 3, the ones the game asks for.
    const int DefaultSystemCount = 4;

    public LPParticleSystem[] ParticleSystems;
    public Dictionary<int, LPBody> allBodies = new Dictionary<int, LPBody>();

    Vector2 _gravity = new Vector2(0f, -9.8f);
    int _nextBodyIndex;
    IntPtr _ptr = IntPtr.Zero;

    void Awake()
    {
        if (ParticleSystems == null || ParticleSystems.Length == 0)
        {
            ParticleSystems = new LPParticleSystem[DefaultSystemCount];
            for (int i = 0; i < DefaultSystemCount; i++)
            {
                ParticleSystems[i] = new LPParticleSystem();
            }
        }
        attachSystems();
    }

    void Start()
    {
        attachSystems();
    }

    /// <summary>
    /// The particle system at that index of ParticleSystems, or null.
    /// </summary>
    public LPParticleSystem getParticle(int index)
    {
        attachSystems();
        if (ParticleSystems == null || index < 0 || index >= ParticleSystems.Length)
        {
            return null;
        }
        return ParticleSystems[index];
    }

    public IntPtr GetPtr()
    {
        if (_ptr == IntPtr.Zero)
        {
            _ptr = LPHandles.Add(this);
        }
        return _ptr;
    }

    public void SetWorldGravity(Vector2 gravity)
    {
        _gravity = gravity;
    }

    public Vector3 getWorldGravity()
    {
        return new Vector3(_gravity.x, _gravity.y, 0f);
    }

    /// <summary>
    /// The body with a fixture over the point, or null.
    /// </summary>
    public LPBody TestPointForBody(float x, float y)
    {
        Vector2 point = new Vector2(x, y);
        foreach (LPBody body in allBodies.Values)
        {
            if (body == null)
            {
                continue;
            }
            foreach (LPFixture fixture in body.fixtures)
            {
                if (fixture != null && fixture.ContainsAtTransform(point))
                {
                    return body;
                }
            }
        }
        return null;
    }

    internal int AddBody(LPBody body)
    {
        int index = _nextBodyIndex++;
        allBodies[index] = body;
        return index;
    }

    // Systems set up after Awake (by a host, say) are numbered and joined to this world on first use.
    void attachSystems()
    {
        if (ParticleSystems == null)
        {
            return;
        }
        for (int i = 0; i < ParticleSystems.Length; i++)
        {
            LPParticleSystem system = ParticleSystems[i];
            if (system != null && system.manager != this)
            {
                system.Index = i;
                system.manager = this;
            }
        }
    }
}
