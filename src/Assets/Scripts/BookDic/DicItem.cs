/*
 * Drives one entry cell of a PopupDic catalogue. Each Init method stores the kind and its data
 * record, calls ResetItem to clear the cell, then puts it in one state: locked (lock image), not
 * yet logged (question mark) or revealed (icon). It then sets a frame sprite and the grade stars.
 * The isUnock and isShown flags it leaves behind decide whether OnClick forwards the record to
 * main's detail view for that DicKind. An Init call must come before any click, and main must be
 * assigned.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CALMENO;

public class DicItem : MonoBehaviour
{
    public Image Frame;
    public Image ImgItem;
    public Image ImgLock;
    public Image ImgQM;

    /// <summary>
    /// Only the field for the kind passed to the latest Init is written. The others keep older
    /// values, so OnClick picks the field by DicKind.
    /// </summary>
    public UnitData unitData;
    public RelicData relicData;
    public RoomData roomData;
    public EquipmentData equipmentData;

    /// <summary>
    /// Frame sprites by kind: 0 relic, 1 monster, 2 equipment, 3 room, 4 hero. The list must hold
    /// at least five sprites.
    /// </summary>
    public List<Sprite> frames;

    public DicKinds DicKind;
    public PopupDic main;
    public List<Image> listGradeStar;
    public Image sixGradeStar;
    public Image ImgBg;

    public string strTooltip;

    /// <summary>
    /// isUnock is false only for locked entries, and isShown is false only for unlocked entries
    /// missing from the current log. OnClick needs both to be true.
    /// </summary>
    public bool isUnock = true;
    public bool isShown = true;

    /// <summary>
    /// Restores every image, star and flag to its default so a reused cell keeps nothing from its
    /// previous entry. It also reactivates the cell.
    /// </summary>
    void ResetItem()
    {
        isUnock = true;
        isShown = true;
        ImgBg.color = Color.black;
        ImgItem.gameObject.SetActive(false);
        ImgLock.gameObject.SetActive(false);
        ImgQM.gameObject.SetActive(false);
        sixGradeStar.gameObject.SetActive(false);
        for (int i = 0; i < listGradeStar.Count; i++)
        {
            listGradeStar[i].gameObject.SetActive(false);
        }

        this.gameObject.SetActive(true);
    }

    public void InitMonster(DicKinds kind, UnitData _unitData)
    {
        DicKind = kind;
        unitData = _unitData;

        ResetItem();

        // Units with any recipe are checked against the modified-monster unlock list; units with
        // an empty recipe list are checked against the plain monster list.
        bool bIsUnlock = _unitData.listRecipe.Count > 0 ? BData.listUnlockModiMonster.Contains(_unitData) : BData.listUnlockMonster.Contains(_unitData);

        // The branches exclude each other. An unlocked, logged unit with a null imgIcon stays
        // clickable but shows no item image.
        if (!bIsUnlock)
        {
            isUnock = false;
            ImgLock.gameObject.SetActive(true);
        }
        else if (GC.current.listLogUnit == null || (!GC.current.listLogUnit.Contains(_unitData.sID)))
        {
            isShown = false;
            ImgQM.gameObject.SetActive(true);
        }
        else if (unitData.imgIcon != null)
        {
            ImgItem.sprite = unitData.imgIcon;
            ImgItem.gameObject.SetActive(true);
        }

        Frame.sprite = frames[1];

        // A grade above 4 shows the single six-grade star instead of the row.
        if (unitData.byGrade > 4)
        {
            sixGradeStar.gameObject.SetActive(true);
        }
        else
        {
            sixGradeStar.gameObject.SetActive(false);
            // Stars run from 0 to byGrade inclusive, so byGrade 2 lights three stars. The Count
            // check drops stars past the end of the list.
            for (int i = 0; i <= unitData.byGrade; i++)
            {
                if (i < listGradeStar.Count)
                {
                    listGradeStar[i].gameObject.SetActive(true);
                }
            }
        }
    }

    public void InitHero(DicKinds kind, UnitData _unitData)
    {
        DicKind = kind;
        unitData = _unitData;
        ResetItem();

        // Heroes have no lock state here; they are only hidden (question mark) or revealed.
        if ((GC.current.listLogHero == null) || !GC.current.listLogHero.Contains(_unitData.sID))
        {
            isShown = false;
            ImgQM.gameObject.SetActive(true);
        }
        else if (unitData.imgIcon != null)
        {
            ImgItem.sprite = unitData.imgIcon;
            ImgItem.gameObject.SetActive(true);
        }

        Frame.sprite = frames[4];

        if (unitData.byGrade > 4)
        {
            sixGradeStar.gameObject.SetActive(true);
        }
        else
        {
            sixGradeStar.gameObject.SetActive(false);
            for (int i = 0; i <= unitData.byGrade; i++)
            {
                if (i < listGradeStar.Count)
                {
                    listGradeStar[i].gameObject.SetActive(true);
                }
            }
        }
    }

    public void InitRelic(DicKinds kind, RelicData _relicData)
    {
        DicKind = kind;
        relicData = _relicData;

        ResetItem();

        // Relic lock state comes from the record's own bLock flag rather than from an unlock list.
        if (relicData.bLock)
        {
            isUnock = false;
            ImgLock.gameObject.SetActive(true);
        }
        else if ((GC.current.listLogRelic == null) || !GC.current.listLogRelic.Contains(_relicData.eKey))
        {
            isShown = false;
            ImgQM.gameObject.SetActive(true);
        }
        else if (relicData.sprite != null)
        {
            ImgItem.sprite = relicData.sprite;
            ImgItem.gameObject.SetActive(true);
        }

        Frame.sprite = frames[0];
        // This loop has no Count check, so byGrade must be below listGradeStar.Count; a larger
        // value throws when it indexes past the end.
        for (int i = 0; i <= relicData.byGrade; i++)
        {
            listGradeStar[i].gameObject.SetActive(true);
        }
    }

    public void InitRoom(DicKinds kind, RoomData _roomData)
    {
        DicKind = kind;
        roomData = _roomData;

        ResetItem();

        if (roomData.bLock)
        {
            isUnock = false;
            ImgLock.gameObject.SetActive(true);
        }
        else if ((GC.current.listLogRoom == null) || !GC.current.listLogRoom.Contains(roomData.eRoomKey))
        {
            isShown = false;
            ImgQM.gameObject.SetActive(true);
        }
        else if (roomData.imgRoom != null)
        {
            ImgItem.sprite = roomData.imgRoom;
            // Only revealed rooms switch the background to white; every other cell keeps the black
            // that ResetItem set.
            ImgBg.color = Color.white;
            ImgItem.gameObject.SetActive(true);
        }

        Frame.sprite = frames[3];
        // As with relics, byGrade must be below listGradeStar.Count.
        for (int i = 0; i <= roomData.byGrade; i++)
        {
            listGradeStar[i].gameObject.SetActive(true);
        }
    }

    public void InitEquipment(DicKinds kind, EquipmentData _equipmentData)
    {
        DicKind = kind;
        equipmentData = _equipmentData;

        ResetItem();

        // Equipment has no lock state; it is hidden until its sID appears in the equipment log.
        if ((GC.current.listLogEquipment == null) || !GC.current.listLogEquipment.Contains(_equipmentData.sID))
        {
            isShown = false;
            ImgQM.gameObject.SetActive(true);
        }
        else if (equipmentData.sprite != null)
        {
            ImgItem.sprite = equipmentData.sprite;
            ImgItem.gameObject.SetActive(true);
        }

        Frame.sprite = frames[2];
        for (int i = 0; i <= equipmentData.byGrade; i++)
        {
            listGradeStar[i].gameObject.SetActive(true);
        }
    }

    public void OnClick()
    {
        // Locked or unseen cells ignore the click entirely, so no detail view opens and no sound
        // plays.
        if (!isUnock || !isShown)
        {
            return;
        }

        switch (DicKind)
        {
            case DicKinds.eMonster:
            // Monsters and heroes share the unit detail view.
            case DicKinds.eHero:
                main.ShowUnitDetail(unitData);
                break;
            case DicKinds.eRelic:
                main.ShowRelicDetail(relicData);
                break;
            case DicKinds.eRoom:
                main.ShowRoomDetail(roomData);
                break;
            case DicKinds.eEquipment:
                main.ShowEquipmentDetail(equipmentData);
                break;
            default:
                break;
        }

        UIMgr.PlaySoundOneShot("DropBones01_selectCard");
    }
}
