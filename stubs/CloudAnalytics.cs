// Stand-in for the Unity Cloud Analytics SDK: records the project id and sends nothing.
namespace UnityEngine.Cloud.Analytics
{
	public static class UnityAnalytics
	{
		public static string projectId;
		public static void StartSDK(string appId) { projectId = appId; }
	}
}
