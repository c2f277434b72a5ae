/*
 * Relic inventory popup that fills a pooled list of relic entries from the current game's relic
 * dictionary when it starts. Entries come from nextTopRelic, which reuses the first inactive entry
 * or clones entry 0 when none is free. listRelicItem therefore needs at least one template entry
 * set up in the inspector. Escape closes the popup only while it is UIMgr's focused page, by
 * removing the top page.
 */
using CALMENO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class popupRelicInven : UIPage
{
    public static popupRelicInven single;
    public RectTransform rtTitle;
    public RectTransform rt;
    public Text txtTitle;
    public List<TopRelicElt> listRelicItem;

    public bool isFocusedMain { get { return UIMgr.focused == this; } }
    
    /// <summary>
    /// Getter with side effects: each read activates and returns an entry, so read it once per
    /// relic. A clone keeps the template's parent, with local position zero and scale one, and is
    /// appended to the pool.
    /// </summary>
    public TopRelicElt nextTopRelic
    {
        get
        {
            TopRelicElt _cRelic = null;
            for (int i = 0; i < listRelicItem.Count; ++i)
            {
                if (!listRelicItem[i].gameObject.activeInHierarchy)
                {
                    _cRelic = listRelicItem[i];
                    break;
                }
            }

            if (_cRelic == null)
            {
                GameObject _go = GameObject.Instantiate(listRelicItem[0].gameObject);
                RectTransform _rt = _go.transform as RectTransform;
                _rt.SetParent(listRelicItem[0].transform.parent, false);
                _rt.localPosition = Vector3.zero;
                _rt.localScale = Vector3.one;
                _cRelic = _go.GetComponent<TopRelicElt>();

                listRelicItem.Add(_cRelic);
            }

            _cRelic.gameObject.SetActive(true);
            return _cRelic;
        }
    }

    /// <summary>
    /// Clears isClick on every pooled entry, including entries that are currently hidden.
    /// </summary>
    public void resetRelicList()
    {
        for (int i = 0; i < listRelicItem.Count; ++i)
        {
            listRelicItem[i].isClick = false;
        }
    }
    
    protected override void Awake()
    {
        base.Awake();
        
        single = this;

        this.txtTitle.text = BData.GetStrings("UI0200");
    }

    protected override void Start()
    {
        base.Start();

        ///좌측 여백 설정///
        this.txtTitle.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, this.txtTitle.preferredWidth);
        // Moves the title left by 40% of the fitted text width. For example, text sized to 200
        // units puts rtTitle at x = -80 and keeps its y.
        this.rtTitle.anchoredPosition = new Vector2(this.txtTitle.rectTransform.sizeDelta.x * 0.4f * -1.0f, this.rtTitle.anchoredPosition.y);

        // Runs once in Start, so the list shows the relics held when the popup opens. Each
        // key/value pair claims its own entry.
        foreach (var relic in GC.current.dictRelic)
        {
            this.nextTopRelic.SetRelic(relic.Key, relic.Value, false);
        }
    }

    protected override void Update()
    {
        base.Update();

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (UIMgr.focused == this)
            {
                OnClose();
            }
        }
    }
    public void OnClose()
    {
        UIMgr.RemoveTop();
    }
}
