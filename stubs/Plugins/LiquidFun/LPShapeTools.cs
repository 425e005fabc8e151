// Plug-in stand-in for the LiquidFun wrapper: the shape helpers the game calls, which set up and tear down the bodies,
// fixtures and groups under a GameObject in the scene's LPManager.
using System.Collections.Generic;
using UnityEngine;

public static class LPShapeTools
{
    /// <summary>
    /// Each point, plus offset, from the transform's local space to world space.
    /// </summary>
    public static Vector3[] TransformPoints(Transform transform, Vector3 offset, List<Vector3> points)
    {
        Vector3[] world = new Vector3[points.Count];
        for (int i = 0; i < points.Count; i++)
        {
            world[i] = transform.TransformPoint(points[i] + offset);
        }
        return world;
    }

    /// <summary>
    /// Puts every body under the object, and the fixtures on them, into the world.
    /// </summary>
    public static void InitLPFixture(GameObject gameObject)
    {
        LPManager manager = Object.FindObjectOfType<LPManager>();
        if (gameObject == null || manager == null)
        {
            return;
        }
        foreach (LPBody body in gameObject.GetComponentsInChildren<LPBody>(true))
        {
            body.Initialise(manager);
        }
    }

    /// <summary>
    /// As InitLPFixture, then makes the particles of every group under the object in its ParticleSystemImIn.
    /// </summary>
    public static void InitLpGroupBox(GameObject gameObject)
    {
        LPManager manager = Object.FindObjectOfType<LPManager>();
        if (gameObject == null || manager == null)
        {
            return;
        }
        InitLPFixture(gameObject);
        foreach (LPParticleGroup group in gameObject.GetComponentsInChildren<LPParticleGroup>(true))
        {
            group.Initialise(manager.getParticle(group.ParticleSystemImIn));
        }
    }

    /// <summary>
    /// Takes every fixture and body under the object out of the world.
    /// </summary>
    public static void DestroyLPFixture(GameObject gameObject)
    {
        if (gameObject == null)
        {
            return;
        }
        DestroyLPFixtureSoft(gameObject);
        foreach (LPBody body in gameObject.GetComponentsInChildren<LPBody>(true))
        {
            body.Delete();
        }
    }

    /// <summary>
    /// Takes every fixture under the object out of the world and leaves the bodies.
    /// </summary>
    public static void DestroyLPFixtureSoft(GameObject gameObject)
    {
        if (gameObject == null)
        {
            return;
        }
        foreach (LPFixture fixture in gameObject.GetComponentsInChildren<LPFixture>(true))
        {
            fixture.Delete();
        }
    }
}
