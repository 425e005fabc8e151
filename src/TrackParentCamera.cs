/*
 * Keeps this camera's aspect and orthographic size equal to its parent's camera and scales an
 * optional quad to exactly fill that view. The work runs in LateUpdate, after the frame's Update
 * calls have had a chance to change the parent camera.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class TrackParentCamera : MonoBehaviour
{
    private Camera thisCamera;

    private Camera mainCamera;

    public MeshFilter quadFilter;

    private void Start()
    {
        this.thisCamera = base.GetComponent<Camera>();
        // Reads the camera from the immediate parent transform.
        this.mainCamera = base.transform.parent.GetComponent<Camera>();
    }

    private void LateUpdate()
    {
        if (this.thisCamera && this.mainCamera)
        {
            this.thisCamera.aspect = this.mainCamera.aspect;
            this.thisCamera.orthographicSize = this.mainCamera.orthographicSize;
            if (this.quadFilter)
            {
                // Width is twice the size times the aspect, and height is twice the size; e.g.
                // size 5 with aspect 1.6 gives a scale of (16, 10, 1).
                this.quadFilter.transform.localScale = new Vector3(this.thisCamera.orthographicSize * 2f * this.mainCamera.aspect, this.thisCamera.orthographicSize * 2f, 1f);
            }
        }
    }
}
