// Stand-in for the Unity Ads service (UnityEngine.Advertisements): ads can't be had here, so none is ever ready.
namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		public static bool isSupported { get { return false; } }
		public static bool IsReady() { return false; }
		public static void Show() { }
		public static void Initialize(string appId, bool testMode) { }
	}
}
