// Plug-in stand-in for the LiquidFun wrapper: fixtures as components that keep their shape (box, polygon, circle,
// chain) and the body they are attached to; their shape handle answers point-in-shape queries.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class LPFixture : MonoBehaviour
{
    public Vector2 Offset = Vector2.zero;
    public bool IsSensor;
    public int CollisionGroupIndex;

    internal LPBody body;
    IntPtr _shape = IntPtr.Zero;

    /// <summary>
    /// Attaches the fixture to the body (or leaves it bodiless when body is null).
    /// </summary>
    public void Initialise(LPBody body)
    {
        detach();
        this.body = body;
        if (body != null && !body.fixtures.Contains(this))
        {
            body.fixtures.Add(this);
        }
    }

    public IntPtr GetShape()
    {
        if (_shape == IntPtr.Zero)
        {
            _shape = LPHandles.Add(this);
        }
        return _shape;
    }

    /// <summary>
    /// Takes the fixture out of the world; calling it again does nothing.
    /// </summary>
    public void Delete()
    {
        detach();
    }

    public void Remove()
    {
        detach();
    }

    void detach()
    {
        if (body != null)
        {
            body.fixtures.Remove(this);
            body = null;
        }
    }

    /// <summary>
    /// Whether a world point lies in the shape placed at (x, y) and turned by angle radians; the shape is scaled by
    /// the fixture's transform.
    /// </summary>
    internal bool Contains(Vector2 point, float x, float y, float angle)
    {
        float dx = point.x - x;
        float dy = point.y - y;
        float cos = Mathf.Cos(-angle);
        float sin = Mathf.Sin(-angle);
        Vector3 scale = transform.lossyScale;
        if (scale.x == 0f || scale.y == 0f)
        {
            return false;
        }
        Vector2 local = new Vector2((dx * cos - dy * sin) / scale.x, (dx * sin + dy * cos) / scale.y);
        return ContainsLocal(local);
    }

    internal bool ContainsAtTransform(Vector2 point)
    {
        Vector3 position = transform.position;
        return Contains(point, position.x, position.y, transform.eulerAngles.z * Mathf.Deg2Rad);
    }

    internal abstract bool ContainsLocal(Vector2 point);

    internal static bool InsidePolygon(List<Vector3> points, Vector2 offset, Vector2 point)
    {
        bool inside = false;
        for (int i = 0, j = points.Count - 1; i < points.Count; j = i++)
        {
            Vector2 a = (Vector2)points[i] + offset;
            Vector2 b = (Vector2)points[j] + offset;
            if ((a.y > point.y) != (b.y > point.y) && point.x < (b.x - a.x) * (point.y - a.y) / (b.y - a.y) + a.x)
            {
                inside = !inside;
            }
        }
        return inside;
    }
}

public class LPFixtureBox : LPFixture
{
    public Vector2 Size = Vector2.one;
    public bool isDirty;

    float _dirtyTime;

    /// <summary>
    /// The four corners in the fixture's local space, offset included.
    /// </summary>
    public List<Vector3> GetPoints()
    {
        float hx = Size.x * 0.5f;
        float hy = Size.y * 0.5f;
        List<Vector3> points = new List<Vector3>();
        points.Add(new Vector3(Offset.x - hx, Offset.y - hy, 0f));
        points.Add(new Vector3(Offset.x + hx, Offset.y - hy, 0f));
        points.Add(new Vector3(Offset.x + hx, Offset.y + hy, 0f));
        points.Add(new Vector3(Offset.x - hx, Offset.y + hy, 0f));
        return points;
    }

    /// <summary>
    /// Marks the fixture dirty for the given seconds of scaled time.
    /// </summary>
    public void setDirtyTime(float time)
    {
        isDirty = true;
        _dirtyTime = time;
    }

    void Update()
    {
        if (isDirty && _dirtyTime > 0f)
        {
            _dirtyTime -= Time.deltaTime;
            if (_dirtyTime <= 0f)
            {
                isDirty = false;
            }
        }
    }

    internal override bool ContainsLocal(Vector2 point)
    {
        return Mathf.Abs(point.x - Offset.x) <= Size.x * 0.5f && Mathf.Abs(point.y - Offset.y) <= Size.y * 0.5f;
    }
}

public class LPFixturePoly : LPFixture
{
    public List<Vector3> pointsList = new List<Vector3>();

    /// <summary>
    /// The mean of the polygon's points in the fixture's local space, offset included.
    /// </summary>
    public Vector3 GetCenterPos()
    {
        Vector3 sum = Vector3.zero;
        if (pointsList.Count == 0)
        {
            return new Vector3(Offset.x, Offset.y, 0f);
        }
        foreach (Vector3 point in pointsList)
        {
            sum += point;
        }
        sum = sum / pointsList.Count;
        return new Vector3(sum.x + Offset.x, sum.y + Offset.y, 0f);
    }

    internal override bool ContainsLocal(Vector2 point)
    {
        return InsidePolygon(pointsList, Offset, point);
    }
}

public class LPFixtureCircle : LPFixture
{
    public float Radius = 0.5f;

    internal override bool ContainsLocal(Vector2 point)
    {
        return (point - Offset).sqrMagnitude <= Radius * Radius;
    }
}

/// <summary>
/// A chain is a line of edges with no inside, so no point lies in it.
/// </summary>
public class LPFixtureChainShape : LPFixture
{
    public List<Vector3> pointsList = new List<Vector3>();

    public List<Vector3> GetPoints()
    {
        List<Vector3> points = new List<Vector3>();
        foreach (Vector3 point in pointsList)
        {
            points.Add(new Vector3(point.x + Offset.x, point.y + Offset.y, point.z));
        }
        return points;
    }

    internal override bool ContainsLocal(Vector2 point)
    {
        return false;
    }
}
