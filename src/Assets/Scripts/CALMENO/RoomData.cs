/*
 * Defines a room kind and a player's placed room. RoomData carries per-kind stats, buff arrays and
 * a recipe list, with text and image resolved from its key. PlayerAreaData is a serializable
 * placed room at grid coordinates, with level and experience kept as ObscuredInt. Its derived
 * stats ask GC for its room kind at an effective level, and copy yields a separate duplicate.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace CALMENO
{
    public class RoomData
    {
        public RoomKey eRoomKey;
        public RoomType eRoomType;
        public MawangKey eMawang;
        public bool bLock;
        public bool bShowDic;
        public string strIconSprite;
        public int nExp;
        public byte byGrade;
        public int nPrice;
        public int nMaxLevel; //개설가능한 최대 룸레벨
        public int nBatchHero;
        public int nBatchMonster;
        public float fDamage;
        public float fDamageGrow;
        public float fDamageBonus;
        public float fValue01;
        public float fGrow01;
        public float fValue02;
        public float fGrow02;
        public TargetFindType eBuffTarget;
        public BuffKey[] arrBuffKey;
        public int[] arrBuffValue;
        public int[] arrBuffGrow;
        public string strSound;
        public string strEffect;
        public List<RoomKey> listRecipe;

        public string strName { get { return BData.GetStrings("ROOM_" + eRoomKey.ToString()); } }
        public string strDesc { get { return BData.GetStrings("RUMDSC_" + eRoomKey.ToString()); } }
        public Sprite imgRoom { get { return ResourceMgr.GetRoomSprite(eRoomKey.ToString()); } }
    }

    [System.Serializable]
    public class PlayerAreaData
    {
        public long uID;

        public RoomKey eRoomID = RoomKey.eNone;
        /// <summary>
        /// ObscuredInt keeps the value encrypted in memory and converts implicitly to int, which is
        /// why it can be added to directly in the stat properties below.
        /// </summary>
        public ObscuredInt nLevel = 0;
        public ObscuredInt nExp = 0;
        public bool bRoomUpgrade = false;

        public int nGridX = 0;
        public int nGridY = 0;
        /// <summary>
        /// While this is above zero the area is unusable; isUsable is true at zero or any negative
        /// value.
        /// </summary>
        public int nDisuseTimes = 0;

        /// <summary>
        /// Each grid column moves the position 90.4 down from 229.5, e.g. nGridX = 2 gives 48.7;
        /// each row adds 90.4, so nGridY = 3 gives 271.2.
        /// </summary>
        public float fAreaPositionX { get { return 229.5f - 90.4f * nGridX; } }
        public float fAreaPositionY { get { return 90.4f * nGridY; } }

        public bool isUsable { get { return nDisuseTimes <= 0; } }
        public bool isUpgraded { get { return bRoomUpgrade; } }

        /// <summary>
        /// An upgraded room is evaluated two levels above its stored level, e.g. nLevel 3 with
        /// bRoomUpgrade passes 5 to GC while nLevel stays 3. All five stat properties use this
        /// offset, so change them together.
        /// </summary>
        public float fValue1 { get { return GC.GetRoomValue1(eRoomID, nLevel + (bRoomUpgrade ? 2 : 0)); } }
        public float fValue2 { get { return GC.GetRoomValue2(eRoomID, nLevel + (bRoomUpgrade ? 2 : 0)); } }
        public float fDamage { get { return GC.GetRoomDamage(eRoomID, nLevel + (bRoomUpgrade ? 2 : 0)); } }
        public BuffKey[] arrBuffKey { get { return GC.GetRoomBuffKey(eRoomID, nLevel + (bRoomUpgrade ? 2 : 0)); } }
        public int[] arrBuffValue { get { return GC.GetRoomBuffValue(eRoomID, nLevel + (bRoomUpgrade ? 2 : 0)); } }

        /// <summary>
        /// Builds a new instance field by field, so changing the copy leaves this one untouched; a
        /// field added to the class but not listed here falls back to its default in the copy.
        /// </summary>
        public PlayerAreaData copy
        {
            get
            {
                return new PlayerAreaData()
                {
                    uID = uID,
                    eRoomID = eRoomID,
                    bRoomUpgrade = bRoomUpgrade,
                    nLevel = nLevel,
                    nExp = nExp,
                    nGridX = nGridX,
                    nGridY = nGridY,
                    nDisuseTimes = nDisuseTimes,
                };
            }
        }
    }
}
