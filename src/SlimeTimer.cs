/*
 * Reports whether a slime may transport, which becomes true 0.85 seconds after Start runs.
 */
using UnityEngine;

public class SlimeTimer : MonoBehaviour
{
	
	private bool canTransport = false;
    
	void Start ()
	{
	    Invoke("toggleStatus" , 0.85f);
	}

    void toggleStatus()
    {
        canTransport = true;
    }

    public bool SlimeCanTransport()
    {
        return canTransport;
    }
}
