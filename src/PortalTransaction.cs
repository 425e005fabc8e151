/*
 * Listens on the default NotificationCenter for OnBoxTriggerEnter and, on each one, sets
 * destroyWall.isOpen if a Destroyer is assigned.
 */
using UnityEngine;
using Game;

public class PortalTransaction : MonoBehaviour
{
    public Destroyer destroyWall;
    // Use this for initialization
    void Start()
    {
        NotificationCenter.DefaultCenter().AddObserver(this, "OnBoxTriggerEnter");
    }


    protected virtual void OnBoxTriggerEnter(Notification note)
    {
        if (destroyWall)
        {
            destroyWall.isOpen = true;
        }
    }
}
