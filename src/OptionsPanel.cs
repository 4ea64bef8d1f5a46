using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Options over the game: music on/off, sound effects on/off and close. A button is pressed by a
/// touch that began and ended on it, as InputHandler takes its options button.
/// </summary>
public class OptionsPanel : MonoBehaviour
{
	public GUITexture musicBtn;
	public GUITexture sfxBtn;
	public GUITexture closeBtn;

	private Game _game;
	private Dictionary<int,Vector2> _touchBeganAtMap = new Dictionary<int,Vector2>();

	public void setGame( Game game )
	{
		_game = game;
	}

	void Update()
	{
		for( int i = 0; i < Input.touchCount; i++ )
		{
			Touch touch = Input.touches[i];
			Vector2 pos = touch.position;
			if( touch.phase == TouchPhase.Began )
			{
				_touchBeganAtMap[touch.fingerId] = pos;
			}
			// Fingers already down when the panel opened are not ours.
			if( touch.phase != TouchPhase.Ended || !_touchBeganAtMap.ContainsKey( touch.fingerId ) )
			{
				continue;
			}
			Vector2 touchBeganAt = _touchBeganAtMap[touch.fingerId];
			_touchBeganAtMap.Remove( touch.fingerId );

			Persistent persistent = Persistent.getInstance();
			if( musicBtn.HitTest( pos ) && musicBtn.HitTest( touchBeganAt ) )
			{
				persistent.setMusicMuted( !persistent.getMusicMuted() );
			}
			else if( sfxBtn.HitTest( pos ) && sfxBtn.HitTest( touchBeganAt ) )
			{
				persistent.setSfxMuted( !persistent.getSfxMuted() );
			}
			else if( closeBtn.HitTest( pos ) && closeBtn.HitTest( touchBeganAt ) )
			{
				_game.optionsPanelClosed();
				Destroy( gameObject );
			}
		}
	}
}
