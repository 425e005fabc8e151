// Plug-in stand-in for the LiquidFun wrapper: particle groups as components that, when initialised, lay their
// particles out in a system and keep track of the group they made last (its handle, centre and count).
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class LPParticleGroup : MonoBehaviour
{
    public int ParticleSystemImIn;
    public Color _Color = Color.white;
    public Vector2 LinearVelocity = Vector2.zero;
    public int UserData;

    LPParticleSystem _system;
    object _group;
    IntPtr _ptr = IntPtr.Zero;

    /// <summary>
    /// Makes a new group of particles in the system at the component's position; each call makes another.
    /// </summary>
    public void Initialise(LPParticleSystem system)
    {
        if (system == null)
        {
            return;
        }
        _system = system;
        _group = new object();
        _ptr = LPHandles.Add(this);
        Vector3 position = transform.position;
        foreach (Vector2 point in Layout())
        {
            system.Add(new Vector2(position.x + point.x, position.y + point.y), LinearVelocity, _Color, 0f, UserData, _group);
        }
    }

    /// <summary>
    /// Destroys the particles of the last group made.
    /// </summary>
    public void Delete()
    {
        if (_group == null)
        {
            return;
        }
        _system.DestroyGroup(_group);
        LPHandles.Remove(_ptr);
        _system = null;
        _group = null;
        _ptr = IntPtr.Zero;
    }

    public IntPtr GetPtr()
    {
        return _ptr;
    }

    public int GetParticleCount()
    {
        return _group == null ? 0 : _system.CountGroup(_group);
    }

    /// <summary>
    /// The mean position of the last group's particles, or the component's position when it has none.
    /// </summary>
    public Vector2 GetCenter()
    {
        if (_group != null)
        {
            Vector2 sum = Vector2.zero;
            int count = 0;
            foreach (LPParticle particle in _system.Particles)
            {
                if (particle.group == _group)
                {
                    sum += (Vector2)particle.Position;
                    count++;
                }
            }
            if (count > 0)
            {
                return sum / count;
            }
        }
        return transform.position;
    }

    internal void ApplyForce(Vector2 force)
    {
        int count = GetParticleCount();
        if (count == 0)
        {
            return;
        }
        foreach (LPParticle particle in _system.Particles)
        {
            if (particle.group == _group)
            {
                particle.Velocity += LPParticleSystem.Impulse(force / count);
            }
        }
    }

    // Offsets of the particles from the component's position, in world units.
    internal abstract List<Vector2> Layout();
}

public class LPParticleGroupCircle : LPParticleGroup
{
    public float Radius = 0.5f;

    internal override List<Vector2> Layout()
    {
        Vector3 scale = transform.lossyScale;
        float radius = Radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
        float stride = LPParticleSystem.Stride;
        int steps = Mathf.FloorToInt(radius / stride);
        List<Vector2> points = new List<Vector2>();
        for (int j = -steps; j <= steps; j++)
        {
            for (int i = -steps; i <= steps; i++)
            {
                Vector2 point = new Vector2(i * stride, j * stride);
                if (point.sqrMagnitude <= radius * radius)
                {
                    points.Add(point);
                }
            }
        }
        return points;
    }
}
