/*
 * Recipe popup with two tabs, monster and room modification recipes. Each tab's list is built the
 * first time it is selected, and the last chosen tab is saved in PlayerPrefs under
 * "PopupRecipeCate" for the next opening. Building a list sorts every recipe into three groups:
 * unlocked and buildable from owned material, unlocked but short of material, and locked. The
 * groups are shown in that order through pooled items. Buildability comes from
 * CheckSpecialModiAble, which consumes one owned entry per ingredient from a per-recipe working
 * copy of the owned-material dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using CALMENO;

public class PopupRecipe : UIPage
{
    public static PopupRecipe single;

    public RectTransform rtTitle;
    public Text textTitle;

    public RectTransform rt;
    public RectTransform rtInven;
    [Header("Category")]
    public Image imgVerLine;
    public Text textCateMon;
    public Image imgCateMon;
    public Text textCateRoom;
    public Image imgCateRoom;

    [Header("Monster Recipe")]
    public GameObject goMonRecipePanel;
    public List<ScrollItemMonsterSpecialModi> listMonsterRecipeItem;

    [Header("Room Recipe")]
    public GameObject goRoomRecipePanel;
    public List<ScrollItemRoomSpecialModi> listRoomRecipeItem;

    /// <summary>
    /// Set once the monster list is built. SelectCategoryMonster skips rebuilding while it is true,
    /// and no code here sets it back, so the list is built once per popup instance.
    /// </summary>
    private bool bMonsterLoad = false;
    private bool bRoomLoad = false;
    
    /// <summary>
    /// Returns the first inactive pooled monster item, or clones item 0 under the same parent when
    /// all are active, so listMonsterRecipeItem must not be empty. It then hides all of that item's
    /// material entries and activates it, so every read claims one item.
    /// </summary>
    public ScrollItemMonsterSpecialModi nextSpecialMonsterModiListItem
    {
        get
        {
            ScrollItemMonsterSpecialModi condace = null;

            for(int i =  0; i < this.listMonsterRecipeItem.Count; ++i)
            {
                if (!listMonsterRecipeItem[i].gameObject.activeSelf)
                {
                    condace = listMonsterRecipeItem[i];
                    break;
                }
            }
            
            if (condace == null)
            {
                GameObject goCondace = GameObject.Instantiate(listMonsterRecipeItem[0].gameObject);
                RectTransform rtCondace = goCondace.transform as RectTransform;
                rtCondace.SetParent(listMonsterRecipeItem[0].transform.parent, false);
                rtCondace.localPosition = Vector3.zero;
                rtCondace.localScale = Vector3.one;

                condace = goCondace.GetComponent<ScrollItemMonsterSpecialModi>();
                
                this.listMonsterRecipeItem.Add(condace);
            }

            for (int j = 0; j < condace.listMaterialItem.Count; ++j)
            {
                condace.listMaterialItem[j].gameObject.SetActive(false);
            }

            condace.gameObject.SetActive(true);
            
            return condace;
        }
    }

    /// <summary>
    /// Room version of the pooled getter: same reuse-or-clone rule, material entries hidden and the
    /// item activated on each read.
    /// </summary>
    public ScrollItemRoomSpecialModi nextSpecialModiListItem
    {
        get
        {
            ScrollItemRoomSpecialModi condace = null;

            for (int i = 0; i < this.listRoomRecipeItem.Count; ++i)
            {
                if (!listRoomRecipeItem[i].gameObject.activeSelf)
                {
                    condace = listRoomRecipeItem[i];
                    break;
                }
            }
            
            if (condace == null)
            {
                GameObject goCondace = GameObject.Instantiate(listRoomRecipeItem[0].gameObject);
                RectTransform rtCondace = goCondace.transform as RectTransform;
                rtCondace.SetParent(listRoomRecipeItem[0].transform.parent, false);
                rtCondace.localPosition = Vector3.zero;
                rtCondace.localScale = Vector3.one;

                condace = goCondace.GetComponent<ScrollItemRoomSpecialModi>();
                
                this.listRoomRecipeItem.Add(condace);
            }

            for (int j = 0; j < condace.listMaterialItem.Count; ++j)
            {
                condace.listMaterialItem[j].gameObject.SetActive(false);
            }

            condace.gameObject.SetActive(true);
            
            return condace;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        
        single = this;

        this.textTitle.text = BData.GetStrings("UI0294");
        this.textCateMon.text = BData.GetStrings("UI0012");
        this.textCateRoom.text = BData.GetStrings("UI0065");
    }
    
    protected override void Start()
    {
        base.Start();

        ///좌측 여백 설정///
        this.textTitle.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, this.textTitle.preferredWidth);
        this.rtTitle.anchoredPosition = new Vector2(this.textTitle.rectTransform.sizeDelta.x * 0.4f * -1.0f, this.rtTitle.anchoredPosition.y);

        // Restores the last tab. An empty value (never saved) or "Monster" opens monsters, "Room"
        // opens rooms, and any other value selects neither tab.
        string _strCate = PlayerPrefs.GetString("PopupRecipeCate", string.Empty);

        if(_strCate == string.Empty || _strCate == "Monster")
        {
            this.SelectCategoryMonster();
        }
        else if(_strCate == "Room")
        {
            this.SelectCategoryRoom();
        }
    }

    /// <summary>
    /// 개조 재료 리스트 갱신
    /// </summary>
    public void RefreshMonsterSpecialModiList()
    {
        ///몬스터 소재 리스트 초기화///
        for (int i = 0; i < this.listMonsterRecipeItem.Count; ++i)
        {
            // Hiding every item first makes the getter hand them out again starting from index 0.
            this.listMonsterRecipeItem[i].gameObject.SetActive(false);
        }

        // Owned monsters grouped by sID. The length of each list is the owned quantity that
        // CheckSpecialModiAble draws from.
        var _dictHavePlayerMonster = GC.GetPlayerMonsterBySID();
        List<UnitData> _listSpecialModiMonster = BData.listSpecialModiMonster;

        // One copy of the owned dictionary per recipe. The copies are made before any consumption
        // and all hold the same contents, so the item at final position i gets the same counts as
        // any other.
        List<Dictionary<short, List<long>>> _listDictHavePlayerMonsterByUnit = new List<Dictionary<short, List<long>>>();
        List<UnitData> _listModifable = new List<UnitData>();
        List<UnitData> _listNotHaveMaterial = new List<UnitData>();
        List<UnitData> _listNotUnlockMonster = new List<UnitData>();

        Dictionary<short, List<long>> _dictHavePlayerMonsterSID;

        ///개조 재료 별 보유 몬스터 갯수 리스트 생성//
        for (int i = 0; i < _listSpecialModiMonster.Count; ++i)
        {
            // Two separate copies per recipe. The Trash copy is consumed by the ingredient checks,
            // and the other is stored for display, so checking one recipe never depletes another
            // recipe's counts or the counts shown.
            _dictHavePlayerMonsterSID = new Dictionary<short, List<long>>();
            Dictionary<short, List<long>> _dictHavePlayerMonsterSIDTrash = new Dictionary<short, List<long>>();
            foreach (var _monster in _dictHavePlayerMonster)
            {
                // New lists instead of reusing _monster.Value, so RemoveAt inside
                // CheckSpecialModiAble never touches the lists returned by
                // GC.GetPlayerMonsterBySID.
                List<long> _t = new List<long>();
                List<long> _t1 = new List<long>();

                _t.AddRange(_monster.Value);
                _t1.AddRange(_monster.Value);

                _dictHavePlayerMonsterSID.Add(_monster.Key, _t);
                _dictHavePlayerMonsterSIDTrash.Add(_monster.Key, _t1);
            }

            _listDictHavePlayerMonsterByUnit.Add(_dictHavePlayerMonsterSID);

            ///가능, 불가능, Locked///
            if (!BData.listUnlockModiMonster.Contains(_listSpecialModiMonster[i]))
            {
                _listNotUnlockMonster.Add(_listSpecialModiMonster[i]);
            }
            else
            {
                bool _bAble = true;
                // Each ingredient consumes one owned unit of that sID. For example, recipe [5, 5,
                // 7] with two units of sID 5 and none of sID 7 passes 5 twice, fails at 7, and
                // lands in the missing-material group.
                for (int j = 0; j < _listSpecialModiMonster[i].listRecipe.Count; ++j)
                {
                    if (!this.CheckSpecialModiAble(_listSpecialModiMonster[i].listRecipe[j], _dictHavePlayerMonsterSIDTrash))
                    {
                        _listNotHaveMaterial.Add(_listSpecialModiMonster[i]);
                        _bAble = false;
                        break;
                    }
                }

                if(_bAble)
                {
                    _listModifable.Add(_listSpecialModiMonster[i]);
                }
            }
        }

        // Buildable recipes come first, then those missing material, then locked ones. Order
        // inside each group follows BData.listSpecialModiMonster.
        List<UnitData> _listModifableFinal = new List<UnitData>();
        _listModifableFinal.AddRange(_listModifable);
        _listModifableFinal.AddRange(_listNotHaveMaterial);
        _listModifableFinal.AddRange(_listNotUnlockMonster);

        // Each recipe lands in exactly one group, so both logged numbers are normally equal.
        Debug.Log(_listModifableFinal.Count + "/" + _listSpecialModiMonster.Count);
        for (int i = 0; i < _listModifableFinal.Count; ++i)
        {
            // One item is claimed per recipe. Its button component is disabled after InitItem.
            ScrollItemMonsterSpecialModi _t = this.nextSpecialMonsterModiListItem;
            _t.InitItem(_listModifableFinal[i], _listDictHavePlayerMonsterByUnit[i], false);
            _t.btn.enabled = false;
        }

        this.bMonsterLoad = true;
    }

    public void RefreshRoomSpecialModiList()
    {
        ///몬스터 소재 리스트 초기화///
        for (int i = 0; i < this.listRoomRecipeItem.Count; ++i)
        {
            this.listRoomRecipeItem[i].gameObject.SetActive(false);
        }

        // Owned rooms grouped by RoomKey. They are copied and consumed exactly as the monster
        // lists above.
        var _dictHavePlayerRoom = GC.GetAreaByRoomKey();
        List<RoomData> _listSpecialModiRoom = BData.listSpecialModiRoom;

        List<Dictionary<RoomKey, List<long>>> _listDictHavePlayerRoomByUnit = new List<Dictionary<RoomKey, List<long>>>();
        List<RoomData> _listModifable = new List<RoomData>();
        List<RoomData> _listNotHaveMaterial = new List<RoomData>();
        List<RoomData> _listNotUnlockRoom = new List<RoomData>();

        Dictionary<RoomKey, List<long>> _dictHavePlayerRoomKey;

        ///개조 재료 별 보유 몬스터 갯수 리스트 생성//
        for (int i = 0; i < _listSpecialModiRoom.Count; ++i)
        {
            // Same two-copy scheme as the monster list: the Trash copy is consumed by the checks
            // and the other is kept intact for display.
            _dictHavePlayerRoomKey = new Dictionary<RoomKey, List<long>>();
            Dictionary<RoomKey, List<long>> _dictHavePlayerRoomKeyTrash = new Dictionary<RoomKey, List<long>>();
            foreach (var _room in _dictHavePlayerRoom)
            {
                List<long> _t = new List<long>();
                List<long> _t1 = new List<long>();

                _t.AddRange(_room.Value);
                _t1.AddRange(_room.Value);
                _dictHavePlayerRoomKey.Add(_room.Key, _t);
                _dictHavePlayerRoomKeyTrash.Add(_room.Key, _t1);
            }

            _listDictHavePlayerRoomByUnit.Add(_dictHavePlayerRoomKey);

            ///가능, 불가능, Locked///
            if (!BData.listUnlockModiRoom.Contains(_listSpecialModiRoom[i]))
            {
                _listNotUnlockRoom.Add(_listSpecialModiRoom[i]);
            }
            else
            {
                bool _bAble = true;
                for (int j = 0; j < _listSpecialModiRoom[i].listRecipe.Count; ++j)
                {
                    // Room recipe ingredients are RoomKeys. Each one consumes one owned entry from
                    // this recipe's working copy.
                    if (!this.CheckSpecialModiAble(_listSpecialModiRoom[i].listRecipe[j], _dictHavePlayerRoomKeyTrash))
                    {
                        _listNotHaveMaterial.Add(_listSpecialModiRoom[i]);
                        _bAble = false;
                        break;
                    }
                }
                if (_bAble)
                {
                    _listModifable.Add(_listSpecialModiRoom[i]);
                }
            }
        }

        List<RoomData> _listModifableFinal = new List<RoomData>();
        _listModifableFinal.AddRange(_listModifable);
        _listModifableFinal.AddRange(_listNotHaveMaterial);
        _listModifableFinal.AddRange(_listNotUnlockRoom);

        Debug.Log(_listModifableFinal.Count + "/" + _listSpecialModiRoom.Count);
        for (int i = 0; i < _listModifableFinal.Count; ++i)
        {
            ScrollItemRoomSpecialModi _t = this.nextSpecialModiListItem;
            // this.rt is passed for both RectTransform parameters.
            _t.InitItem(_listModifableFinal[i], _listDictHavePlayerRoomByUnit[i], this.rt, this.rt, false);
            _t.btn.enabled = false;
        }

        this.bRoomLoad = true;
    }

    /// <summary>
    /// 몬스터 개조 카테고리 선택 시 호출
    /// </summary>
    public void SelectCategoryMonster()
    {
        // Only the first selection builds the list. Later selections just switch panels and
        // highlights.
        if(!this.bMonsterLoad)
        {
            this.RefreshMonsterSpecialModiList();
        }

        this.imgCateMon.enabled = true;
        this.imgCateRoom.enabled = false;
        this.goMonRecipePanel.SetActive(true);
        this.goRoomRecipePanel.SetActive(false);
        // The vertical divider takes the active tab image's color.
        this.imgVerLine.color = this.imgCateMon.color;
        // Saved so Start reopens this tab next time.
        PlayerPrefs.SetString("PopupRecipeCate", "Monster");
    }

    /// <summary>
    /// 방 개조 카테고리 선택 시 호출
    /// </summary>
    public void SelectCategoryRoom()
    {
        if (!this.bRoomLoad)
        {
            this.RefreshRoomSpecialModiList();
        }

        this.imgCateMon.enabled = false;
        this.imgCateRoom.enabled = true;
        this.goMonRecipePanel.SetActive(false);
        this.goRoomRecipePanel.SetActive(true);
        this.imgVerLine.color = this.imgCateRoom.color;
        PlayerPrefs.SetString("PopupRecipeCate", "Room");
    }

    /// <summary>
    /// 현재 보유한 재료로 소재 해금 가능한지 확인
    /// </summary>
    public bool CheckSpecialModiAble(RoomKey eKey, Dictionary<RoomKey, List<long>> dicHaveRoom)
    {
        if(dicHaveRoom.ContainsKey(eKey))
        {
            List<long> listBefore = dicHaveRoom[eKey];
            if(listBefore.Count > 0)
            {
                listBefore.RemoveAt(0);
                dicHaveRoom[eKey] = listBefore;
            }

            // A key that is present with an empty list still counts once, and is then removed.
            if(listBefore.Count == 0)
            {
                dicHaveRoom.Remove(eKey);
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Same consume-one rule for monster sIDs: true and one entry removed when the sID is present,
    /// false otherwise.
    /// </summary>
    public bool CheckSpecialModiAble(short sID, Dictionary<short, List<long>> dictHaveUnit)
    {
        if (dictHaveUnit.ContainsKey(sID))
        {
            List<long> listBefore = dictHaveUnit[sID];
            if (listBefore.Count > 0)
            {
                listBefore.RemoveAt(0);
                dictHaveUnit[sID] = listBefore;
            }

            if (listBefore.Count == 0)
            {
                dictHaveUnit.Remove(sID);
            }

            return true;
        }

        return false;
    }

    public void OnClose()
    {
        UIMgr.RemoveTop();
    }
}
