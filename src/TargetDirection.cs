/*
 * Draws editor gizmos only: a small yellow cross at this object's position, 0.2 units in each
 * direction, plus a line from owner to it when owner is assigned.
 */
using UnityEngine;

public class TargetDirection : MonoBehaviour
{
    public Transform owner;
    Vector3 Vert = new Vector3(0, 0.2f, 0);
    Vector3 Horz = new Vector3(0.2f, 0, 0);


    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(transform.position - Vert, transform.position + Vert);
        Gizmos.DrawLine(transform.position - Horz, transform.position + Horz);
        if (owner != null)
        {
            Gizmos.DrawLine(owner.position, transform.position);
        }
    }
}
