using UnityEngine;
using UnityEngine.Cloud.Analytics;
using System.Collections.Generic;

/// <summary>
/// Routes touch or keyboard input to the forklift, fork, camera and options panel.
/// </summary>
public class InputHandler : MonoBehaviour {

	private Dictionary<int,Vector2> _touchBeganAtMap = new Dictionary<int,Vector2>();

	public ForkliftComponent	forklift;
	public ForkComponent fork;
	public SimpleFollower camFollower;
	public Joystick3D throttleJoystick;
	public Joystick3D forkJoystick;

	public ControlWheel controlWheel;
	public Game	gameController;
	
	////////////////////////
	// GUI elements
	//////////////////////
	public GUITexture camLeftBtn;
	public GUITexture camRightBtn;
	public GUITexture brakeBtn;
	public GUITexture optionsBtn;

	public ControlWheel steeringWheel;
	private bool _touchDevice = false;
	private bool _mogaDeviceAvail = false;
	private bool _useMoga = false;	// Lets the user toggle
	private GUIText _controllerText;
	
	// For Unity to call once, at the start of the game
	void Start() // Use this for initialization
	{
		_touchDevice = true;
		if( _touchDevice ) // Touch much faster steering
		{
			forklift.steerSpeed = 4;
		}
		if( Helper.isLargeScreen() )
		{
		}
	}
	
	///////////////////////////////
	
	void brakeForklift( bool brake )
	{
		forklift.setBrakeInput( brake );
	}
	
	void resetForklift()
	{
		forklift.resetForklift();
	}
	
	
	// Update is called once per frame
	// We need to poll the input in order to determine speed, acceln etc..
	void Update () {

		// handleKeyboard runs only when _touchDevice is false.
		if( _touchDevice )
		{
			handleTouch();
		}
		else
		{
			handleKeyboard();
		}
		
		if( !gameController.IsOptionsOpen && Input.GetKeyDown( KeyCode.Escape ) )
		{
			gameController.openOptionsPanel();
		}
		
	}
	void handleTouch() 
	{
		// Drive speed \ breaking
		forklift.setThrottleInput( throttleJoystick.getValue() );
		forklift.setSteerInput( controlWheel.getRotation() );
		fork.setForkMoveDirection( forkJoystick.getValue() );
			
		
		// Recomputed every frame. It is true only while a touch both began on and now lies on the
		// brake button.
		bool brake = false; 
		
		for( int i = 0; i < Input.touchCount; i++ )
		{
			Touch touch = Input.touches[i];
			Vector2 pos = Input.touches[i].position;
			
			// Define the edges of centered controller
			if( touch.phase == TouchPhase.Began )
			{
				if (camLeftBtn.HitTest((pos))){
					camFollower.rotate(Mathf.PI*0.5f);
				} else if (camRightBtn.HitTest((pos))){
					camFollower.rotate(-Mathf.PI*0.5f);
				}	
				
				// Start positions are keyed by fingerId.
				_touchBeganAtMap[touch.fingerId] = pos;
			}

			// Assumes this finger's Began phase was recorded, or the dictionary indexer throws.
			Vector2 touchBeganAt = _touchBeganAtMap[touch.fingerId];
			if (brakeBtn.HitTest((touchBeganAt))
				&& brakeBtn.HitTest((pos))){
				brake = true;
			}
			
			if( touch.phase == TouchPhase.Ended )
			{
				// Opens options only if the press both began and ended on the button.
				if (optionsBtn.HitTest((pos))
					&& optionsBtn.HitTest((touchBeganAt))){
					
					gameController.openOptionsPanel();
				}
					
				handleSwipe( pos, touchBeganAt);
				// Removed on Ended so the map doesn't keep finished fingers.
				_touchBeganAtMap.Remove( touch.fingerId );
			}
		}
		brakeForklift( brake );
	}
	
	private void handleSwipe( Vector2 touch, Vector2 touchBeganAt )
	{
		// Ignore all swipes that start on the left, i.e. it's most likely gamepad input stuff taking place
		if( ( touchBeganAt.x / Screen.width  ) < 0.3f )
		{
			return;
		}
		// Determine center of screen
		Vector2 centerScreen= new Vector2( Screen.width/2, Screen.height/2);
		
		// Check if the touch began close to the center of the screen
		if( Mathf.Abs( touchBeganAt.x - centerScreen.x ) < centerScreen.x/2 &&
			Mathf.Abs( touchBeganAt.y - centerScreen.y ) < centerScreen.y/2 )
		{
			
			// Determine how far the swipe went in inches
			float xDiff = Mathf.Abs( ( touch.x - touchBeganAt.x ) / Screen.dpi );
			float yDiff = Mathf.Abs( ( touch.y - touchBeganAt.y ) / Screen.dpi );
			
			float xDir = touch.x - touchBeganAt.x;
			// At 320 dpi, 0.3 inches is 96 px.
			float minSwipeInches = 0.3f; // Must be atleast 0.3 inches to count at a swipe.
			
			// Check if the swipe was mainly vertical or horizontal
			if( xDiff > minSwipeInches && xDiff > yDiff ) {
				
				// A rightward swipe turns the camera the same way as camLeftBtn.
				if( xDir > 0 )
				{
					camFollower.rotate(Mathf.PI*0.5f);
				}
				else
				{
					camFollower.rotate(-Mathf.PI*0.5f);
				}
			}
			
		}
	}
	
	void handleKeyboard()
	{
		forklift.setThrottleInput( Input.GetAxis("Vertical") );
		
		forklift.setSteerInput( Input.GetAxis("Horizontal") );
		
		// Handle fork up\down from keyboard
		if(Input.GetKey( KeyCode.K  )) 
		{	
			fork.setForkMoveDirection( 1 );
		} 
		else if(Input.GetKey( KeyCode.M  )) 
		{
			fork.setForkMoveDirection( -1 );
		}
		else
		{
			fork.setForkMoveDirection( 0 );
		}
		if(Input.GetKeyDown( KeyCode.E  ) ) {
			camFollower.rotate(-Mathf.PI*0.5f);
		}
		if(Input.GetKeyDown(KeyCode.Q) ) {
			camFollower.rotate(Mathf.PI*0.5f);
		}
		brakeForklift( Input.GetKey( KeyCode.Space ) );
		
		if( Input.GetKeyDown( KeyCode.R ) )
		{
			resetForklift();
		}
		if( Input.GetKeyDown( KeyCode.Escape ) )
		{
			Application.Quit();
		}
		// Debug spawns: G spawns normally, H at its own exit, J on the fork. Each becomes the
		// wanted pallet.
		if( Input.GetKeyDown( KeyCode.G ) )
		{
			GameObject.FindGameObjectWithTag("GameController").GetComponent<Game>().SpawnRandomPallet();
		}
		if( Input.GetKeyDown( KeyCode.H ) )
		{
			GameObject pallet = GameObject.FindGameObjectWithTag("GameController").GetComponent<Game>().SpawnRandomPallet();
			pallet.transform.position = pallet.GetComponent<Pallet>().getWantedExit().transform.position;
		}
		if( Input.GetKeyDown( KeyCode.J ) )
		{
				GameObject pallet = GameObject.FindGameObjectWithTag("GameController").GetComponent<Game>().SpawnRandomPallet();
			pallet.transform.position = fork.transform.position;	// Spawn it on the fork.
			pallet.transform.rotation = fork.transform.rotation;	// Spawn it on the fork.
		}
		
		if( Input.GetMouseButtonDown( 0 ) )
		{
			Vector3 pos = Input.mousePosition;
			if (optionsBtn.HitTest((pos))) {
				gameController.openOptionsPanel();
			}
		}
	}
	public void enableController()
	{
	}
	public void disableController()
	{
	}
}
