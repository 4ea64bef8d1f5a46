using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Advertisements;
using AssemblyCSharp;
using UnityEngine.Cloud.Analytics;

/// <summary>
/// Runs a session: spawns pallets on tagged positions, tracks the wanted pallet, scores deliveries
/// and breakages, and saves forklift and pallet state through Persistent.
/// </summary>
public class Game : MonoBehaviour
{
	public GameObject SandboxObjects;
	public GameObject palletDestroyedPrefab;
	public GameObject forklift;
	public GameObject palletExit;
	public List<GameObject> PalletPrefabs;
	public Transform wantedPalletDirectionIndicator;
	public GameObject messageTextPrefab;
	public GameObject deliveredPanelPrefab;
	public GameObject optionsPanelPrefab;
	public PointsPanel pointsPanel;
	private int _gameTick;			// Tick ticks.
	/// <summary>
	/// Feeds the "P"+n pallet IDs. Loading saved pallets bumps it once for each record read, even
	/// when that pallet is dropped.
	/// </summary>
	private int _idPool = 0;		// pool for pallet IDs
	private List<GameObject> _pallets;
	private float _lastGameMessageAt;
	private float _lastGameMessageShowTime;
	private GameObject _wantedPallet;
	private GameObject[]	_palletPos;
	private bool _optionsOpen = false;
	private GameObject _lastSpawnPoint;
	private GameObject _lastExit;
	private bool _inited = false;	// We use this so we can get
									// through the start stage quickly
	private GameStats _gameStats;

	public static string EVENT_PALLET_EXIT = "pallet_exit";
	public static string EVENT_PALLET_BROKEN = "pallet_broken";
	public static string EVENT_PALLET_IN_STORAGE = "pallet_in_storage";
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start ()
	{
		// Reset before the interstitial, which slows time while it shows.
		Time.timeScale = 1.0f;
		// An interstitial needs more than 2 global deliveries and over 100 seconds of Time.time
		// since the last one.
		if( Persistent.getInstance().getGlobalPalletDelivered() > 2 && 
			( Time.time - GlobalGameObject.lastInterstionAt ) > 100 )
		{
			StartCoroutine(showInterstition());
		}
		
		GoogleAnalytics.Instance.LogScreen(GoogleAnalytics.ScreenID.GameNormal);

		_gameTick = 0;
		_gameStats = new GameStats();
		_pallets = new List<GameObject>();
		
		Application.targetFrameRate = 60;
		
		float ratio = (float)Screen.width/(float)Screen.height;

		// 4:3 gives 1.33 and gets fov 65. 16:9 gives 1.78 and keeps the camera's own fov.
		if( ratio < 1.4) { // Aspect ratios smaller than 1.4) we need to fix fov.
			Camera.main.fieldOfView = 65;
		}
		_inited = false;
		
		if( !Persistent.isSandboxGame )
		{
			Destroy( SandboxObjects );
		}
	}
	void OnEnable()
	{
		showGameMessage("Game.OnEnable()", 2.0f);
		Messenger2<Pallet>.AddListener( Game.EVENT_PALLET_EXIT, OnPalletExit );
		Messenger2<Pallet>.AddListener( Game.EVENT_PALLET_BROKEN, onPalletBroken );
	}
	void OnApplicationQuit()
	{
		saveLevelState();
	}
	void OnDisable()
	{
		print("Game.OnDisable()");
		// Removes the same handlers OnEnable added, so a disabled Game gets no pallet events.
		Messenger2<Pallet>.RemoveListener( Game.EVENT_PALLET_EXIT, OnPalletExit );
		Messenger2<Pallet>.RemoveListener( Game.EVENT_PALLET_BROKEN, onPalletBroken );
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update ()
	{
		// The first Update runs delayedInit, which fills _palletPos before any spawn or load reads
		// it.
		if( !_inited )
		{
			delayedInit();
		}

		_gameTick++;
		
		// Rotate the arrow to point towards where the pallet is going
		if( _wantedPallet )
		{
			Pallet p = _wantedPallet.GetComponent<Pallet>();
			float timeOnFork = p.getTimeSinceOnFork();
			// While getTimeSinceOnFork() is under 1 the arrow aims at the pallet's exit, otherwise
			// at the pallet itself.
			if( timeOnFork < 1 )
			{
				wantedPalletDirectionIndicator.LookAt( p.getWantedExit().transform );
			}
			else
			{
				wantedPalletDirectionIndicator.LookAt( _wantedPallet.transform );
			}
		}
	}
	
	IEnumerator showInterstition()
	{
		Time.timeScale = 0.1f;
		
		if( Advertisement.IsReady() )
		{
			Advertisement.Show();
		}
		// Set even when no ad was ready, so the 100 second wait restarts either way.
		// WaitForSeconds counts scaled time, so this wait depends on Time.timeScale.
		GlobalGameObject.lastInterstionAt = Time.time;
		yield return new WaitForSeconds( 2.0f );
		Time.timeScale = 1.0f;
	}
	void delayedInit()
	{
		Handheld.StopActivityIndicator();
		_inited = true;
		// The pallet_pos objects serve as both spawn points and exits. Only their transforms and
		// PalletPos data are used.
		_palletPos = GameObject.FindGameObjectsWithTag("pallet_pos");
		
		// hide meshes, the 3D models are much easier to align than boxes
		foreach( GameObject go in _palletPos )
		{
			go.renderer.enabled = false;
		}
		
		print ("Num pos: "+_palletPos.Length);
		GameObject.FindGameObjectWithTag("GlobalGameObject").GetComponent<GlobalGameObject>().track("game");
		
		if( Persistent.isSandboxGame )
		{
			wantedPalletDirectionIndicator.renderer.enabled = false;
			palletExit.renderer.enabled = false;
		}
		else
		{
			createSavedPallets();
			alignForkliftToSavedData();
		}
		
		_gameStats.updateSkillLevel();
		UpdatePointsText();

		// A fresh pallet is only spawned when loading restored none.
		if( (_pallets.Count == 0) && !Persistent.isSandboxGame)
		{
			SpawnRandomPallet();
		}
	}
	void alignForkliftToSavedData()
	{
		Persistent persistent = Persistent.getInstance();
		// Layout is 9 entries: position x,y,z; rotation x,y,z,w; fork local y; fork local z.
		string[] data = persistent.loadForklift();
		if( data == null ) {
			forklift.GetComponent<ForkliftComponent>().resetForklift();
			return;
		}
		int i = 0;
		Vector3 pos = new Vector3( float.Parse(data[i++]), float.Parse(data[i++]), float.Parse(data[i++]));
		Quaternion rotation = new Quaternion( float.Parse(data[i++]), float.Parse(data[i++]), float.Parse(data[i++]), float.Parse(data[i++]));
		float forkY = float.Parse( data[i++]);
		float forkZ = float. Parse ( data[i++]);
				
		forklift.transform.position = pos;
		forklift.transform.rotation = rotation;
		Vector3 forkPos = forklift.transform.FindChild("fork").localPosition;
		forkPos.y = forkY;
		forkPos.z = forkZ;
		forklift.transform.FindChild("fork").localPosition = forkPos;
	}

	void createSavedPallets()
	{
		
		Persistent persistent = Persistent.getInstance();
		string[] data = persistent.loadPallets();
		if( data == null ) {
			return;	
		}
		int numCreated = 0;
		// Each record holds PALLET_INCREMENT entries: id, exit ID, prefab index, wanted flag, then
		// position and rotation floats. A parse error skips only that record.
		for( int i = 0; i < data.Length - Persistent.PALLET_INCREMENT; i+= Persistent.PALLET_INCREMENT )
		{
			int dataIndex = i;
			try
			{
				string palletID = data[dataIndex];
				dataIndex++;
				string wantedExitID = data[dataIndex];
				dataIndex++;
				int palletType = int.Parse(data[dataIndex]);
				dataIndex++;
			 
				bool isWanted = data[dataIndex].ToLower() == "true";
				dataIndex++;
				
				// Find the wanted exit
				GameObject wantedExit = null;
				foreach( GameObject go in _palletPos )
				{
					PalletPos ppos = go.GetComponent<PalletPos>();

					if( ppos.getSerializedID() == wantedExitID )
					{
						wantedExit = go;
						break;
					}
				}
				
				// A pallet whose exit ID matches no current pallet_pos is not recreated.
				if( wantedExit == null )
				{
					print("WARNING: wanted exit not found, ID: "+wantedExitID);
				}
				else
				{
					Vector3 pos = new Vector3(
						float.Parse( data[dataIndex]),
						float.Parse( data[dataIndex+1]),
						float.Parse( data[dataIndex+2])
						);
					Quaternion rotation = new Quaternion(
						float.Parse( data[dataIndex+3]),
						float.Parse( data[dataIndex+4]),
						float.Parse( data[dataIndex+5]),
						float.Parse( data[dataIndex+6])
						);
					
					dataIndex += 6;
					GameObject pallet = SpawnPalletDo( palletID, palletType, pos, rotation, wantedExit );
					
					numCreated ++;							
					// If several records are flagged, the last one read becomes wanted.
					if( isWanted )
					{
						setNewWantedPallet( pallet.GetComponent<Pallet>() );
					}
				}
				_idPool ++;
			}
			catch( System.Exception ex )
			{
				print ("ERROR, there was a problem parsing saved data : " + ex);
			}
		}
		print ("createSavedPallets() pallets created: "+numCreated );
	}
	
	// Shows the giant text that fades out
	private void showGameMessage( string message, float showTime )
	{
		if( enabled == false ) {
			return;
		}
		// If the previous message is still within its show time, half its remaining time is passed
		// on. Shown 1 s into 3 s, 2 s remain, so startTimeLeft is 1.
		float overlapTime = Time.time - _lastGameMessageAt;
		
		float startTimeLeft = 0;
		if( overlapTime < _lastGameMessageShowTime )
		{
			startTimeLeft = ( _lastGameMessageShowTime - overlapTime ) * 0.5f;
		}
		_lastGameMessageAt = Time.time;
		_lastGameMessageShowTime = showTime;
		GameObject messageGO = (GameObject)Instantiate( messageTextPrefab );
		messageGO.GetComponent<GameMessage>().init( message, showTime, startTimeLeft );
		
		// Parented to the forklift 3 units up, so the text follows it.
		messageGO.transform.parent = forklift.transform;
		messageGO.transform.localPosition = new Vector3(0,3,0);
	}

	// Update pionts , delivered pallets etc..
	private void UpdatePointsText() 
	{
		pointsPanel.updateValues( _gameStats );
	}
	
	/// <summary>
	/// The individual saves are only committed by persistent.save() at the end.
	/// </summary>
	public void saveLevelState()
	{
		Persistent persistent = Persistent.getInstance();
		persistent.saveForklift( forklift );
		persistent.savePallets( _pallets, _wantedPallet );
		persistent.savePoints( _gameStats.points );
		persistent.savePalletsDelivered( _gameStats.palletsDelivered );
		persistent.save();
	}
	
	void onPalletBroken(Pallet pallet)
	{
		// Read before DestroyPallet removes the pallet from _pallets.
		bool wasWanted = pallet.gameObject == _wantedPallet;
		Vector3 diePos = pallet.transform.position + pallet.transform.up*0.7f;
		Instantiate( palletDestroyedPrefab, diePos, new Quaternion(0, 1, 1, 0 ) );

		showGameMessage( "Pallet destroyed!", 3f);
		
		_gameStats.onPalletBroken( pallet );
		
		UpdatePointsText();
		
		DestroyPallet( pallet );
		if( wasWanted ) {

			// Wanted status passes to the oldest remaining pallet. A new one is spawned only when
			// none are left.
			if( _pallets.Count > 0 ) {
				setNewWantedPallet( _pallets[0].GetComponent<Pallet>() );
			} 
			else 
			{
				SpawnRandomPallet();
			}
		}
		
	}
	public GameObject SpawnRandomPallet()
	{
		string id = "P"+(_idPool++);
		print("Game.SpawnRandomPallet() : "+id);
		showGameMessage( "New pallet arrived",3f );

		// Skill -1 only admits positions with difficulty -1 or lower. If there are none,
		// getRandomPos falls back to any position.
		if( _gameStats.palletsDelivered == 0 ) {
			//pick a spawn point which is almost at the forklift.
			_lastSpawnPoint = getRandomPos( _lastSpawnPoint, _lastExit, -1 );
		} 
		else
		{
			_lastSpawnPoint = getRandomPos( _lastSpawnPoint, _lastExit, _gameStats.skillLevel  );
		}
		
		// Pick an exit point
		_lastExit = getRandomPos( _lastSpawnPoint, _lastExit, _gameStats.skillLevel );

		// Generate a pallet somewhere around us, place the pallet ontop of the place and so on

		int diffA = _lastSpawnPoint.GetComponent<PalletPos>().difficulty;
		int diffB = _lastExit.GetComponent<PalletPos>().difficulty;
		
		GameObject pallet = SpawnPalletDo( id, getRandomPalletTypeID(diffA, diffB), _lastSpawnPoint.transform.position, _lastSpawnPoint.transform.rotation, _lastExit );
		Pallet p = pallet.GetComponent<Pallet>();
		setNewWantedPallet( p  ); // We created a new one, so it's automatically the wanted one

		return pallet;
	}
	
	private GameObject SpawnPalletDo( string id, int palletType, Vector3 pos, Quaternion rotation, GameObject wantedExit )
	{
		// palletType indexes PalletPrefabs, so the list needs at least 9 entries, since
		// getRandomPalletTypeID can return 8.
		GameObject prefab = PalletPrefabs[palletType];
		GameObject pallet = (GameObject)Instantiate( prefab, pos, rotation );
		Pallet p = pallet.GetComponent<Pallet>();
		p.setID( id );		// So we can recreate it
		p.setTypeID( palletType );	// So we can recreate it
		

		// pallet exit light should go to where the wanted exit is
		palletExit.transform.position = wantedExit.transform.position;
		palletExit.transform.rotation = wantedExit.transform.rotation;
		palletExit.renderer.enabled = true;

		p.setWantedExit( wantedExit );
		
		_pallets.Add( pallet );
		return pallet;
	}
	
	/**
	 * Return a random pallet type for the given spawn and exit difficulties.
	 */
	private int getRandomPalletTypeID( int difficultyA, int difficultyB )
	{
		// If both places are easy and the player is experienced, only give hard pallets
		if ( difficultyA <= 5 && difficultyB <= 5 && _gameStats.palletsDelivered > 8  )
		{
			// Random.Range(int,int) excludes the max: 6..8 here, 0..5 below.
			return Random.Range(6,9);
		}
		else
		{
			return Random.Range(0,6);
		}
	}
	
	void setNewWantedPallet( Pallet pallet )
	{
		_wantedPallet = pallet.gameObject;
		forklift.GetComponent<ForkliftComponent>().setWantedPallet( pallet );
	}
	/*
	 * Pick a position that is not either of the ignore gameobjects.
	 */
	private GameObject getRandomPos( GameObject ignoreA, GameObject ignoreB, int skillLevel )
	{
		List<GameObject> allowedPositions = new List<GameObject>();
		
		// Go through our list of possibilities, and add the valid ones to allowed pos.
		foreach( GameObject go in _palletPos )
		{
			if( go.GetComponent<PalletPos>().difficulty <= skillLevel && go != ignoreA && go != ignoreB )
			{
				allowedPositions.Add( go );
			}
		}
		print ("Number of valid positions: "+allowedPositions.Count+" total number of positions: "+_palletPos.Length+"  skill-level: "+_gameStats.skillLevel );
		GameObject pickedPos;
		// See if our filter worked ( the skilllevel filter can remove all )
		if( allowedPositions.Count > 0 )
		{
			
			// Pick one at random from the allowed postiions
			int next = Random.Range( 0, allowedPositions.Count );
			pickedPos = allowedPositions[next];
		}
		else
		{
			// Pick one at random from all postions 
			int next = Random.Range( 0, _palletPos.Length );
			pickedPos = _palletPos[next];
		}
		
		return pickedPos;
	}

	void OnPalletExit( Pallet pallet )
	{
		print ("OnPalletExit");
		// First of all, check that the exit is the wanted one.
		// Check collision between entering pallet, and the light
		// We need that since some armatures go through walls, and we don't want cheating.
		bool isEnteringWantedExit
			= palletExit.transform.collider.bounds.Intersects( pallet.transform.collider.bounds );
		
		// Only the wanted pallet overlapping the exit light's bounds scores. Any other exit event
		// does nothing.
		if( pallet.gameObject == _wantedPallet && isEnteringWantedExit )
		{
			// Counted before AwardPoints, which calls updateSkillLevel, so this delivery sets the
			// multiplier. The 10th delivery is paid at x2.
			_gameStats.palletsDelivered++;
			Persistent.getInstance().addGlobalPalletDelivered();
			// Get the pointspanel first
			GameObject panel = (GameObject)Instantiate( deliveredPanelPrefab );

			// Now award the points, which will activate the panel etc..
			_gameStats.AwardPoints( pallet, panel);
						
			UpdatePointsText();
			
			DestroyPallet( pallet );
			_gameStats.updateSkillLevel();
			// Cleared so a repeat exit event before the next spawn scores nothing.
			_wantedPallet = null;
			StartCoroutine( OnPalletExitDelayed() );
		}
	}
	
	IEnumerator OnPalletExitDelayed()
	{
		yield return new WaitForSeconds( 2.8f );
		SpawnRandomPallet();
		// Saved after the spawn so the stored state includes the new wanted pallet.
		saveLevelState();
	}
	public void DeleteAllPallets()
	{
		// Delete the current one
		while( _pallets.Count > 0 )
		{
			// Each call removes index 0, so the loop ends once the list is empty.
			DestroyPallet(_pallets[0].GetComponent<Pallet>() );
		}
	}
	private void DestroyPallet( Pallet pallet )
	{
		_pallets.Remove( pallet.gameObject );
		Destroy( pallet.gameObject );
	}
	
	public void openOptionsPanel()
	{
		if( !_optionsOpen ) // Guard for double clicking
		{
			
			// Move the options panel far away and toggle a boolean
			GameObject go = (GameObject) Instantiate( optionsPanelPrefab );
			go.transform.position = new Vector3( 0, 0, 100 );
			go.GetComponent<OptionsPanel>().setGame( this );
		}

		// Set even on a repeat call. The GUI camera stays off until optionsPanelClosed.
		_optionsOpen = true;
		GameObject.Find("GUICamera").GetComponent<Camera>().enabled = false;
		
	}
	public bool IsOptionsOpen
	{
		get{
		return _optionsOpen;
		}
	}
	public void optionsPanelClosed()
	{
		_optionsOpen = false;
		if( !Persistent.getInstance().isControllerEnabled() )
		{
			// Stays disabled when a controller is enabled.
			GameObject.Find("GUICamera").GetComponent<Camera>().enabled = true;
		}
		
	}
}
namespace AssemblyCSharp
{
	public class GameStats
	{
		/// <summary>
		/// Points and deliveries continue from the saved values.
		/// </summary>
		public GameStats()
		{
			points = Persistent.getInstance().getPoints();
			palletsDelivered = Persistent.getInstance().getPalletsDelivered();
			updateSkillLevel();
		}
		public static int POINTS_BASE = 100;
		public static int POINTS_TIME_BONUS = 100;
		public static int POINTS_DESTROYED_PALLET = 200;
		public static int PALLETS_PER_LEVEL = 10;
		
		public int palletsDelivered = 0;
		public int points = 0;
		public int skillLevel = 0;
		public int pointsMultip = 0;

		public void AwardPoints( Pallet pallet, GameObject panel )
		{
			updateSkillLevel();
			// Example at multiplier 1, age 30, damage 10: 100 + clamp(70,0,50)=50 - 20 = 130. At
			// age 100 or more there is no bonus. The result can be negative.
			int points = POINTS_BASE * pointsMultip;
			
			int timeBonus = Mathf.Clamp( POINTS_TIME_BONUS - (int)pallet.age, 0, POINTS_TIME_BONUS/2 )*pointsMultip;
			int damage = pallet.damage*2*pointsMultip;
			points+=timeBonus;
			points -= damage;
			
			this.points += points;
			panel.GetComponent<DeliveredPanel>().setValues(
				POINTS_BASE * pointsMultip,
				timeBonus,
				damage,
				points );
		}
		public void updateSkillLevel() 
		{
			skillLevel = palletsDelivered;

			// Deliveries 0-9 give x1, 10-19 give x2, and so on.
			pointsMultip = palletsDelivered / PALLETS_PER_LEVEL + 1;
		}

		public void onPalletBroken( Pallet pallet ){
			// Each break costs a flat 200, and the total never goes below 0.
			points -= POINTS_DESTROYED_PALLET;
			if( points < 0 ) {
				points = 0;
			}
		}
	}
}
