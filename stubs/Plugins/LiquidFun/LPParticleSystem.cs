// Plug-in stand-in for the LiquidFun wrapper: a particle system as a managed list of particles, indexed as the native
// buffer is; it answers shape and body-contact queries from the particles' stored positions (no physics step).
using System;
using System.Collections.Generic;
using UnityEngine;

public class LPParticleSystem
{
    // Spacing of the particles that a group lays out: three quarters of a particle diameter, as LiquidFun does.
    internal const float ParticleRadius = 0.05f;
    internal const float Stride = ParticleRadius * 2f * 0.75f;

    public int Index;
    public List<LPParticle> Particles = new List<LPParticle>();

    // Which fields GetSelectedParticlesDetails is asked for by the game's readers.
    public bool GetColors = true;
    public bool GetLifeTimes = true;
    public bool GetWeights = true;
    public bool GetVelocities = true;
    public bool GetUserData = true;
    public bool GetGroupData;

    internal LPManager manager;
    IntPtr _ptr = IntPtr.Zero;

    public int partsNum
    {
        get { return Particles.Count; }
    }

    public IntPtr GetPtr()
    {
        if (_ptr == IntPtr.Zero)
        {
            _ptr = LPHandles.Add(this);
        }
        return _ptr;
    }

    /// <summary>
    /// Adds a copy of the particle, so the caller may reuse its LPParticle for the next one.
    /// </summary>
    public void CreateParticle(LPParticle particle, int flags = 0)
    {
        Add(particle.Position, particle.Velocity, particle._Color, particle.LifeTime, particle.UserData, null);
    }

    /// <summary>
    /// The indices of the particles inside the shape placed at the transform, with the count first.
    /// </summary>
    public int[] GetParticlesInShape(IntPtr shape, Transform shapeTransform)
    {
        LPFixture fixture = LPHandles.Get<LPFixture>(shape);
        if (fixture == null || shapeTransform == null)
        {
            return new int[] { 0 };
        }
        Vector3 position = shapeTransform.position;
        return Inside(fixture, position.x, position.y, shapeTransform.eulerAngles.z * Mathf.Deg2Rad);
    }

    /// <summary>
    /// Particles that lie inside a solid (non-sensor) fixture of a body in the world.
    /// </summary>
    public List<LPSystemFixPartContact> GetBodyContacts()
    {
        List<LPSystemFixPartContact> contacts = new List<LPSystemFixPartContact>();
        if (manager == null)
        {
            return contacts;
        }
        foreach (KeyValuePair<int, LPBody> pair in manager.allBodies)
        {
            LPBody body = pair.Value;
            if (body == null)
            {
                continue;
            }
            foreach (LPFixture fixture in body.fixtures)
            {
                if (fixture == null || fixture.IsSensor)
                {
                    continue;
                }
                for (int i = 0; i < Particles.Count; i++)
                {
                    if (fixture.ContainsAtTransform(Particles[i].Position))
                    {
                        LPSystemFixPartContact contact = new LPSystemFixPartContact();
                        contact.BodyIndex = pair.Key;
                        contact.ParticleIndex = i;
                        contacts.Add(contact);
                    }
                }
            }
        }
        return contacts;
    }

    /// <summary>
    /// The velocity change a force gives one particle in one fixed step; a particle's mass is its stride squared
    /// (density 1), as LiquidFun has it.
    /// </summary>
    internal static Vector3 Impulse(Vector2 force)
    {
        return (Vector3)(force * (Time.fixedDeltaTime / (Stride * Stride)));
    }

    internal void ApplyForce(int[] countAndIndices, Vector2 force)
    {
        int count = countAndIndices == null || countAndIndices.Length == 0 ? 0 : Math.Min(countAndIndices[0], countAndIndices.Length - 1);
        for (int i = 1; i <= count; i++)
        {
            int index = countAndIndices[i];
            if (index >= 0 && index < Particles.Count)
            {
                Particles[index].Velocity += Impulse(force);
            }
        }
    }

    internal int Add(Vector2 position, Vector2 velocity, Color color, float lifeTime, int userData, object group)
    {
        LPParticle stored = new LPParticle();
        stored.Position = new Vector3(position.x, position.y, 0f);
        stored.Velocity = new Vector3(velocity.x, velocity.y, 0f);
        // Kept at the native precision: one byte a channel.
        Color32 native = color;
        stored._Color = native;
        stored.LifeTime = lifeTime;
        stored.UserData = userData;
        stored.group = group;
        Particles.Add(stored);
        return Particles.Count - 1;
    }

    internal int[] Inside(LPFixture fixture, float x, float y, float angle)
    {
        List<int> found = new List<int>();
        found.Add(0);
        for (int i = 0; i < Particles.Count; i++)
        {
            if (fixture.Contains(Particles[i].Position, x, y, angle))
            {
                found.Add(i);
            }
        }
        found[0] = found.Count - 1;
        return found.ToArray();
    }

    /// <summary>
    /// Removes the particles at the given indices (a leading count, then the indices), highest index first.
    /// </summary>
    internal int Destroy(int[] countAndIndices)
    {
        if (countAndIndices == null || countAndIndices.Length == 0)
        {
            return 0;
        }
        int count = Math.Min(countAndIndices[0], countAndIndices.Length - 1);
        SortedSet<int> indices = new SortedSet<int>();
        for (int i = 1; i <= count; i++)
        {
            int index = countAndIndices[i];
            if (index >= 0 && index < Particles.Count)
            {
                indices.Add(index);
            }
        }
        foreach (int index in indices.Reverse())
        {
            Particles.RemoveAt(index);
        }
        return indices.Count;
    }

    internal int DestroyGroup(object group)
    {
        return Particles.RemoveAll(p => p.group == group);
    }

    internal int CountGroup(object group)
    {
        int count = 0;
        foreach (LPParticle particle in Particles)
        {
            if (particle.group == group)
            {
                count++;
            }
        }
        return count;
    }
}
