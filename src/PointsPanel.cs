/*
 * Shows delivery progress and money on three text meshes, or a sandbox label in their place when
 * the game is in sandbox mode.
 */
using UnityEngine;
using AssemblyCSharp;

public class PointsPanel : MonoBehaviour
{
		public TextMesh textA;
		public TextMesh textB;
		public TextMesh textC;

		// Use this for initialization
		void Start ()
		{
				// Aspect ratio times 0.7 sets the left edge. On a 16:9 screen, 1.778 × 0.7 ≈ 1.24,
				// so textA and textC sit at local x ≈ -1.24.
				float arScreen = (float)Screen.width / (float)Screen.height;
				arScreen *= .7f;
				Vector3 pos = textA.transform.localPosition;
				pos.x = -arScreen;
				textA.transform.localPosition = pos;
				pos = textC.transform.localPosition;
				pos.x = -arScreen;
				textC.transform.localPosition = pos;
		}

		public void updateValues (GameStats stats)
		{
				if (Persistent.isSandboxGame) {
						textA.text = string.Empty;
						textB.text = string.Empty;
						textC.text = "(Sandbox Mode)";
				} else {
						textA.text = string.Empty + stats.palletsDelivered;
						// The target is the multiplier times the per-level pallet count, followed
						// by the multiplier itself.
						textB.text = "/" + (stats.pointsMultip * GameStats.PALLETS_PER_LEVEL) + " Pallets " + stats.pointsMultip + "x";
						textC.text = "$" + Helper.formatLargeNumber (stats.points);

						UpdateTextPos ();
				}
		}

		void UpdateTextPos ()
		{
				Vector3 pos = textB.transform.localPosition;
				// textB starts after textA's rendered size, estimated as twice its bounds extents
				// magnitude (the bounds' diagonal). This must run after textA's text is set.
				pos.x = textA.transform.localPosition.x + textA.GetComponent<MeshRenderer> ().bounds.extents.magnitude * 2;
				textB.transform.localPosition = pos;
		}
}
