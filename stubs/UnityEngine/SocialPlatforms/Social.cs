// Stand-in for Unity's UnityEngine.Social: forwards each call to the active social platform.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		public static ISocialPlatform Active { get; set; }

		public static ILocalUser localUser
		{
			get { return Active.localUser; }
		}

		public static void ReportProgress(string strAchievementID, double dProgress, Action<bool> callback)
		{
			Active.ReportProgress(strAchievementID, dProgress, callback);
		}

		public static void ReportScore(long nScore, string strBoardID, Action<bool> callback)
		{
			Active.ReportScore(nScore, strBoardID, callback);
		}
	}
}
