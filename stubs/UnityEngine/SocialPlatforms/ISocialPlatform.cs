// Stand-in for Unity's UnityEngine.SocialPlatforms interfaces: a platform, its local user and a user profile.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string strAchievementID, double dProgress, Action<bool> callback);
		void ReportScore(long nScore, string strBoardID, Action<bool> callback);
	}

	public interface IUserProfile
	{
		string userName { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		Texture2D image { get; }
		void Authenticate(Action<bool> callback);
	}
}
