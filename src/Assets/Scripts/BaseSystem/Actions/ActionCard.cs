/*
 * Shows an action's sprite and name on a UI card and handles clicks according to the card's
 * command. A rest card opens a yes/no prompt showing 30% of calculated HP. Upgrade cards open the
 * defence page's card list. Action cards report the chosen action to the defence page and hide
 * themselves. InitActionCard must run first, because OnClick reads the command, data and indices
 * it stores.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ActionCard : MonoBehaviour
{
	public Image			imgActionBg;
	public Text				txtActionName;

	public RectTransform rtTransform;

	public CALMENO.CardCmd		eCardCmd;
	public CALMENO.ActionData	dataAction;
	public int				nActionCardIdxX;
	public int				nActionCardIdxY;
	public int				actionCardLoc;

	public ActionCard InitActionCard(CALMENO.CardCmd _eCardCmd, CALMENO.ActionData _dataAction, int nStanX = -1, int _nActionCardIdxX = -1, int _nActionCardIdxY = -1, int loc = 1)
	{
		eCardCmd = _eCardCmd;
		dataAction = _dataAction;
		nActionCardIdxX = _nActionCardIdxX;
		nActionCardIdxY = _nActionCardIdxY;
		actionCardLoc = loc;

		rtTransform.localScale = Vector2.one;
		rtTransform.localPosition = Vector3.zero;

		RefreshActionCard(_dataAction);

		// Only action cards are spread sideways, at 1.2 card widths per step from nStanX; for
		// example nStanX 2, index 0 and width 100 give x = 240.
		if (_eCardCmd == CALMENO.CardCmd.eAction)
			rtTransform.anchoredPosition = new Vector2((nStanX - _nActionCardIdxX) * rtTransform.sizeDelta.x * 1.2f, 0);

		gameObject.SetActive(true);

		return this;
	}
	
	void RefreshActionCard(CALMENO.ActionData dataAction)
	{
		imgActionBg.sprite		= dataAction.sprite;
		txtActionName.text		= dataAction.strName;
	}

	public void OnClick()
	{
		switch (eCardCmd)
		{
			case CALMENO.CardCmd.eRest:
				UIMgr.SetYesOrNo("Rest", BData.GetStrings("UI0075").Replace("[1]", "<color='#00ff00'>" + (GC.statMW.fCalcHP * 0.3f).ToString("N0") + "</color>"), false);
			break;

			case CALMENO.CardCmd.eRoomUpgrade:
				pageDefence.obj.SettingUI(CALMENO.UIActionType.eViewCardList, true);
				pageDefence.obj.InitPlayerCardList(CALMENO.CardCmd.eRoomUpgrade);
			break;

			case CALMENO.CardCmd.eMonUpgrade:
				pageDefence.obj.SettingUI(CALMENO.UIActionType.eViewCardList, true);
				pageDefence.obj.InitPlayerCardList(CALMENO.CardCmd.eMonUpgrade);
			break;

			case CALMENO.CardCmd.eAction:
				if (pageDefence.obj.tooltip != null) pageDefence.obj.tooltip.gameObject.SetActive(false);
				pageDefence.obj.eCardSelectCmd = eCardCmd;

				if (!pageDefence.obj.bTopActionCardMenu)
				{
					Vector2 vec = RectTransformUtility.WorldToScreenPoint(Camera.main, transform.position);
					
					int nLoc;

					// Encodes the card's screen side for selectActionTree: left of center is 2,
					// exactly center is 1, right is 0.
					if (vec.x < Screen.width * 0.5f) nLoc = 2;
					else if (vec.x == Screen.width * 0.5f) nLoc = 1;
					else nLoc = 0;

					pageDefence.obj.selectActionTree(dataAction.eKey, nActionCardIdxX, nActionCardIdxY, nLoc);

					gameObject.SetActive(false);
				}
			break;
		}

		UIMgr.PlaySoundOneShot("DropBones01_selectCard");
	}

	Coroutine cr;

	public void StartActionCardSelectAni()
	{
		// Stopping the earlier run keeps two coroutines from driving the same transform.
		if (cr != null)
			StopCoroutine(cr);

		cr = StartCoroutine(ActionSelectAni());
	}

	IEnumerator ActionSelectAni()
	{
		float	fTime		= 0;

		// The particle uses the card's position before it jumps to y = -500.
		pageDefence.obj.ShowUpgradeParticle(rtTransform.anchoredPosition);

		rtTransform.anchoredPosition = new Vector2(0, -500);
		rtTransform.localScale = Vector3.one;

		while (fTime < 1f)
		{
			// Unscaled time lets the animation run while paused, and the clamp makes the last
			// frame land exactly on the end pose.
			fTime = Mathf.Min(fTime + Time.unscaledDeltaTime, 1f);

			rtTransform.anchoredPosition = new Vector2(0, -500 + 500 * Easing.Back.Out(fTime));

			yield return null;
		}

		fTime = 0;

		while (fTime < 1f)
		{
			fTime = Mathf.Min(fTime + Time.unscaledDeltaTime, 1f);

			// Scale grows from 1 to 5.
			rtTransform.localScale = Vector2.one * (1 + 4 * Easing.Exponential.Out(fTime));
			yield return null;
		}
	}
}
