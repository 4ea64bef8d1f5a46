using UnityEngine;

/// <summary>
/// 3d joystick logic. Uses original arm movement and then rotates the main axis on top
/// </summary>
public class Joystick3D : MonoBehaviour
{
	public Transform JoystickModel;
	public Transform JoystickModelParent;
	public float RotationMultip = 1.0f;
	public Camera GUICamera; //camera to move the joystick--should be an 2D far behind camera with proper settings (pretty clear depth, 2D)
	public float MaxMovement = 0.1f; //How far can the joystick move
	private int _inputID = -1;

	Vector3 _middleScreenPos;
	Vector3 _inputStartPos;
	float _posValue;
	// Use this for initialization
	void Start ()
	{
		float expectedSize = 1.0f;
		float lImageScale = 1.0f;
		JoystickModel.transform.localScale = new Vector3(lImageScale*expectedSize,lImageScale*expectedSize,lImageScale*expectedSize);
		//the joystick arm is also getting bigger/smaller, so the movement needs to be scaled as well
		MaxMovement *= expectedSize;
		//same on reverse side: the bigger the arm is, the faster the model needs to rotate (rotation is a percentage)
		RotationMultip /=expectedSize;
		
		//Prepare everything for input handling
		float aspect = (float)Screen.width/Screen.height;
		Vector3 joStickWorldPos = JoystickModelParent.transform.position;
		// Places the joystick parent at the right edge of the GUI camera's view (viewport x = 1).
		// Its height and depth are kept.
		joStickWorldPos.x = GUICamera.ViewportToWorldPoint(new Vector3(1.0f,0.5f,1.0f)).x;
		JoystickModelParent.transform.position = joStickWorldPos;
		
		// Stored in normalized screen units (0..1) so touch positions divided by the screen size
		// compare directly. Example: pixel (1800, 540) on 1920x1080 gives (0.9375, 0.5).
		_middleScreenPos = GUICamera.WorldToScreenPoint(JoystickModelParent.transform.position);	//enough to get position once
		_middleScreenPos.x /= Screen.width;
		_middleScreenPos.y /= Screen.height;
	}
	
	float getScreenSize()
	{
		float size = Mathf.Sqrt(Screen.width*Screen.width+Screen.height*Screen.height);
		size /= Screen.dpi + 1.0f;

		return size;
	}

	// Update is called once per frame
	void Update ()
	{
		if(Input.touchCount>0)
		{
			for(int i=0; i<Input.touchCount; i++)
			{
				Touch t = Input.GetTouch(i);

				// While no finger holds the joystick, every touch is tested. Once one grabs it,
				// only that finger drives it.
				if(_inputID == -1 || t.fingerId == _inputID)
				{
					handleInputPoint(t.position, t.phase==TouchPhase.Began, t.fingerId);
				}

				// Releasing the captured finger lets a new touch grab the joystick.
				if(t.phase == TouchPhase.Ended && t.fingerId == _inputID)
				{
					_inputID = -1;
				}
			}
		}
		else
		{
			if(Input.GetMouseButton(0))
			{
				handleInputPoint(Input.mousePosition, Input.GetMouseButtonDown(0), 0);
			}
			else
			{
				_inputID = -1;
			}
		}

		// The decay is per frame, not per second. After 10 frames about 0.9^10 ≈ 0.35 of the value
		// remains, so the return speed depends on frame rate.
		if(_inputID == -1)
		{
			//No input, reset input values to middle
			_posValue *= 0.9f;
			_inputStartPos = Vector3.zero;
		}

		updateModel();
	}

	void updateModel()
	{
		Vector3 newRot = JoystickModel.transform.localRotation.eulerAngles;
		newRot.x = _posValue*RotationMultip;
		JoystickModel.transform.localRotation = Quaternion.Euler(newRot);
	}

	public float getValue()
	{
		if(_inputID != -1)
		{
            return _posValue/MaxMovement;
		}
		return 0f;

	}

	void handleInputPoint(Vector2 pos, bool isDown, int id)
	{
        // Touches on the left half of the screen never reach the joystick.
        if (pos.x / Screen.width < 0.5f)
		{
			return;
		}

		//create a ray that hits the joystick (if the user actually clicked in the right position)
		//convert input pos to world pos on the 2d camera
		Ray ray = GUICamera.ScreenPointToRay(pos);
		RaycastHit hit;

		//if user clicked first and the ray hit, resetup the start pos for position calculation
		if(isDown && JoystickModel.collider.Raycast(ray, out hit, 100.0f))
		{
			//Since in joystick the own pos doesn't matter at all we just overwrite the startPos to the next position!
			_inputStartPos = new Vector3();
			_inputStartPos.x = pos.x / Screen.width - _middleScreenPos.x;
			_inputStartPos.y = pos.y / Screen.height - _middleScreenPos.y;
			_inputID = id;
		}

		if(_inputID != -1)
		{
			float curInputY = pos.y / Screen.height - _inputStartPos.y;
			float newPos = curInputY - _middleScreenPos.y;
						
			// Keeps the offset within ±MaxMovement in screen-height units, so getValue stays
			// within -1..1 while held.
			newPos = Mathf.Clamp(newPos, -MaxMovement, MaxMovement);
			_posValue = newPos;
		}
	}
}
