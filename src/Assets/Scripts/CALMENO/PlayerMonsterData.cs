/*
 * Holds one player-owned monster's state: its identity, obscured experience and level, battle area
 * value, skills, level-up values and equipment. The copy property builds a new instance with its
 * own containers, and byGrade reads the unit table when no grade override is set.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace CALMENO
{
    [System.Serializable]
    public class PlayerMonsterData
    {
        public long uID = -1;
        public short sID = 0;
        public ObscuredInt nExp = 0;
        public ObscuredInt nLevel = 0;
        public long uBattleArea = 0;
        public bool bUpgrade = false;

        public List<SkillKey> listSkill = new List<SkillKey>();
        public Dictionary<LevelUpKey, ObscuredInt> dictLevelUp = new Dictionary<LevelUpKey, ObscuredInt>();

		public int nGrade = -1;

        /// <summary>
        /// A negative nGrade means no override, so the grade comes from BData.GetUnit(sID);
        /// otherwise nGrade is cast to byte, so 3 gives 3.
        /// </summary>
        public byte byGrade { get { return ( nGrade < 0 ) ? BData.GetUnit( sID ).byGrade : (byte)nGrade; } }

		public PlayerMonsterData copy {
			get {
				PlayerMonsterData pd = new PlayerMonsterData();
				pd.uID = uID;
				pd.sID = sID;
				// Using byGrade stores the resolved grade, so a source with nGrade -1 yields a
				// copy holding the unit table's grade.
				pd.nGrade = byGrade;
				pd.uBattleArea = uBattleArea;
				pd.nExp = nExp;
				pd.nLevel = nLevel;
				pd.bUpgrade = bUpgrade;

				// Fresh containers mean adding or removing entries on the copy leaves the source's
				// collections unchanged.
				pd.listSkill = new List<SkillKey>();
				pd.listSkill.AddRange( listSkill );

				pd.dictLevelUp = new Dictionary<LevelUpKey, ObscuredInt>();
				List<LevelUpKey> listLevelUpKey = new List<LevelUpKey>( dictLevelUp.Keys );
				for ( int i = 0; i < listLevelUpKey.Count; ++i ) {
					pd.dictLevelUp.Add( listLevelUpKey[i], dictLevelUp[listLevelUpKey[i]] );
				}
                // Reading listNewEquipment replaces a null source listEquipment with an empty list
                // before copying.
                pd.listNewEquipment = new List<PlayerEquipmentData>();
                pd.listNewEquipment.AddRange(listNewEquipment);
				return pd;
			}
		}

		#region equipment
		public List<PlayerEquipmentData> listEquipment = new List<PlayerEquipmentData>();

        /// <summary>
        /// The getter never returns null, replacing a null listEquipment with an empty list, while
        /// the setter stores whatever list it is given.
        /// </summary>
        public List<PlayerEquipmentData> listNewEquipment {
            get {
                if (listEquipment == null) { listEquipment = new List<PlayerEquipmentData>(); }
                return listEquipment;
            }
            set {
                listEquipment = value;
            }
        }
		#endregion
	}
}
