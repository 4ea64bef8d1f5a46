using UnityEngine;

public class TextWithShadow : MonoBehaviour
{
		public GUIText tf;
		public Font shadowFont;
		GUIText tfShadow;

		// Use this for initialization
		void Start ()
		{
				// Overwrites any inspector assignment of tf with this object's own GUIText.
				tf = GetComponent<GUIText> ();
				GameObject go = (GameObject)GameObject.Instantiate (tf.gameObject, tf.transform.position, tf.transform.rotation);
				go.transform.parent = tf.transform;
				go.transform.Translate (0, 0, -5);
		
				// The copy is only a shadow: without this it would make a shadow of its own every frame.
				Destroy (go.GetComponent<TextWithShadow> ());

				GUIText tfShadow = go.GetComponent<GUIText> ();
				Vector2 offset = tfShadow.pixelOffset;
				offset.x += 2;	// shift shadow right by 2 pixels
				offset.y -= 2;	// shift shadow down by 2 pixels
				tfShadow.pixelOffset = offset;
				tfShadow.font = shadowFont;
				this.tfShadow = tfShadow;
		}

		/// <summary>
		/// Keeps the shadow text matching the main text. It must be called only after Start has
		/// created the shadow.
		/// </summary>
		public void setText (string text)
		{
				tf.text = text;
				tfShadow.text = text;
		}
	
		// Update is called once per frame
		void Update ()
		{
	
		}

}
