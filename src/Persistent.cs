/*
 * Keeps the game's saved state in PlayerPrefs. Each getter reads PlayerPrefs directly, and the
 * mute setters also broadcast the new value through Messenger2<bool>. The forklift and pallets are
 * stored as separator-ended lists of values that load splits back into string arrays. Nothing is
 * written to disk until save is called.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The saved session, straight through PlayerPrefs: points, deliveries, mute settings, and the
/// forklift and pallets as separator-ended entries that Game reads back.
/// </summary>
public class Persistent
{
	/// <summary>
	/// The instance is created on first use and holds no state of its own.
	/// </summary>
	private static Persistent _instance;

	public static bool isSandboxGame = false;
	public static string SFX_MUTE = "sfx_mute";
	public static string MUSIC_MUTE = "music_mute";
	/// <summary>
	/// Entries a saved pallet takes: id, exit ID, type, wanted flag, position x,y,z, rotation x,y,z,w.
	/// </summary>
	public static int PALLET_INCREMENT = 11;
	private const char SEPARATOR = ';';

	public static Persistent getInstance()
	{
		if( _instance == null )
		{
			_instance = new Persistent();
		}
		return _instance;
	}

	public int getPoints() { return PlayerPrefs.GetInt( "points", 0 ); }
	public void savePoints( int points ) { PlayerPrefs.SetInt( "points", points ); }
	public int getPalletsDelivered() { return PlayerPrefs.GetInt( "pallets_delivered", 0 ); }
	public void savePalletsDelivered( int delivered ) { PlayerPrefs.SetInt( "pallets_delivered", delivered ); }
	public int getGlobalPalletDelivered() { return PlayerPrefs.GetInt( "global_pallets_delivered", 0 ); }
	/// <summary>
	/// Adds one by reading the stored value and writing it back.
	/// </summary>
	public void addGlobalPalletDelivered() { PlayerPrefs.SetInt( "global_pallets_delivered", getGlobalPalletDelivered() + 1 ); }

	public bool getSfxMuted() { return PlayerPrefs.GetInt( "sfx_muted", 0 ) == 1; }
	public void setSfxMuted( bool muted )
	{
		PlayerPrefs.SetInt( "sfx_muted", muted ? 1 : 0 );
		// The value is stored before the broadcast, so a listener that calls getSfxMuted sees the
		// new setting.
		Messenger2<bool>.Broadcast( SFX_MUTE, muted );
	}
	public bool getMusicMuted() { return PlayerPrefs.GetInt( "music_muted", 0 ) == 1; }
	public void setMusicMuted( bool muted )
	{
		PlayerPrefs.SetInt( "music_muted", muted ? 1 : 0 );
		Messenger2<bool>.Broadcast( MUSIC_MUTE, muted );
	}
	public bool isControllerEnabled() { return PlayerPrefs.GetInt( "controller_enabled", 0 ) == 1; }

	// Every entry is followed by the separator, so a split leaves one empty entry at the end.
	private static string join( params object[] values )
	{
		string data = string.Empty;
		foreach( object value in values )
		{
			// For example, join(1, 2) gives "1;2;", which splits into "1", "2" and a trailing
			// empty entry.
			data += value.ToString() + SEPARATOR;
		}
		return data;
	}

	private static string[] load( string key )
	{
		// A missing key gives null, unlike a saved empty string.
		if( !PlayerPrefs.HasKey( key ) )
		{
			return null;
		}
		return PlayerPrefs.GetString( key ).Split( SEPARATOR );
	}

	public void saveForklift( GameObject forklift )
	{
		Vector3 pos = forklift.transform.position;
		Quaternion rot = forklift.transform.rotation;
		// The forklift must have a direct child named "fork".
		Vector3 forkPos = forklift.transform.FindChild( "fork" ).localPosition;
		// Nine values: position x, y and z, rotation x, y, z and w, then the fork's local y and z.
		PlayerPrefs.SetString( "forklift", join( pos.x, pos.y, pos.z, rot.x, rot.y, rot.z, rot.w, forkPos.y, forkPos.z ) );
	}

	public string[] loadForklift() { return load( "forklift" ); }

	public void savePallets( List<GameObject> pallets, GameObject wantedPallet )
	{
		string data = string.Empty;
		foreach( GameObject go in pallets )
		{
			Pallet p = go.GetComponent<Pallet>();
			Vector3 pos = go.transform.position;
			Quaternion rot = go.transform.rotation;
			// Eleven values per pallet, matching PALLET_INCREMENT. Each pallet needs a wanted exit
			// that carries a PalletPos, and the wanted flag is written through bool.ToString.
			data += join( p.getID(), p.getWantedExit().GetComponent<PalletPos>().getSerializedID(), p.getTypeID(), go == wantedPallet,
				pos.x, pos.y, pos.z, rot.x, rot.y, rot.z, rot.w );
		}
		// n pallets give 11n entries plus the trailing empty one after a split.
		PlayerPrefs.SetString( "pallets", data );
	}

	public string[] loadPallets() { return load( "pallets" ); }

	public void save()
	{
		// PlayerPrefs.Save writes all pending changes to disk; the setters alone do not.
		PlayerPrefs.Save();
	}
}
