/*
 * Saves GC.current and GC.option as BinaryFormatter output, Base64-encoded and stored in
 * ObscuredPrefs under dataKey and optionKey. It also turns downloaded bytes into a separate
 * cloudData object. Awake loads player data and then option data. Saving happens only when the
 * static Save methods are called. GetSaveData and GetLoadData pass raw bytes, with no Base64 and
 * no prefs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using CC = CALMENO;
using CodeStage.AntiCheat.ObscuredTypes;

public class SaveManager : MonoBehaviour {

	public static SaveManager obj;
	protected static string dataKey = "GameData";
	protected static string optionKey = "OptionData";

	public static CC.SaveData cloudData;	//클라우드 내부에 있는 데이터.

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		PlayerDataLoad();
		OptionDataLoad ();
	}

	void Start()
	{
		// obj stays null until Start runs, so other objects cannot reach the instance from their
		// own Awake; the static methods do not use it.
		obj = this;
	}

	public static void PlayerDataSave()
	{
		Debug.Log ("save play data");
		BinaryFormatter bf = new BinaryFormatter();
		MemoryStream mS = new MemoryStream();		
		bf.Serialize(mS,GC.current);
		ObscuredPrefs.SetString(dataKey, Convert.ToBase64String(mS.GetBuffer()));
	}

	public static void PlayerDataLoad()
	{
		string strData = ObscuredPrefs.GetString (dataKey);

		// An empty string means nothing is stored yet, so GC.current is left as it was and only
		// the key check below runs.
		if(strData != string.Empty) {
			BinaryFormatter bf = new BinaryFormatter();
			MemoryStream mS = new MemoryStream(Convert.FromBase64String(strData));			
			// Collections absent from the stored data come back null; each null one below is
			// replaced with an empty collection so later code can add to it without checking.
			GC.current = (CC.SaveData)bf.Deserialize(mS);

			//예외 처리.
			if (GC.current.listUnlockRoom == null) {
				GC.current.listUnlockRoom = new List<CC.RoomKey> ();
			}

			if (GC.current.listUnlockRelic == null) {
				GC.current.listUnlockRelic = new List<CC.RelicKey> ();
			}

			if (GC.current.listUnlockUnit == null) {
				GC.current.listUnlockUnit = new List<short> ();
			}

			if (GC.current.listLogRoom == null) {
				GC.current.listLogRoom = new List<CC.RoomKey> ();
			}

			if (GC.current.listLogRelic == null) {
				GC.current.listLogRelic = new List<CC.RelicKey> ();
			}

			if (GC.current.listLogUnit == null) {
				GC.current.listLogUnit = new List<short> ();
			}

			if (GC.current.listLogHero == null) {
				GC.current.listLogHero = new List<short> ();
			}

			if (GC.current.listLogEquipment == null) {
				GC.current.listLogEquipment = new List<short> ();
			}

			if (GC.current.listSuccMonster == null) {
				GC.current.listSuccMonster = new List<CC.PlayerMonsterData> ();
			}

			if (GC.current.listSuccRoom == null) {
				GC.current.listSuccRoom = new List<CC.PlayerAreaData> ();
			}

			if (GC.current.dictRebirthStore == null) {
				GC.current.dictRebirthStore = new Dictionary<CC.ValueKey, CC.PlayerRebirthStoreData> ();
			}

			if (GC.current.dictShop == null) {
				GC.current.dictShop = new Dictionary<CC.ShopID, ObscuredInt>();
			}
		}

		//환생상점 열쇠가 없을 경우.
		if (GC.GetLong (CC.ValueKey.eRandomRebirthStoreKey) == 0) {
			// A key of 0 counts as missing whether or not saved data was found; Next excludes its
			// upper bound, so the new key is a six-digit number from 100000 to 999999.
			System.Random rand = new System.Random ();
			GC.SetLong (CC.ValueKey.eRandomRebirthStoreKey, rand.Next (100000, 1000000));
		}

		Debug.Log ("load play data");

	}

	public static void OptionDataSave()
	{
		Debug.Log ("save option data");
		BinaryFormatter bf = new BinaryFormatter();
		MemoryStream mS = new MemoryStream();		
		bf.Serialize(mS,GC.option );
		ObscuredPrefs.SetString(optionKey, Convert.ToBase64String(mS.GetBuffer()));
	}

	public static void OptionDataLoad()
	{
		Debug.Log ("load option data");

		string strData = ObscuredPrefs.GetString (optionKey);

		if(strData != string.Empty) {
			BinaryFormatter bf = new BinaryFormatter();
			MemoryStream mS = new MemoryStream(Convert.FromBase64String(strData));			
			GC.option = (CC.SaveOption)bf.Deserialize(mS);
		}
		else
		{
			Debug.Log("New Option Data");
			GC.option = new CC.SaveOption();

			// Runs only when no options are stored: Korean 0, Japanese 1, English 2, Chinese and
			// Simplified Chinese 3, Traditional Chinese 4, and any other language falls back to 2.
			switch (Application.systemLanguage) {
			case SystemLanguage.Korean:
				{
					GC.option.nLanguage = 0;
				} break;
			case SystemLanguage.Japanese:
				{
					GC.option.nLanguage = 1;
				} break;
			case SystemLanguage.English:
				{
					GC.option.nLanguage = 2;
				} break;
			case SystemLanguage.Chinese:
			case SystemLanguage.ChineseSimplified:
				{
					GC.option.nLanguage = 3;
				} break;
			case SystemLanguage.ChineseTraditional:
				{
					GC.option.nLanguage = 4;
				} break;
			default:
				{
					GC.option.nLanguage = 2;
				} break;
			}
		}

	}

	//현재 저장된 라이브 데이터를 바이트 배열로 리턴.
	public static byte[] GetSaveData()
	{
		BinaryFormatter bf = new BinaryFormatter ();
		MemoryStream mS = new MemoryStream ();

		bf.Serialize (mS, GC.current);
		return mS.ToArray ();
	}

	//다운로드 받아온 값을 재작성.
	public static void GetLoadData(byte[] bytes)
	{
		// Null or empty input reports a failed cloud load to GPGSMgr.single and returns, leaving
		// cloudData unchanged.
		if (bytes == null) {
			GPGSMgr.single.OnCloudLoadFailed ();
			return;
		}

		if (bytes.Length == 0) {
			GPGSMgr.single.OnCloudLoadFailed ();
			return;
		}

		BinaryFormatter bf 	= new BinaryFormatter();

		// With Simple assembly style, types are matched by assembly name alone, so data still
		// binds when the assembly version differs.
		bf.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;

		MemoryStream mS 	= new MemoryStream(bytes);			
		// The download goes into cloudData, not GC.current, so live data is untouched here; an
		// open PopupCloudData is told the cloud data is ready.
		cloudData = (CC.SaveData)bf.Deserialize(mS);

		if (PopupCloudData.obj != null) {
			PopupCloudData.obj.SetState (PopupCloudData.State.eCloudLoadReady);
		}
	}

}
