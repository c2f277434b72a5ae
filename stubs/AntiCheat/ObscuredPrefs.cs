// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredPrefs: keeps its values through PlayerPrefs.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public static class ObscuredPrefs
	{
		public static string GetString(string strKey)
		{
			return PlayerPrefs.GetString(strKey, "");
		}

		public static void SetString(string strKey, string strValue)
		{
			PlayerPrefs.SetString(strKey, strValue);
		}
	}
}
