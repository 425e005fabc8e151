/*
 * Each frame moves the mouse joint's target to the first touch and then to the held left mouse
 * button, converting screen positions to world space.
 */
using UnityEngine;

public class Movemanipulator : MonoBehaviour
{
    public LPJointMouse mj;

    public void MoveIt(Vector3 pos)
    {
        this.mj.SetTarget(Camera.main.ScreenToWorldPoint(pos));
    }

    private void Update()
    {
        if (Input.touchCount > 0)
        {
            this.MoveIt(Input.touches[0].position);
        }
        // When both inputs are present this call comes last, so the mouse position is the target
        // that stands.
        if (Input.GetMouseButton(0))
        {
            this.MoveIt(Input.mousePosition);
        }
    }
}
