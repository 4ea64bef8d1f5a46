/*
 * Keeps one background object alive across scene loads that plays the music and, when first
 * created, sets up an analytics child object, ads and the analytics SDK. Awake removes duplicates
 * first, so a copy loaded again with a later scene gives way to the one already running. Music
 * follows the saved mute setting at start, then mute messages received while enabled.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;
using UnityEngine.Cloud.Analytics;

public class GlobalGameObject : MonoBehaviour {

	/// <summary>
	/// Game shows an interstitial only when Time.time minus this is over 100, so starting at -100
	/// lets the first check pass at once: at time 5, 5 - (-100) = 105.
	/// </summary>
	public static float lastInterstionAt = -100;

	public static bool useWinAds = false;
	
	public static bool showRateButton = true;
	public GameObject AnalyticsPrefab;
	public AudioSource backgroundMusic;
	void Awake()
	{
		GameObject[] gos = GameObject.FindGameObjectsWithTag("GlobalGameObject");
		
		bool isMostImportant = true;
		// Starting at 1 keeps gos[0]; if this object is any later entry it is destroyed and skips
		// setup.
		for( int i = 1; i< gos.Length;i++ )
		{
			Destroy( gos[i] );
			if( gos[i] == this.gameObject )
			{
				isMostImportant = false;
			}
			Destroy( gos[i] );
		}
		
		if( isMostImportant )
		{

			// Create the analyticsbridge
			GameObject go = (GameObject) Instantiate( AnalyticsPrefab );
			go.transform.parent = this.transform;

			DontDestroyOnLoad( gameObject );
			
			// Applies the saved mute state now, since the listener only catches later changes.
			onMusicMute ( Persistent.getInstance().getMusicMuted() );
			
			if(Advertisement.isSupported ){
				if(Application.platform == RuntimePlatform.IPhonePlayer){
					Advertisement.Initialize("YOUR_IOS_GAME_ID", false);
				}
				if(Application.platform == RuntimePlatform.Android){
					Advertisement.Initialize("YOUR_ANDROID_GAME_ID", false);
				}
			}
		
			UnityAnalytics.StartSDK("YOUR_ANALYTICS_PROJECT_ID");
		}
	}
	
	void HandleLog( string logString, string stackTrace, LogType type )
	{
		if(type == LogType.Exception || type == LogType.Error ) // If type is error or exception, send error message.
		{
			string url = "http://logs.example/http/log.php?type=error&productID=forky";
			string str = string.Empty;
		}
	}
	
	void onAdStatus( string adState , string adState2)
	{
	}
	void OnEnable()
	{
		Messenger2<bool>.AddListener( Persistent.MUSIC_MUTE, onMusicMute );
	}
	
	void OnDisable()
	{
		Messenger2<bool>.RemoveListener( Persistent.MUSIC_MUTE, onMusicMute );
	}
	
	void onMusicMute( bool muted ) 
	{
		if( muted )
		{
			backgroundMusic.Stop();
		}
		else
		{ 
			backgroundMusic.Play();
		}
	}

	// Update is called once per frame
	void Update () {
		
	}

	public void track( string id )
	{
	}
	private IEnumerator WaitForRequest(WWW www)
	{
		// Waits until the request finishes, logs the text or the error, then disposes it.
		yield return www;
		
		// check for errors
		if (www.error == null)
		{
			Debug.Log("WWW result: " + www.text);
		}
		else
		{
			Debug.Log("WWW Error: "+ www.error);
		}
		www.Dispose();
	} 	
}
