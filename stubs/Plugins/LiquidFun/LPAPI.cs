// Plug-in stand-in for the LiquidFun wrapper: the LPAPI calls the game makes into the native library, answered from
// the managed bodies and particle systems; buffers come back in the native layout (a leading count, then data).
using System;
using UnityEngine;

public static class LPAPIParticleSystems
{
    static readonly LPBuffer _inShape = new LPBuffer();

    /// <summary>
    /// Ints: the number of particles inside the shape placed at (x, y) and turned by angle radians, then their indices.
    /// </summary>
    public static IntPtr GetParticlesInShape(IntPtr world, IntPtr particleSystem, IntPtr shape, float x, float y, float angle)
    {
        LPParticleSystem system = LPHandles.Get<LPParticleSystem>(particleSystem);
        LPFixture fixture = LPHandles.Get<LPFixture>(shape);
        if (system == null || fixture == null)
        {
            return _inShape.Write(new int[] { 0 });
        }
        return _inShape.Write(system.Inside(fixture, x, y, angle));
    }

    /// <summary>
    /// Destroys the particles inside the shape and returns how many there were.
    /// </summary>
    public static int DestroyParticlesInShape(IntPtr particleSystem, IntPtr shape, float x, float y, float angle, bool callDestructionListener)
    {
        LPParticleSystem system = LPHandles.Get<LPParticleSystem>(particleSystem);
        LPFixture fixture = LPHandles.Get<LPFixture>(shape);
        if (system == null || fixture == null)
        {
            return 0;
        }
        return system.Destroy(system.Inside(fixture, x, y, angle));
    }
}

public static class LPAPIParticles
{
    static readonly LPBuffer _details = new LPBuffer();

    /// <summary>
    /// Floats: the count, then for all the selected particles the positions (2 each), and, as asked, the colours
    /// (4 each, 0-255), lifetimes, weights, velocities (2 each) and user data, one block after another.
    /// </summary>
    public static IntPtr GetSelectedParticlesDetails(IntPtr particleSystem, int[] countAndIndices, bool positions, bool colors,
        bool lifeTimes, bool weights, bool velocities, bool userData)
    {
        LPParticleSystem system = LPHandles.Get<LPParticleSystem>(particleSystem);
        int count = countAndIndices == null || countAndIndices.Length == 0 ? 0 : Math.Min(countAndIndices[0], countAndIndices.Length - 1);
        if (system == null || count < 0)
        {
            count = 0;
        }
        LPParticle[] selected = new LPParticle[count];
        for (int i = 0; i < count; i++)
        {
            int index = countAndIndices[i + 1];
            selected[i] = index >= 0 && index < system.Particles.Count ? system.Particles[index] : new LPParticle();
        }
        int size = (positions ? 2 : 0) + (colors ? 4 : 0) + (lifeTimes ? 1 : 0) + (weights ? 1 : 0) + (velocities ? 2 : 0) + (userData ? 1 : 0);
        float[] data = new float[count * size + 1];
        data[0] = count;
        int m = 1;
        if (positions)
        {
            for (int i = 0; i < count; i++)
            {
                data[m + i * 2] = selected[i].Position.x;
                data[m + i * 2 + 1] = selected[i].Position.y;
            }
            m += count * 2;
        }
        if (colors)
        {
            for (int i = 0; i < count; i++)
            {
                Color32 color = selected[i]._Color;
                data[m + i * 4] = color.r;
                data[m + i * 4 + 1] = color.g;
                data[m + i * 4 + 2] = color.b;
                data[m + i * 4 + 3] = color.a;
            }
            m += count * 4;
        }
        if (lifeTimes)
        {
            for (int i = 0; i < count; i++)
            {
                data[m + i] = selected[i].LifeTime;
            }
            m += count;
        }
        if (weights)
        {
            for (int i = 0; i < count; i++)
            {
                data[m + i] = selected[i].Weight;
            }
            m += count;
        }
        if (velocities)
        {
            for (int i = 0; i < count; i++)
            {
                data[m + i * 2] = selected[i].Velocity.x;
                data[m + i * 2 + 1] = selected[i].Velocity.y;
            }
            m += count * 2;
        }
        if (userData)
        {
            for (int i = 0; i < count; i++)
            {
                data[m + i] = selected[i].UserData;
            }
        }
        return _details.Write(data);
    }

    public static void DestroySelectedParticles(IntPtr particleSystem, int[] countAndIndices)
    {
        LPParticleSystem system = LPHandles.Get<LPParticleSystem>(particleSystem);
        if (system != null)
        {
            system.Destroy(countAndIndices);
        }
    }

    /// <summary>
    /// Each selected particle takes the force for one fixed step: its velocity changes by force / mass x step.
    /// </summary>
    public static void ApplyForceToSelectedParticles(IntPtr particleSystem, int[] countAndIndices, float x, float y)
    {
        LPParticleSystem system = LPHandles.Get<LPParticleSystem>(particleSystem);
        if (system != null)
        {
            system.ApplyForce(countAndIndices, new Vector2(x, y));
        }
    }

    /// <summary>
    /// Makes one particle; the colour is in 0-255. Returns its index, or -1 without a system.
    /// </summary>
    public static int CreateParticleInSystem(IntPtr particleSystem, int flags, float x, float y, float velocityX, float velocityY,
        int r, int g, int b, int a, float lifeTime)
    {
        LPParticleSystem system = LPHandles.Get<LPParticleSystem>(particleSystem);
        if (system == null)
        {
            return -1;
        }
        Color32 color = new Color32((byte)Mathf.Clamp(r, 0, 255), (byte)Mathf.Clamp(g, 0, 255), (byte)Mathf.Clamp(b, 0, 255),
            (byte)Mathf.Clamp(a, 0, 255));
        return system.Add(new Vector2(x, y), new Vector2(velocityX, velocityY), color, lifeTime, 0, null);
    }
}

public static class LPAPIParticleGroups
{
    /// <summary>
    /// The force is shared out over the group's particles, for one fixed step.
    /// </summary>
    public static void ApplyForceToParticleGroup(IntPtr particleGroup, float x, float y)
    {
        LPParticleGroup group = LPHandles.Get<LPParticleGroup>(particleGroup);
        if (group != null)
        {
            group.ApplyForce(new Vector2(x, y));
        }
    }
}

public static class LPAPIBody
{
    static readonly LPBuffer _velocity = new LPBuffer();

    /// <summary>
    /// Forces act at the next physics step, and there is none here.
    /// </summary>
    public static void ApplyForceToCentreOfBody(IntPtr body, float x, float y)
    {
    }

    public static void SetBodyLinearVelocity(IntPtr body, float x, float y)
    {
        LPBody target = LPHandles.Get<LPBody>(body);
        if (target != null)
        {
            target.linearVelocity = new Vector2(x, y);
        }
    }

    /// <summary>
    /// Floats: x, then y.
    /// </summary>
    public static IntPtr GetBodyLinearVelocity(IntPtr body)
    {
        LPBody target = LPHandles.Get<LPBody>(body);
        Vector2 velocity = target != null ? target.linearVelocity : Vector2.zero;
        return _velocity.Write(new float[] { velocity.x, velocity.y });
    }

    public static float GetBodyAngularVelocity(IntPtr body)
    {
        LPBody target = LPHandles.Get<LPBody>(body);
        return target != null ? target.angularVelocity : 0f;
    }
}
