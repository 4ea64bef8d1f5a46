/*
 * Shows a text bubble that shrinks its text to fit, pops in, fades out after a pause, destroys
 * itself, and turns each frame to face the same way as the main camera. animIn chains to animOut
 * through iTween's oncomplete callback, and animOut chains to Destroy the same way.
 */
using UnityEngine;

public class SpeechBubble : MonoBehaviour
{
		public TextMesh textMesh;

		Camera _camera;

		// Use this for initialization
		void Start ()
		{
				_camera = Camera.main;
		}

		public void setText (string text)
		{
				// Resets the scale first so the bounds are measured at natural size.
				textMesh.transform.localScale = new Vector3 (1, 1, 1);
				textMesh.text = text;
				Vector3 size = textMesh.renderer.bounds.size;
				print ("" + size);

				//Start: 1.8, 0.6
		
				float xScale = size.x / 1.8f;
				float yScale = size.y / 0.6f;

				// Shrinks only when the text exceeds the 1.8 by 0.6 box. For example, a size of
				// 3.6 by 0.6 gives xScale 2, so scale 0.5.
				if (xScale > 1 || yScale > 1) {
						float scale;
						if (xScale > yScale) {
								scale = 1 / xScale;
						} else {
								scale = 1 / yScale;
						}			
						textMesh.transform.localScale = new Vector3 (scale, scale, scale);
				}
		
		}

		public void animIn ()
		{
				iTween.ScaleFrom (this.gameObject, iTween.Hash ("time", 0.6f, "x", 0.01f, "y", 0.01f));
				iTween.FadeFrom (this.gameObject, iTween.Hash ("alpha", 0f, "time", .5f, "oncomplete", "animOut"));
		}

		public void animOut ()
		{
				iTween.FadeTo (this.gameObject, iTween.Hash ("delay", 2f, "alpha", 0f, "time", .5f, "oncomplete", "Destroy"));
		}

		public void Destroy ()
		{
				Destroy (this.gameObject);
		}

		// Update is called once per frame
		void Update ()
		{
				// Looks along the camera's forward direction rather than at the camera, so each
				// bubble stays parallel to the view plane.
				transform.LookAt (transform.position + _camera.transform.forward, Vector3.up);
		}
}
