using UnityEngine;

/// <summary>
/// Touch steering wheel on the left half of the screen. One finger holds it, as one holds
/// Joystick3D; released, it eases back to the middle.
/// </summary>
public class ControlWheel : MonoBehaviour
{
	public Transform WheelModel;
	public Camera GUICamera;
	public float MaxRotation = 180f;	// degrees turned for a full lock
	public float ReturnSpeed = 8f;
	private int _inputID = -1;
	private float _angle;				// degrees turned since the grab, clockwise positive
	private float _lastTouchAngle;

	void Update()
	{
		bool held = false;
		for( int i = 0; i < Input.touchCount; i++ )
		{
			Touch t = Input.GetTouch(i);
			if( _inputID == -1 && t.phase == TouchPhase.Began && t.position.x / Screen.width < 0.5f )
			{
				_inputID = t.fingerId;
				_lastTouchAngle = touchAngle( t.position );
			}
			if( t.fingerId != _inputID )
			{
				continue;
			}
			// Screen angles grow counter-clockwise, so a clockwise turn is the last angle less this one.
			float angle = touchAngle( t.position );
			float delta = _lastTouchAngle - angle;
			if( delta > 180f ) delta -= 360f;
			else if( delta < -180f ) delta += 360f;
			_angle = Mathf.Clamp( _angle + delta, -MaxRotation, MaxRotation );
			_lastTouchAngle = angle;
			held = t.phase != TouchPhase.Ended;
		}
		if( !held )
		{
			_inputID = -1;
			_angle = Mathf.Lerp( _angle, 0f, ReturnSpeed * Time.deltaTime );
		}
		WheelModel.localRotation = Quaternion.Euler( 0, 0, -_angle );
	}

	float touchAngle( Vector2 pos )
	{
		Vector3 middle = GUICamera.WorldToScreenPoint( transform.position );
		return Mathf.Atan2( pos.y - middle.y, pos.x - middle.x ) * Mathf.Rad2Deg;
	}

	public float getRotation()
	{
		return Mathf.Clamp( _angle / MaxRotation, -1f, 1f );
	}
}
