/*
 * Popup listing the monsters and rooms carried over by succession, read from
 * GC.current.listSuccMonster and listSuccRoom. Awake hides every pooled entry and sets localized
 * labels. Start shows each section only when its list has items and fills one pooled entry per
 * carried item. Closing, by button or by Escape while focused, removes the top page and then calls
 * pageDefence.obj.Succession().
 */
using System;
using System.Collections.Generic;
using CALMENO;
using UnityEngine;
using UnityEngine.UI;

public class PopupSuccessionMsg : UIPage {

    public Text textMsg;
    public Text textMonTitle;
    public Text textRoomTitle;
    public GameObject goMon;
    public GameObject goRoom;
    
    public List<ScrollItemPlayerMonster> listSuccMonster;
    public List<ScrollItemPlayerRoom> listSuccRoom;

    /// <summary>
    /// Returns the first inactive pooled monster entry, or else clones entry 0 under the same
    /// parent at entry 0's local position. The getter does not activate the entry itself, so an
    /// entry counts as taken only once something sets it active.
    /// </summary>
    private ScrollItemPlayerMonster nextSuccMon
    {
        get
        {
            for( int i = 0; i < listSuccMonster.Count; ++i)
            {
                if( !listSuccMonster[i].gameObject.activeSelf)
                {
                    return listSuccMonster[i];
                }
            }

            GameObject goScroll = GameObject.Instantiate(listSuccMonster[0].gameObject);
            RectTransform rtItem = goScroll.transform as RectTransform;
            goScroll.transform.SetParent(listSuccMonster[0].transform.parent, false);
            goScroll.transform.localScale = new Vector2(1,1);
            goScroll.transform.localPosition = listSuccMonster[0].transform.localPosition;

            ScrollItemPlayerMonster script = goScroll.GetComponent<ScrollItemPlayerMonster>();
            listSuccMonster.Add(script);

            return script;
        }
    }

    /// <summary>
    /// Room pool getter with the same reuse-or-clone rule and the same lack of activation.
    /// </summary>
    private ScrollItemPlayerRoom nextSuccRoom
    {
        get
        {
            for( int i = 0; i < listSuccRoom.Count; ++i)
            {
                if( !listSuccRoom[i].gameObject.activeSelf)
                {
                    return listSuccRoom[i];
                }
            }

            GameObject goScroll = GameObject.Instantiate(listSuccRoom[0].gameObject);
            RectTransform rtItem = goScroll.transform as RectTransform;
            goScroll.transform.SetParent(listSuccRoom[0].transform.parent, false);
            goScroll.transform.localScale = new Vector2(1,1);
            goScroll.transform.localPosition = listSuccRoom[0].transform.localPosition;

            ScrollItemPlayerRoom script = goScroll.GetComponent<ScrollItemPlayerRoom>();
            listSuccRoom.Add(script);

            return script;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        // Hides every pooled entry so the getters begin handing them out from index 0.
        for (int i = 0; i < listSuccRoom.Count; ++i)
        {
            listSuccRoom[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < listSuccMonster.Count; ++i)
        {
            listSuccMonster[i].gameObject.SetActive(false);
        }

        this.textMsg.text = BData.GetStrings("UI0262");
        this.textMonTitle.text = BData.GetStrings("UI0022");
        this.textRoomTitle.text = BData.GetStrings("UI0261");
    }


    // Use this for initialization
    protected override void Start () {
        base.Start();
        
        // A section header is shown only when there is at least one carried item of that kind.
        this.goMon.SetActive(GC.current.listSuccMonster.Count > 0);
        this.goRoom.SetActive(GC.current.listSuccRoom.Count > 0);

        for (int i = 0; i < GC.current.listSuccMonster.Count; ++i)
        {
            this.nextSuccMon.InitItem(GC.current.listSuccMonster[i], 0);
        }

        for (int i = 0; i < GC.current.listSuccRoom.Count; ++i)
        {
            this.nextSuccRoom.InitItem(GC.current.listSuccRoom[i]);
        }
    }

    protected override void Update()
    {
        base.Update();

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (UIMgr.focused == this)
            {
                OnClick();
            }
        }
    }

    public void OnClick()
    {
        // The page is removed before Succession() is called.
        UIMgr.RemoveTop();

        pageDefence.obj.Succession();
    }
}
