/*
 * Runs the title scene's menus and the steps that set up a run before the game scene loads. Awake
 * and Start fill the labels with localized strings, choose between New Game and Continue, start
 * the looping intro animations and show the main menu. A new run goes through character selection,
 * where SelectMW fills the rebirth, stat, power and story views. It then goes through the monster
 * and room succession screens, chained by InitSuccession and InitRoomSuccession, and then through
 * difficulty selection. OnNewGame hands the picked successors, difficulty and character to GC and
 * loads "2_Defence". UI item lists are reused as pools through the next* getters, which clone the
 * first entry when no inactive one is left.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// 타이틀화면
/// </summary>
public class pageTitle : UIMgr
{
	/// <summary>
	/// Set to this instance in Awake, so other code can reach the title page without holding a
	/// reference.
	/// </summary>
	public static pageTitle obj;

	/// <summary>
	/// 선택된 난이도
	/// </summary>
	int nTempDifficult;

	/// <summary>
	/// 선택된 마왕
	/// </summary>
	CALMENO.MawangKey eSelectedMawang = CALMENO.MawangKey.eNone;

	/// <summary>
	/// 타이틀 이미지
	/// </summary>
	public RectTransform rtTitle;

	/// <summary>
	/// 타이틀 페이드
	/// </summary>
	public CanvasGroup cgTitle;

	/// <summary>
	/// 배경화면 이미지
	/// </summary>
	public RectTransform rtBackground;

	/// <summary>
	/// 버전 텍스트
	/// </summary>
	public Text textVersion;

	/// <summary>
	/// GPGS 버튼 오브젝트
	/// </summary>
	public GameObject goGPGS;

	/// <summary>
	/// 결제 복원
	/// </summary>
	public GameObject goRestorePurchase;

	/// <summary>
	/// 결제 복원 텍스트
	/// </summary>
	public Text textRestorePurchase;

	/// <summary>
	/// 클라우드 Text
	/// </summary>
	public Text textCloud;

	/// <summary>
	/// 리더보드 Text
	/// </summary>
	public Text textLeader;

	/// <summary>
	/// 업적달성 Text
	/// </summary>
	public Text textAhieve;

	#region Main Menu
	[Header("MainMenu")]
	/// <summary>
	/// 메인메뉴 기본 화면
	/// </summary>
	public GameObject goMainMenu;

	/// <summary>
	/// 메인메뉴 MTG 레이아웃
	/// </summary>
	public VerticalLayoutGroup vlgMainMenu;

	/// <summary>
	/// 메인메뉴 MTG 페이드
	/// </summary>
	public CanvasGroup cgMainMenu;

	/// <summary>
	/// 메인메뉴의 언어버튼의 오브젝트
	/// </summary>
	public GameObject goLanguage;

	/// <summary>
	/// 새 게임 버튼 텍스트
	/// </summary>
	public Text textNewGame;

	/// <summary>
	/// 이어하기(진행중 게임) 텍스트
	/// </summary>
	public Text textContinue;

	/// <summary>
	/// 은퇴 버튼 텍스트
	/// </summary>
	public Text textRetire;

	/// <summary>
	/// 도감 버튼 텍스트
	/// </summary>
	public Text textDictionary;
	
	/// <summary>
	/// 옵션 버튼 텍스트
	/// </summary>
	public Text textOption;

	/// <summary>
	/// 끝내기 버튼 텍스트
	/// </summary>
	public Text textQuit;

	/// <summary>
	/// 아이템 스토어 버튼 텍스트
	/// </summary>
	public Text textRebirthStore;

	#endregion
	#region Difficult Select
	/// <summary>
	/// 난이도 선택 패널 오브젝트
	/// </summary>
	[Header("Diff Select")]
	public GameObject goDiffSelect;

	/// <summary>
	/// 난이도 설명
	/// </summary>
	public Text textDiffDesc;
	
	/// <summary>
	/// 난이도 레벨 표시
	/// </summary>
	public Text textDiffDescLeft;

	/// <summary>
	/// 난이도 부가 설명
	/// </summary>
	public GameObject goDiffSelectLeft;
	public GameObject goDiffSelectRight;
	
	/// <summary>
	/// 난이도 올릴려는 버튼
	/// </summary>
	public Button btnDiffSelectRight;

	/// <summary>
	/// 난이도 락 오브젝트
	/// </summary>
	public GameObject goDiffSelectLock;

	/// <summary>
	/// 난이도 제목
	/// </summary>
	public Text textDiffTitle;

	/// <summary>
	/// 난이도 숫자
	/// </summary>
	public Text textDiffNum;

	/// <summary>
	/// 난이도 설명 컨텐트
	/// </summary>
	public RectTransform rtDescContent;

	/// <summary>
	/// 선택된 난이도에 따른 대표 이미지
	/// </summary>
	public Image imgDiffThumb;

	/// <summary>
	/// 다음 버튼 텍스트
	/// </summary>
	public Text textDiffNextBtn;

	/// <summary>
	/// 이전 버튼 텍스트
	/// </summary>
	public Text textDiffBackBtn;

	/// <summary>
	/// 플러스 경험치 Text
	/// </summary>
	public Text textDiffBonusEXP;
	#endregion
	#region MW Select
	[Header("MW Select")]
	/// <summary>
	/// 마왕 선택화면 오브젝트
	/// </summary>
	public GameObject goCharSelect;

	/// <summary>
	/// 마왕 이름
	/// </summary>
	public Text txtMWName;

	/// <summary>
	/// 마왕 성장 레벨
	/// </summary>
	public Text txtMWRebirthLv;

	/// <summary>
	/// 캐릭터 선택화면 다음 버튼
	/// </summary>
	public Text textCharNextBtn;

	/// <summary>
	/// 캐릭터 선택화면 뒤로 버튼
	/// </summary>
	public Text textCharBackBtn;

	/// <summary>
	/// 마왕 애니메이션
	/// </summary>
	public Animator aniMW;

	/// <summary>
	/// 메인화면 마왕 이미지
	/// </summary>
	public Image imgMainMW;

	/// <summary>
	/// 메인메뉴 마왕 잠금
	/// </summary>
	public GameObject goMainMWLock;

	/// <summary>
	/// 메인메뉴 마왕 잠금 텍스트
	/// </summary>
	public Text txtMainMWLock;

	/// <summary>
	/// 마왕 정보
	/// </summary>
	List<CALMENO.MawangKey> listMWKey;
	int nSeleMWIdx;

	/// <summary>
	/// 마왕 성장화면 스크롤
	/// </summary>
	public ScrollRect srMWRebirthScroll;

	/// <summary>
	/// 마왕 21종 아이템
	/// </summary>
	public List<ScrollItemMawang> listMWIcon;

	/// <summary>
	/// 마왕 성장화면 캐릭터 아이템
	/// </summary>
	public List<GameObject> listMWRebirthCharItem;

	/// <summary>
	/// 능력 설명 부분 스크롤
	/// </summary>
	public ScrollRect srPowerDesc;

	/// <summary>
	/// 마왕 능력 설명
	/// </summary>
	public Text textMWPowerDesc;

	/// <summary>
	/// 마왕 능력
	/// </summary>
	public List<ScrollItemPower> listMWPowerItem;

	/// <summary>
	/// 마왕 스탯 텍스트
	/// </summary>
	public Text textMWStat;

	/// <summary>
	/// 마왕 스토리 텍스트
	/// </summary>
	public Text textMWStory;
	#endregion
	#region Room Successor
	/// <summary>
	/// 방 이전 버튼 Text
	/// </summary>
	[Header("Room Succession")]
	public Text textRoomSuccBack;

	/// <summary>
	/// 방 다음 버튼 Text
	/// </summary>
	public Text textRoomSuccNext;

	/// <summary>
	/// 방 성장 승계 화면
	/// </summary>
	public GameObject goRoomSucc;

	/// <summary>
	/// 방 승계 타이틀 텍스트 
	/// </summary>
	public Text textSuccRoomTitle;

	/// <summary>
	/// 열려있는 슬롯
	/// </summary>
	[HideInInspector]
	public List<ScrollItemPlayerRoom> listOpenRoomItem;

	/// <summary>
	/// 선택된 방 아이템 리스트
	/// </summary>
	public List<ScrollItemPlayerRoom> listSelectRoom;

	/// <summary>
	/// 승계 돌파 방 아이템 리스트
	/// </summary>
	public List<ScrollItemSuccPlayerRoom> listRoomSucc;
	#endregion
	#region Successor
	/// <summary>
	/// 몬스터 이전 버튼 텍스트
	/// </summary>
	[Header("Monster Succession")]
	public Text textMonSuccBack;

	/// <summary>
	/// 몬스터 다음 버튼 텍스트
	/// </summary>
	public Text textMonSuccNext;

	/// <summary>
	/// 몬스터 성장 승계 화면
	/// </summary>
	#region Monster Selector

	public GameObject goMonSucc;

	/// <summary>
	/// 몬스터 승계 타이틀 텍스트
	/// </summary>
	public Text textSuccMonTitle;

	/// <summary>
	/// 열려있는 슬롯
	/// </summary>
	[HideInInspector]
	public List<ScrollItemPlayerMonster> listOpenMonItem;

	/// <summary>
	/// 선택된 몬스터들 리스트
	/// </summary>
	public List<ScrollItemPlayerMonster> listSelectMon;

	/// <summary>
	/// 승계 돌파 몬스터 리스트
	/// </summary>
	public List<ScrollItemSuccPlayerMon> listMonsterSucc;
	/// <summary>
	/// 선택된 몬스터 구조
	/// </summary>
	[HideInInspector]
	private Dictionary<long, CALMENO.PlayerMonsterData> dictSelectMonsterData = new Dictionary<long, CALMENO.PlayerMonsterData>();
	/// <summary>
	/// 방 승계 리소스
	/// </summary>
	[HideInInspector]
	private Dictionary<long, CALMENO.PlayerAreaData> dictSelectRoomData = new Dictionary<long, CALMENO.PlayerAreaData>();
	#endregion
	#endregion
	/// <summary>
	/// 화면 타임 스케일
	/// </summary>
	float fTime;

	/// <summary>
	/// Handles of the running menu slide-in and character drop-in coroutines. A new call stops the
	/// old one before starting another.
	/// </summary>
	Coroutine crMainMenu;
	Coroutine crMWShow;
	/// <summary>
	/// Set to true by InitSuccession when the monster screen is skipped; it is also public. While
	/// it is true, InitRoomSuccession and OnDiffSelect skip their SkipMonSucc and SkipRoomSucc
	/// yes/no prompts. Both Init methods set it back to false once they show their own screen.
	/// </summary>
	public bool bSkip;

	/// <summary>
	/// Computed in InitRoomSuccession and compared with the selected room count in OnDiffSelect, so
	/// it only holds a meaningful value after InitRoomSuccession has run.
	/// </summary>
	int nRoomCnt;

	/// <summary>
	/// Pool getter: returns the first inactive item, or clones item [0] under the same parent with
	/// unit scale and the same local position, then appends the clone. The list must hold at least
	/// one template item. The caller must leave the returned item active, otherwise the next call
	/// returns the same object. The getters below follow the same pattern.
	/// </summary>
	private ScrollItemMawang nextMWIcon
	{
		get
		{
			for (int i = 0; i < listMWIcon.Count; i++)
			{
				if (!listMWIcon[i].gameObject.activeSelf) return listMWIcon[i];
			}

			GameObject goMWObj = GameObject.Instantiate(listMWIcon[0].gameObject);

			RectTransform rt = goMWObj.transform as RectTransform;
			// Passing false to SetParent keeps the clone's local values. Scale and position are
			// then copied so the clone sits where the template does until a layout moves it.
			goMWObj.transform.SetParent(listMWIcon[0].transform.parent, false);
			goMWObj.transform.localScale = new Vector2(1.0f, 1.0f);
			goMWObj.transform.localPosition = listMWIcon[0].transform.localPosition;

			ScrollItemMawang script = goMWObj.GetComponent<ScrollItemMawang>();
			listMWIcon.Add(script);
			return script;
		}
	}

	private GameObject nextMWRebirthChar
	{
		get
		{
			for (int i = 0; i < listMWRebirthCharItem.Count; i++)
			{
				if (!listMWRebirthCharItem[i].gameObject.activeSelf) return listMWRebirthCharItem[i];
			}

			GameObject goMWRebirthCharObj = GameObject.Instantiate(listMWRebirthCharItem[0].gameObject);

			goMWRebirthCharObj.transform.SetParent(listMWRebirthCharItem[0].transform.parent, false);
			goMWRebirthCharObj.transform.localScale = new Vector2(1.0f, 1.0f);
			goMWRebirthCharObj.transform.localPosition = listMWRebirthCharItem[0].transform.localPosition;
			RectTransform rt = goMWRebirthCharObj.transform as RectTransform;
			// A fresh row gets a height of 100; SelectMW later replaces it with a height fitted to
			// the row's text.
			rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 100.0f);
			listMWRebirthCharItem.Add(goMWRebirthCharObj);
			return goMWRebirthCharObj;
		}
	}

	private ScrollItemPower nextMWPower
	{
		get
		{
			for (int i = 0; i < listMWPowerItem.Count; i++)
			{
				if (!listMWPowerItem[i].gameObject.activeSelf) return listMWPowerItem[i];
			}

			GameObject goMWPowerObj = GameObject.Instantiate(listMWPowerItem[0].gameObject);

			RectTransform rt = goMWPowerObj.transform as RectTransform;
			goMWPowerObj.transform.SetParent(listMWPowerItem[0].transform.parent, false);
			goMWPowerObj.transform.localScale = new Vector2(1.0f, 1.0f);
			goMWPowerObj.transform.localPosition = listMWPowerItem[0].transform.localPosition;

			ScrollItemPower script = goMWPowerObj.GetComponent<ScrollItemPower>();
			listMWPowerItem.Add(script);
			return script;
		}
	}

	private ScrollItemPlayerRoom nextSelectRoom
	{
		get
		{
			for (int i = 0; i < listSelectRoom.Count; i++)
			{
				if (!listSelectRoom[i].gameObject.activeSelf) return listSelectRoom[i];
			}

			GameObject goRebirthCardObj = GameObject.Instantiate(listSelectRoom[0].gameObject);

			RectTransform rt = goRebirthCardObj.transform as RectTransform;
			goRebirthCardObj.transform.SetParent(listSelectRoom[0].transform.parent, false);
			goRebirthCardObj.transform.localScale = new Vector2(1.0f, 1.0f);
			goRebirthCardObj.transform.localPosition = listSelectRoom[0].transform.localPosition;

			ScrollItemPlayerRoom item = goRebirthCardObj.GetComponent<ScrollItemPlayerRoom>();
			listSelectRoom.Add(item);
			return item;
		}
	}

	private ScrollItemSuccPlayerRoom nextRoomSuccCard
	{
		get
		{
			ScrollItemSuccPlayerRoom item = null;
			for (int i = 0; i < listRoomSucc.Count; i++)
			{
				if (!listRoomSucc[i].gameObject.activeSelf) return listRoomSucc[i];
			}

			GameObject goRebirthCardObj = GameObject.Instantiate(listRoomSucc[0].gameObject);

			RectTransform rt = goRebirthCardObj.transform as RectTransform;
			goRebirthCardObj.transform.SetParent(listRoomSucc[0].transform.parent, false);
			goRebirthCardObj.transform.localScale = new Vector2(1.0f, 1.0f);
			goRebirthCardObj.transform.localPosition = listRoomSucc[0].transform.localPosition;

			item = goRebirthCardObj.GetComponent<ScrollItemSuccPlayerRoom>();
			listRoomSucc.Add(item);
			return item;
		}
	}

	private ScrollItemPlayerMonster nextSelectMon
	{
		get
		{
			for (int i = 0; i < listSelectMon.Count; i++)
			{
				if (!listSelectMon[i].gameObject.activeSelf) return listSelectMon[i];
			}

			GameObject goRebirthCardObj = GameObject.Instantiate(listSelectMon[0].gameObject);

			RectTransform rt = goRebirthCardObj.transform as RectTransform;
			goRebirthCardObj.transform.SetParent(listSelectMon[0].transform.parent, false);
			goRebirthCardObj.transform.localScale = new Vector2(1.0f, 1.0f);
			goRebirthCardObj.transform.localPosition = listSelectMon[0].transform.localPosition;

			ScrollItemPlayerMonster item = goRebirthCardObj.GetComponent<ScrollItemPlayerMonster>();
			listSelectMon.Add(item);
			return item;
		}
	}

	private ScrollItemSuccPlayerMon nextSuccCard
	{
		get
		{
			ScrollItemSuccPlayerMon item = null;
			for (int i = 0; i < listMonsterSucc.Count; i++)
			{
				if (!listMonsterSucc[i].gameObject.activeSelf) return listMonsterSucc[i];
			}

			GameObject goRebirthCardObj = GameObject.Instantiate(listMonsterSucc[0].gameObject);

			RectTransform rt = goRebirthCardObj.transform as RectTransform;
			goRebirthCardObj.transform.SetParent(listMonsterSucc[0].transform.parent, false);
			goRebirthCardObj.transform.localScale = new Vector2(1.0f, 1.0f);
			goRebirthCardObj.transform.localPosition = listMonsterSucc[0].transform.localPosition;

			item = goRebirthCardObj.GetComponent<ScrollItemSuccPlayerMon>();
			listMonsterSucc.Add(item);
			return item;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		obj = this;
		// Loads player data and resets the unlock items before anything reads them.
		// OnContinuingGame rebuilds the unlock items for the current run.
		SaveManager.PlayerDataLoad();
		BData.ResetMWUnlockItem();
		// Labels come from BData.GetStrings keys and are set only here. A language change
		// therefore needs Awake to run again, which OnLanguage gets by reloading the scene.
		textNewGame.text = BData.GetStrings("UI0116");
		textContinue.text = BData.GetStrings("UI0117");
		textRetire.text = BData.GetStrings("UI0142");
		textDictionary.text = BData.GetStrings("UI0118");
		textOption.text = BData.GetStrings("UI0119");
		textQuit.text = BData.GetStrings("UI0120");
		textCharNextBtn.text = BData.GetStrings("UI0101");
		textCharBackBtn.text = BData.GetStrings("UI0203");
		textDiffNextBtn.text = BData.GetStrings("UI0101");
		textDiffBackBtn.text = BData.GetStrings("UI0203");
		textRebirthStore.text = BData.GetStrings("UI0216");
		textSuccMonTitle.text = BData.GetStrings("UI0022");
		textSuccRoomTitle.text = BData.GetStrings("UI0261");
		textRoomSuccBack.text = BData.GetStrings("UI0203");
		textRoomSuccNext.text = BData.GetStrings("UI0101");
		textMonSuccBack.text = BData.GetStrings("UI0203");
		textMonSuccNext.text = BData.GetStrings("UI0101");
		textCloud.text = BData.GetStrings("UI0296");
		textLeader.text = BData.GetStrings("UI0297");
		textAhieve.text = BData.GetStrings("UI0047");
		textRestorePurchase.text = BData.GetStrings("UI0298");

		// Restores normal game speed on entering the title. The animations below use
		// unscaledDeltaTime and would run at full speed either way.
		Time.timeScale = 1.0f;

		// Continue and Retire show only when GC.current.bActive is set, dataMW is not null and
		// fMWHP is above zero. In every other case only New Game shows, so the two sets are never
		// visible together.
		if (GC.current.bActive && GC.current.dataMW != null && GC.current.fMWHP > 0.0f)
		{
			textNewGame.gameObject.SetActive(false);
		}
		else
		{
			textContinue.gameObject.SetActive(false);
			textRetire.gameObject.SetActive(false);
		}
		
		Application.targetFrameRate = 60;

		// Ends active either way. If it was already active, switching it off first makes Unity run
		// OnDisable and then OnEnable on its components.
		goGPGS.SetActive(false);
		goGPGS.SetActive(true);

		goRestorePurchase.SetActive(false);

		textVersion.text = "Build 10058";
	}

	protected override void Start()
	{
		base.Start();
		PlayMusic("intro");

		StartCoroutine(ShowTitle());
		StartCoroutine(ScrollBackground());

		// Only these three panels are registered in listMenu. The two succession panels are hidden
		// by name in ResetMenu instead.
		listMenu.Add(goMainMenu);
		listMenu.Add(goCharSelect);
		listMenu.Add(goDiffSelect);

		GC.listCardSelector.Clear();
		GC.listDungeonSetData.Clear();

		// A non-zero delay makes OnMainMenu skip its click sound and wait 0.25 s before sliding
		// the menu in, alongside the title fade.
		OnMainMenu(0.25f);

		BData.UnlockDataSetting();

		// isShowLanguageList starts false, so this hides the language list and places the button
		// at its lower position.
		SettingLanguage();

	}

	protected override void Update()
	{
		base.Update();
		
		// 뒤로가기키
		if (Input.GetKeyDown(KeyCode.Escape) && UIMgr.focused == this)
		{
			if (goCharSelect.activeInHierarchy)
			{
				OnMainMenu();
			}
			else
			{
				// 시스템 메세지
				UIMgr.GetMsg().SetYesNo("Quit", BData.GetStrings("UI0131"), false);
			}
		}
	}

	List<GameObject> listMenu = new List<GameObject>();

	/// <summary>
	/// Hides every registered panel plus the difficulty, character, monster-succession and
	/// room-succession panels, and the Quit label. Screen-switching callers then activate only
	/// their own panel.
	/// </summary>
	public void ResetMenu()
	{
		for (int i = 0; i < listMenu.Count; i++)
		{
			listMenu[i].SetActive(false);
		}

		goDiffSelect.SetActive(false);
		goCharSelect.SetActive(false);
		goMonSucc.SetActive(false);
		goRoomSucc.SetActive(false);

		textQuit.gameObject.SetActive(false);
	}

	/// <summary>
	/// Endless loop that sways the background sideways by up to 32 units. fTime grows by 0.05 per
	/// real second and sin(fTime·π) repeats every 2, so one full sway takes 40 seconds. The local
	/// fTime hides the field of the same name.
	/// </summary>
	IEnumerator ScrollBackground()
	{
		rtBackground.anchoredPosition = Vector2.zero;
		float fTime = 0.0f;

		while (true)
		{
			fTime += Time.unscaledDeltaTime * 0.05f;

			rtBackground.anchoredPosition = new Vector2(32.0f * Mathf.Sin(fTime * Mathf.PI), 0.0f);
			yield return null;
		}
	}
	
	/// <summary>
	/// Hides the title, waits 0.25 s, then fades it in over 2 real seconds (0.5 per second) while
	/// it rises from y 140 toward y 240, shaped by Easing.Exponential.Out. The clamp stops fTime at
	/// exactly 1 so the loop exits.
	/// </summary>
	IEnumerator ShowTitle()
	{
		cgTitle.alpha = 0;
		rtTitle.anchoredPosition = new Vector2(60.0f, 88.0f);

		yield return new WaitForSeconds(0.25f);

		float fTime = 0.0f;
		float fRate = 0.0f;
		
		while (true)
		{
			fTime = Mathf.Clamp(fTime + Time.unscaledDeltaTime * 0.5f, 0.0f, 1.0f);
			fRate = Easing.Exponential.Out(fTime);
			cgTitle.alpha = fRate;
			rtTitle.anchoredPosition = new Vector2(60.0f, 140.0f + 100.0f * fRate);

			if (fTime >= 1.0f) break;
			yield return null;
		}
	}

	/// <summary>
	/// Slides the menu in by animating the layout group's bottom padding from -2000 to 0 over about
	/// 1.33 real seconds (0.75 per second), and fades cgMainMenu at the same rate. Padding is set
	/// before the delay so the menu is already pushed down while waiting.
	/// </summary>
	IEnumerator ShowMainMenu(float fDelay)
	{
		float fTime = 0.0f;
		float fRate = 0.0f;
		RectOffset rect = new RectOffset();
		rect.bottom = -2000;
		vlgMainMenu.padding = rect;

		if (fDelay > 0) yield return new WaitForSeconds(fDelay);

		RectTransform rt = vlgMainMenu.transform as RectTransform;

		while (true)
		{
			fTime = Mathf.Clamp(fTime + Time.unscaledDeltaTime * 0.75f, 0.0f, 1.0f);
			fRate = Easing.Exponential.Out(fTime);

			rect.bottom = Mathf.RoundToInt(-2000.0f + 2000.0f * fRate);
			vlgMainMenu.padding = rect;
			// Recomputes the layout in this frame so the new padding moves the buttons at once
			// rather than on a later layout pass.
			LayoutRebuilder.ForceRebuildLayoutImmediate(rt);
			cgMainMenu.alpha = fRate;

			if (fTime >= 1.0f) break;
			yield return null;
		}
	}

	/// <summary>
	/// 메인메뉴 화면으로
	/// </summary>
	public void OnMainMenu(float fDelay = 0)
	{
		ResetMenu();
		goMainMenu.SetActive(true);
		goLanguage.SetActive(true);
		// With the default zero delay the click sound plays; Start's call passes 0.25 and stays
		// silent.
		if (fDelay == 0) PlaySoundOneShot("Pickup&Clicks114_btClick");

		// Stops a slide-in that is still running, so two coroutines never write the padding at the
		// same time.
		if (crMainMenu != null) StopCoroutine(crMainMenu);
		crMainMenu = StartCoroutine(ShowMainMenu(fDelay));
	}

	/// <summary>
	/// 캐릭터 선택 화면으로
	/// </summary>
	public void OnCharSelect()
	{
		ResetMenu();
		// Keys come from BData.dictMawang in the dictionary's own order. The first key is
		// preselected below, so the dictionary must not be empty.
		listMWKey = new List<CALMENO.MawangKey>(BData.dictMawang.Keys);

		// 마왕 목록 초기화
		for (int i = 0; i < listMWIcon.Count; i++)
		{
			// Every icon is hidden first so the pool hands them out again from the start of the
			// list.
			listMWIcon[i].gameObject.SetActive(false);
		}

		// 마왕 선택 
		for (int i = 0; i < listMWKey.Count; i++)
		{
			// The second InitItem argument is true when the character's unit is not in
			// BData.listUnlockMawang.
			nextMWIcon.InitItem(listMWKey[i], !BData.listUnlockMawang.Contains(BData.GetUnit(BData.GetMawang(listMWKey[i]).sMonID)));
		}

		PlaySoundOneShot("Sword confirm");

		SelectMW(listMWKey[0]);

		goLanguage.SetActive(false);
		goCharSelect.SetActive(true);
	}

	/// <summary>
	/// Refreshes every character-select view for one key: icon highlight, animator, rebirth level
	/// line, rebirth rows, stats, power icons and story. A character whose unit is not unlocked
	/// still gets all of these, with a grey tint and the lock label added.
	/// </summary>
	public void SelectMW(CALMENO.MawangKey eKey)
	{
		for (int i = 0; i < listMWIcon.Count; i++)
		{
			if (listMWIcon[i].eKey == eKey)
			{
				// The selected icon's background alpha becomes 0 and every other icon's becomes
				// 0.5; the RGB values are kept.
				listMWIcon[i].imgBG.color = new Color(listMWIcon[i].imgBG.color.r, listMWIcon[i].imgBG.color.g, listMWIcon[i].imgBG.color.b, 0.0f);
			}
			else
			{
				listMWIcon[i].imgBG.color = new Color(listMWIcon[i].imgBG.color.r, listMWIcon[i].imgBG.color.g, listMWIcon[i].imgBG.color.b, 0.5f);
			}
		}

		CALMENO.UnitData unitData = BData.GetUnit(BData.GetMawang(eKey).sMonID);
		bool isUnlock = BData.listUnlockMawang.Contains(unitData);

		// 잠긴 마왕이어도 애니메이션은 보여줌
		aniMW.runtimeAnimatorController = ResourceMgr.GetUnitController(unitData.strController + "_UI");

		eSelectedMawang = eKey;

		// 보여주기
		if (crMWShow != null) StopCoroutine(crMWShow);
		crMWShow = StartCoroutine(ShowMWChar());

		// nLv is zero-based and the label shows nLv+1. Progress is nRebirthExp divided by
		// GC.CalcNeedExpRebirth(nLv), 0 when the exp is not positive, and forced to 100% from nLv
		// 9 up. Example: nLv 2, exp 150, need 600 shows level 3 with 25%.
		int nLv = GC.GetMWRebirthData(eKey).nRebirthLv;
		float fExp = GC.GetMWRebirthData(eKey).nRebirthExp <= 0 ? 0 : (float)GC.GetMWRebirthData(eKey).nRebirthExp / GC.CalcNeedExpRebirth(nLv);
		fExp = nLv < 9 ? fExp : 1f;

		txtMWRebirthLv.text = "<color=white>" + BData.GetStrings("UI0123") + " " + (nLv + 1).ToString("N0") + "</color> (" + fExp.ToString("P0") + ")";
			txtMWName.text = unitData.strName;

		// Scrolls the rebirth list toward the current level: nLv 0 gives 1 (the top), nLv 5 gives
		// 0.5 and nLv 9 gives 0.1.
		srMWRebirthScroll.verticalNormalizedPosition = 1.0f - nLv / 10.0f;

		// 마왕 이미지
		if (isUnlock)
		{
			imgMainMW.color = Color.white;
			goMainMWLock.gameObject.SetActive(false);
		}
		else
		{
			imgMainMW.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
			goMainMWLock.gameObject.SetActive(true);
				txtMainMWLock.text = BData.GetStrings("UI0265");
		}

		// 성장정보 초기화
		List<CALMENO.MWRebirthCharData> listMWRebirthChar = new List<CALMENO.MWRebirthCharData>();
		// Collects the rebirth entries whose eMawang matches. The row loop indexes them 0 to 9 in
		// the order BData.dictMWRebirthChar yields them, so each character needs at least ten
		// entries.
		listMWRebirthChar.AddRange(BData.dictMWRebirthChar.Values);

		List<CALMENO.MWRebirthKey> listSelMWRebirthData = new List<CALMENO.MWRebirthKey>();
		for (int i = 0; i < listMWRebirthChar.Count; i++)
		{
			if (listMWRebirthChar[i].eMawang == eKey)
			{
				listSelMWRebirthData.Add(listMWRebirthChar[i].eID);
			}
		}

		for (int i = 0; i < listMWRebirthCharItem.Count; i++)
		{
			listMWRebirthCharItem[i].SetActive(false);
		}

		// Builds ten rows for levels 1 to 10, skipping i 0. Rows up to nLv+1 show LvBar, the row
		// equal to nLv+1 gets its own colour, and higher rows are dim without the bar. Example:
		// nLv 2 shows Lv.1 and Lv.2 white, Lv.3 highlighted, and Lv.4 to Lv.10 dim.
		for (int i = 0; i <= 10; i++)
		{
			if (i == 0)
			{
				continue;
			}

			GameObject goItem = nextMWRebirthChar;
			goItem.SetActive(true);

			string strRebirthLv;
			if (nLv + 1 >= i)
			{
				if (nLv + 1 == i)
				{
					strRebirthLv = "<color=\"#ff0078ff\">Lv." + i.ToString("N0") + "</color>";
				}
				else
				{
					strRebirthLv = "<color=white>Lv." + i.ToString("N0") + "</color>";
				}

				goItem.GetComponent<Image>().color = new Color(0, 0, 0, 0);
				goItem.transform.Find("LvBar").gameObject.SetActive(true);
			}
			else
			{
				strRebirthLv = "<color=\"#6a6258ff\">Lv." + i.ToString("N0") + "</color>";
				goItem.GetComponent<Image>().color = new Color(17.0f / 255.0f, 14.0f / 255.0f, 13.0f / 255.0f, 0.0f);
				goItem.transform.Find("LvBar").gameObject.SetActive(false);
			}

			string strRebirthName = "<color=orange>" + BData.GetMWRebirthChar(listSelMWRebirthData[i - 1]).strName + "</color>";
			string strRebirthDesc = GC.GetMWRebirthDesc(listSelMWRebirthData[i - 1]);

			Text txtRebirthDesc = goItem.transform.Find("RebirthText").GetComponent<Text>();
			txtRebirthDesc.text = strRebirthLv + "\n" + strRebirthName + "\n" + strRebirthDesc;

			// Blank lines make the last row taller than its text.
			if (i == 10)
			{
				txtRebirthDesc.text += "\n\n\n\n";
			}

			RectTransform rt = goItem.transform as RectTransform;
			// Row height follows the text's preferredHeight plus 50, so longer descriptions give
			// taller rows.
			rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, txtRebirthDesc.preferredHeight + 50);

			txtRebirthDesc.rectTransform.offsetMax = new Vector2(-10, 0);
			txtRebirthDesc.rectTransform.offsetMin = new Vector2(30, 0);
		}

		// 마왕 스탯 표시
		textMWStat.text = unitData.fHPBase + "\n" + unitData.fATKBase + "\n" + unitData.fDEFBase;

		// 마왕 특수 능력 정보 리셋
		for (int i = 0; i < listMWPowerItem.Count; i++)
		{
			listMWPowerItem[i].gameObject.SetActive(false);
		}

		// One icon per power of the character. The second InitItem argument is true while the
		// rebirth level is below that power's nMinLevel. The first icon is scaled to 1.2 and the
		// first power is selected, so every character needs at least one power.
		List<CALMENO.PowerKey> listUsingMWPower = new List<CALMENO.PowerKey>();
		listUsingMWPower.AddRange(BData.GetMawang(eKey).listPower);
		for (int i = 0; i < listUsingMWPower.Count; i++)
		{
			ScrollItemPower item = nextMWPower;
			item.InitItem(listUsingMWPower[i], GC.GetMWRebirthData(eKey).nRebirthLv < BData.GetPower(listUsingMWPower[i]).nMinLevel);
			if (i == 0)
			{
				item.transform.localScale = new Vector2(1.2f, 1.2f);
			}
		}

		SelectMWPower(listUsingMWPower[0]);

		// 마왕 스토리 보여주기
		textMWStory.text = BData.GetMawang(eKey).strDesc;
	}

	public void SelectMW(ScrollItemMawang item)
	{
		SelectMW(item.eKey);
	}

	public void SelectMWPower(CALMENO.PowerKey eKey)
	{
		// Scrolls to the top, then sets the description text and resizes it to its preferred
		// height so the scroll view fits it. The matching active icon gets a white frame and the
		// other active icons a dark one; inactive pooled icons are left untouched.
		srPowerDesc.verticalNormalizedPosition = 1;
		textMWPowerDesc.text = GC.GetPowerDesc(eKey, 10, true) + "\n\n\n";

		RectTransform rt = textMWPowerDesc.rectTransform;
		rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, textMWPowerDesc.preferredHeight);

		for (int i = 0; i < listMWPowerItem.Count; i++)
		{
			if (listMWPowerItem[i].gameObject.activeSelf)
			{
				if (listMWPowerItem[i].eKey == eKey)
				{
					listMWPowerItem[i].imgFrame.color = Color.white;
				}
				else
				{
					listMWPowerItem[i].imgFrame.color = new Color(30.0f / 255.0f, 26.0f / 255.0f, 25.0f / 255.0f, 1.0f);
				}
			}
		}
	}

	public void SelectMWPower(ScrollItemPower item)
	{
		SelectMWPower(item.eKey);
	}

	/// <summary>
	/// 난이도 선택 화면으로
	/// </summary>
	public void OnDiffSelect()
	{
		// Unless bSkip is set, asks the SkipRoomSucc question first when room slots are still free
		// and unselected rooms remain. Example: 2 slots, 1 selected and nRoomCnt 4 gives the
		// prompt.
		if (!bSkip && GC.GetRebirthStoreFactor(CALMENO.ValueKey.eSuccessionRoom) > dictSelectRoomData.Count && nRoomCnt - dictSelectRoomData.Count > 0)
		{
			UIMgr.SetYesOrNo("SkipRoomSucc", BData.GetStrings("UI0293"), false);
			return;
		}
		// Nothing happens without a selected character whose unit is unlocked.
		if (eSelectedMawang == CALMENO.MawangKey.eNone) return;
		if (eSelectedMawang != CALMENO.MawangKey.eNone && BData.listUnlockMawang.Contains(BData.GetUnit(BData.GetMawang(eSelectedMawang).sMonID)) == false) return;

		ResetMenu();
		goDiffSelect.SetActive(true);

		// Starting at -1 and stepping by 1 lands on difficulty 0 through ChangeDiff, so every
		// difficulty label is refreshed.
		nTempDifficult = -1;
		ChangeDiff(1);
	}

	/// <summary>
	/// Drops the character animation from y 230 to 140 in about a third of a second (3 per real
	/// second), shaped by Easing.Back.Out. fTime can end past 1, so the last line snaps the
	/// position to exactly 140.
	/// </summary>
	IEnumerator ShowMWChar()
	{
		RectTransform rt = aniMW.transform as RectTransform;
		rt.anchoredPosition = new Vector2(-420.0f, 230.0f);

		float fTime = 0;
		float fRate = 0;

		while (fTime < 1.0f)
		{
			fTime += Time.unscaledDeltaTime * 3.0f;
			fRate = Easing.Back.Out(fTime);

			rt.anchoredPosition = new Vector2(-420.0f, 230.0f - 90 * fRate);

			yield return null;
		}

		rt.anchoredPosition = new Vector2(-420.0f, 140.0f);
	}

	/// <summary>
	/// 난이도 변경
	/// </summary>
	/// <param name="nVal"></param>
	public void ChangeDiff(int nVal)
	{
		// The result is clamped to 0..10 whatever the step.
		nTempDifficult = nTempDifficult + nVal;
		if (nTempDifficult < 0) nTempDifficult = 0;
		else if (nTempDifficult > 10) nTempDifficult = 10;

		string strNum = "\n";
		string strLevel = "\n";

		// Builds two parallel columns for levels 1 to 10, each beginning with a blank line: the
		// descriptions from BData.GetDifficultData(i) and the numbers "i.". Levels up to the
		// chosen one are white and the rest dark red.
		for (int i = 0; i <= 10; i++)
		{
			if (i == 0)
			{
				continue;
			}

			if (i <= nTempDifficult)
			{
				strNum += "<color='white'>";
				strLevel += "<color='white'>";
			}
			else
			{
				strNum += "<color='#7A0000'>";
				strLevel += "<color='#7A0000'>";
			}

			strNum = strNum + BData.GetDifficultData(i).strDesc + "</color>\n";
			strLevel = strLevel + i + ".</color>\n";
		}

		textDiffDesc.text = strNum;
		textDiffDescLeft.text = strLevel;

		// Level 0 uses its own title key, an empty number and the level_0 image. Every level from
		// 1 up shares the other title key and the level_1 image.
		textDiffTitle.text =  nTempDifficult == 0 ? BData.GetStrings("UI0191") : BData.GetStrings("UI0192");
		textDiffNum.text = nTempDifficult == 0 ? string.Empty : nTempDifficult.ToString();
		textDiffBonusEXP.text = "(" + BData.GetStrings("UI0019") + " " + BData.GetStrings("UI0059") + " " + GC.GetDifficultExp(nTempDifficult).ToString("P0") + ")";

		imgDiffThumb.sprite = nTempDifficult == 0 ? ResourceMgr.GetEtcSprite("level_0") : ResourceMgr.GetEtcSprite("level_1");

		goDiffSelectLeft.SetActive(nTempDifficult > 0);

		// Raising is allowed only below 10 and below GC.nClearDiff. Example: nClearDiff 3 lets the
		// player step 0, 1, 2, 3; then the button turns off and goDiffSelectLock shows.
		btnDiffSelectRight.interactable = (nTempDifficult < 10) && (GC.nClearDiff > nTempDifficult);
		goDiffSelectLock.SetActive(!btnDiffSelectRight.interactable);
		PlaySoundOneShot("DropScroll02");
	}

	public void WarnDiffLock()
	{
		SetMsg(BData.GetStrings("UI0194"), true, false, string.Empty);
	}

	/// <summary>
	/// 새 게임 시작
	/// </summary>
	public void OnNewGame()
	{
		if (eSelectedMawang == CALMENO.MawangKey.eNone) return;

		// Both succession lists are emptied first, so only the current selections are passed on.
		GC.current.listSuccRoom.Clear();
		GC.current.listSuccMonster.Clear();
	// 몬스터 계승 데이터 설정
		List<CALMENO.PlayerMonsterData> listSel = new List<CALMENO.PlayerMonsterData>(dictSelectMonsterData.Values);
		for (int i = 0; i < listSel.Count; i++)
		{
			GC.current.listSuccMonster.Add(listSel[i]);
		}
	// 방 계승 데이터 초기화 코드
		List<CALMENO.PlayerAreaData> listSel2 = new List<CALMENO.PlayerAreaData>(dictSelectRoomData.Values);
		for (int i = 0; i < listSel2.Count; i++)
		{
			// Rooms are passed on with nExp and nLevel set to 0 and bRoomUpgrade set to false;
			// monsters are passed on as they are.
			CALMENO.PlayerAreaData tempRoom = listSel2[i];
			tempRoom.nExp = 0;
			tempRoom.nLevel = 0;
			tempRoom.bRoomUpgrade = false;
			GC.current.listSuccRoom.Add(tempRoom);
		}

		// The difficulty is whatever ChangeDiff last set.
		GC.SetStartData(eSelectedMawang, nTempDifficult);
		PlaySoundOneShot("Sword confirm");
		
		GC.eBattleType = CALMENO.TaskKey.eNone;

		// GC.isBossKilled chooses the first dungeon UI: eStartOption when set, eActionCardTree
		// otherwise.
		if (GC.isBossKilled)
			GC.eDungeonUIType = CALMENO.UIActionType.eStartOption;
		else
			GC.eDungeonUIType = CALMENO.UIActionType.eActionCardTree;

		GC.bNewGame = true;
		GC.eLastPower = CALMENO.PowerKey.eNone;
		ChangeScene("2_Defence", 1f, 2f, Color.black);

		// The achievement check runs right after the scene change is requested.
		GPGSMgr.single.CheckAchievementMawang(eSelectedMawang);
	}

	/// <summary>
	/// 게임 계속 하기
	/// </summary>
	public void OnContinuingGame()
	{
		// Re-adds one unlock item per reached rebirth level of the current character, since Awake
		// reset them. For example, nRebirthLv 3 adds levels 0, 1 and 2. GC.RefreshMWRebirth then
		// runs before the scene loads.
		for (int i = 1; i <= GC.dataRebirth.nRebirthLv; i++)
		{
			BData.AddMWUnlockItem(GC.current.eMawang, i - 1);
		}
		GC.RefreshMWRebirth();
		PlaySoundOneShot("Sword confirm");
		GC.eDungeonUIType = CALMENO.UIActionType.eActionCardTree;
		GC.eLastPower = CALMENO.PowerKey.eNone;

		GC.bNewGame = false;
		ChangeScene("2_Defence", 1f, 2f, Color.black);
	}

	/// <summary>
	/// 옵션 화면으로
	/// </summary>
	public void OnOption()
	{
		PlaySoundOneShot("Pickup&Clicks114_btClick");
		UIMgr.AddPage("PopupOption");
	}

	/// <summary>
	/// 게임 종료
	/// </summary>
	public void OnQuit()
	{
		PlaySoundOneShot("Pickup&Clicks114_btClick");
		Application.Quit();
	}

	/// <summary>
	/// 사전 화면
	/// </summary>
	public void OnDictionary()
	{
		PlaySoundOneShot("Pickup&Clicks114_btClick");
		UIMgr.AddPage("PopupDic");
	}

	public void OnShowAchievement()
	{
		GPGSMgr.single.ShowAchievement();
	}

	public void OnShowLeaderboard()
	{
		GPGSMgr.single.ShowLeaderboard();
	}

	public void OnRetire()
	{
		PlaySoundOneShot("Pickup&Clicks114_btClick");
		// Only raises the yes/no message keyed "Retire"; nothing is changed here.
		UIMgr.GetMsg().SetYesNo("Retire", BData.GetStrings("UI0143"), false);
	}

	public void OnLanguage(int nLan)
	{
		// Stores and saves the language index and reloads the strings. Reloading "1_Title" lets
		// Awake and SettingLanguage apply the new strings.
		GC.option.nLanguage = nLan;
		SaveManager.OptionDataSave();
		BData.ReloadString();
		ChangeScene("1_Title", 1f, 2f, Color.black);
	}
	
	/// <summary>
	/// 성장 상점 화면
	/// </summary>
	public void OnShowDavilShop()
	{
		UIMgr.AddPage("PopupRebirthStore");
	}

	/// <summary>
	/// 클라우드 저장 불러오기에서 사용
	/// </summary>
	public void OnShowCloudData()
	{
		UIMgr.AddPage("PopupCloudData");
	}
	
	/// <summary>
	/// 결제 복원
	/// </summary>
	public void OnRestorePurchase()
	{
		
	}

	public void InitSuccession(bool bBack = false)
	{
		// bBack is true when arriving back from the room screen. The screen is skipped when there
		// are no monster slots (the eSuccessionMon factor is 0) or GC.current.dictMonster is
		// empty. Going forward, the skip moves on to rooms with bSkip set, so no SkipMonSucc
		// prompt appears; going back, it returns to character select.
		if (GC.GetRebirthStoreFactor(CALMENO.ValueKey.eSuccessionMon) == 0 || GC.current.dictMonster.Count == 0)
		{
			if (!bBack)
			{
				bSkip = true;
				InitRoomSuccession(bBack);
			}
			else
			{
				OnCharSelect();
			}
			return;
		}
		ResetMenu();
		goMonSucc.SetActive(true);

		for (int i = 0; i < listSelectMon.Count; i++)
		{
			listSelectMon[i].gameObject.SetActive(false);
		}

		// 승계 슬롯 오픈
		listOpenMonItem.Clear();

		for (int i = 0; i < GC.GetRebirthStoreFactor(CALMENO.ValueKey.eSuccessionMon); i++)
		{
			ScrollItemPlayerMonster monItem = nextSelectMon;
			listOpenMonItem.Add(monItem);
			monItem.ItemActive();
		}

		RefreshMonSuccession();
		bSkip = false;
	}

	public void InitRoomSuccession(bool bBack = false)
	{
		nRoomCnt = 0;

		// nRoomCnt is the sum of GC.GetRoomCount() minus one; for example, counts {3, 2} give 4.
		// It is computed before any early return, so OnDiffSelect always sees it.
		int[] nArrRoom = GC.GetRoomCount();

		for (int i = 0; i < nArrRoom.Length; i++)
		{
			nRoomCnt += nArrRoom[i];
		}
		nRoomCnt -= 1;

		// Going forward with free monster slots asks SkipMonSucc first, unless bSkip is set.
		if (!bBack && !bSkip && GC.GetRebirthStoreFactor(CALMENO.ValueKey.eSuccessionMon) > dictSelectMonsterData.Count)
		{
			UIMgr.SetYesOrNo("SkipMonSucc", BData.GetStrings("UI0292"), false);
			return;
		}

		// With no room slots, or nRoomCnt at or below zero, the screen is skipped: forward to
		// OnDiffSelect, backward to InitSuccession(true).
		if (GC.GetRebirthStoreFactor(CALMENO.ValueKey.eSuccessionRoom) == 0 || nRoomCnt <= 0)
		{
			if (!bBack)
			{
				OnDiffSelect();
			}
			else
			{
				InitSuccession(bBack);
			}
			return;
		}
		ResetMenu();
		goRoomSucc.SetActive(true);

		for (int i = 0; i < listSelectRoom.Count; i++)
		{
			listSelectRoom[i].gameObject.SetActive(false);
		}

		// 승계 슬롯 오픈
		listOpenRoomItem.Clear();

		Debug.Log(GC.GetRebirthStoreFactor(CALMENO.ValueKey.eSuccessionRoom));
		for (int i = 0; i < GC.GetRebirthStoreFactor(CALMENO.ValueKey.eSuccessionRoom); i++)
		{
			ScrollItemPlayerRoom roomItem = nextSelectRoom;
			listOpenRoomItem.Add(roomItem);
			roomItem.ItemActive();
		}

		RefreshRoomSuccession();
		bSkip = false;
	}

	public void RefreshMonSuccession()
	{
		// Rebuilds both sides: a candidate card for each monster in GC.current.dictMonster that is
		// not yet selected, and the open slots filled with the picks in dictionary order. Slots
		// are reset with ItemActive first, and picks beyond the slot count are not shown.
		for (int i = 0; i < listMonsterSucc.Count; i++)
		{
			listMonsterSucc[i].gameObject.SetActive(false);
		}

		List<CALMENO.PlayerMonsterData> listPMon = new List<CALMENO.PlayerMonsterData>(GC.current.dictMonster.Values);
		for (int i = 0; i < listPMon.Count; i++)
		{
			if (dictSelectMonsterData.ContainsKey(listPMon[i].uID))
				continue;

			nextSuccCard.InitItem(listPMon[i]);
		}

		for (int i = 0; i < listOpenMonItem.Count; i++)
		{
			listOpenMonItem[i].ItemActive();
		}

		List<CALMENO.PlayerMonsterData> list = new List<CALMENO.PlayerMonsterData>(dictSelectMonsterData.Values);
		for (int i = 0; i < list.Count; i++)
		{
			if (i > listOpenMonItem.Count - 1)
				break;

			listOpenMonItem[i].InitItem(list[i], 0);
		}
	}

	public void RefreshRoomSuccession()
	{
		// Same rebuild for rooms from GC.current.dictAreaBlueprint. Entries with eRoomID eNone or
		// eDarkRoad, and rooms of type eShrine, are never offered.
		for (int i = 0; i < listRoomSucc.Count; i++)
		{
			listRoomSucc[i].gameObject.SetActive(false);
		}

		List<CALMENO.PlayerAreaData> listPArea = new List<CALMENO.PlayerAreaData>(GC.current.dictAreaBlueprint.Values);
		for (int i = 0; i < listPArea.Count; i++)
		{
			if (dictSelectRoomData.ContainsKey(listPArea[i].uID))
				continue;

			if (listPArea[i].eRoomID == CALMENO.RoomKey.eNone || listPArea[i].eRoomID == CALMENO.RoomKey.eDarkRoad)
				continue;

			if (BData.GetRoom(listPArea[i].eRoomID).eRoomType == CALMENO.RoomType.eShrine)
				continue;

			nextRoomSuccCard.InitItem(listPArea[i]);
		}

		for (int i = 0; i < listOpenRoomItem.Count; i++)
		{
			listOpenRoomItem[i].ItemActive();
		}

		List<CALMENO.PlayerAreaData> list = new List<CALMENO.PlayerAreaData>(dictSelectRoomData.Values);
		for (int i = 0; i < list.Count; i++)
		{
			if (i > listOpenRoomItem.Count - 1)
				break;

			listOpenRoomItem[i].InitItem(list[i]);
		}
	}

	public void SelectSuccMon(ScrollItemSuccPlayerMon item)
	{
		// Shows message UI0218 instead when the picks already fill the eSuccessionMon slots.
		// Dictionary.Add throws on a uID already present; cards of picked monsters are hidden by
		// the refresh.
		if (dictSelectMonsterData.Count >= GC.GetRebirthStoreFactor(CALMENO.ValueKey.eSuccessionMon))
		{
			SetMsg(BData.GetStrings("UI0218"), true, false, string.Empty);
			return;
		}

		dictSelectMonsterData.Add(item.data.uID, item.data);
		RefreshMonSuccession();
	}

	public void SelectSuccRoom(ScrollItemSuccPlayerRoom item)
	{
		// Same as the monster pick, using the eSuccessionRoom slots and message UI0260.
		if (dictSelectRoomData.Count >= GC.GetRebirthStoreFactor(CALMENO.ValueKey.eSuccessionRoom))
		{
			SetMsg(BData.GetStrings("UI0260"), true, false, string.Empty);
			return;
		}

		dictSelectRoomData.Add(item.data.uID, item.data);
		RefreshRoomSuccession();
	}

	public void RemoveSelectSuccMon(ScrollItemPlayerMonster item)
	{
		// Resets the slot, drops the pick by uID (Remove ignores a missing key) and rebuilds, so
		// the monster returns to the candidates. Rooms are handled the same way below.
		item.ItemActive();
		dictSelectMonsterData.Remove(item.data.uID);
		RefreshMonSuccession();
	}

	public void RemoveSelectSuccRoom(ScrollItemPlayerRoom item)
	{
		item.ItemActive();
		dictSelectRoomData.Remove(item.data.uID);
		RefreshRoomSuccession();
	}

	#region  Language
	// 언어 설정에 쓰이는것들
	[Header("Language")]
	public Button LanguageButton;		// 언어 설정 버튼(이미지 교체)
	public GameObject goLanguageList;	// 언어 목록 버튼들 부모 오브젝트
	public Image[] ImagelanguageList;	// 선택되어있는 언어 표시 이미지들
	public Color LanguageListDefaultColor;	// 언어 버튼 비활성 시 색상
	public Color LanguageListSelectColor;	// 언어 버튼 활성 시 색상
	bool isShowLanguageList;		// 언어 설정 목록이 표시되는지
	
	/// <summary>
	/// 언어 버튼 클릭 시 언어 설정 목록 표시하는 함수
	/// </summary>
	public void OnclickLanuageButton()
	{
		isShowLanguageList = !isShowLanguageList;
		SettingLanguage();
	}

	/// <summary>
	/// 언어 설정 목록 표시값에 따라 설정 버튼 위치, 선택 색깔 변경 함수
	/// </summary>
	private void SettingLanguage()
	{
		// Shows the list and lifts the button to (10, 65), or hides the list and drops the button
		// to (10, -135). The image whose index equals GC.option.nLanguage, the value OnLanguage
		// stores, gets the select colour and the rest get the default.
		if(isShowLanguageList)
		{
			goLanguageList.SetActive(true);
			LanguageButton.transform.localPosition = new Vector2(10, 65);
		}
		else
		{
			goLanguageList.SetActive(false);
			LanguageButton.transform.localPosition = new Vector2(10, -135);
		}

		for (int i = 0; i < ImagelanguageList.Length; i++)
		{
			if (i == GC.option.nLanguage)
			{
				ImagelanguageList[i].color = LanguageListSelectColor;
			}
			else
			{
				ImagelanguageList[i].color = LanguageListDefaultColor;
			}
		}
	}
	#endregion
}
