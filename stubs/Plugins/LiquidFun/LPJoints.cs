// Plug-in stand-in for the LiquidFun wrapper: the mouse and wheel joint components. With nothing stepping the world,
// an active mouse joint puts its body at the target at once, and a wheel joint's motor sets its body turning.
using UnityEngine;

public class LPJointMouse : MonoBehaviour
{
    public bool SpawnOnPlay = true;

    bool _active;

    void Start()
    {
        _active = SpawnOnPlay;
    }

    public void Initialise(LPManager manager)
    {
        _active = true;
    }

    public void ActiveMouseJoint(bool active)
    {
        _active = active;
    }

    /// <summary>
    /// Moves the joint's body (this object) to the target while the joint is active.
    /// </summary>
    public void SetTarget(Vector3 target)
    {
        if (_active)
        {
            transform.position = new Vector3(target.x, target.y, transform.position.z);
        }
    }

    public void Delete()
    {
        _active = false;
    }
}

/// <summary>
/// Sits on the wheel's body; while the motor is on, the body turns at MotorSpeed (radians a second).
/// </summary>
public class LPJointWheel : MonoBehaviour
{
    public float MotorSpeed = 10f;

    bool _hasMotor;

    public bool HasMotor
    {
        get { return _hasMotor; }
        set
        {
            _hasMotor = value;
            LPBody body = GetComponent<LPBody>();
            if (body != null)
            {
                body.angularVelocity = value ? MotorSpeed : 0f;
            }
        }
    }
}
