// Plug-in stand-in for the LiquidFun wrapper: a body as a component that keeps its index in the manager's registry,
// its fixtures and its velocities; forces have no effect, as there is no physics step.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LPBody : MonoBehaviour
{
    public bool Initialised;

    internal readonly List<LPFixture> fixtures = new List<LPFixture>();
    internal Vector2 linearVelocity;
    internal float angularVelocity;
    LPManager _manager;
    int _index = -1;
    IntPtr _ptr = IntPtr.Zero;

    /// <summary>
    /// Registers the body in the manager (a copy made by Instantiate gets its own entry) and attaches the fixtures
    /// on its GameObject.
    /// </summary>
    public void Initialise(LPManager manager)
    {
        if (manager == null)
        {
            return;
        }
        if (_manager != manager || _ptr == IntPtr.Zero)
        {
            Delete();
            _manager = manager;
            _index = manager.AddBody(this);
            _ptr = LPHandles.Add(this);
        }
        foreach (LPFixture fixture in GetComponents<LPFixture>())
        {
            if (fixture.body != this)
            {
                fixture.Initialise(this);
            }
        }
        Initialised = true;
    }

    /// <summary>
    /// The body's handle, or zero while it is not in a world.
    /// </summary>
    public IntPtr GetPtr()
    {
        return _ptr;
    }

    public void Delete()
    {
        foreach (LPFixture fixture in fixtures.ToArray())
        {
            fixture.Delete();
        }
        if (_manager != null)
        {
            _manager.allBodies.Remove(_index);
        }
        if (_ptr != IntPtr.Zero)
        {
            LPHandles.Remove(_ptr);
        }
        _manager = null;
        _index = -1;
        _ptr = IntPtr.Zero;
        linearVelocity = Vector2.zero;
        angularVelocity = 0f;
        Initialised = false;
    }

    public void ApplyForceToBody(Vector2 force)
    {
    }
}
