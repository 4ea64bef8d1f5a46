/*
 * Resizes a GUITexture once at start so it fits a chosen fraction of the screen while keeping its
 * aspect ratio. It then places the pixel inset around the anchor named by textureAlign, plus a
 * fixed pixel offset.
 */
using UnityEngine;

public class ScreenGUITexture : MonoBehaviour
{
		public enum align
		{
				center,
				topLeft,
				top,
				topRight,
				left,
				right,
				bottomLeft,
				bottom,
				bottomRight}

		;

		public align textureAlign;

		public float widthPercent=1;
		public float heightPercent=1;

		public Vector2 PixelOffset;

		// Use this for initialization
		void Start ()
		{
				GUITexture te = GetComponent<GUITexture> ();

				float xPix = te.pixelInset.x;
				float yPix = te.pixelInset.y;
				float width = te.pixelInset.width;
				float height = te.pixelInset.height;

				float scale = 1;

				// wp and hp say how many times the inset fills its allowed width and height, and
				// dividing by the larger one makes the tighter side fit exactly. Example: an
				// 800×200 inset on an 800×600 screen with both percents 0.5 gives wp 2 and hp
				// 0.667, so scale 0.5 and the result is 400×100.
				float wp = width / (Screen.width * widthPercent);
				float hp = height / (Screen.height * heightPercent);


				if (wp > hp) {
						scale = 1f / wp;
				} else {
						scale = 1f / hp;
				}
		
				width *= scale;
				height *= scale;


				// The inset is relative to the object's screen position. For example, topLeft uses
				// x 0 and y -height, so the texture extends right and down from that point.
				if (textureAlign == align.center) {
						xPix = -(width / 2);
						yPix = -(height / 2);
				} else if (textureAlign == align.topLeft) {
						xPix = 0;
						yPix = -height;
				} else if (textureAlign == align.top) {
						xPix = -(width / 2);
						yPix = -height;
				} else if (textureAlign == align.topRight) {
						xPix = -width;
						yPix = -height;
				} else if (textureAlign == align.left) {
						xPix = 0;
						yPix = -(height / 2);
				} else if (textureAlign == align.right) {
						xPix = -width;
						yPix = -(height / 2);
				} else if (textureAlign == align.bottomLeft) {
						xPix = 0;
						yPix = 0;
				} else if (textureAlign == align.bottom) {
						xPix = -(width / 2);
						yPix = 0;
				} else if (textureAlign == align.bottomRight) {
						xPix = -width;
						yPix = 0;
				}

				xPix += PixelOffset.x;
				yPix += PixelOffset.y;

				te.pixelInset = new Rect (xPix, yPix, width, height);

		}


}
