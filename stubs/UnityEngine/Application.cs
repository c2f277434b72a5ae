// Stand-in for Unity's Debug, Application, Screen and PlayerPrefs: output to the console, prefs kept in a JSON file in the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message == null ? "Null" : message.ToString());
		}
	}

	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		IPhonePlayer = 8,
		Android = 11
	}

	public enum SystemLanguage
	{
		Chinese = 6,
		English = 10,
		Japanese = 22,
		Korean = 23,
		ChineseSimplified = 40,
		ChineseTraditional = 41
	}

	public static class Application
	{
		public static int targetFrameRate = -1;

		public static string identifier
		{
			get { return "com.calmeno.mawang"; }
		}

		public static RuntimePlatform platform
		{
			// Both this and systemLanguage below are fixed, to Android and English. Unity instead
			// reports the platform that is running and the device language.
			get { return RuntimePlatform.Android; }
		}

		public static SystemLanguage systemLanguage
		{
			get { return SystemLanguage.English; }
		}

		public static string persistentDataPath
		{
			get
			{
				string strDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(strDir))
					strDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game");
				return strDir;
			}
		}

		public static void OpenURL(string url)
		{
			// Only logs the URL, unlike Unity, which opens it.
			Debug.Log("OpenURL " + url);
		}

		public static void Quit()
		{
			// Only sets Engine.bQuit, unlike Unity, which shuts the player down.
			Engine.bQuit = true;
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Screen
	{
		public static int sleepTimeout = -2;

		public static int width
		{
			get { return 1280; }
		}
	}

	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> Int { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> Float { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> String { get; set; } = new Dictionary<string, string>();
		}

		static Store store;

		static string strPath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
		}

		internal static void Load()
		{
			store = File.Exists(strPath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(strPath)) : new Store();
		}

		static Store Get()
		{
			if (store == null)
				Load();
			return store;
		}

		static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(strPath, JsonSerializer.Serialize(store));
		}

		public static int GetInt(string key, int defaultValue)
		{
			int nValue;
			return Get().Int.TryGetValue(key, out nValue) ? nValue : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			float fValue;
			return Get().Float.TryGetValue(key, out fValue) ? fValue : defaultValue;
		}

		public static string GetString(string key, string defaultValue)
		{
			string strValue;
			return Get().String.TryGetValue(key, out strValue) ? strValue : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			// Each Set writes the whole JSON file at once, unlike Unity, which holds changes until
			// PlayerPrefs.Save or quit. Ints, floats and strings sit in separate maps here, so one
			// key can hold a value of each type.
			Get().Int[key] = value;
			Save();
		}

		public static void SetFloat(string key, float value)
		{
			Get().Float[key] = value;
			Save();
		}

		public static void SetString(string key, string value)
		{
			Get().String[key] = value;
			Save();
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0;

		public RequireComponent(Type requiredComponent)
		{
			m_Type0 = requiredComponent;
		}
	}
}
