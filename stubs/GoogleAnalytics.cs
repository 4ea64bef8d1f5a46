// Stand-in for the Google Analytics bridge: a behaviour that makes itself the Instance and prints the screens logged.
using UnityEngine;

public class GoogleAnalytics : MonoBehaviour
{
	public enum ScreenID { GameNormal }
	public static GoogleAnalytics Instance;

	void Awake()
	{
		Instance = this;
	}

	public void LogScreen(ScreenID screen)
	{
		print("Analytics screen: " + screen);
	}
}
