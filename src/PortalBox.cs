/*
 * Teleports this box when it enters a PortalBox-tagged trigger. A clone with the same parent,
 * scale and name appears at bornPoint with its LP body initialised and its velocity zeroed, and
 * the original's fixture and GameObject are removed. The clone keeps this component, so it can
 * teleport again.
 */
using UnityEngine;
using FrameWork;
using Game;

public class PortalBox : MonoBehaviour
{
    public Transform bornPoint;
    Vector3 orgPos;
    private LPManager lpman;
    // Use this for initialization
    void Start()
    {
        orgPos = transform.position;
        lpman = FindObjectOfType<LPManager>();
    }

    void OnTriggerEnter2D(Collider2D collidedObject)
    {
        if (collidedObject.gameObject.tag == "PortalBox")
        {
            var copy = Instantiate(gameObject);
            copy.transform.SetParent(transform.parent);
            copy.transform.localScale = transform.localScale;
            var body = copy.GetComponent<LPBody>();
            copy.name = gameObject.name;
            copy.transform.position = bornPoint.position;
            body.Initialise(lpman);
            LPAPIBody.SetBodyLinearVelocity(body.GetPtr(), 0.0f, 0.0f);
            gameObject.GetComponent<LPFixtureBox>().Delete();
            Destroy(gameObject);
        }
    }

}
