/*
 * Creates drop shadows for GUIText objects by cloning each text, parenting the clone under the
 * original, and drawing it 2 pixels right and down in a separate font.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AssemblyCSharp
{
		public class ShadowHelper :MonoBehaviour		

		{
				public ShadowHelper ()
				{
				}

				public static List<GUIText> MakeShadows (List<GUIText> texts, Font shadowFont)
				{
						// Holds one shadow per input text, in input order.
						List<GUIText> shadows = new List<GUIText> ();

						foreach (GUIText text in texts) {
								GUIText shadow = MakeShadow (text, shadowFont);
								shadows.Add (shadow);
						}

						return shadows;
				}

				public static GUIText MakeShadow (GUIText text, Font shadowFont)
				{
						// The clone copies the original's whole GameObject. After parenting, it is
						// moved 5 units along negative local z to put it on a different layer from
						// the original.
						GameObject go = (GameObject)GameObject.Instantiate (text.gameObject, text.transform.position, text.transform.rotation);
						go.transform.parent = text.transform;
						go.transform.Translate (0, 0, -5);
		
						GUIText tfShadow = go.GetComponent<GUIText> ();
						Vector2 offset = tfShadow.pixelOffset;
						offset.x += 2;	// shift shadow right by 2 pixels
						offset.y -= 2;	// shift shadow down by 2 pixels
						tfShadow.pixelOffset = offset;
						tfShadow.font = shadowFont;
		
						return tfShadow;
				}
		}
}
