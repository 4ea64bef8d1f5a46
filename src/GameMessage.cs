using UnityEngine;

/// <summary>
/// Game "HUD" message shown somewhere above the forklift
/// </summary>
public class GameMessage : MonoBehaviour {
    public TextMesh Text;

    private Camera _camera;
    private float _showTime;

    // Use this for initialization
	void Start () {
        // If there is no main camera, Update skips the facing step.
        this._camera = Camera.main;
	}

    public void init( string message, float showTime, float delay )
    {
        this.Text.text = message;
        this._showTime = showTime;

        // With a delay, the text stays hidden until Invoke calls startAnim. Invoke finds the
        // method by name, so renaming startAnim stops it.
        if( delay > 0f )
        {
            this.Text.renderer.enabled = false;
            Invoke("startAnim", delay);
        }
        else
        {
            startAnim();
        }
    }

    void startAnim()
    {
        if( !this.Text.renderer.enabled )
            this.Text.renderer.enabled = true;

        // move it up and destroy it
        iTween.MoveBy(this.gameObject, iTween.Hash("y", 0.75f , "time", this._showTime, "easeType", "easeInOutCubic"));
        // Destruction matches the tween time, so the message disappears as its rise ends.
        Destroy(this.gameObject, this._showTime);
    }
	
	// Update is called once per frame
	void Update () 
    {
        if( this._camera != null )
        {
            // Faces the camera's direction rather than its position, which keeps the text parallel
            // to the view plane.
            transform.LookAt(transform.position + this._camera.transform.rotation * Vector3.forward,
                this._camera.transform.rotation*Vector3.up);
        }
	}
}
