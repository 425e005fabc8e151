/*
 * While the pointer is held, looks up the LPBody under it in world space and keeps it in
 * ClickedBody; release clears it.
 */
using UnityEngine;

public class MouseQueryWorldForBody : MonoBehaviour
{
	private LPManager lpMan;
	public LPBody ClickedBody;

	private void Start()
	{
		this.lpMan = UnityEngine.Object.FindObjectOfType<LPManager>();
	}

	private void Update()
	{
		bool isDown = false;
		Vector3 mousePosition = new Vector3();
		InputUtilities.GetMouseInput(out isDown, out mousePosition);
		if (isDown)
		{
			// The lookup happens only while nothing is stored, so dragging off the body keeps the
			// one found first.
			if (this.ClickedBody == null)
			{
				Vector3 worldPoint = Camera.main.ScreenToWorldPoint(mousePosition);
				this.ClickedBody = this.lpMan.TestPointForBody(worldPoint.x, worldPoint.y);
			}
		}
		else
		{
			this.ClickedBody = null;
		}
	}
}
