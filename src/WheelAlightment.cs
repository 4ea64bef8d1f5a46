using UnityEngine;

public class WheelAlightment : MonoBehaviour {

	//This is used Externally by the main script
	public WheelCollider CorrespondingCollider;
	public GameObject SlipPrefab;
	
	//And for spinning the tire as it moves
	public float RotationValue;
	

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (CorrespondingCollider == null)
		{
			print(this);
		}

			// The visual tire follows the collider's rotation, its steer angle and the accumulated
			// spin.
			transform.rotation = CorrespondingCollider.transform.rotation * Quaternion.Euler(RotationValue, CorrespondingCollider.steerAngle , 0);
    		// rpm × 6 converts revolutions per minute to degrees per second (360 / 60).
    		RotationValue += CorrespondingCollider.rpm * (6) * Time.deltaTime;
	}
}
