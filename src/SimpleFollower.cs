using UnityEngine;

/// <summary>
/// Camera pivot: stays on its target and turns about the up axis when asked.
/// </summary>
public class SimpleFollower : MonoBehaviour
{
	public Transform target;

	void Update()
	{
		transform.position = target.position;
	}

	public void rotate( float radians )
	{
		transform.rotation = Quaternion.Euler( 0, radians * Mathf.Rad2Deg, 0 ) * transform.rotation;
	}
}
