/*
 * Tracks one pallet: its age and damage, when it last touched the fork, and its speech. Update
 * speaks at most once per speechInterval, choosing the line from fork contact and distance to the
 * wanted exit. Collisions with the fork refresh the contact time, hard hits add damage, and
 * entering a PalletPos or breaking is broadcast through Messenger2<Pallet>.
 */
using UnityEngine;
using AssemblyCSharp;

/// <summary>
/// A pallet: knows its ID, prefab type and wanted exit, counts its age and damage, tells Game when it
/// enters a pallet position or breaks, and says lines for its personality in speech bubbles.
/// </summary>
public class Pallet : MonoBehaviour
{
	public enum PersonalityType { angry, polite, retarded, swedish }
	public enum SpeechType { failed, lowerlift, intruck, onground, deliver }

	public PersonalityType personality;
	public GameObject speechBubblePrefab;
	public int maxDamage = 10;
	public float speechInterval = 8f;
	public float lowerLiftDistance = 3f;

	public float age = 0;
	public int damage = 0;

	private string _id;
	private int _typeID;
	private GameObject _wantedExit;
	/// <summary>
	/// Starting far in the past makes getTimeSinceOnFork exceed 1 until the fork first touches the
	/// pallet.
	/// </summary>
	private float _onForkAt = -10000f;
	private float _lastSpeechAt;
	private bool _broken = false;

	public string getID() { return _id; }
	public void setID( string id ) { _id = id; }
	public int getTypeID() { return _typeID; }
	public void setTypeID( int typeID ) { _typeID = typeID; }
	public GameObject getWantedExit() { return _wantedExit; }
	public void setWantedExit( GameObject exit ) { _wantedExit = exit; }

	// Seconds since the pallet last touched the fork.
	public float getTimeSinceOnFork()
	{
		return Time.time - _onForkAt;
	}

	void Start()
	{
		_lastSpeechAt = Time.time;
	}

	void Update()
	{
		age += Time.deltaTime;
		// say resets the timer even when it finds no text, so with the 8-second default a line is
		// tried at most every 8 seconds.
		if( Time.time - _lastSpeechAt < speechInterval )
		{
			return;
		}
		// The checks run in order: more than a second off the fork, then within lowerLiftDistance
		// of the exit, otherwise in the truck.
		if( getTimeSinceOnFork() > 1 )
		{
			say( SpeechType.onground );
		}
		else if( _wantedExit != null && Vector3.Distance( transform.position, _wantedExit.transform.position ) < lowerLiftDistance )
		{
			say( SpeechType.lowerlift );
		}
		else
		{
			say( SpeechType.intruck );
		}
	}

	void OnTriggerEnter( Collider other )
	{
		if( other.GetComponent<PalletPos>() != null )
		{
			Messenger2<Pallet>.Broadcast( Game.EVENT_PALLET_EXIT, this );
		}
	}

	void OnCollisionEnter( Collision collision )
	{
		if( collision.gameObject.GetComponent<ForkComponent>() != null )
		{
			// deliver is said only on a fresh contact after more than a second apart.
			if( getTimeSinceOnFork() > 1 )
			{
				say( SpeechType.deliver );
			}
			_onForkAt = Time.time;
		}

		// A hard hit damages the pallet by its speed.
		float speed = collision.relativeVelocity.magnitude;
		if( speed > 2 && !_broken )
		{
			// Damage adds the speed truncated to an integer. Hits at 3.7 add 3 each, so the fourth
			// brings the total to 12, past maxDamage 10.
			damage += (int)speed;
			say( SpeechType.failed );
			if( damage >= maxDamage )
			{
				// _broken stops further damage and a second broken broadcast.
				_broken = true;
				Messenger2<Pallet>.Broadcast( Game.EVENT_PALLET_BROKEN, this );
			}
		}
	}

	void OnCollisionStay( Collision collision )
	{
		if( collision.gameObject.GetComponent<ForkComponent>() != null )
		{
			_onForkAt = Time.time;
		}
	}

	private void say( SpeechType speech )
	{
		_lastSpeechAt = Time.time;
		string text = PalletSpeech.getSpeech( personality, speech );
		if( text == null )
		{
			return;
		}
		GameObject go = (GameObject)Instantiate( speechBubblePrefab, transform.position + Vector3.up * 1.5f, Quaternion.identity );
		// Parenting keeps the bubble above the moving pallet.
		go.transform.parent = transform;
		SpeechBubble bubble = go.GetComponent<SpeechBubble>();
		bubble.setText( text );
		bubble.animIn();
	}
}
