/*
 * Moves LP bodies from this object to Other. Awake copies this object's LP box fixture into a
 * trigger BoxCollider2D. Any body entering that trigger is cloned, placed two units above Other
 * and given the original's linear velocity with its second component negated. The original's
 * fixture is then deleted and its GameObject destroyed.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

public class SolidProtal : MonoBehaviour
{
    public GameObject Other;
    private GameObject protalObj;
    private List<Vector3> pointList;
    private LPManager lpman;
    private LPFixtureBox fixtureBox;
    private void Awake()
    {
        lpman = GameObject.FindObjectOfType<LPManager>();
        fixtureBox = GetComponent<LPFixtureBox>();
        // The Unity trigger copies the fixture's size and offset, so Unity's overlap events cover
        // the same area as the LP box.
        var boxCollider = gameObject.AddComponent<BoxCollider2D>();
        boxCollider.size = fixtureBox.Size;
        boxCollider.isTrigger = true;
        boxCollider.offset = fixtureBox.Offset;
    }
    private void OnTriggerEnter2D(Collider2D collidedObject)
    {
        Debug.Log(collidedObject.gameObject.name);
        LPBody body = collidedObject.gameObject.GetComponent<LPBody>();
        var velocityPtr = LPAPIBody.GetBodyLinearVelocity(body.GetPtr());
        float[] velocity = new float[2];
        // Copies the two floats the velocity pointer refers to into a managed array, before the
        // original body is destroyed.
        Marshal.Copy(velocityPtr, velocity, 0, 2);
        var newGameObject = Instantiate(collidedObject.gameObject);
        LPBody newBody = newGameObject.GetComponent<LPBody>();
        newGameObject.name = collidedObject.gameObject.name;
        var position = Other.transform.position;
        position.y += 2;
        newGameObject.transform.position = position;
        // The clone is initialised with the LPManager found in Awake before its velocity is set
        // through its own handle.
        newBody.Initialise(lpman);
        // Negating the second component flips it, so a velocity of (3, -5) becomes (3, 5) on the
        // clone.
        LPAPIBody.SetBodyLinearVelocity(newBody.GetPtr(), velocity[0],-velocity[1]);
        collidedObject.gameObject.GetComponent<LPFixtureBox>().Delete();
        Destroy(collidedObject.gameObject);
    }
}
