/*
 * Makes the object's BoxCollider2D a trigger at start, then opens eggTrigger whenever an
 * Animal-tagged collider enters it.
 */
using UnityEngine;

public class Dinosaur : MonoBehaviour
{
    public string Msg;
    public Game.TriggerEvent eggTrigger;
    // Use this for initialization
    void Start()
    {
        if (GetComponent<BoxCollider2D>() != null)
        {
            GetComponent<BoxCollider2D>().isTrigger = true;
        }
    }
    void OnTriggerEnter2D(Collider2D collidedObject)
    {
        if(collidedObject.gameObject.tag == "Animal" && eggTrigger)
        {
            eggTrigger.triggerOpen();
        }

    }
}
