// Plug-in stand-in for the LiquidFun wrapper: the mouse and wheel joint components; they keep their inspector
// settings (SpawnOnPlay, HasMotor) and move nothing, as nothing here steps the world.
using UnityEngine;

public class LPJointMouse : MonoBehaviour
{
    public bool SpawnOnPlay = true;

    public void Initialise(LPManager manager)
    {
    }

    public void ActiveMouseJoint(bool active)
    {
    }

    public void SetTarget(Vector3 target)
    {
    }

    public void Delete()
    {
    }
}

public class LPJointWheel : MonoBehaviour
{
    public bool HasMotor;
}
