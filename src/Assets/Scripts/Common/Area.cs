using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using CALMENO;

/// <summary>
/// Map cell that places its exits around its centre, registers itself by that centre, and routes
/// monsters and taps depending on the dungeon UI mode.
/// </summary>
public class Area : MonoBehaviour
{

    public SpriteRenderer srArea;
    public GameObject goBuildChk;
    [HideInInspector]
    public Vector2 vBuildChkScale;
    public SpriteRenderer srAreaFrame;
    public BoxCollider boxCollider;
    public long uAreaUID;
    [HideInInspector]
    public Room scRoom = null;

    public string strID = string.Empty;

    public Vector2 vCenterWorld;

    public List<Vector2> listWayPointDir;
    public List<Vector2> listWayPointPos;

    public float fRoomInterval
    {
        get
        {
            return fRoomIntervalDist;
        }
    }

    /// <summary>
    /// Each exit is the centre plus a listWayPointDir entry times this distance. Direction (1,0)
    /// gives a point 45.2 units to the right.
    /// </summary>
    protected float fRoadDist = 45.2f;
    protected float fRoomIntervalDist = 15;

    float fTime;
    public Vector2 vPortal = Vector2.zero;
    bool bAutoBatch = false;


    /// <summary>
    /// Must run before GetMovePoint, which reads listWayPointPos. dictAreaByCenter.Add throws if
    /// two areas share a centre or this runs twice.
    /// </summary>
    public void InitArea(long uID, string strID)
    {
        this.uAreaUID = uID;

        this.strID = strID;

        listWayPointPos = new List<Vector2>();

        vCenterWorld = pageDefence.obj.MapLocalPosToWorldPos(transform.position, new Vector2(0, 0));

        srAreaFrame.enabled = true;
        for (int i = 0; i < listWayPointDir.Count; i++)
        {
            Vector2 vDir = vCenterWorld + new Vector2(fRoadDist * listWayPointDir[i].x, fRoadDist * listWayPointDir[i].y);

            // Rounds to two decimals so exits computed by neighbouring areas compare equal under
            // the exact Vector2.Equals used in GetMovePoint.
            Vector2 vRnd = new Vector2(Mathf.Round(vDir.x * 100) / 100, Mathf.Round(vDir.y * 100) / 100);
            listWayPointPos.Add(vRnd);
            pageDefence.obj.AddAreaInout(uAreaUID, vRnd);

            // Zero means "unset", so vPortal ends as the exit with the largest x. It stores the
            // unrounded position.
            if(vPortal == Vector2.zero || vDir.x > vPortal.x)
            {
                vPortal = vDir;
            }
        }

        // The base scale is saved so the pulse in Update scales from it and never compounds.
        vBuildChkScale = goBuildChk.transform.localScale;

        pageDefence.obj.dictAreaByCenter.Add(vCenterWorld, this);
    }

    private void Update()
    {
        if (!goBuildChk.activeInHierarchy)
            return;

        // Unscaled time keeps the pulse running while timeScale is 0. fTime wraps in [0,1), so
        // scale goes 1.0 → 1.2 (at 0.5) → 1.0 every half second.
        fTime += Time.unscaledDeltaTime * 2;
        if (fTime > 1)
            fTime -= 1;

        goBuildChk.transform.localScale = vBuildChkScale * (1.0f + Mathf.Sin(fTime * Mathf.PI) * 0.2f);
    }


    /// <summary>
    /// Returns the centre first, then the room in/out point, then the chosen exit. If an exit is
    /// shared with the MWRoom area, it returns the centre and that exit at once.
    /// </summary>
    public List<Vector3> GetMovePoint(Vector2 vNowPoint)
    {
        List<Vector3> listRtn = new List<Vector3>();
        List<Vector3> listRandomPos = new List<Vector3>();

        listRtn.Add(vCenterWorld);

        for (int nLoop = 0; nLoop < listWayPointPos.Count; nLoop++)
        {
            if (listWayPointPos[nLoop].Equals(vNowPoint))
                continue;

            if (pageDefence.obj.vDgEnterPosi.Equals(listWayPointPos[nLoop]))
                continue;

            if (vNowPoint.x < listWayPointPos[nLoop].x && GC.GetRandom(0, 100) < 2)
                continue;

            for (int nLoop2 = 0; nLoop2 < pageDefence.obj.MWRoom.scArea.listWayPointPos.Count; nLoop2++)
            {
                if (listWayPointPos[nLoop].Equals(pageDefence.obj.MWRoom.scArea.listWayPointPos[nLoop2]))
                {
                    listRtn.Add(pageDefence.obj.MWRoom.scArea.listWayPointPos[nLoop2]);
                    return listRtn;
                }
            }
            listRandomPos.Add(new Vector3(listWayPointPos[nLoop].x, listWayPointPos[nLoop].y, 0));
        }

        // Second pass uses the same filters without the random skip, so that skip alone can never
        // leave no exit.
        if (listRandomPos.Count == 0)
        {
            for (int nLoop = 0; nLoop < listWayPointPos.Count; nLoop++)
            {
                if (listWayPointPos[nLoop].Equals(vNowPoint))
                    continue;

                if (pageDefence.obj.vDgEnterPosi.Equals(listWayPointPos[nLoop]))
                    continue;

                for (int nLoop2 = 0; nLoop2 < pageDefence.obj.MWRoom.scArea.listWayPointPos.Count; nLoop2++)
                {
                    if (listWayPointPos[nLoop].Equals(pageDefence.obj.MWRoom.scArea.listWayPointPos[nLoop2]))
                    {
                        listRtn.Add(pageDefence.obj.MWRoom.scArea.listWayPointPos[nLoop2]);
                        return listRtn;
                    }
                }
                listRandomPos.Add(new Vector3(listWayPointPos[nLoop].x, listWayPointPos[nLoop].y, 0));
            }
        }

        // 막다른 방: 들어온 길로 되돌아감
        if (listRandomPos.Count == 0)
            listRandomPos.Add(new Vector3(vNowPoint.x, vNowPoint.y, 0));

        Vector3 vRnd = listRandomPos[Random.Range(0, listRandomPos.Count)];
        // listRoomInoutPos is indexed in parallel with listWayPointPos.
        if (scRoom != null)
            listRtn.Add(scRoom.listRoomInoutPos[listWayPointPos.IndexOf(new Vector2(vRnd.x, vRnd.y))]);

        listRtn.Add(vRnd);

        return listRtn;
    }

    /// <summary>
    /// Returns Vector2.zero when no exit matches. Needs scRoom when one does.
    /// </summary>
    public Vector2 GetNearRoomInoutPos(Vector3 vAreaInout)
    {
        Vector2 vLocal = new Vector2(vAreaInout.x, vAreaInout.y);
        for (int nLoop = 0; nLoop < listWayPointPos.Count; nLoop++)
        {
            if (listWayPointPos[nLoop].Equals(vLocal))
            {
                return scRoom.listRoomInoutPos[nLoop];
            }
        }

        return Vector2.zero;
    }

    public void OnAutoMonsterBatch()
    {
        bAutoBatch = true;
        MonsterBatch();
    }

    public void MonsterBatch()
    {
        // Only this rejection clears bAutoBatch. The full-room and no-selection returns leave it
        // set.
        if (!scRoom.eType.Equals(RoomType.eFight))
        {
            UIMgr.SetMsg(BData.GetStrings("UI0084"), true, false, string.Empty);
            bAutoBatch = false;
            return;
        }

        if (scRoom.nMonsterCntInRoom >= scRoom.nMaxBatchMonster)
        {
            Debug.Log(scRoom.nMonsterCntInRoom + "//" + scRoom.nMaxBatchMonster);
            UIMgr.SetMsg(BData.GetStrings("UI0044"), true, false, string.Empty);
            return;
        }
        if (pageDefence.obj.listUnLocationMonstersAddBattleStat.Count == 0)
            return;

        if (pageDefence.obj.nSelectBatchMonsterPos < 0)
        {
            return;
        }

        pageDefence.MonsterDataAddBattleStat selectMonster = pageDefence.obj.listUnLocationMonstersAddBattleStat[pageDefence.obj.nSelectBatchMonsterPos];
        selectMonster.data.uBattleArea = uAreaUID;
        pageDefence.obj.listUnLocationMonstersAddBattleStat.Remove(selectMonster);

        // Clamps after Remove: removing index 2 of 3 leaves count 2, so the index becomes 1. An
        // emptied list gives -1, which the check above stops next time.
        if (pageDefence.obj.nSelectBatchMonsterPos >= pageDefence.obj.listUnLocationMonstersAddBattleStat.Count)
        {
            pageDefence.obj.nSelectBatchMonsterPos = pageDefence.obj.listUnLocationMonstersAddBattleStat.Count - 1;
        }

        pageDefence.obj.RefreshBatchMonster();

        pageDefence.obj.RefreshBatchMonsterListSort(true);

        // 배치중인 몬스터라 이펙트 날리고 끝;
        for (int nmLoop = 0; nmLoop < scRoom.listMonster.Count; nmLoop++)
        {
            if (scRoom.listMonster[nmLoop].uMonsterID == selectMonster.data.uID)
            {
                UIMgr.PlaySoundOneShot("se_101_onbattle");
                ParticleMgr.Play("Spawn", scRoom.listMonster[nmLoop].transform.position);
            }
        }

        bAutoBatch = false;
    }

    /// <summary>
    /// Pointer 0 is the first touch and -1 is the mouse. The real fingerId is also checked because
    /// it need not be 0.
    /// </summary>
    public void OnMouseUpAsButton()
    {
        if (pageDefence.obj == null || (pageDefence.obj != null && !pageDefence.obj.isFocusedMain))
            return;

        if (EventSystem.current.IsPointerOverGameObject(0))
            return;

        if (EventSystem.current.IsPointerOverGameObject(-1))
            return;


        if (Input.touchCount > 0)
        {
            int fingerId = Input.GetTouch(0).fingerId;
            if (EventSystem.current.IsPointerOverGameObject(fingerId))
                return;
        }

        if (GC.eDungeonUIType.Equals(UIActionType.eDungeonSet))
        {
            // The dark road keeps the right card open and ignores the tap. Shrines only show a
            // message.
            if (scRoom == null || (scRoom != null && !scRoom.eRoom.Equals(RoomKey.eDarkRoad)))
            {
                pageDefence.obj.itemRightCard.gameObject.SetActive(false);
            }

            if (scRoom != null && scRoom.eRoom.Equals(RoomKey.eDarkRoad))
                return;

            if(scRoom != null && BData.GetRoom(scRoom.eRoom).eRoomType == RoomType.eShrine)
            {
                UIMgr.SetMsg(BData.GetStrings("UI0102"), true, false, string.Empty);
                return;
            }

            pageDefence.obj.itemLeftCard.gameObject.SetActive(false);
            pageDefence.obj.SetBuildArea(uAreaUID);
            goBuildChk.SetActive(true);
            return;
        }

        // These modes act on a placed room, so an empty area ignores them.
        if (GC.eDungeonUIType.Equals(UIActionType.eMonsterSet) && scRoom != null)
        {
            MonsterBatch();
        }
        else if (GC.eDungeonUIType.Equals(UIActionType.eRoomSpecialModi) && scRoom != null)
        {
            if (goBuildChk.activeSelf)
            {
                pageDefence.obj.SelectSpecialModiMaterial(uAreaUID);
            }
        }
        else if (GC.eDungeonUIType.Equals(UIActionType.eNone))
        {
            pageDefence.obj.SettingLeftCard(ItemType.eRoom, GC.GetPlayerAreaData(uAreaUID));
        }
    }

    public void SetCollider(bool bEnable)
    {
        boxCollider.enabled = bEnable;
    }
}
