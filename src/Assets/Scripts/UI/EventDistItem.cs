/*
 * Builds one event choice. InitDist turns comma-separated command strings into rich text, with
 * ConvertMsg colouring and formatting each value. It also disables the button when the player
 * cannot meet a command's requirement. The command array, sub keys and start flag are kept so
 * OnSelect can hand them to pageDefence.obj.OnSelectEventDist. InitDist must run before OnSelect,
 * since only InitDist sets those fields.
 */
using UnityEngine;
using CC = CALMENO;
using UnityEngine.UI;

public class EventDistItem : MonoBehaviour { 
	
	public Text txtDesc;		
	public Button btnDist;

	private string[] aryCmd;	//커멘드 배열.
	private CC.EventKey[] eSubKey;	//서브 키 배열.
	private bool bStartOption;	//출발시에만 실행되는 이벤트.

	public void InitDist(string _strDesc, string[] _aryCmd,CC.EventKey[] _eSubKey, bool _bStartOption = false)	//만들기.
	{
		// A non-empty description becomes a size-24 heading in angle brackets, taken from the
		// COMMAND_ string table.
		string strTemp = _strDesc.Length > 0 ? "<size='24'><" + BData.GetStrings ("COMMAND_" + _strDesc) + "></size>" : string.Empty;

		aryCmd = _aryCmd;
		eSubKey = _eSubKey;
		bStartOption = _bStartOption;
		// Reset to enabled on each call; any command below can turn it off, and nothing turns it
		// back on within the same call.
		btnDist.interactable = true;

		if (aryCmd != null) {
			strTemp = strTemp + "\n\n";

			for (int i = 0; i < aryCmd.Length; i++) {	//본 배열 길이만큼 커멘드를 실행.
				string[] aryVal = aryCmd[i].Split (',');

				// Each entry is a command name, optionally followed by a comma and a value.
				// Enum.Parse throws on a name that is not in CC.EventCmd, and the Parse calls in
				// ConvertMsg throw on a malformed value.
				CC.EventCmd eCmd = (CC.EventCmd)System.Enum.Parse (typeof(CC.EventCmd), aryVal [0]);
				
				//아무일도 일어나지 않는다.
				if (eCmd.Equals(CC.EventCmd.eNone)) {	
					continue;	//continue.
				}

				// A requirement the player cannot meet greys the choice out but still shows it:
				// with "eLoseGold,500" and 300 gold, 500 > 300 disables the button.
				if (eCmd.Equals (CC.EventCmd.eLoseGold) && int.Parse(aryVal[1]) > GC.nGold) {
					btnDist.interactable = false;
				}

				if (eCmd.Equals (CC.EventCmd.eDestroyRelic) && GC.nRelicCount < 1) {
					btnDist.interactable = false;
				}

				if (eCmd.Equals (CC.EventCmd.eDestroyRandMonster) || eCmd.Equals (CC.EventCmd.eDestroyMonster)) {
					if (GC.current.dictMonster.Count < 1) {
						btnDist.interactable = false;
					}
				}

				if (aryVal.Length > 1) {
					strTemp = strTemp + BData.GetEventCmdMsg (eCmd).Replace ("[V1]", ConvertMsg (eCmd, aryVal[1])).Replace ("[V1P]", ConvertMsg (eCmd, aryVal [1]));
				} else {
					strTemp = strTemp + BData.GetEventCmdMsg (eCmd);
				}

				// A comma separator follows every command except the last one and except eRandom,
				// so nothing is inserted after an eRandom message.
				if (i < aryCmd.Length - 1) {
					if (!eCmd.Equals (CC.EventCmd.eRandom)) {
						strTemp = strTemp + ", ";
					}
				}


			}
		}

		// A non-null command array always adds the blank-line prefix, so the eLeave text appears
		// only when the description is empty and the array is null.
		txtDesc.text = strTemp.Length > 0 ? strTemp : BData.GetStrings ("COMMAND_eLeave");

		gameObject.SetActive (true);
	}

	public string ConvertMsg(CC.EventCmd _cmd, string strVal)
	{
		// Green is used for heals, max HP gains, upgrades and attack or defence gains. Red is used
		// for HP and gold losses, shrines, room seal, change and destroy, monster destruction and
		// eRandom. Yellow is used for the other listed commands.
		string strColTemp = "<color=green>";
		string strColTemp2 = "<color=red>";
		string strColTemp4 = "<color=yellow>";
		string strColTempEnd = "</color>";

		switch (_cmd) {
		case CC.EventCmd.eRandomGainTrap:	strVal = strColTemp4 + int.Parse(strVal);	break;
		case CC.EventCmd.eRandomGainMonster:	strVal = strColTemp4 + int.Parse(strVal);	break;
		case CC.EventCmd.eRandomShrine:	strVal = strColTemp4 + int.Parse(strVal);	break;
		case CC.EventCmd.eMWLevelUp:	strVal = strColTemp4 + int.Parse(strVal);	break;
		case CC.EventCmd.eLoseHP:	strVal = strColTemp2 + int.Parse(strVal);	break;
		// The HP rate is multiplied by GC.statMW.fCalcHP and shown with N0: 0.1 against 1500 gives
		// 150. Abs drops the sign, so a loss shows as a positive amount.
		case CC.EventCmd.eLoseHPRate:	strVal = strColTemp2 + Mathf.Abs(GC.statMW.fCalcHP * float.Parse(strVal)).ToString("N0");	break;
		case CC.EventCmd.eHealHP:	strVal = strColTemp + int.Parse(strVal);	break;
		case CC.EventCmd.eHealHPRate: strVal = strColTemp + Mathf.Abs(GC.statMW.fCalcHP * float.Parse(strVal)).ToString("N0");	break;
		case CC.EventCmd.eLoseMaxHP:	strVal = strColTemp2 + int.Parse(strVal);	break;
		case CC.EventCmd.eGainMaxHP: strVal = strColTemp + int.Parse(strVal);	break;
		case CC.EventCmd.eLoseGold:	strVal = strColTemp2 + int.Parse(strVal);	break;
		case CC.EventCmd.eGainGold:	strVal = strColTemp4 + int.Parse(strVal);	break;
		case CC.EventCmd.eGainMonsters:	strVal = strColTemp4 + int.Parse(strVal);	break;
		case CC.EventCmd.eGainRareMonster:	strVal = strColTemp4 + int.Parse(strVal);	break;
		case CC.EventCmd.eGainTrap:	strVal = strColTemp4 + int.Parse(strVal);	break;
		case CC.EventCmd.eGainSpecificRelic:	
			{
				// For specific relic, monster, room and shrine commands, the value is a key whose
				// name is looked up through BData and shown instead.
				CC.RelicKey eKey = (CC.RelicKey)System.Enum.Parse (typeof(CC.RelicKey), strVal);
				strVal = strColTemp4 + BData.GetRelic(eKey).strName;
			} break;
		case CC.EventCmd.eGainSpecificMonster:	
			{
				short sID = short.Parse(strVal);
				strVal = strColTemp4 + BData.GetUnit(sID).strName;
			} break;
		case CC.EventCmd.eGainEquip:	strVal = strColTemp4 + int.Parse(strVal);	break;
		case CC.EventCmd.eGainRareEquip:	strVal = strColTemp4 + int.Parse(strVal);	break;
		case CC.EventCmd.eMonsterLevel:	strVal = strColTemp4 + int.Parse(strVal);	break;
		case CC.EventCmd.eMonsterHP:	strVal = strColTemp4 + int.Parse(strVal);	break;
		// Rates show as whole percentages with P0: -0.25 becomes 25 %, with symbol and spacing
		// following the current culture.
		case CC.EventCmd.eMonsterHPRate:	strVal = strColTemp4 + Mathf.Abs(float.Parse(strVal)).ToString("P0");	break;
		case CC.EventCmd.eMonsterATK:	strVal = strColTemp4 + int.Parse(strVal);	break;
		case CC.EventCmd.eMonsterATKRate:	strVal = strColTemp4 + Mathf.Abs(float.Parse(strVal)).ToString("P0");	break;
		case CC.EventCmd.eMonsterDEF:	strVal = strColTemp4 + int.Parse(strVal);	break;
		case CC.EventCmd.eMonsterDEFRate:	strVal = strColTemp4 + Mathf.Abs(float.Parse(strVal)).ToString("P0");	break;
		case CC.EventCmd.eTrapDamage:	strVal = strColTemp4 + int.Parse(strVal);	break;
		case CC.EventCmd.eTrapDamageRate:	strVal = strColTemp4 + Mathf.Abs(float.Parse(strVal)).ToString("P0");	break;
		case CC.EventCmd.eGainSpecificRoom:
			{
				CC.RoomKey eKey = (CC.RoomKey)System.Enum.Parse (typeof(CC.RoomKey), strVal);
				strVal = strColTemp4 + BData.GetRoom(eKey).strName;
			}
			break;
			case CC.EventCmd.eShrine:
			{
				CC.RoomKey eKey = (CC.RoomKey)System.Enum.Parse (typeof(CC.RoomKey), strVal);
				strVal = strColTemp2 + BData.GetRoom(eKey).strName;
			}
			break;
		case CC.EventCmd.eSealRoom:	strVal = strColTemp2 + int.Parse(strVal);	break;
		case CC.EventCmd.eChangeRoom:	strVal = strColTemp2 + int.Parse(strVal);	break;
		case CC.EventCmd.eChangeRandRoom:	strVal = strColTemp2 + int.Parse(strVal);	break;
		case CC.EventCmd.eDestroyRoom:	strVal = strColTemp2 + int.Parse(strVal);	break;
		case CC.EventCmd.eDestroyRandRoom:	strVal = strColTemp2 + int.Parse(strVal);	break;
		case CC.EventCmd.eDestroyRelic:	strVal = strColTemp4 + int.Parse(strVal);	break;
		case CC.EventCmd.eUpgradeRoom:	strVal = strColTemp + int.Parse(strVal);	break;
		case CC.EventCmd.eUpgradeRandRoom:	strVal = strColTemp + int.Parse(strVal);	break;
		case CC.EventCmd.eChangeMonster:	strVal = strColTemp4 + int.Parse(strVal);	break;
		case CC.EventCmd.eChangeRandMonster:	strVal = strColTemp4 + int.Parse(strVal);	break;
		case CC.EventCmd.eDestroyMonster:	strVal = strColTemp2 + int.Parse(strVal);	break;
		case CC.EventCmd.eDestroyRandMonster:	strVal = strColTemp2 + int.Parse(strVal);	break;
		case CC.EventCmd.eUpgradeMonster:	strVal = strColTemp + int.Parse(strVal);	break;
		case CC.EventCmd.eUpgradeRandMonster:	strVal = strColTemp + int.Parse(strVal);	break;
		case CC.EventCmd.eGainAtk:	strVal = strColTemp + int.Parse(strVal);	break;
		case CC.EventCmd.eGainDef:	strVal = strColTemp + int.Parse(strVal);	break;
		// The eRandom chance is formatted without Abs, so 0.3 prints as 30 %.
		case CC.EventCmd.eRandom:	strVal = strColTemp2 + float.Parse(strVal).ToString("P0");	break;
		default: break;
		}

		return strVal + strColTempEnd;
    }

    public bool CheckTerms(CC.EventKey eKey)
    {
        return true;
    }

	//선택 하였을 경우.
	public void OnSelect()
	{
		UIMgr.PlaySoundOneShot ("Sword confirm");
		// Passes the arrays and flag stored by InitDist unchanged.
		pageDefence.obj.OnSelectEventDist (eSubKey, aryCmd, bStartOption);
	}
}
