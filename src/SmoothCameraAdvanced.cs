using UnityEngine;

/// <summary>
/// Main camera: eases toward a point on the camera pivot and looks at its target, raised by
/// LookAtOffset, which the forklift sets from its speed.
/// </summary>
public class SmoothCameraAdvanced : MonoBehaviour
{
	public static Vector3 LookAtOffset = new Vector3( 0, 2.2f, 0 );
	public Transform target;
	public Transform cameraPoint;
	public float smoothing = 3f;

	void LateUpdate()
	{
		transform.position = Vector3.Lerp( transform.position, cameraPoint.position, smoothing * Time.deltaTime );
		transform.LookAt( target.position + LookAtOffset );
	}
}
