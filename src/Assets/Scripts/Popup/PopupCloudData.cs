/*
 * Shows the player's device save beside the cloud save and lets them upload the device data or
 * replace it with the cloud copy. Awake fills the static labels and enters ePrepare. ePrepare
 * describes the device data and moves straight to eCloudLoading, which asks for a cloud load when
 * logged in. GetSaveDescription builds the summary text for both panels. CloudLoad overwrites the
 * current data, saves it and restarts at the title scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupCloudData : UIPage
{
	static public PopupCloudData obj;

	public Text textCloudSaveBtn;
	public Text textCloudLoadBtn;
	public Text textDeviceTitle;
	public Text textDeviceData;
	public Text textCloudTitle;
	public Text textCloudData;

	public Button btnCloudSave;
	public Button btnCloudLoad;

	public State eState = State.ePrepare;
	public enum State
	{
		ePrepare = -1,
		eCloudLoading = 0,
		eCloudLoadFailed = 1,
		eCloudLoadReady = 2,
		eCloudSaving = 3,
		eCloudSaveFailed = 4,
	}

	override protected void Awake()
	{
		base.Awake ();
		obj = this;
		textDeviceTitle.text	= BData.GetStrings ("UI0283");
		textCloudTitle.text		= BData.GetStrings ("UI0284");
		textCloudSaveBtn.text	= BData.GetStrings ("UI0273");
		textCloudLoadBtn.text	= BData.GetStrings ("UI0274");
		SetState (State.ePrepare);
	}

	public void	SetState(State _eState)
	{
		eState = _eState;
		// Load is enabled only in eCloudLoadReady, while Save is disabled only during
		// eCloudSaving, so a second save cannot start before the first one ends.
		btnCloudLoad.interactable 	= (eState == State.eCloudLoadReady);
		btnCloudSave.interactable 	= (eState != State.eCloudSaving);
		switch (eState) {
		case State.ePrepare :
			textDeviceData.text = GetSaveDescription (GC.current);
			SetState (State.eCloudLoading);
			break;
		case State.eCloudLoading :
			if (GPGSMgr.single.bLogin) {
				textCloudData.text = BData.GetStrings ("UI0276");
				GPGSMgr.single.CloudLoad ();
			} else {
				textCloudData.text = BData.GetStrings ("UI0282");
			}
			break;
		case State.eCloudLoadFailed :
			textCloudData.text = BData.GetStrings ("UI0275");
			break;
		case State.eCloudLoadReady :
			if (SaveManager.cloudData != null) {
				textCloudData.text = GetSaveDescription (SaveManager.cloudData);
			} 
			else {
				// A ready state with no cloud data re-enters SetState as a load failure.
				SetState (State.eCloudLoadFailed);
			}
			break;
		case State.eCloudSaving :
			textCloudData.text = BData.GetStrings ("UI0279");
			GPGSMgr.single.CloudSave ();
			break;
		case State.eCloudSaveFailed :
			// After a failed save, eCloudLoadReady shows the cloud data again if there is any, or
			// falls through to the failed message.
			SetState (State.eCloudLoadReady);
			break;
		}
	}

	public void	CloudSave()
	{
		if (GPGSMgr.single.bLogin) {
			SetState (State.eCloudSaving);
		}
		else {
			UIMgr.SetMsg (BData.GetStrings ("UI0282"), true, false, string.Empty);
		}
	}

	public void	CloudLoad()
	{
		if (SaveManager.cloudData == null) {
			return;
		}
		if (!GPGSMgr.single.bLogin) {
			UIMgr.SetMsg (BData.GetStrings ("UI0282"), true, false, string.Empty);
			return;
		}
		// Refuses when the device has more shop entries than the cloud copy, e.g. 5 against 3;
		// equal counts go ahead.
		if (GC.current.dictShop.Count > SaveManager.cloudData.dictShop.Count) {
			UIMgr.SetMsg (BData.GetStrings ("UI0288"), true, false, string.Empty);
		}
		else {
			GC.current = SaveManager.cloudData;
			SaveManager.PlayerDataSave ();
			UIMgr.ChangeScene ("1_Title", 1f, 1f, Color.black);
		}
	}

	public void OnClose()
	{
		UIMgr.RemoveTop ();
	}

	public string GetSaveDescription(CALMENO.SaveData data)
	{
		string r = string.Empty;

		int iRebirthLv = 0;
		int iRebirthExp = 0;
		if (data.dictIntValues.ContainsKey (CALMENO.ValueKey.eUserRebirthLv)) {
			iRebirthLv = (int)data.dictIntValues [CALMENO.ValueKey.eUserRebirthLv];
		}
		if (data.dictIntValues.ContainsKey (CALMENO.ValueKey.eUserRebirthExp)) {
			iRebirthExp = (int)data.dictIntValues [CALMENO.ValueKey.eUserRebirthExp];
		}
		// For example, 50 exp against a need of 200 gives 0.25, which P0 prints as about "25 %".
		float fRate = (float)iRebirthExp / (float)GC.CalcNeedExpUserRebirth (iRebirthLv);
		r += BData.GetStrings ("UI0123") + " : " + iRebirthLv + " (" + fRate.ToString ("P0") + ")";

		// The second line is added only for an active save whose unit data is present and whose HP
		// is above zero.
		if (data.bActive && data.dataMW != null && data.fMWHP > 0) {
			r += "\n\n";
			r += BData.GetUnit (data.dataMW.sID).strName + " ~ D+" + data.nDay;
		}
		return r;
	}
}
