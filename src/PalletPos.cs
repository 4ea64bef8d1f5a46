using UnityEngine;

/// <summary>
/// A place where pallets appear and are delivered. Harder places get a higher difficulty.
/// </summary>
public class PalletPos : MonoBehaviour
{
	public int difficulty;

	// The rounded world position, so the ID stays the same between runs of the scene.
	public string getSerializedID()
	{
		Vector3 pos = transform.position;
		return "pos_" + Mathf.RoundToInt( pos.x ) + "_" + Mathf.RoundToInt( pos.y ) + "_" + Mathf.RoundToInt( pos.z );
	}
}
