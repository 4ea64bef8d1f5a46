/*
 * Moves the fork up or down from a direction set by setForkMoveDirection and keeps it inside the
 * configured height range. It turns on the indicator animation when the fork lines up with the
 * pallet passed to setWantedPallet, and ramps the lift sound with movement. The sound follows the
 * SFX mute setting: Start reads it once, then SFX_MUTE messages update it while the component is
 * enabled.
 */
using AssemblyCSharp;
using UnityEngine;

public class ForkComponent : MonoBehaviour
{
    public float minUpPosition;
    public float maxUpPosition = 2f;
    public float forkSpeed = 1f;
    public GameObject forkIndicator;
    public Transform aimPoint;
    private float _moveSpeed;
    private float audioVol;
    /// <summary>
    /// Points up with a slight backward tilt; each step is scaled by direction, forkSpeed and frame
    /// time.
    /// </summary>
    private Vector3 _moveVector = new Vector3(0f, 1f, -0.1f);
    private UVAnimator _indicatorAnimator;
    private Pallet _pallet;
    
	void Start ()
    {
        this._indicatorAnimator = this.forkIndicator.GetComponent<UVAnimator>();
        this._indicatorAnimator.enabled = false;

        this.onSfxMute(Persistent.getInstance().getSfxMuted());
	}
    public void setForkMoveDirection(float dir)
    {
        this._moveSpeed = dir;
    }

    public void setWantedPallet(Pallet pallet)
    {
        this._pallet = pallet;
    }

    // listen to updates from persistent storage
    private void onSfxMute( bool muted )
    {
        if( muted )
            this.audio.Stop();
        else
            this.audio.Play();
    }
    // listen to events
    void OnEnable() {
        Messenger2<bool>.AddListener( Persistent.SFX_MUTE, onSfxMute );
    }
    // remove listeners
    void OnDisable() {
        Messenger2<bool>.RemoveListener( Persistent.SFX_MUTE, onSfxMute );
    }

    void Update()
    {
       
        var pos = this.transform.localPosition;
	    var moving = false;

        // Directions within 0.01 of zero are treated as no movement.
        if (Mathf.Abs(this._moveSpeed) > .01f )
        {
            // If the step would leave the minUpPosition to maxUpPosition height range, the old
            // position is restored, so the fork stops just short of the limit instead of landing
            // exactly on it.
            this.transform.localPosition += this._moveSpeed*_moveVector*forkSpeed*Time.deltaTime;

            //need to correct invalid pos?
            if (this.transform.localPosition.y > this.maxUpPosition)
                this.transform.localPosition = pos;
            else if (this.transform.localPosition.y < this.minUpPosition)
                this.transform.localPosition = pos;
            else
                moving = true;
        }

        //check if the pallet is below the fork...
        if (this._pallet != null)
        {
            var palletPos = this._pallet.transform.position;
            var forkPos = this.aimPoint.transform.position;
            // The pallet counts as reachable when its y plus 0.1 is within 0.085 of the aim point
            // and the two are under 0.5 apart horizontally. For example, pallet y 1.0 and aim y
            // 1.05 give 0.05, inside the band.
            var forkHeight = palletPos.y + 0.1f - forkPos.y;
            // Check if the pallet height is reached
            var curDistX = palletPos.x - forkPos.x;
            var curDistZ = palletPos.z - forkPos.z;
            var curDist = Mathf.Sqrt(curDistX*curDistX + curDistZ*curDistZ);
            if (Mathf.Abs(forkHeight) < .085f && curDist < .5f)
            {
                this._indicatorAnimator.enabled = true;
            }
            else
            {
                this._indicatorAnimator.enabled = false;
            }
        }

        // Volume rises 7 per second while moving and falls 9 per second otherwise, clamped to 0 to
        // 0.75, so it reaches full volume in about 0.11 s.
        if( moving )
            this.audioVol += 7f*Time.deltaTime;
        else
            this.audioVol -= 9f*Time.deltaTime;

        this.audioVol = Mathf.Clamp(this.audioVol,0f,0.75f);
        this.audio.volume = this.audioVol;
    }

	
}
