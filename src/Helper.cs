/*
 * Static helpers for screen diagonal size and comma-grouped number text.
 */
using UnityEngine;

public class Helper
{
	// Returns screen size in inches
	public static float getScreenSizeInches()
	{
		float diagPx = Mathf.Sqrt( Screen.width * Screen.width + Screen.height*Screen.height );
		
		// Adding 1 avoids division by zero when Screen.dpi reports 0.
		diagPx = diagPx / (Screen.dpi+1);		// Could return 0 in WP7
		return diagPx;
	}
	public static float getScreenSizePixels()
	{
		return Mathf.Sqrt( Screen.width * Screen.width + Screen.height*Screen.height );
	}
	
	public static bool isLargeScreen()
	{
		float diagPx = getScreenSizePixels();
		
		float sizeInches = getScreenSizeInches();
		
		// With dpi 0 the inch value is just pixels, so the dpi check keeps that from counting as
		// large.
		return sizeInches > 8 && Screen.dpi > 5;
	}
	
	// Formats a number with comma thousand separators
	public static string formatLargeNumber( int number )
	{
		string sSeparator = ",";
		string ret = "";
		if( number < 0) {
			number = -number;
			ret = "-";
		}
		string temp = string.Empty+number;
		// For 1234567: i=7 gives "1234,567", i=4 gives "1,234,567", i=1 stops.
		for ( int i = temp.Length; i > 3; i -= 3)
			temp = temp.Substring(0, i - 3) + sSeparator + temp.Substring(i - 3);
		return ret+temp;
	}
}
