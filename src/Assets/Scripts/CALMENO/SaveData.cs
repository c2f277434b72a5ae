using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;

namespace CALMENO
{
    // 세이브 데이터
    [System.Serializable]
    public class SaveData
    {
        /// <summary>
        /// 활성화
        /// </summary>
        public bool             bActive;
        /// <summary>
        /// 일차
        /// </summary>
        public ObscuredInt      nDay = 0;
        /// <summary>
        /// 보스 킬
        /// </summary>
        public bool             bBossKill = false;
        /// <summary>
        /// 보유 마왕
        /// </summary>
        public MawangKey        eMawang;
        /// <summary>
        /// 마왕 정보
        /// </summary>
        public PlayerMonsterData dataMW;
        /// <summary>
        /// 재획여부
        /// </summary>
        public Dictionary<MawangKey, PlayerRebirthData>         dictRebirth = new Dictionary<MawangKey, PlayerRebirthData>();
        /// <summary>
        /// 내 몬스터 정보
        /// </summary>
        public Dictionary<long, PlayerMonsterData>              dictMonster = new Dictionary<long, PlayerMonsterData>();
        /// <summary>
        /// 영지/방 정보<방UID, 방 플레이어 정보>
        /// </summary>
        public Dictionary<long, PlayerAreaData>                 dictAreaBlueprint = new Dictionary<long, PlayerAreaData>();
        /// <summary>
        /// 퀘스트 발생<퀘스트Type, 레벨>
        /// </summary>
        public Dictionary<QuestType, ObscuredInt>               dictQuest = new Dictionary<QuestType, ObscuredInt>();
        /// <summary>
        /// 내 마왕 스킬 레벨<스킬Key, 레벨>
        /// </summary>
        public Dictionary<SkillKey, ObscuredInt>                dictMWSkill = new Dictionary<SkillKey, ObscuredInt>();
        /// <summary>
        /// 내 최근 배운 스킬
        /// </summary>
        public List<SkillKey>                                   listNextSkill = new List<SkillKey>();
        /// <summary>
        /// 마왕 피
        /// </summary>
        public ObscuredFloat                                    fMWHP = 0;
        /// <summary>
        /// 던전 유물 개수<유물Key, 개수>
        /// </summary>
        public Dictionary<RelicKey, ObscuredInt>                dictRelic = new Dictionary<RelicKey, ObscuredInt>();
        /// <summary>
        /// 노드 포인트 현황<노드x, 노드y, 점령현황>
        /// </summary>
        public List<int[,]>                                     listTaskTreePoint = new List<int[,]>();
        /// <summary>
        /// 과업노드개방현황
        /// </summary>
        public TaskKey[,]                                       eTaskTree;
        /// <summary>
        /// 스킬스텟연동
        /// </summary>
        public Dictionary<BuffKey, ObscuredInt>                 dictMWStat = new Dictionary<BuffKey, ObscuredInt>();
        /// <summary>
        /// 마나
        /// </summary>
        public ObscuredFloat                                    fMana = 0;
        /// <summary>
        /// 최대마나
        /// </summary>
        public ObscuredFloat                                    fMaxMana = 0;
        /// <summary>
        /// 진행중인 이벤트 리스트
        /// </summary>
        public List<EventKey>                                    listEvent = new List<EventKey>();
        /// <summary>
        /// 개방된 방 리스트
        /// </summary>
        public List<RoomKey>                                    listUnlockRoom = new List<RoomKey>();

        /// <summary>
        /// 보유 던전 유물 리스트
        /// </summary>
        public List<RelicKey>                                   listUnlockRelic = new List<RelicKey>();
        /// <summary>
        /// 보유 몬스터 리스트
        /// </summary>
        public List<short>                                      listUnlockUnit = new List<short>();
        /// <summary>
        /// 지금 레벨업중인 몬스터들
        /// </summary>
        public List<LevelUpKey>                                 listLevelUp = new List<LevelUpKey>();
        /// <summary>
        /// 그외 데이터 bool 타입...
        /// </summary>
        public Dictionary<ValueKey, ObscuredBool>               dictBoolValues = new Dictionary<ValueKey, ObscuredBool>();
        /// <summary>
        /// 그외 데이터 Int 타입...
        /// </summary>
        public Dictionary<ValueKey, ObscuredInt>                dictIntValues = new Dictionary<ValueKey, ObscuredInt>();
        /// <summary>
        /// 그외 데이터 Long 타입...
        /// </summary>
        public Dictionary<ValueKey, ObscuredLong>               dictLongValues = new Dictionary<ValueKey, ObscuredLong>();
        /// <summary>
        /// 그외 데이터 Float 타입...
        /// </summary>
        public Dictionary<ValueKey, ObscuredFloat>              dictFloatValues = new Dictionary<ValueKey, ObscuredFloat>();
        /// <summary>
        /// 그외 데이터 Double 타입...
        /// </summary>
        public Dictionary<ValueKey, ObscuredDouble>             dictDoubleValues = new Dictionary<ValueKey, ObscuredDouble>();

        /// <summary>
        /// 신규 해금 데이터는 배너 다 띄우고 몇초간 노출하도록...
        /// </summary>
        public Dictionary<LogKey, ObscuredInt>                  dictLog = new Dictionary<LogKey, ObscuredInt>();
        /// <summary>
        /// Unlike listUnlockRoom, this list sits with dictLog, which holds newly unlocked entries
        /// so their banners can be shown for a few seconds. Both lists use RoomKey.
        /// </summary>
        public List<RoomKey>                                    listLogRoom = new List<RoomKey>();
        /// <summary>
        /// Uses RelicKey like listUnlockRelic, so an entry here can be looked up the same way as an
        /// owned relic.
        /// </summary>
        public List<RelicKey>                                   listLogRelic = new List<RelicKey>();
        /// <summary>
        /// Unit IDs are short here, the same type as listUnlockUnit, so entries can be moved
        /// between the two lists without conversion.
        /// </summary>
        public List<short>                                      listLogUnit = new List<short>();
        /// <summary>
        /// Hero IDs are stored as short, like the unit and equipment logs. Starts empty on
        /// construction, never null for a new SaveData.
        /// </summary>
        public List<short>                                      listLogHero = new List<short>();
        /// <summary>
        /// Equipment IDs are short. Like the other log lists, it is created empty with the object,
        /// so callers can add without a null check.
        /// </summary>
        public List<short>                                      listLogEquipment = new List<short>();

        /// <summary>
        /// 성공한 몬스터
        /// </summary>
        public List<PlayerMonsterData>                          listSuccMonster = new List<PlayerMonsterData>();
        /// <summary>
        /// 성공한 영역
        /// </summary>
        public List<PlayerAreaData>                             listSuccRoom = new List<PlayerAreaData>();


        /// <summary>
        /// 재획저장
        /// </summary>
        public Dictionary<ValueKey, PlayerRebirthStoreData>     dictRebirthStore = new Dictionary<ValueKey, PlayerRebirthStoreData>();
        /// <summary>
        /// 구매한 게임리소스
        /// </summary>
        public Dictionary<ShopID, ObscuredInt>                  dictShop = new Dictionary<ShopID, ObscuredInt>();
    }
}
