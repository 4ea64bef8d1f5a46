/*
 * Simulates a forklift on four WheelColliders. The input setters store throttle, steering and
 * brake, and Update turns them each frame into brake torque, a damped engine value that becomes
 * motor torque on all wheels, and eased steering on the two steering colliders. Update also resets
 * the vehicle after it lies tilted for over four seconds, and drives the steering-wheel animation,
 * the engine sound, the camera look-at height and periodic skidmarks. Collisions play a
 * rate-limited impact sound.
 */
using AssemblyCSharp;
using UnityEngine;

public class ForkliftComponent : MonoBehaviour
{
    private float _engineRPM;
    private float _wheelRPM;
	public WheelCollider SteerLeftWheel;
	public WheelCollider SteerRightWheel;
	public WheelCollider NonSteerLeftWheel;
	public WheelCollider NonSteerRightWheel;
    public ForkComponent fork;
	public AudioSource engineAudio;
	public AudioSource collisionAudio;
    public Transform ShadowProjector;
    public Transform ResetPos;
    public GUIText debugText;
    public Skidmarks skidmarks;
    
    private float _throttleInput;
	private float _steerInput;
	public float motorTorque = 25f;
	public float maxMotorSpeed = 40f;
    public float motorDampning = 0.8f;
	public float breakTorque = 50f;
	public float maxBreakTorque = 100f;
	public float rollBreakTorque = 10f;
	public float maxWheelRPM = 250f;
	public float wheelRPMTorqueDampMult = 0.01f;
	public float maxSteerAngle = 60f;
	public float steerSpeed = 1f;
	public bool InvertSteering;
    private bool _brakeInput;
    private AnimationState _animState;
    
    
    /// <summary>
    /// Skidmark handling
    /// </summary>

    private float _timeSinceLastSkidmark = 0f;
    public float skidmarkThreshold = 0.5f;
    /// <summary>
    /// Holds the last id returned by AddSkidMark for each wheel: 0 and 1 are the non-steering left
    /// and right wheels, 2 and 3 the steering ones. -1 means there is no id to continue from.
    /// </summary>
    private int[] _skidmarkIDs = new int[4]; 

    // if audio system is not muted, play some collision sound on collisions with bad stuff
    private float _lastCollisionSoundAt;

    /// <summary>
    /// Seconds spent with the up vector's y below 0.5, i.e. tilted more than 60 degrees.
    /// </summary>
    private float stuckTime;


    public void setThrottleInput(float throttle)
    {
        // Squaring while keeping the sign softens small inputs, so 0.5 becomes 0.25 and -0.5
        // becomes -0.25. The result is then eased toward by 10 times the frame time.
        throttle *= Mathf.Abs(throttle);
        throttle = Mathf.Clamp(throttle, -1.0f, 1.0f);
        this._throttleInput =  Mathf.Lerp(this._throttleInput,throttle,10.0f*Time.deltaTime);
    }

    public void setSteerInput(float steer)
    {
        this._steerInput = steer;
    }

    public void setBrakeInput(bool brake)
    {
           this._brakeInput = brake;
    }

    void Start( )
	{
        _skidmarkIDs[0] = -1;
        _skidmarkIDs[1] = -1;
        _skidmarkIDs[2] = -1;
        _skidmarkIDs[3] = -1;

        // Lowering the centre of mass by 0.7 units makes the body harder to tip over.
        this.rigidbody.centerOfMass += new Vector3(0, -0.7f, 0);

	    foreach (AnimationState animState in this.animation)
	    {
            // Only the last animation state is kept. Its speed is set to 0 so that Update drives
            // it through normalizedTime from the steering angle.
            this._animState = animState;
	        _animState.speed = 0;
            Debug.Log("ANIMSTATE " + animState);
	    }

        Debug.Log("ANIMSTATE NUM " + animation.GetClipCount());

        this.onSfxMute(Persistent.getInstance().getSfxMuted());
    }

    void onSfxMute(bool muted)
    {
            // audio
            if (muted)
                engineAudio.Stop();
            else
                engineAudio.Play();
        
    }

    void OnEnable() {
        Messenger2<bool>.AddListener( Persistent.SFX_MUTE, onSfxMute );
    }
    // remove listeners
    void OnDisable() {
        Messenger2<bool>.RemoveListener( Persistent.SFX_MUTE, onSfxMute );
    }

    void OnCollisionEnter(Collision collision)
    {
        bool wheelCollision =false;
        foreach (ContactPoint contact in collision.contacts)
        {
            if( contact.thisCollider.gameObject.tag == "wheel_collider" )
            {
                wheelCollision = true;
                break;
            }

        }

        // only play sound if it was no wheel collision and we have a decent impact
        if( collision.relativeVelocity.magnitude > 2.0f && ! wheelCollision && !Persistent.getInstance().getSfxMuted()
            && ( Time.time - this._lastCollisionSoundAt ) > 1.0f )
        {
            this.collisionAudio.Play();
            this._lastCollisionSoundAt = Time.time;
        }
    }

    void OnCollisionExit(Collision collisionInfo)
    {
        
    }

    public void resetForklift()
    {
        Rigidbody body = GetComponent<Rigidbody>();
        body.MovePosition(this.ResetPos.position);
        // Quaternion (0,1,0,0) is a 180 degree turn about y. Velocities are zeroed so the body
        // does not keep its previous motion.
        body.MoveRotation( new Quaternion(0f,1f,0f,0f) );
        body.angularVelocity = new Vector3();
        body.velocity = new Vector3();

    }

	void Update ()
    {
        if (transform.up.y < .5f)
            this.stuckTime += Time.deltaTime;
        else if (transform.up.y > .5f)
            this.stuckTime = 0f;

        if (this.stuckTime > 4f)
        {
            resetForklift();
            this.stuckTime = 0f;
        }

        //update shadow projection:
        this.ShadowProjector.position = this.transform.position + new Vector3(1.25f, 5f, -1.25f);
        this.ShadowProjector.LookAt(this.transform,this.transform.forward);

	    // Only the two steering wheels are averaged. This value feeds torque, sound, camera and
	    // debug text.
	    _wheelRPM = (SteerLeftWheel.rpm + SteerRightWheel.rpm)/2f*1.0f;

	    var motorOut = motorTorque*_throttleInput;

        this._engineRPM += motorOut * Time.deltaTime * 30f;


		// Braking zeroes the engine value and applies maxBreakTorque to all wheels. Throttle below
		// 0.1 applies breakTorque; otherwise the rolling brake is used, halved on the non-steering
		// wheels.
		if( _brakeInput )
		{
			_engineRPM = 0;
			SteerLeftWheel.brakeTorque = maxBreakTorque;
			SteerRightWheel.brakeTorque = maxBreakTorque;
			NonSteerLeftWheel.brakeTorque = maxBreakTorque;
			NonSteerRightWheel.brakeTorque = maxBreakTorque;
		}
		else if( Mathf.Abs(_throttleInput) < 0.1f )
		{
			SteerLeftWheel.brakeTorque = breakTorque;
			SteerRightWheel.brakeTorque = breakTorque;
			NonSteerLeftWheel.brakeTorque = breakTorque;
			NonSteerRightWheel.brakeTorque = breakTorque;
		}
		else
		{
			SteerLeftWheel.brakeTorque = rollBreakTorque;
			SteerRightWheel.brakeTorque = rollBreakTorque;
			NonSteerLeftWheel.brakeTorque = rollBreakTorque / 2f;
			NonSteerRightWheel.brakeTorque = rollBreakTorque / 2f;
					
		}
		//limit engine simulation
		if(_engineRPM > maxMotorSpeed)
		{
			_engineRPM = maxMotorSpeed;
		}
		else if(_engineRPM < -maxMotorSpeed )
		{
			_engineRPM = -maxMotorSpeed;
		}


        // After clamping to plus or minus maxMotorSpeed, the engine value is damped and then
        // divided by a term that grows with wheel speed. For example, 40 damped by 0.8 gives 32,
        // and at 100 wheel RPM the divisor is 100*0.01+1.45 = 2.45, giving about 13.1 torque.
        this._engineRPM *= motorDampning;
		float finalTorque = _engineRPM / (Mathf.Abs(_wheelRPM) * wheelRPMTorqueDampMult + 1.45f);
		
		SteerLeftWheel.motorTorque = finalTorque;
		SteerRightWheel.motorTorque = finalTorque;
		NonSteerRightWheel.motorTorque = finalTorque;
		NonSteerLeftWheel.motorTorque = finalTorque;
		
		// and update steer state
		float steerAngle = maxSteerAngle * _steerInput; 
		if( InvertSteering )
			steerAngle *= -1f;

		// Each frame the angle covers steerSpeed times the frame time of its remaining distance,
		// an exponential ease. The animation below then maps the left collider's angle to
		// normalizedTime: +maxSteerAngle gives 0, zero gives 0.5, and -maxSteerAngle gives 1.
		SteerLeftWheel.steerAngle += (steerAngle - SteerLeftWheel.steerAngle) * steerSpeed * Time.deltaTime;
		SteerRightWheel.steerAngle += (steerAngle - SteerRightWheel.steerAngle) * steerSpeed * Time.deltaTime;

        //animate steering wheel
        this._animState.normalizedTime = 0.5f - ( SteerLeftWheel.steerAngle / maxSteerAngle )*0.5f;


        //DEBUG
        if (debugText)
        {
            this.debugText.text = "_wheelRPM: " + _wheelRPM + ", Throttle: " + this._throttleInput + " " + this._animState.normalizedTime;
        }

        // A wheel speed of 300 gives pitch 1 + 300/500 = 1.6 and volume 300/600 = 0.5, which the
        // engine sound then eases toward.
        float pitch = Mathf.Clamp(Mathf.Abs(_wheelRPM / 500.0f) + 1.0f, 0.1f, 2.50f);
        float vol = Mathf.Clamp(Mathf.Abs(_wheelRPM / 600.0f), 0f, 1f);

        // Smoothly fade engine pitch and volume
		engineAudio.pitch = Mathf.Lerp(audio.pitch, pitch, Time.deltaTime * 5);
		engineAudio.volume = Mathf.Lerp(audio.volume, vol, Time.deltaTime * 5);

	    // Raises the camera look-at point above 2.2 by up to 2 units with forward wheel speed. 250
	    // RPM adds 1, and reversing adds nothing.
	    var lookAtMod = Mathf.Clamp(_wheelRPM/250.0f,0f,2f);
        SmoothCameraAdvanced.LookAtOffset = new Vector3(0, 2.2f + lookAtMod, 0);

        // Skidmarks
        _timeSinceLastSkidmark += Time.deltaTime;
        if (_timeSinceLastSkidmark > 0.1f)
        {
            handleSkidmarks(NonSteerLeftWheel, 0);
            handleSkidmarks(NonSteerRightWheel, 1);
            handleSkidmarks(SteerLeftWheel, 2);
            handleSkidmarks(SteerRightWheel, 3);
            
            _timeSinceLastSkidmark = 0;
        }
	}

    public void setWantedPallet(Pallet pallet)
    {
        this.fork.setWantedPallet(pallet);
    }

    void handleSkidmarks(WheelCollider wheel, int skidIndex)
    {
        WheelHit wheelHit;
        if (wheel.GetGroundHit(out wheelHit))
        {
            float sidewaysSlip = Mathf.Abs(wheelHit.sidewaysSlip);
            float forwardSlip = Mathf.Abs(wheelHit.forwardSlip);
            if (sidewaysSlip > skidmarkThreshold || forwardSlip > skidmarkThreshold)
            {
                // The factor is 0.5 times the larger slip divided by the threshold, so twice the
                // threshold gives 1. With threshold 0.5 and slip 1.0, this is 0.5*1.0/0.5 = 1.
                float slipAmount = 0.5f * Mathf.Max(sidewaysSlip, forwardSlip) / skidmarkThreshold;
                _skidmarkIDs[skidIndex] = skidmarks.AddSkidMark(wheelHit.point, wheelHit.normal, slipAmount, 0.25f, _skidmarkIDs[skidIndex]);
            }
            else
            {
                // Resetting to -1 when slip stops or the wheel leaves the ground makes the next
                // mark for this wheel receive -1 instead of the previous id.
                _skidmarkIDs[skidIndex] = -1;
            }
        }
        else
        {
            _skidmarkIDs[skidIndex] = -1;
         
        }
    }
}
