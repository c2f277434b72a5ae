// Stand-in for Google Play Games' PlayGamesPlatform: a local player who signs in; achievements and scores are kept in a file in the data folder and printed when their UI is asked for.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		public static bool DebugLogEnabled { get; set; }

		public static PlayGamesPlatform Instance { get; private set; }

		PlayGamesClientConfiguration config;
		PlayGamesLocalUser user = new PlayGamesLocalUser();
		ISavedGameClient savedGameClient = new SavedGameClient();
		// 업적 ID → 진행도, 리더보드 ID → 최고 점수
		Dictionary<string, double> dictAchievement = new Dictionary<string, double>();
		Dictionary<string, long> dictScore = new Dictionary<string, long>();

		string strReportPath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayGamesReports.txt"); }
		}

		PlayGamesPlatform(PlayGamesClientConfiguration config)
		{
			this.config = config;

			if (!File.Exists(strReportPath))
				return;

			foreach (string strLine in File.ReadAllLines(strReportPath))
			{
				string[] arrCell = strLine.Split('\t');
				if (arrCell[0] == "achievement")
					dictAchievement[arrCell[1]] = double.Parse(arrCell[2], CultureInfo.InvariantCulture);
				else
					dictScore[arrCell[1]] = long.Parse(arrCell[2], CultureInfo.InvariantCulture);
			}
		}

		public static void InitializeInstance(PlayGamesClientConfiguration config)
		{
			Instance = new PlayGamesPlatform(config);
		}

		public static void Activate()
		{
			Social.Active = Instance;
		}

		public ILocalUser localUser
		{
			get { return user; }
		}

		// 설정에서 EnableSavedGames 하지 않았으면 없음
		public ISavedGameClient SavedGame
		{
			get { return config.bSavedGames ? savedGameClient : null; }
		}

		public void ReportProgress(string strAchievementID, double dProgress, Action<bool> callback)
		{
			dictAchievement[strAchievementID] = dProgress;
			SaveReports();
			// The callback runs at once with true, inside the call, where the real platform
			// answers after its server does.
			callback(true);
		}

		public void ReportScore(long nScore, string strBoardID, Action<bool> callback)
		{
			if (!dictScore.ContainsKey(strBoardID) || dictScore[strBoardID] < nScore)
			{
				dictScore[strBoardID] = nScore;
				SaveReports();
			}
			callback(true);
		}

		public void ShowAchievementsUI()
		{
			// Achievements and scores only go to the log here; the real call opens the Play Games
			// screen.
			Debug.Log("Achievements: " + dictAchievement.Count);
			foreach (KeyValuePair<string, double> pair in dictAchievement)
				Debug.Log(pair.Key + " " + pair.Value.ToString(CultureInfo.InvariantCulture) + "%");
		}

		public void ShowLeaderboardUI()
		{
			Debug.Log("Leaderboards: " + dictScore.Count);
			foreach (KeyValuePair<string, long> pair in dictScore)
				Debug.Log(pair.Key + " " + pair.Value);
		}

		public void SignOut()
		{
			user.bAuthenticated = false;
		}

		void SaveReports()
		{
			List<string> listLine = new List<string>();
			foreach (KeyValuePair<string, double> pair in dictAchievement)
				listLine.Add("achievement\t" + pair.Key + "\t" + pair.Value.ToString(CultureInfo.InvariantCulture));
			foreach (KeyValuePair<string, long> pair in dictScore)
				listLine.Add("score\t" + pair.Key + "\t" + pair.Value);
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(strReportPath, listLine);
		}
	}

	// 로그인하면 바로 인증되는 로컬 플레이어
	class PlayGamesLocalUser : ILocalUser
	{
		public bool bAuthenticated;

		public bool authenticated
		{
			get { return bAuthenticated; }
		}

		public string userName
		{
			// Every user is named "Player" here, not the signed-in account's name.
			get { return "Player"; }
		}

		// 프로필 사진은 받아 오지 않음
		public Texture2D image
		{
			get { return null; }
		}

		public void Authenticate(Action<bool> callback)
		{
			// Sign-in always succeeds at once, with no account or network, unlike the real
			// platform, which can fail.
			bAuthenticated = true;
			callback(true);
		}
	}
}
