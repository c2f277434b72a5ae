/*
 * Loads every game data table from the sheet assets assigned on this component into static
 * dictionaries keyed by ID or enum, then builds the lock and unlock pools that gameplay draws
 * from. Awake runs LoadData only while the static bLoaded flag is false; later copies of the
 * component destroy themselves, so the static tables are filled once and Dictionary.Add never sees
 * a key twice. LoadData ends with ResetMWUnlockItem, which rebuilds the pools from each row's Lock
 * flag and then has UnlockDataSetting add what GC.current records, and with RefreshGameData, which
 * patches one room from a rebirth store factor. The static getters and random pickers read these
 * tables and lists and assume loading has finished. Sheet cells encode lists as text, using ','
 * and '/' as separators and "-", "eNone" or "None" as empty markers.
 */
using System.Collections.Generic;
using UnityEngine;
using CALMENO;

public class BData : MonoBehaviour {
	/// <summary>
	/// Set to the instance that did the loading; later duplicates are destroyed before they can
	/// replace it.
	/// </summary>
	public static BData single;
	/// <summary>
	/// Static tables are built once by LoadData and shared across scenes. Each is keyed by its
	/// sheet's ID or enum column, so a duplicate key in a sheet makes Add throw and stops loading.
	/// </summary>
	public static Dictionary<string, BlueprintData> dictBlueprint = new Dictionary<string, BlueprintData>();
	public static Dictionary<short, UnitData> dictUnit = new Dictionary<short, UnitData>();
	public static Dictionary<SkillKey, SkillData> dictSkill = new Dictionary<CALMENO.SkillKey, CALMENO.SkillData>();
	public static Dictionary<BuffKey, BuffData> dictBuff = new Dictionary<CALMENO.BuffKey, CALMENO.BuffData>();
	public static Dictionary<string, List<string>> dictString = new Dictionary<string, List<string>>();
	public static Dictionary<RoomKey, RoomData> dictRoomKind = new Dictionary<CALMENO.RoomKey, CALMENO.RoomData>();
	public static Dictionary<QuestType, QuestData> dictQuest = new Dictionary<CALMENO.QuestType, CALMENO.QuestData>();
	public static Dictionary<GoddessType, GoddessData> dictGoddess = new Dictionary<CALMENO.GoddessType, CALMENO.GoddessData>();
	public static Dictionary<ValueKey, RebirthStoreData> dictRebirthStore = new Dictionary<CALMENO.ValueKey, CALMENO.RebirthStoreData>();
	public static Dictionary<TaskKey, ActionData> dictAction = new Dictionary<CALMENO.TaskKey, CALMENO.ActionData>();
	public static Dictionary<RelicKey, RelicData> dictRelic = new Dictionary<CALMENO.RelicKey, CALMENO.RelicData>();
	public static Dictionary<short, EggData> dictEgg = new Dictionary<short, CALMENO.EggData>();
	public static Dictionary<EventKey, EventData> dictEvent = new Dictionary<CALMENO.EventKey, CALMENO.EventData>();
	public static Dictionary<ActionStoreKey, ActionStoreData> dictActionStore = new Dictionary<CALMENO.ActionStoreKey, CALMENO.ActionStoreData>();
	public static Dictionary<LevelUpKey, LevelUpData> dictLevelUp = new Dictionary<CALMENO.LevelUpKey, CALMENO.LevelUpData>();
	public static Dictionary<PowerKey, PowerData> dictPower = new Dictionary<CALMENO.PowerKey, CALMENO.PowerData>();
	public static Dictionary<MawangKey, MawangData> dictMawang = new Dictionary<CALMENO.MawangKey, CALMENO.MawangData>();
	public static Dictionary<EventKey, StartOptionData> dictStartOption = new Dictionary<CALMENO.EventKey, CALMENO.StartOptionData>();
	public static Dictionary<short, EquipmentData> dictEquipment = new Dictionary<short, CALMENO.EquipmentData>();
	public static Dictionary<MWRebirthKey, MWRebirthCharData> dictMWRebirthChar = new Dictionary<CALMENO.MWRebirthKey, CALMENO.MWRebirthCharData>();
	public static Dictionary<int, BossBattleData> dictBossBattle = new Dictionary<int, CALMENO.BossBattleData>();
	public static Dictionary<int, DifficultData> dictDifficult = new Dictionary<int, CALMENO.DifficultData>();
	public static Dictionary<ValueKey, RebirthStorePackData> dictRebirthStorePack = new Dictionary<CALMENO.ValueKey, CALMENO.RebirthStorePackData>();
	/// <summary>
	/// Fixed at the end of LoadData; IsDebuff searches it linearly.
	/// </summary>
	public static List<BuffKey> listDebuff = new List<CALMENO.BuffKey>();
	/// <summary>
	/// Filled from the buff rows whose Turnbase flag is set; IsTurnbaseBuff reads it.
	/// </summary>
	public static List<BuffKey> listTurnBuff = new List<CALMENO.BuffKey>();
	/// <summary>
	/// Holds units of the three hero types whatever their lock flag; GetHeroByGrade and
	/// listSpecialModiMonster read it.
	/// </summary>
	public static List<UnitData> listHero = new List<CALMENO.UnitData>();
	public static List<EventKey> listEventStart = new List<CALMENO.EventKey>();
	public static List<SkillKey> listLearnableSkill = new List<CALMENO.SkillKey>();
	/// <summary>
	/// These pools are rebuilt by ResetMWUnlockItem and extended by UnlockDataSetting and
	/// AddMWUnlockItem; the keyed dictionaries above are their source.
	/// </summary>
	public static List<RoomData> listUnlockRoom = new List<CALMENO.RoomData>();
	public static List<RoomData> listUnlockModiRoom = new List<CALMENO.RoomData>();
	public static List<RoomData> listUnlockShrine = new List<CALMENO.RoomData>();
	public static List<RelicData> listUnlockRelic = new List<CALMENO.RelicData>();
	public static List<UnitData> listUnlockMonster = new List<CALMENO.UnitData>();
	public static List<UnitData> listUnlockModiMonster = new List<CALMENO.UnitData>();
	public static List<EquipmentData> listUnlockEquipment = new List<CALMENO.EquipmentData>();
	public static List<EquipmentData> listUnlockRareEquip = new List<CALMENO.EquipmentData>();
	public static List<UnitData> listUnlockMawang = new List<CALMENO.UnitData>();
	public static List<RelicData> listLockRelic = new List<CALMENO.RelicData>();
	public static List<RoomData> listLockRoom = new List<CALMENO.RoomData>();
	public static List<UnitData> listLockMonster = new List<CALMENO.UnitData>();
	/// <summary>
	/// Sum of Rate over actions of type eNormal other than eBossBattle, accumulated during
	/// LoadData. It is never reset, which holds only because LoadData runs once.
	/// </summary>
	public static int nActionTotalRate = 0;
	public static int nStoreTotalRate = 0;
	/// <summary>
	/// Set after every table is parsed and before the pools are built; it guards both Awake and
	/// LoadData.
	/// </summary>
	public static System.Boolean bLoaded = false;
	/// <summary>
	/// Weight per grade index used by GetRandomGrade: grade 0 weighs 100 and grade 4 weighs 1.
	/// </summary>
	public static int[] aryGradeRate = new int[] { 100, 35, 10, 3, 1 };

	/// <summary>
	/// Sheet assets assigned on the component. Each exposes sheets whose list holds one Param per
	/// row; LoadData reads sheets[0] of each, except _strings, which it reads sheet by sheet.
	/// </summary>
	public DataBlueprint _blueprint;
	public DataUnit _unit;
	public DataSkill _skill;
	public DataBuff _buff;
	public DataStrings _strings;
	/// <summary>
	/// Static copy of _strings that lets the static ReloadString rebuild dictString without an
	/// instance; it stays null until LoadData has run.
	/// </summary>
	static DataStrings _stringXls;
	public DataRoomKind _roomkind;
	public DataQuest _quest;
	public DataGoddess _goddess;
	public DataRebirthStore _rebirthstore;
	public DataAction _action;
	public DataRelic _relic;
	public DataEgg _egg;
	public DataEvent _event;
	public DataLevelUp _levelup;
	public DataPower _power;
	public DataMawang _mawang;
	public DataStartOption _startoption;
	public DataEquipment _equipment;
	public DataMWRebirthChar _mwrebirthchar;
	public DataBossBattle _bossbattle;
	public DataActionStore _actionstore;
	public DataDifficult _difficult;
	public DataRebirthStorePack _rebirthstorepack;

	/// <summary>
	/// Once the tables exist, this copy removes itself instead of loading a second time into the
	/// static dictionaries.
	/// </summary>
	public void Awake() {
		if(bLoaded) {
			Destroy(gameObject);
			return;
		}
		
		single = this;
		LoadData();
	}
	
	/// <summary>
	/// Parses each sheet in turn into its table. Order matters only at the end, where the pool
	/// builders read rooms, relics, units, equipment and the rebirth store. A bad enum name, a bad
	/// number or a duplicate key throws, which leaves bLoaded false and the tables partly filled.
	/// </summary>
	void LoadData () {
		if(bLoaded) return;
		
		// Blueprint rows are copied field for field and keyed by their string Idx.
		for(int i = 0; i < _blueprint.sheets[0].list.Count; i++) {
			DataBlueprint.Param tempData = _blueprint.sheets[0].list[i];
			BlueprintData data = new BlueprintData();
			data.strID = tempData.Idx;
			data.strName = tempData.Name;
			data.strDesc = tempData.Desc;
			
			dictBlueprint.Add(data.strID, data);
		}

		// The Sprite column is a base name from which three asset names are built; for example, a
		// base "x" gives "x_idle01", "x_damage" and "x_icon".
		for(int i = 0; i < _unit.sheets[0].list.Count; i++) {
			DataUnit.Param tempData = _unit.sheets[0].list[i];
			UnitData data = new UnitData();
			data.sID = (short) tempData.Idx;
			data.bLock = tempData.Lock;
			data.bShowDic = tempData.ShowDic;
			// Enum.Parse needs the cell text to name an enum member exactly, and throws on any
			// other text.
			data.eUnitType = (UnitType) System.Enum.Parse(typeof(UnitType), tempData.UnitType);
			data.eElement = (Element) System.Enum.Parse(typeof(Element), tempData.Type);
			data.eRace = (Race) System.Enum.Parse(typeof(Race), tempData.Race);
			data.byGrade = (byte) tempData.Grade;
			data.nPrice = tempData.Price;
			data.fHPBase = tempData.HPBase;
			data.fHPGrow = tempData.HPGrow;
			data.fATKBase = tempData.AtkBase;
			data.fATKGrow = tempData.AtkGrow;
			data.fDEFBase = tempData.DefBase;
			data.fDEFGrow = tempData.DefGrow;
			data.strController = tempData.Controller;
			data.strSprite = tempData.Sprite + "_idle01";
			data.strSpriteDead = tempData.Sprite + "_damage";
			data.strIcon = tempData.Sprite + "_icon";
			data.listStartSkill = new List<SkillKey>();
			// StartSkill is either exactly "eNone" or a comma list of SkillKey names.
			if(tempData.StartSkill != "eNone") {
				var keys = tempData.StartSkill.Split(',');
				for(int j = 0; j < keys.Length; j++) {
					data.listStartSkill.Add((SkillKey) System.Enum.Parse(typeof(SkillKey), keys[j]));
				}
			}
			data.listRecipe = new List<short>();
			// "-" marks a unit with no recipe; otherwise the cell is a comma list of unit IDs. A
			// non-empty recipe later sends the unit to the Modi pools.
			if(!tempData.Recipe.Equals("-")) {
				string[] tempStr = tempData.Recipe.Split(',');
				for(int j = 0 ; j < tempStr.Length; j ++) {
					data.listRecipe.Add(short.Parse(tempStr[j]));
				}
			}
			dictUnit.Add(data.sID, data);
		}
		
		// Buff
		listTurnBuff = new List<BuffKey>();
		// Buff rows supply only the key and the replace text; the Turnbase flag also records the
		// key in listTurnBuff.
		for(int i = 0; i < _buff.sheets[0].list.Count; i ++) {
			DataBuff.Param tempData = _buff.sheets[0].list[i];
			BuffData data = new BuffData();
			data.eID = (BuffKey) System.Enum.Parse(typeof(BuffKey), tempData.ID);
			data.strReplace = tempData.Replace;
			
			if(tempData.Turnbase) {
				listTurnBuff.Add(data.eID);
			}
			
			dictBuff.Add(data.eID, data);
		}
		
		// Skill rows; learnable skills are also collected into listLearnableSkill.
		for(int i = 0; i < _skill.sheets[0].list.Count; i ++) {
			DataSkill.Param tempData = _skill.sheets[0].list[i];
			SkillData data = new SkillData();
			data.eID = (SkillKey) System.Enum.Parse(typeof(SkillKey), tempData.Index);
			data.eUnit = (UnitType) System.Enum.Parse(typeof(UnitType), tempData.User);
			data.eType = (CALMENO.SkillType) System.Enum.Parse(typeof(CALMENO.SkillType), tempData.Type);
			data.eTarget = (TargetFindType) System.Enum.Parse(typeof(TargetFindType), tempData.Target);
			data.bLearnable = tempData.Learn;
			data.fValue01 = tempData.Value01;
			data.fValue02 = tempData.Value02;
			data.fDamage = tempData.Damage;
			data.fHeal = tempData.Heal;
			// Repeat is clamped so every skill fires at least once; a cell of 0 or -2 gives 1.
			data.nRepeat = Mathf.Max(1, tempData.Repeat);
			data.nGrade = tempData.Grade;
			data.nCharge = tempData.Charge;
			// "None" in the sound or effect column becomes an empty string, so callers test for
			// empty rather than for that text.
			data.strSound = tempData.Sound == "None" ? string.Empty : tempData.Sound;
			data.strEffect = tempData.Effect == "None" ? string.Empty : tempData.Effect;
			
			// Buff cells are '/'-separated pairs "Key,Value"; for example, "eBurn,3/eSlow,2" gives
			// keys [eBurn, eSlow] and values [3, 2]. Any cell containing "eNone" yields empty
			// arrays, never null, so callers can loop without a null check.
			if(!tempData.BuffID.Contains("eNone")) {
				var keys = tempData.BuffID.Split('/');
				data.arrBuffKey = new BuffKey[keys.Length];
				data.arrBuffValue = new int[keys.Length];
				for(int j = 0 ; j < keys.Length; j ++) {
					var detail = keys[j].Split(',');
					data.arrBuffKey[j] = (BuffKey) System.Enum.Parse(typeof(BuffKey), detail[0]);
					data.arrBuffValue[j] = int.Parse(detail[1]);
				}
			} else {
				data.arrBuffKey = new BuffKey[0];
				data.arrBuffValue = new int[0];
			}
			
			// Start buffs use the same pair format and the same empty-array rule.
			if(!tempData.StartBuffID.Contains("eNone")) {
				var keys = tempData.StartBuffID.Split('/');
				data.arrStartBuffKey = new BuffKey[keys.Length];
				data.arrStartBuffValue = new int[keys.Length];
				for(int j = 0 ; j < keys.Length; j ++) {
					var detail = keys[j].Split(',');
					data.arrStartBuffKey[j] = (BuffKey) System.Enum.Parse(typeof(BuffKey), detail[0]);
					data.arrStartBuffValue[j] = int.Parse(detail[1]);
				}
			} else {
				data.arrStartBuffKey = new BuffKey[0];
				data.arrStartBuffValue = new int[0];
			}
			
			dictSkill.Add(data.eID, data);
			if(data.bLearnable) {
				listLearnableSkill.Add(data.eID);
			}
		}
		
		// The asset is kept for ReloadString, which repeats this loop exactly.
		_stringXls = _strings;
		// Every strings sheet is read. Sheet 0 keys rows by ID alone; later sheets key them by
		// sheet name, an underscore and the ID, so row "ID1" on sheet "S" becomes "S_ID1".
		for(int j = 0; j < _strings.sheets.Count; j ++) {
			for(int i = 0; i < _strings.sheets[j].list.Count; i ++) {
				DataStrings.Param tempData = _strings.sheets[j].list[i];
				List<string> listString = new List<string>();
				// The five columns are stored in a fixed order, and GetStrings indexes this list
				// with the language option, so column order equals language index order. A literal
				// backslash-n in the sheet becomes a real line break.
				listString.Add(tempData.Kor.Replace("\\n", "\n"));
				listString.Add(tempData.Jpn.Replace("\\n", "\n"));
				listString.Add(tempData.Eng.Replace("\\n", "\n"));
				listString.Add(tempData.zhCN.Replace("\\n", "\n"));
				listString.Add(tempData.zhTW.Replace("\\n", "\n"));
				if(j == 0) {
					dictString.Add(tempData.ID, listString);
				} else {
					dictString.Add(_strings.sheets[j].name + "_" + tempData.ID, listString);
				}
			}
		}

		// Room rows. Special names a MawangKey tied to the room, and BuffTarget picks who receives
		// its buffs.
		for(int i = 0; i < _roomkind.sheets[0].list.Count; i++) {
			DataRoomKind.Param tempData = _roomkind.sheets[0].list[i];
			RoomData data = new RoomData();
			data.eRoomKey = (RoomKey) System.Enum.Parse(typeof(RoomKey), tempData.Key);
			data.eRoomType = (RoomType) System.Enum.Parse(typeof(RoomType), tempData.Type);
			data.eMawang = (MawangKey) System.Enum.Parse(typeof(MawangKey), tempData.Special);
			data.bLock = tempData.Lock;
			data.bShowDic = tempData.ShowDic;
			data.nBatchHero = tempData.BatchH;
			data.nBatchMonster = tempData.BatchM;
			data.nExp = tempData.Exp;
			data.nPrice = tempData.Price;
			data.nMaxLevel = tempData.MaxLevel;
			data.fValue01 = tempData.Value1;
			data.fGrow01 = tempData.Grow1;
			data.fValue02 = tempData.Value2;
			data.fGrow02 = tempData.Grow2;
			data.fDamage = tempData.Damage;
			data.fDamageGrow = tempData.DmgUp;
			data.fDamageBonus = tempData.BonusFac;
			data.strSound = tempData.Sound == "None" ? string.Empty : tempData.Sound;
			data.strEffect = tempData.Effect == "None" ? string.Empty : tempData.Effect;
			data.byGrade = (byte)tempData.Grade;
			data.eBuffTarget = (TargetFindType) System.Enum.Parse(typeof(TargetFindType), tempData.BuffTarget);
			// Base buffs use the same "Key,Value/Key,Value" format as the skill sheet.
			if(!tempData.BuffBase.Contains("eNone")) {
				var keys = tempData.BuffBase.Split('/');
				data.arrBuffKey = new BuffKey[keys.Length];
				data.arrBuffValue = new int[keys.Length];
				for(int j = 0 ; j < keys.Length; j ++) {
					var detail = keys[j].Split(',');
					data.arrBuffKey[j] = (BuffKey) System.Enum.Parse(typeof(BuffKey), detail[0]);
					data.arrBuffValue[j] = int.Parse(detail[1]);
				}
			} else {
				data.arrBuffKey = new BuffKey[0];
				data.arrBuffValue = new int[0];
			}
			// Grow values line up with arrBuffKey by position. "0" leaves all zeros, and "1,2" for
			// two buffs gives [1, 2]. The array is sized from the buff count, so the cell may not
			// list more values than there are buffs.
			data.arrBuffGrow = new int[data.arrBuffKey.Length];
			if(!tempData.BuffUpg.Equals("0")) {
				var keys = tempData.BuffUpg.Split(',');
				for(int j = 0; j < keys.Length; j++) {
					data.arrBuffGrow[j] = int.Parse(keys[j]);
				}
			}
			data.listRecipe = new List<RoomKey>();
			// Room recipes are comma lists of RoomKey names; "-" means none.
			if(!tempData.Recipe.Equals("-")) {
				string[] tempStr = tempData.Recipe.Split(',');
				for(int j = 0 ; j < tempStr.Length; j ++) {
					data.listRecipe.Add((RoomKey) System.Enum.Parse(typeof(RoomKey), tempStr[j]));
				}
			}
			dictRoomKind.Add(data.eRoomKey, data);
		}

		// Max and Reward are parsed as two separate comma lists of ints, and their lengths are not
		// compared here.
		for(int i = 0; i < _quest.sheets[0].list.Count; i ++) {
			DataQuest.Param tempData = _quest.sheets[0].list[i];
			QuestData data = new QuestData();
			data.eType = (QuestType) System.Enum.Parse(typeof(QuestType), tempData.Type);
			data.eCategory = (QuestCategory) System.Enum.Parse(typeof(QuestCategory), tempData.Category);
			data.listMax = new List<int>();
			data.listReward = new List<int>();
			string[] tempMax = tempData.Max.Split(',');
			string[] tempReward = tempData.Reward.Split(',');
			for(int j = 0; j < tempMax.Length; j ++) {
				data.listMax.Add(int.Parse(tempMax[j]));
			}
			for(int j = 0; j < tempReward.Length; j ++) {
				data.listReward.Add(int.Parse(tempReward[j]));
			}
			dictQuest.Add(data.eType, data);
		}
		
		for(int i = 0; i < _goddess.sheets[0].list.Count; i ++) {
			DataGoddess.Param tempData = _goddess.sheets[0].list[i];
			GoddessData data = new GoddessData();
			data.eType = (GoddessType) System.Enum.Parse(typeof(GoddessType), tempData.Type);
			data.fValue01 = tempData.Value01;
			data.fValue02 = tempData.Value02;
			dictGoddess.Add(data.eType, data);
		}

		// Each rebirth store row keeps a float Value and a string value side by side.
		// UnlockDataSetting reads Value of eUnlockMW rows as a unit ID.
		for(int i = 0; i < _rebirthstore.sheets[0].list.Count; i ++) {
			DataRebirthStore.Param tempData = _rebirthstore.sheets[0].list[i];
			RebirthStoreData data = new RebirthStoreData();
			data.eKey = (ValueKey) System.Enum.Parse(typeof(ValueKey), tempData.Key);
			data.eCategory = (RebirthStoreCategory) System.Enum.Parse(typeof(RebirthStoreCategory), tempData.Category);
			data.nMax = tempData.Max;
			data.nRate = tempData.Rate;
			data.fValue = tempData.Value;
			data.strValue = tempData.StrValue;
			dictRebirthStore.Add(data.eKey, data);
		}
		
		// Every action enters dictAction, but only eNormal actions other than eBossBattle add to
		// nActionTotalRate; for example, normal rates 30, 50 and 20 give 100.
		for(int i = 0; i < _action.sheets[0].list.Count; i ++) {
			DataAction.Param tempData = _action.sheets[0].list[i];
			ActionData data = new ActionData();
			data.eKey = (TaskKey) System.Enum.Parse(typeof(TaskKey), tempData.Key);
			data.eType = (TaskType) System.Enum.Parse(typeof(TaskType), tempData.Type);
			data.nRate = tempData.Rate;
			dictAction.Add(data.eKey, data);
			if(data.eKey == TaskKey.eBossBattle || data.eType != TaskType.eNormal) continue;
			
			nActionTotalRate += data.nRate;
		}
		
		for(int i = 0; i < _relic.sheets[0].list.Count; i ++) {
			DataRelic.Param tempData = _relic.sheets[0].list[i];
			RelicData data = new RelicData();
			data.eKey = (RelicKey) System.Enum.Parse(typeof(RelicKey), tempData.Key);
			data.fValue01 = tempData.Value01;
			data.fValue02 = tempData.Value02;
			data.eMawang = (MawangKey) System.Enum.Parse(typeof(MawangKey), tempData.Special);
			data.byGrade = (byte) tempData.Grade;
			data.bRepeat = tempData.Repeat;
			data.bLock = tempData.Lock;
			data.bShowDic = tempData.ShowDic;
			dictRelic.Add(data.eKey, data);
		}

		for(int i = 0; i < _egg.sheets[0].list.Count; i++) {
			DataEgg.Param tempData = _egg.sheets[0].list[i];
			EggData data = new EggData();

			data.sID = (short) tempData.Idx;
			data.strSprite = tempData.Sprite;

			dictEgg.Add(data.sID, data);
		}

		// An event whose StartEvent equals its own key is a starting event and joins
		// listEventStart, which GetRandomEvent draws from.
		for(int i = 0; i < _event.sheets[0].list.Count; i++) {
			DataEvent.Param tempData = _event.sheets[0].list[i];
			EventData data = new EventData();
			
			data.eKey = (EventKey) System.Enum.Parse(typeof(EventKey), tempData.Key);
			data.eStartKey = (EventKey) System.Enum.Parse(typeof(EventKey), tempData.StartEvent);
			data.bRepeat = tempData.Repeat;
			
			data.strDist01 = tempData.Dist01;
			data.strDist02 = tempData.Dist02;
			data.strDist03 = tempData.Dist03;

			// Command cells are '/'-separated lists; "-" leaves the array unassigned here.
			if(!tempData.Cmd01.Equals("-")) data.arrCmd01 = tempData.Cmd01.Split('/');
			if(!tempData.Cmd02.Equals("-")) data.arrCmd02 = tempData.Cmd02.Split('/');
			if(!tempData.Cmd03.Equals("-")) data.arrCmd03 = tempData.Cmd03.Split('/');

			// Each sub-destination array has exactly two slots preset to eNone. A cell naming one
			// key fills slot 0 and leaves slot 1 as eNone, so a cell may name at most two keys.
			data.arrSubDist01 = new EventKey[2] { EventKey.eNone, EventKey.eNone };
			data.arrSubDist02 = new EventKey[2] { EventKey.eNone, EventKey.eNone };
			data.arrSubDist03 = new EventKey[2] { EventKey.eNone, EventKey.eNone };

			var keys = tempData.SubDIst01.Split('/');
			for(int j = 0; j < keys.Length; j++) {
				data.arrSubDist01[j] = (EventKey) System.Enum.Parse(typeof(EventKey), keys[j]);
			}
			keys = tempData.SubDist02.Split('/');
			for(int j = 0; j < keys.Length; j++) {
				data.arrSubDist02[j] = (EventKey) System.Enum.Parse(typeof(EventKey), keys[j]);
			}
			keys = tempData.SubDist03.Split('/');
			for(int j = 0; j < keys.Length; j++) {
				data.arrSubDist03[j] = (EventKey) System.Enum.Parse(typeof(EventKey), keys[j]);
			}
			dictEvent.Add(data.eKey, data);
			if(data.eKey == data.eStartKey) {
				listEventStart.Add(data.eKey);
			}
		}

		for(int i = 0; i < _levelup.sheets[0].list.Count; i ++) {
			DataLevelUp.Param tempData = _levelup.sheets[0].list[i];
			LevelUpData data = new LevelUpData();
			data.eID = (LevelUpKey) System.Enum.Parse(typeof(LevelUpKey), tempData.Idx);
			data.fValue = tempData.Value;
			data.nCost = tempData.Cost;
			data.nRate = tempData.Rate;
			dictLevelUp.Add(data.eID, data);
		}

		// MonID ties the row to a unit ID, and Power is either "eNone" or a comma list of PowerKey
		// names.
		for(int i = 0; i < _mawang.sheets[0].list.Count; i ++) {
			DataMawang.Param tempData = _mawang.sheets[0].list[i];
			MawangData data = new MawangData();
			data.eID = (MawangKey) System.Enum.Parse(typeof(MawangKey), tempData.Idx);
			data.sMonID = (short) tempData.MonID;
			
			data.listPower = new List<PowerKey>();
			if(tempData.Power != "eNone") {
				var keys = tempData.Power.Split(',');
				for(int j = 0; j < keys.Length; j ++) {
					data.listPower.Add((PowerKey) System.Enum.Parse(typeof(PowerKey), keys[j]));
				}
			}
			// The six unlock cells are stored in order, so index 0 holds Unlock2 and index 5 holds
			// Unlock7. AddMWUnlockItem indexes this list by its nLv, and each element is a
			// '/'-split array of "ItemType,Key" entries.
			data.listUnlock = new List<string[]>();
			data.listUnlock.Add(tempData.Unlock2.Split('/'));
			data.listUnlock.Add(tempData.Unlock3.Split('/'));
			data.listUnlock.Add(tempData.Unlock4.Split('/'));
			data.listUnlock.Add(tempData.Unlock5.Split('/'));
			data.listUnlock.Add(tempData.Unlock6.Split('/'));
			data.listUnlock.Add(tempData.Unlock7.Split('/'));
			dictMawang.Add(data.eID, data);
		}
		
		// Power rows follow the skill pattern: "None" sound or effect becomes empty, and buffs use
		// the pair format with empty arrays on "eNone".
		for(int i = 0; i < _power.sheets[0].list.Count; i ++) {
			DataPower.Param tempData = _power.sheets[0].list[i];
			PowerData data = new PowerData();
			data.eID = (PowerKey) System.Enum.Parse(typeof(PowerKey), tempData.ID);
			data.eTarget = (TargetFindType) System.Enum.Parse(typeof(TargetFindType), tempData.Type);
			data.strReplace = tempData.Replace;
			data.fValue01 = tempData.V1;
			data.fValue02 = tempData.V2;
			data.fValue03 = tempData.V3;
			data.fDmg = tempData.Dmg;
			data.fAtk = tempData.ATK;
			data.nMinLevel = tempData.MinLv;
			data.nCost = tempData.Cost;
			data.strSound = tempData.Sound == "None" ? string.Empty : tempData.Sound;
			data.strEffect = tempData.Effect == "None" ? string.Empty : tempData.Effect;
			if(!tempData.Buff.Contains("eNone")) {
				var keys = tempData.Buff.Split('/');
				data.arrBuffKey = new BuffKey[keys.Length];
				data.arrBuffValue = new int[keys.Length];
				for(int j = 0 ; j < keys.Length; j ++) {
					var detail = keys[j].Split(',');
					data.arrBuffKey[j] = (BuffKey) System.Enum.Parse(typeof(BuffKey), detail[0]);
					data.arrBuffValue[j] = int.Parse(detail[1]);
				}
			} else {
				data.arrBuffKey = new BuffKey[0];
				data.arrBuffValue = new int[0];
			}
			dictPower.Add(data.eID, data);
		}

		// Start options parse Cmd and SubDist like event rows, with the same two-slot eNone
		// default.
		for(int i = 0; i < _startoption.sheets[0].list.Count; i ++) {
			DataStartOption.Param tempData = _startoption.sheets[0].list[i];
			StartOptionData data = new StartOptionData();
			data.eKey = (EventKey) System.Enum.Parse(typeof(EventKey), tempData.Key);
			if(!tempData.Cmd.Equals("-")) data.arrCmd = tempData.Cmd.Split('/');
			
			data.arrSubDist = new EventKey[2] { EventKey.eNone, EventKey.eNone };
			var keys = tempData.SubDist.Split('/');
			for(int j = 0; j < keys.Length; j++) {
				data.arrSubDist[j] = (EventKey) System.Enum.Parse(typeof(EventKey), keys[j]);
			}
			dictStartOption.Add(data.eKey, data);

		}

		// Skill is "Random", "-" or a comma list of SkillKey names. The names are appended to
		// data.listSkill, which is not created here, so EquipmentData must create it.
		for(int i = 0; i < _equipment.sheets[0].list.Count; i ++) {
			DataEquipment.Param tempData = _equipment.sheets[0].list[i];
			EquipmentData data = new EquipmentData();
			data.sID = (short) tempData.Id;
			data.bLock = tempData.Lock;
			data.bShowDic = tempData.ShowDic;
			data.nHP = tempData.HP;
			data.nAttack = tempData.Attack;
			data.nAttackSpd = tempData.AttackSpd;
			data.nDefence = tempData.Defence;
			data.strIcon = tempData.Icon;
			data.byGrade = (byte) tempData.Grade;
			if(!tempData.Skill.Equals("Random") && !tempData.Skill.Equals("-")) {
				string[] tempStr = tempData.Skill.Split(',');
				for(int j = 0; j < tempStr.Length; j++) {
					data.listSkill.Add((SkillKey) System.Enum.Parse(typeof(SkillKey), tempStr[j]));
				}
			} else if(tempData.Skill.Equals("Random")) {
				data.bRandomSkill = true;
			}
			dictEquipment.Add(data.sID, data);
		}

		// Each row links a MWRebirthKey to a MawangKey, a level and one value.
		for(int i = 0; i < _mwrebirthchar.sheets[0].list.Count; i ++) {
			DataMWRebirthChar.Param tempData = _mwrebirthchar.sheets[0].list[i];
			MWRebirthCharData data = new MWRebirthCharData();
			data.eID = (MWRebirthKey) System.Enum.Parse(typeof(MWRebirthKey), tempData.Index);
			data.eMawang = (MawangKey) System.Enum.Parse(typeof(MawangKey), tempData.Mawang);
			data.nLv = tempData.Lv;
			data.fValue01 = tempData.Value;
			dictMWRebirthChar.Add(data.eID, data);
		}
		
		// Rows are keyed by Cnt. The single minion ID is the boss ID minus 100; boss 1100 gives
		// minion 1000.
		for(int i = 0; i < _bossbattle.sheets[0].list.Count; i ++) {
			DataBossBattle.Param tempData = _bossbattle.sheets[0].list[i];
			BossBattleData data = new BossBattleData();
			data.nBBCount = tempData.Cnt;
			data.sBossID = (short)tempData.Boss;
			data.listMinionSID = new List<short>();
			data.listMinionSID.Add((short)(data.sBossID-100));     // 마왕 보스전 하나뿐이므로 생략
			data.listGoddess = new List<GoddessType>();
			data.listValue01 = new List<float>();
			data.listValue02 = new List<float>();
			// GoddessKeys is a '/'-separated list of triples "Type,v1,v2". Each triple adds one
			// entry at the same index in listGoddess, listValue01 and listValue02.
			var tempStr1 = tempData.GoddessKeys.Split('/');
			for(int j = 0; j < tempStr1.Length; j++) {
				var tempStr2 = tempStr1[j].Split(',');
				data.listGoddess.Add((GoddessType) System.Enum.Parse(typeof(GoddessType), tempStr2[0]));
				data.listValue01.Add(float.Parse(tempStr2[1]));
				data.listValue02.Add(float.Parse(tempStr2[2]));
			}
			dictBossBattle.Add(data.nBBCount, data);
		}
		
		for(int i = 0; i < _actionstore.sheets[0].list.Count; i ++) {
			DataActionStore.Param tempData = _actionstore.sheets[0].list[i];
			ActionStoreData data = new ActionStoreData();
			data.eKey = (ActionStoreKey) System.Enum.Parse(typeof(ActionStoreKey), tempData.key);
			data.nPrice = tempData.price;
			data.nInc = tempData.inc;
			dictActionStore.Add(data.eKey, data);
		}
		
		// Difficulty rows are keyed by their integer level.
		for(int i = 0; i < _difficult.sheets[0].list.Count; i ++) {
			DataDifficult.Param tempData = _difficult.sheets[0].list[i];
			DifficultData data = new DifficultData();
			data.nLevel = tempData.Level;
			data.fValue = tempData.Value;
			data.fExp = tempData.Exp;
			dictDifficult.Add(data.nLevel, data);
		}
		
		// Detail lists the ValueKeys a pack contains, as comma-separated enum names.
		for(int i = 0; i < _rebirthstorepack.sheets[0].list.Count; i ++) {
			DataRebirthStorePack.Param tempData = _rebirthstorepack.sheets[0].list[i];
			RebirthStorePackData data = new RebirthStorePackData();
			data.eKey = (ValueKey) System.Enum.Parse(typeof(ValueKey), tempData.Key);
			data.nCost = tempData.Cost;
			data.nGrowCost = tempData.CostGrow;
			data.eCategory = (RebirthStoreCategory) System.Enum.Parse(typeof(RebirthStoreCategory), tempData.Category);
			data.listDetail = new List<ValueKey>();
			string[] tempStr = tempData.Detail.Split(',');
			for(int j = 0 ; j < tempStr.Length; j ++) {
				data.listDetail.Add((ValueKey) System.Enum.Parse(typeof(ValueKey), tempStr[j]));
			}
			dictRebirthStorePack.Add(data.eKey, data);
		}

		// The debuff set is fixed in code rather than read from a sheet.
		listDebuff = new List<BuffKey>();
		listDebuff.Add(BuffKey.eBurn);
		listDebuff.Add(BuffKey.eSlow);
		listDebuff.Add(BuffKey.eConfuse);
		listDebuff.Add(BuffKey.eStun);
		listDebuff.Add(BuffKey.eVulnerable);
		listDebuff.Add(BuffKey.eWeak);
		listDebuff.Add(BuffKey.eFeeble);
		listDebuff.Add(BuffKey.eShock);
		listDebuff.Add(BuffKey.ePoison);
		listDebuff.Add(BuffKey.eFear);
		listDebuff.Add(BuffKey.eEntangle);
		listDebuff.Add(BuffKey.eCorpsebomb);
		listDebuff.Add(BuffKey.eCharm);
		listDebuff.Add(BuffKey.eBlind);

		// The flag is set before the pools are built, so a throw in the two calls below cannot
		// lead to a second load into the filled tables.
		bLoaded = true;

		// ResetMWUnlockItem needs all tables filled, and RefreshGameData needs the room table.
		ResetMWUnlockItem();
		RefreshGameData();
	}

	/// <summary>
	/// Like the other keyed getters, this indexes the dictionary directly, so a key absent from its
	/// sheet throws KeyNotFoundException.
	/// </summary>
	public static QuestData GetQuest(QuestType eType) {
		return dictQuest[eType];
	}
	
	public static BlueprintData GetBlueprint(string strID) {
		return dictBlueprint[strID];
	}
	
	public static UnitData GetUnit(short sID) {
		return dictUnit[sID];
	}
	
	public static SkillData GetSkill(SkillKey eID) {
		return dictSkill[eID];
	}
	
	public static RoomData GetRoom(RoomKey eKey) {
		return dictRoomKind[eKey];
	}
	
	/// <summary>
	/// A missing ID returns the ID itself. A language index beyond the stored columns falls back to
	/// column 0; with five columns, option 5 or higher gives the first column.
	/// </summary>
	public static string GetStrings(string strID) {
		if(!dictString.ContainsKey(strID)) return strID;
		if(dictString[strID].Count <= GC.option.nLanguage) {
			return dictString[strID][0];
		} else {
			return dictString[strID][GC.option.nLanguage];
		}
	}
	
	public static bool IsTurnbaseBuff(BuffKey eID) {
		return listTurnBuff.Contains(eID);
	}
	
	public static bool IsDebuff(BuffKey eID) {
		return listDebuff.Contains(eID);
	}
	
	public static GoddessData GetGoddess(GoddessType eType) {
		return dictGoddess[eType];
	}

	public static RebirthStoreData GetRebirthStore(ValueKey eKey) {
		return dictRebirthStore[eKey];
	}

	public static ActionData GetAction(TaskKey eKey) {
		return dictAction[eKey];
	}

	public static EggData GetEgg(short sID) {
		return dictEgg[sID];
	}

	/// <summary>
	/// Searches only unlocked monsters without recipes, so locked and recipe monsters are never
	/// returned.
	/// </summary>
	public static List<UnitData> GetMonsterByGrade(byte byGrade) {
		List<UnitData> tempList = new List<CALMENO.UnitData>();
		for(int i = 0; i < listUnlockMonster.Count; i ++) {
			if(listUnlockMonster[i].byGrade == byGrade) {
				tempList.Add(listUnlockMonster[i]);
			}
		}
		return tempList;
	}
	
	/// <summary>
	/// Grades above 4 are clamped to 4 before filtering, so a request for grade 6 returns grade-4
	/// heroes of the given type.
	/// </summary>
	public static List<UnitData> GetHeroByGrade(byte byGrade, CALMENO.UnitType type) {
		List<UnitData> tempList = new List<CALMENO.UnitData>();
		
		// 'Nothing' does not exist at hero
		// 'Super' is depreciated. Similar effects are processed with special conditions.
		if(byGrade > 4) byGrade = 4;
		
		for(int i = 0; i < listHero.Count; i ++) {
			if(listHero[i].byGrade == byGrade && listHero[i].eUnitType == type) {
				tempList.Add(listHero[i]);
			}
		}
		return tempList;
	}
	
	public static BuffData GetBuff(BuffKey eID) {
		return dictBuff[eID];	
	}
	
	public static RelicData GetRelic(RelicKey eKey) {
		return dictRelic[eKey];	
	}
	
	public static EventData GetEvent(EventKey eKey) {
		return dictEvent[eKey];
	}
	
	public static StartOptionData GetStartOption(EventKey eKey) {
		return dictStartOption[eKey];
	}
	
	/// <summary>
	/// Copies the start events, removes every listed event that is not repeatable, then picks one
	/// by an index from GC.GetRandom. Repeatable events stay eligible, and removing a key that is
	/// not a start event leaves the copy unchanged.
	/// </summary>
	public static EventData GetRandomEvent() {
		List<EventKey> temp = new List<EventKey>();
		temp.AddRange(listEventStart);
		for(int i = 0; i < GC.current.listEvent.Count; i ++) {
			if(!GetEvent(GC.current.listEvent[i]).bRepeat) temp.Remove(GC.current.listEvent[i]);
		}
		return GetEvent(temp[GC.GetRandom(0, temp.Count)]);
	}

	/// <summary>
	/// Keeps unlocked relics of the given grade, skips any for which GC.CheckRelic returns true,
	/// and keeps only relics whose Mawang is eNone or equals GC.current.eMawang.
	/// </summary>
	public static List<RelicData> GetUnlockRelicByGrade(byte byGrade) {
		List<RelicData> tempList = new List<CALMENO.RelicData>();
		for(int i = 0; i < listUnlockRelic.Count; i ++) {
			if(GC.CheckRelic(listUnlockRelic[i].eKey)) continue;
			if(listUnlockRelic[i].byGrade != byGrade) continue;
			if(listUnlockRelic[i].eMawang != MawangKey.eNone && listUnlockRelic[i].eMawang != GC.current.eMawang) continue;
			tempList.Add(listUnlockRelic[i]);
		}
		return tempList;
	}
	
	/// <summary>
	/// Messages are looked up under "COMMAND_" plus the enum name, and GetStrings returns that key
	/// itself when it is absent.
	/// </summary>
	public static string GetEventCmdMsg(EventCmd eCmd) {
		return GetStrings("COMMAND_" + eCmd.ToString());
	}

	/// <summary>
	/// Shrines are pooled apart from other rooms, so the source list is chosen first. Rooms with
	/// recipes are in neither pool and are never returned.
	/// </summary>
	public static List<RoomData> GetUnlockRoomByType(RoomType eType) {
    	List<RoomData> tempList = new List<CALMENO.RoomData>();
    	
    	List<RoomData> Lst = null;
    	if(RoomType.eShrine != eType) Lst = listUnlockRoom;
    	else Lst = listUnlockShrine;
		
		for(int i = 0; i < Lst.Count; i ++) {
			if(Lst[i].eRoomType == eType) tempList.Add(Lst[i]);
		}
		return tempList;
	}

	public static LevelUpData GetLevelUp(LevelUpKey eID) {
		return dictLevelUp[eID];
	}
		
	/// <summary>
	/// Only the plain unlocked room pool is searched, so shrines and recipe rooms are never
	/// returned.
	/// </summary>
	public static List<RoomData> GetRoomByGrade(byte byGrade) {
		List<RoomData> tempList = new List<CALMENO.RoomData>();
		for(int i = 0; i < listUnlockRoom.Count; i ++) {
			if(listUnlockRoom[i].byGrade != byGrade) continue;
			tempList.Add(listUnlockRoom[i]);
		}
		return tempList;
	}
	
	/// <summary>
	/// 비율에 따른 등급을 확률적으로 돌려준다.
	/// int[] 0~4 5개요소
	/// </summary>
	public static byte GetRandomGrade(int[] arrGrade) {
		// Sums the weights of the listed grades and returns the position whose band holds the
		// draw. For arrGrade {0, 1, 2} the weights are 100, 35 and 10, totaling 145: a draw of 0
		// to 99 returns 0, 100 to 134 returns 1, and 135 to 144 returns 2. The result is a
		// position in arrGrade, not the grade stored there.
		int nTotal = 0;
		for(int i = 0; i < arrGrade.Length; i ++) {
			nTotal += aryGradeRate[arrGrade[i]];
		}
		int nRandom = GC.GetRandom(0, nTotal);
		int nCount = 0;
		for(int i = 0; i < arrGrade.Length; i ++) {
			if(nCount <= nRandom && nRandom < nCount + aryGradeRate[arrGrade[i]]) {
				return (byte) i;
			}
			nCount += aryGradeRate[arrGrade[i]];
		}
    	// Reached only when the draw falls outside every band.
    	return 0;
	}
	
	public static MawangData GetMawang(MawangKey eID) {
		return dictMawang[eID];
	}
	
	public static PowerData GetPower(PowerKey eID) {
		return dictPower[eID];
	}
	
	/// <summary>
	/// Draws from all start options and redraws while the pick is eStartOptionEnd, so that entry is
	/// never returned.
	/// </summary>
	public static StartOptionData dataRandomStartOption {
		get {
			List<StartOptionData> tempList = new List<StartOptionData>(dictStartOption.Values);
			StartOptionData tempData = tempList[GC.GetRandom(0, tempList.Count)];
			while (tempData.eKey.Equals(CALMENO.EventKey.eStartOptionEnd)) {
				tempData = tempList[GC.GetRandom(0, tempList.Count)];
			}
			return tempData;
		}
	}

	/// <summary>
	/// 마왕추가여부에 따른 해금 리스트 재생성
	/// </summary>
	public static void ResetMWUnlockItem() {
		// Every pool is cleared first, so repeated calls start from the Lock flags again.
		listUnlockRoom.Clear();
		listUnlockModiRoom.Clear();
		listUnlockRelic.Clear();
		listUnlockShrine.Clear();
		listUnlockMonster.Clear();
		listUnlockModiMonster.Clear();
		listUnlockEquipment.Clear();
		listUnlockRareEquip.Clear();
		listUnlockMawang.Clear();
		listLockRelic.Clear();
		listLockRoom.Clear();
		listLockMonster.Clear();
		listHero.Clear();

		// Rooms keyed eNone are skipped. Shrines enter listUnlockShrine only when unlocked, and
		// recipe rooms enter listUnlockModiRoom only when unlocked. Only plain rooms are split
		// between listUnlockRoom and listLockRoom.
		var tempRooms = new List<RoomData>(dictRoomKind.Values);
		for(int i = 0; i < tempRooms.Count; i ++) {
			RoomData room = tempRooms[i];
			if (room.eRoomKey == RoomKey.eNone) continue;
			if(room.eRoomType == RoomType.eShrine) {
				if(!room.bLock) listUnlockShrine.Add(room);
			} else {
				if(room.listRecipe.Count > 0) {
					if(!room.bLock) listUnlockModiRoom.Add(room);
				} else {
					if(!room.bLock) listUnlockRoom.Add(room);
					else listLockRoom.Add(room);
				}
			}
		}
		
		// Relics are split purely by their lock flag.
		var tempRelics = new List<RelicData>(dictRelic.Values);
		for(int i = 0; i < tempRelics.Count; i ++) {
			if(!tempRelics[i].bLock) listUnlockRelic.Add(tempRelics[i]);
			else listLockRelic.Add(tempRelics[i]);
		}
		
		var tempUnits = new List<UnitData>(dictUnit.Values);
		for(int i = 0; i < tempUnits.Count; i ++) {
			UnitData unit = tempUnits[i];
			// Mawang units are pooled only when unlocked, and hero types go to listHero whatever
			// their flag. Of the rest, only the three monster types are kept, split by lock flag
			// and then by whether they have a recipe.
			if(unit.eUnitType.Equals(UnitType.eMawang)) {
				if(!unit.bLock) listUnlockMawang.Add(unit);
				continue;
			}
			
			if(		unit.eUnitType.Equals(UnitType.eHero) ||
			   		unit.eUnitType.Equals(UnitType.eHeroGeneral) ||
			   		unit.eUnitType.Equals(UnitType.eHeroSpecial)) {
				listHero.Add(unit);
				continue;
			}
			
			if(!	unit.eUnitType.Equals(UnitType.eMonster) &&
			   		!unit.eUnitType.Equals(UnitType.eMonGirl) &&
			   		!unit.eUnitType.Equals(UnitType.eMonGeneral)) continue;
			if(!unit.bLock) {
				if(unit.listRecipe.Count > 0) {
					listUnlockModiMonster.Add(unit);
				} else {
					listUnlockMonster.Add(unit);
				}
			} else {
				listLockMonster.Add(unit);
			}
		}
		
		// Unlocked equipment of grade 3 or higher goes to the rare pool and the rest to the normal
		// pool; locked equipment goes to neither.
		var tempEquips = new List<EquipmentData>(dictEquipment.Values);
		for(int i = 0; i < tempEquips.Count; i ++) {
			if(!tempEquips[i].bLock) {
				if(tempEquips[i].byGrade >= 3) {
					listUnlockRareEquip.Add(tempEquips[i]);
				} else {
					listUnlockEquipment.Add(tempEquips[i]);
				}
			}
		}
		// Saved unlocks are applied after the defaults so they can move entries out of the lock
		// pools.
		UnlockDataSetting();
	}
	
	/// <summary>
	/// Adds what GC.current lists as unlocked on top of the default pools. Rooms and units go to
	/// the recipe or plain pool by recipe count and are removed from their lock pool, while relics
	/// move from locked to unlocked. A null list on GC.current is skipped.
	/// </summary>
	public static void UnlockDataSetting() {
		if(GC.current.listUnlockRoom != null) {
			for(int i = 0; i < GC.current.listUnlockRoom.Count; i++) {
				RoomData room = GetRoom(GC.current.listUnlockRoom[i]);
				if(room.listRecipe.Count > 0) {
					listUnlockModiRoom.Add(room);
				} else {
					listUnlockRoom.Add(room);
				}
				listLockRoom.Remove(room);
			}
		}
		if(GC.current.listUnlockRelic != null) {
			for(int i = 0; i < GC.current.listUnlockRelic.Count; i++) {
				RelicData relic = GetRelic(GC.current.listUnlockRelic[i]);
				listUnlockRelic.Add(relic);
				listLockRelic.Remove(relic);
			}
		}
		if(GC.current.listUnlockUnit != null) {
			for(int i = 0; i < GC.current.listUnlockUnit.Count; i++) {
				UnitData unit = GetUnit(GC.current.listUnlockUnit[i]);
				if(unit.listRecipe.Count > 0) {
					listUnlockModiMonster.Add(unit);
				} else {
					listUnlockMonster.Add(unit);
				}
				listLockMonster.Remove(unit);
			}
		}
		// 마왕분신 스토어에서 잠금해체 아이템 구입여부 체크
		List<RebirthStoreData> listUnlockMWByRebirthStore = new List<RebirthStoreData>(dictRebirthStore.Values);
		// Each eUnlockMW store item for which GC.CheckBuyRebirthStoreItem returns true adds the
		// unit whose ID is its Value; a Value of 305.0 adds unit 305.
		for(int i = 0; i < listUnlockMWByRebirthStore.Count; i++) {
			// 잠금해체 타입
			if(listUnlockMWByRebirthStore[i].eCategory == RebirthStoreCategory.eUnlockMW &&
			    GC.CheckBuyRebirthStoreItem(listUnlockMWByRebirthStore[i].eKey)) {
				listUnlockMawang.Add(GetUnit((short)listUnlockMWByRebirthStore[i].fValue));
			}
		}
	}

	/// <summary>
	/// 신규해금된 확인용메서드로 해금하였을 경우 nLv에 해당하는 해금리스트를 db로 반환하여 리스트 string[]로 리턴
	/// </summary>
	public static string[] AddMWUnlockItem(MawangKey eKey, int nLv) {
		// Returns null when nLv is outside the list, so with six stored cells the valid levels are
		// 0 to 5. Relics and rooms join their unlocked pools unless already present, and level-ups
		// join GC.current.listLevelUp. Any other ItemType is ignored, and the raw entries are
		// returned to the caller.
		List<string[]> list = GetMawang(eKey).listUnlock;
		if(list.Count <= nLv || nLv < 0) {
			return null;
		}
		for(int i = 0; i < list[nLv].Length; i ++) {
			string[] temp = list[nLv][i].Split(',');
			switch ((ItemType)System.Enum.Parse(typeof(ItemType), temp[0])) {
			case ItemType.eRelic: 
				RelicKey eRelic = (RelicKey) System.Enum.Parse(typeof(RelicKey), temp[1]);
				if(!listUnlockRelic.Contains(GetRelic(eRelic))) listUnlockRelic.Add(GetRelic(eRelic));
				break;
			case ItemType.eRoom: 
				RoomKey eRoom = (RoomKey) System.Enum.Parse(typeof(RoomKey), temp[1]);
				if(!listUnlockRoom.Contains(GetRoom(eRoom))) listUnlockRoom.Add(GetRoom(eRoom));
				break;
			case ItemType.eLevelUp: 
				LevelUpKey eLevelUp = (LevelUpKey) System.Enum.Parse(typeof(LevelUpKey), temp[1]);
				if(!GC.current.listLevelUp.Contains(eLevelUp)) GC.current.listLevelUp.Add(eLevelUp);
				break;
			}
		}
		return list[nLv];
	}
	
	public static EquipmentData GetEquipment(short sID) {
		return dictEquipment[sID];
	}
	
	
	public static MWRebirthCharData GetMWRebirthChar(MWRebirthKey eID) {
		return dictMWRebirthChar[eID];
	}
	
	public static BossBattleData GetBossBattleData(int nCount) {
	return dictBossBattle[nCount];
	}
	
	public static ActionStoreData GetActionStoreData(ActionStoreKey eKey) {
		return dictActionStore[eKey];
	}
	
	public static DifficultData GetDifficultData(int nLevel) {
		return dictDifficult[nLevel];
	}
	
	/// <summary>
	/// Returns every skill whose eUnit is eAll and whose key is not in listWithout, in dictionary
	/// enumeration order; no unit type is passed in.
	/// </summary>
	public static List<SkillKey> GetSkillByUnitType(List<SkillKey> listWithout) {
		List<SkillKey> temp = new List<SkillKey>();
		List<SkillData> tempSkill = new List<CALMENO.SkillData>(dictSkill.Values);
		for(int i = 0; i < tempSkill.Count; i ++) {
			if(listWithout.Contains(tempSkill[i].eID)) continue;
			if(tempSkill[i].eUnit != CALMENO.UnitType.eAll) continue;
			temp.Add(tempSkill[i].eID);
		}
		return temp;
	}
	
	/// <summary>
	/// Returns null when the lock pool is empty, and otherwise one entry chosen by an index from
	/// GC.GetRandom.
	/// </summary>
	public static RoomData dataRandomLockRoom {
		get {
			if(listLockRoom.Count == 0) return null;
			return listLockRoom[GC.GetRandom(0, listLockRoom.Count)];
		}
	}
	
	/// <summary>
	/// Same rule as dataRandomLockRoom, applied to the locked relic pool.
	/// </summary>
	public static RelicData dataRandomLockRelic {
		get {
			if(listLockRelic.Count == 0) return null;
			return listLockRelic[GC.GetRandom(0, listLockRelic.Count)];
		}
	}

	/// <summary>
	/// Same rule, applied to locked monsters only; heroes and Mawang units are never in this pool.
	/// </summary>
	public static UnitData dataRandomLockUnit {
		get {
			if(listLockMonster.Count == 0) return null;
			return listLockMonster[GC.GetRandom(0, listLockMonster.Count)];
		}
	}

	/// <summary>
	/// 룸 조합리스트 불러오기(보유여부 상관없음)
	/// </summary>
	public static List<RoomData> listSpecialModiRoom {
		// Built fresh from all rooms on every read, ignoring lock state: it returns each room with
		// at least one recipe entry.
		get {
			List<RoomData> tempList = new List<CALMENO.RoomData>();
			List<RoomData> tempRooms = new List<CALMENO.RoomData>(dictRoomKind.Values);
			for(int i = 0; i < tempRooms.Count; i ++) {
				if(tempRooms[i].listRecipe.Count > 0) {
					tempList.Add(tempRooms[i]);
				}
			}
			return tempList;
		}
	}

	/// <summary>
	/// 조합할 수 있는 몬스터 리스트 (레시피를 가지고있고 영웅인게 아닌 목록)(보유여부 상관없음)
	/// </summary>
	public static List<UnitData> listSpecialModiMonster {
		// Built fresh on every read. Heroes are excluded through listHero, so this must be read
		// after ResetMWUnlockItem has filled that list.
		get {
			List<UnitData> tempList = new List<CALMENO.UnitData>();
			List<UnitData> tempUnits = new List<CALMENO.UnitData>(dictUnit.Values);
			for(int i = 0; i < tempUnits.Count; i ++) {
				if(listHero.Contains(tempUnits[i])) continue;
				if(tempUnits[i].listRecipe.Count > 0) {
					tempList.Add(tempUnits[i]);
				}
			}
			return tempList;
		}
	}
	
	/// <summary>
	/// Rebuilds dictString from the stored asset with the same keying as LoadData. Clearing first
	/// means Add meets no old keys, but _stringXls must already have been set by LoadData.
	/// </summary>
	public static void ReloadString() {
		dictString.Clear();
		for(int j = 0; j < _stringXls.sheets.Count; j ++) {
			for(int i = 0; i < _stringXls.sheets[j].list.Count; i ++) {
				DataStrings.Param tempData = _stringXls.sheets[j].list[i];
				List<string> listString = new List<string>();
				listString.Add(tempData.Kor.Replace("\\n", "\n"));
				listString.Add(tempData.Jpn.Replace("\\n", "\n"));
				listString.Add(tempData.Eng.Replace("\\n", "\n"));
				listString.Add(tempData.zhCN.Replace("\\n", "\n"));
				listString.Add(tempData.zhTW.Replace("\\n", "\n"));
				if(j == 0) {
					dictString.Add(tempData.ID, listString);
				} else {
					dictString.Add(_stringXls.sheets[j].name + "_" + tempData.ID, listString);
				}
			}
		}
	}
	
	/// <summary>
	/// 게임 전역변수 설정, 스토어의 load(마왕분신)에 의해서 설정되는 값
	/// </summary>
	public static void RefreshGameData() {
		// 마왕 분신 1:추가되는 함정수(Room에서 설정)
		RoomData temp = GetRoom(RoomKey.eDarkRoad);
		// The eDarkRoad batch monster count becomes the eMWSecurity rebirth store factor truncated
		// to int, so 2.7 becomes 2. The room is written back so the change reaches the table even
		// if RoomData is a value type.
		temp.nBatchMonster = (int) GC.GetRebirthStoreFactor(ValueKey.eMWSecurity);
		dictRoomKind[RoomKey.eDarkRoad] = temp;
	}
	
	public static RebirthStorePackData GetRebirthStorePackData(ValueKey eKey) {
		return dictRebirthStorePack[eKey];
	}
	
	/// <summary>
	/// 해당등급에 해당되는 보유중인 장비리스트를 가져옴
	/// </summary>
	public static List<EquipmentData> GetUnlockEquipmentByGrade(byte byGrade) {
		// The rare and normal pools are merged before filtering. Because the rare pool holds
		// grades 3 and up, lower grades come only from the normal pool.
		List<EquipmentData> tempListTotal = new List<CALMENO.EquipmentData>();
		tempListTotal.AddRange(listUnlockRareEquip);
		tempListTotal.AddRange(listUnlockEquipment);
		List<EquipmentData> tempList = new List<CALMENO.EquipmentData>();
		for(int i = 0; i < tempListTotal.Count; i ++) {
			if(tempListTotal[i].byGrade == byGrade) {
				tempList.Add(tempListTotal[i]);
			}
		}
		return tempList;
	}
	
	/// <summary>
	/// 카테고리에 해당하는 리스트를 돌려준다.
	/// </summary>
	public static List<RebirthStorePackData> GetRebirthStorePackByCategory(RebirthStoreCategory eKey) {
		// Scans every pack and keeps those of the given category, in dictionary enumeration order.
		List<RebirthStorePackData> tempList = new List<RebirthStorePackData>(dictRebirthStorePack.Values);
		List<RebirthStorePackData> tempList2 = new List<RebirthStorePackData>();
		for(int i = 0; i < tempList.Count; i ++) {
			if(tempList[i].eCategory == eKey) {
				tempList2.Add(tempList[i]);
			}
		}
		return tempList2;
	}
}
