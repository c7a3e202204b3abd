/*
 * Each frame, after other scripts have updated, eases the camera toward the target's position plus
 * a fixed -10 z offset, which keeps the camera in front of the 2D scene; it stops moving once the
 * target is gone.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CameraScript : MonoBehaviour
{
    [SerializeField]
    private Transform target;
    [SerializeField]
    private float smoothAmount;
    private Vector3 offset = new Vector3(0, 0, -10);
    private Vector3 desiredPosition;
    private Vector3 smoothedPosition;

    private void LateUpdate()
    {
        if(target != null)
        {
                desiredPosition = target.position + offset;
                // t is smoothAmount * deltaTime, so with 5 at 60 fps each frame closes about 8% of
                // the remaining gap.
                smoothedPosition = Vector3.Lerp(transform.position, desiredPosition, smoothAmount * Time.deltaTime);
                transform.position = smoothedPosition;
        }
    }
}
