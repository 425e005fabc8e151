/*
 * Opens openGate through activeClick(true) whenever a Box-tagged collider enters this trigger.
 */
using UnityEngine;
using Game;

namespace Game
{
    public class QubeDie : MonoBehaviour
    {
        public GateEvent openGate;

        void OnTriggerEnter2D(Collider2D collidedObject)
        {
            if (collidedObject.gameObject.tag == "Box")
            {
                openGate.activeClick(true);
            }
        }
    }
}
