/*
 * Runs one battle unit on the defence page: a hero, a monster, or the unit flagged by bMWFlag.
 * SetUnit rebuilds its skills, buffs and stats from game data, then Update sends each frame to
 * moving, battle or death handling and redraws the HP bar only when bHPChanged is set. Moving
 * lerps along listMovePoint and asks for the next area through eFindPath, while battle ticks an
 * attack timer and passes each chosen action to pageDefence.obj. Damage and healing run through
 * CalcGiveDamage, CalcTakeDamage and SetDamage, which read the stacks in dictUnitBuff. RefreshStat
 * recomputes the stats from base data and buffs and keeps the HP ratio.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Awake and Update use srChildSprite, the animator and both HP bar transforms without checks, so
/// all of them must be assigned on the prefab.
/// </summary>
public class Unit : MonoBehaviour
{
    /// <summary>
    /// Sub-state used only while eState is eMoving. ePause stops Update from calling UpdateMoving.
    /// eEnterRoom makes the next MoveEnd of a hero hand it to the room. eNone is plain walking.
    /// </summary>
    public enum MovingState : int
    {
        eNone = -1,
        // 계속
        ePause = 0,
        // 방에 진입
        eEnterRoom,
    }

    /// <summary>
    /// Changed only through SetState, which calls OnStateChanged. Update acts on eBattle, eMoving
    /// and eDead. eStart and eFindPath do their work inside OnStateChanged and switch straight on
    /// to eMoving.
    /// </summary>
    public enum State : int
    {
        eNone = 0,
        // 생성 준비
        eStart,
        // 이동
        eMoving,
        // 길찾기
        eFindPath,
        // 대기(미사용)
        eIdle,
        // 전투
        eBattle,
        // 사망
        eDead
    }

    /// <summary>
    /// Awake overwrites this with the sprite's sorting order, and the eNone state restores it.
    /// </summary>
    [HideInInspector]
    public int nDefalutSortOrder = 10000;
    /// <summary>
    /// Set from SetUnit's _boss. It triples max HP and raises attack and action speed in
    /// RefreshStat, and it makes SetUnit draw the unit at double scale.
    /// </summary>
    protected bool bBoss = false;

    /// <summary>
    /// Key into BData.GetUnit; eUnitType, the animator controller and CalcBaseStat all read it, so
    /// it is set before anything that uses them.
    /// </summary>
    protected short sID;
    /// <summary>
    /// Player monster id. When GC.GetPlayerMonster finds a record for it, SetUnit and RefreshStat
    /// take skills and base stats from that record instead of the unit table.
    /// </summary>
    protected long uID;
    protected byte byGrade;
    protected float fUnitHP;
    protected float fUnitMaxHP;
    /// <summary>
    /// Cached HP ratio between 0 and 1 that Update uses to scale the green HP bar.
    /// </summary>
    protected float fCurrentHpRate;

    /// <summary>
    /// The base values hold the stats before buff stacks; RefreshStat turns them into fCalcAtk and
    /// fCalcDef, which the damage formulas read through fFixAtk and fFixDef.
    /// </summary>
    protected float fBaseAtk;
    protected float fCalcAtk;
    protected float fBaseDef;
    protected float fCalcDef;

    /// <summary>
    /// Action-speed multiplier from base stats, rooms and buffs. RefreshStat turns it into
    /// fAttackSpeed = 100 * fAspBonus, and RefreshAttackCycle turns that into fAttackCycle, the
    /// seconds between battle actions.
    /// </summary>
    protected float fAspBonus = 1f;
    protected float fAttackSpeed;
    protected float fAttackCycle = 2f;
    protected float fAttackCooldown = 0.8f;
    /// <summary>
    /// Builds up by deltaTime in UpdateBattle and fires an action each time it passes fAttackCycle.
    /// </summary>
    protected float fAttackTimer;
    protected int nUnitLevel;

    /// <summary>
    /// Read-only views of the values that RefreshStat last computed.
    /// </summary>
    public float fFixMaxHP
    {
        get { return fUnitMaxHP; }
    }

    public float fFixAtk
    {
        get { return fCalcAtk; }
    }

    public float fFixDef
    {
        get { return fCalcDef; }
    }

    public float fCurrentHP
    {
        get { return fUnitHP; }
        // The setter clamps to the range from 0 to max HP, so overheal is capped and overkill
        // stops at 0, and it flags the HP bar for a redraw.
        set
        {
            fUnitHP = Mathf.Clamp(value, 0, fUnitMaxHP);
            bHPChanged = true;
        }
    }

    /// <summary>
    /// Looked up in the unit table on every read, so it depends on sID being set.
    /// </summary>
    public CALMENO.UnitType eUnitType
    {
        get
        {
            return BData.GetUnit(sID).eUnitType;
        }
    }

    public bool isDead
    {
        get { return fCurrentHP <= 0; }
    }

    public bool isHero
    {
        get { return bHeroFlag; }
    }

    protected float fMoveSpeed = 1f;

    public bool isMoving
    {
        get { return this.eState == State.eMoving; }
    }

    /// <summary>
    /// True only while walking or idle; battle, death and the setup states count as inactive.
    /// </summary>
    public bool isActive
    {
        get { return this.eState == State.eMoving || this.eState == State.eIdle; }
    }

    public bool isMW
    {
        get { return this.bMWFlag; }
    }

    public bool isBattle
    {
        get { return this.eState == State.eBattle; }
    }

    /// <summary>
    /// Any stack of eStun counts, because buffs are removed from the dictionary when they run out.
    /// </summary>
    protected bool isStun
    {
        get { return this.dictUnitBuff.ContainsKey(CALMENO.BuffKey.eStun); }
    }

    public bool isBoss
    {
        get { return this.bBoss; }
    }

    /// <summary>
    /// fUnitMaxHP is set to 1 in SetUnit before RefreshStat runs, so this ratio is 1 during the
    /// first refresh.
    /// </summary>
    public float fHpRate
    {
        get { return this.fCurrentHP / this.fUnitMaxHP; }
    }

    /// <summary>
    /// Derived in SetUnit from the unit type: eHero, eHeroGeneral and eHeroSpecial all count as
    /// heroes.
    /// </summary>
    protected bool bHeroFlag = false;
    protected bool bMWFlag = false;

    public long uMonsterID
    {
        get { return this.uID; }
    }

    public short sUnitID
    {
        get { return this.sID; }
    }

    public int nLevel
    {
        get { return nUnitLevel; }
    }

    /// <summary>
    /// Own skills followed by equipment skills, duplicates kept. CheckSkill only tests presence,
    /// while OnActiveSkillByType runs each entry once.
    /// </summary>
    protected List<CALMENO.SkillKey> listUnitSkill = new List<CALMENO.SkillKey>();
    protected List<CALMENO.PlayerEquipmentData> listUnitEquipment = new List<CALMENO.PlayerEquipmentData>();

    public BoxCollider boxCollider;

    /// <summary>
    /// Battle lasts while fBattleTime is below fBattleTimer, a random value from 10 to 15 picked on
    /// entering eBattle. The battle-leave request goes out once fBattleTime reaches it.
    /// </summary>
    public float fBattleTime;
    protected float fBattleTimer;

    public Unit lastDealTarget;

    public MovingState eMoving = MovingState.eNone;
    public State eState = State.eNone;

    /// <summary>
    /// The sprite child's local position is shaken by StartCharShake; the unit's own transform is
    /// moved by walking, the attack lunge and the death arc.
    /// </summary>
    public Transform trChildSprite;
    public Transform HpBarGreen;
    public Transform HpBarRed;

    //현재 위치
    public Area nowArea;

    /// <summary>
    /// Cleared on each SetUnit.
    /// </summary>
    public bool bTrapIn = false;

    public SpriteRenderer srChildSprite;

    /// <summary>
    /// Defaults only; entering eDead picks new random values for heroes.
    /// </summary>
    private float fDieMoveY = 45; //사망 액션 Y
    private float fDieMoveX = 45; //사망 액션 X

    /// <summary>
    /// vStartWayPos and vNextWayPos are the ends of the segment being walked. vRealPos records the
    /// start of the walk and the death-arc position.
    /// </summary>
    private Vector3 vRealPos = Vector3.zero;
    private Vector3 vStartWayPos = Vector3.zero;
    private Vector3 vNextWayPos = Vector3.zero;

    /// <summary>
    /// Index of the waypoint being approached. MoveEnd switches to eFindPath once it runs past the
    /// end of listMovePoint.
    /// </summary>
    public int nMovePointIdx;
    public List<Vector3> listMovePoint = new List<Vector3>();

    public Animator animator;

    public float fWorkTime;
    public float fWorkProgress;
    private float fDieActionTime = 0f;

    /// <summary>
    /// Death arc: the position at the moment of death plus an offset that UpdateDead computes each
    /// frame.
    /// </summary>
    private Vector3 vDieDefPos;
    private Vector3 vDieDiffPos;

    /// <summary>
    /// Anchor the attack lunge starts from and snaps back to; SetUnit and eStart set it to the
    /// spawn point.
    /// </summary>
    public Vector3 vMyObjDefalutPos;

    /// <summary>
    /// Buff key to stack count; a key being present is what CheckBuff means by the buff being
    /// active. ReduceBuff removes eAttack, eDefence and eHP only at exactly 0, so these three may
    /// hold negative stacks, and it removes every other key at 0 or below.
    /// </summary>
    public Dictionary<CALMENO.BuffKey, int> dictUnitBuff = new Dictionary<CALMENO.BuffKey, int>();
    /// <summary>
    /// Charge counts per skill, raised by AddSkillCharge until the skill's nCharge is reached.
    /// </summary>
    public Dictionary<CALMENO.SkillKey, int> dictSkillCharge = new Dictionary<CALMENO.SkillKey, int>();
    /// <summary>
    /// Buff keys this unit ignores when they come with a positive value; skills of type eImmune and
    /// eMysticOne fill it.
    /// </summary>
    public List<CALMENO.BuffKey> listImmune = new List<CALMENO.BuffKey>();
    /// <summary>
    /// Per-skill countdown: SetSkillCooldown sets it, OnUnitEndAction lowers it by one, and
    /// CheckCooldown blocks the skill while it is above 0.
    /// </summary>
    public Dictionary<CALMENO.SkillKey, int> dictSkillCooldown = new Dictionary<CALMENO.SkillKey, int>();

    public bool bFightSkip = false;
    public bool bUpgrade;
    /// <summary>
    /// Any change to HP through the fCurrentHP setter raises this flag, and the next Update clears
    /// it after redrawing the HP bar.
    /// </summary>
    public bool bHPChanged = false;
    public bool bReturned = false;

    /// <summary>
    /// While positive, UpdateMoving counts it down and holds the unit in place, though the
    /// once-per-second buff tick still runs.
    /// </summary>
    private float fStiffTime; //강직 시간
    /// <summary>
    /// Lerp parameter from 0 to 1 along the current segment. fMoveSpdFactor = 120 / segment length,
    /// so a 240-unit segment at fMoveSpeed 1 advances 0.5 per second and takes 2 seconds.
    /// </summary>
    public float fMoveTimer = 0f;
    private float fMoveSpdFactor = 0f;

    /// <summary>
    /// Builds up while moving so that CheckPreActionBuff fires once per elapsed second.
    /// </summary>
    private float fBuffTicker = 0f;
    /// <summary>
    /// Makes sure the death sound in UpdateDead plays only once.
    /// </summary>
    private bool isDeadFx;

    /// <summary>
    /// Filled by SetDamage with the amount absorbed by armor, rage or burn, and with whether a
    /// shield took the hit, for the battle text.
    /// </summary>
    private int nBlock;
    private bool bImmune;

    /// <summary>
    /// Handles of the running lunge and shake coroutines, so that starting a new one first stops
    /// the old one.
    /// </summary>
    private Coroutine crAttackMotion;
    private Coroutine crShake;

    private void Awake()
    {
        this.nDefalutSortOrder = this.srChildSprite.sortingOrder;
    }

    // Update is called once per frame
    protected virtual void Update()
    {
        // Nothing runs without a defence page or while it is not the focused main view, so
        // walking, battle timers and death fades all freeze.
        if (pageDefence.obj == null)
            return;
        //상점 중에 시간을 흐를 수 있음
        if (pageDefence.obj != null && !pageDefence.obj.isFocusedMain)
            return;

        switch (eState)
        {
            case State.eBattle:
                UpdateBattle();
                break;

            case State.eMoving:
                // Paused units keep their state but do not advance along the path.
                if (!eMoving.Equals(MovingState.ePause))
                    UpdateMoving();
                break;

            case State.eDead:
                UpdateDead();
                break;
        }

        // Redraws only after an HP change. Example: HP 50 of 200 gives a rate of 0.25 and a green
        // bar width of 30 * 0.25 = 7.5. Both bars are hidden at full HP or when dead.
        if (bHPChanged)
        {
            bHPChanged = false;
            fCurrentHpRate = Mathf.Clamp(fUnitHP / fUnitMaxHP, 0, 1f);

            bool bCondition = (fCurrentHpRate < 1 && isDead == false);

            HpBarGreen.gameObject.SetActive(bCondition);
            HpBarRed.gameObject.SetActive(bCondition);

            HpBarGreen.localScale = new Vector2(30f * fCurrentHpRate, HpBarGreen.localScale.y);

            // HP of the unit flagged by bMWFlag is copied to GC.current.fMWHP, and SetUnit reads
            // it back, so its damage persists across respawns.
            if (isMW)
            {
                GC.current.fMWHP = fCurrentHP;
                pageDefence.obj.RefreshTopBar();
            }
        }
    }

    /// <summary>
    /// Holds the unit still for fTime seconds of walking time (see UpdateMoving).
    /// </summary>
    public void SetStiffTime(float fTime)
    {
        fStiffTime = fTime;
    }

    //유닛 생성됬을때 초기화 (각 유닛의 스킬이나 스텟을 이곳에서 생성함)
    //기본 유닛 초기화
    public virtual void SetUnit(short _sID, int nLevel = 1, byte byGrade = 0, Area _nowArea = null, long _uID = -1, bool _darkroad = false, bool _boss = false)
    {
        // SetUnit prepares a new or reused unit: it resets timers and flags, picks the skill
        // source, builds the waypoint list for heroes, rebuilds immunities and buffs, computes
        // stats and registers with the page. The steps depend on one another in order: sID must be
        // set before eUnitType is read, and HP must be set to 1 before RefreshStat.
        fStiffTime = 0f;
        fBuffTicker = 0f;

        // eState is assigned directly rather than through SetState, which refuses to leave eDead
        // when HP is 0 or less. A reused dead unit can therefore restart, and the later
        // SetState(eMoving) sees a real change.
        eMoving = MovingState.eNone;
        eState = State.eNone;

        // Forces the next Update to redraw the HP bar for the new unit.
        bHPChanged = true;
        fCurrentHpRate = 1f;

        nUnitLevel = nLevel;

        sID = _sID;
        uID = _uID;
        bBoss = _boss;
        bMWFlag = _darkroad;

        bUpgrade = false;
        bFightSkip = false;
        // Reads eUnitType, so sID must already be set above.
        bHeroFlag = eUnitType == CALMENO.UnitType.eHero || eUnitType == CALMENO.UnitType.eHeroGeneral || eUnitType == CALMENO.UnitType.eHeroSpecial;

        this.byGrade = byGrade;

        bTrapIn = false;
        bReturned = false;

        if (bBoss)
            UIMgr.PlaySoundOneShot("heroBoss");

        // Bosses, and heroes while the giant goddess is active, are drawn at double scale with a
        // slower walk animation (MoveSpeed 0.8 instead of 1.2). The flagged unit doubles again, so
        // a giant flagged unit ends up at 4x.
        bool bGiant = isBoss || (isHero && pageDefence.obj.CheckGoddess(CALMENO.GoddessType.eGoddessGiant));

        CALMENO.UnitData data = BData.GetUnit(sID);

        animator.runtimeAnimatorController = ResourceMgr.GetUnitController(data.strController);
        srChildSprite.color = Color.white;
        transform.localScale = Vector2.one * (bGiant ? 2f : 1f) * (this.isMW ? 2f : 1f);
        animator.SetFloat("MoveSpeed", bGiant ? 0.8f : 1.2f);

        // The flagged unit uses GC.current.dataMW and any other unit uses its player monster
        // record. When no record exists, the unit falls back to the unit table's start skills.
        CALMENO.PlayerMonsterData pData = isMW ? GC.current.dataMW : GC.GetPlayerMonster(_uID);

        listUnitSkill.Clear();
        listUnitEquipment.Clear();

        if (pData != null)
        {
            bUpgrade = pData.bUpgrade;
            listUnitSkill.AddRange(pData.listSkill);

            // Equipment is copied and each piece's skills are added after the monster's own
            // skills.
            if (pData.listNewEquipment.Count > 0)
            {
                listUnitEquipment.AddRange(pData.listNewEquipment);
                for (int i = 0; i < listUnitEquipment.Count; i++)
                {
                    listUnitSkill.AddRange(listUnitEquipment[i].listSkill);
                }
            }
        }
        else
        {
            listUnitSkill.AddRange(data.listStartSkill);

            // With difficulty value 5 equal to 1, a hero gains one extra random skill from the
            // list that BData.GetSkillByUnitType returns for its start skills.
            if (this.isHero && GC.GetDifficultValue(5) == 1)
            {
                List<CALMENO.SkillKey> listOwn = BData.GetSkillByUnitType(listUnitSkill);

                if (listOwn.Count > 0)
                    listUnitSkill.Add(listOwn[GC.GetRandom(0, listOwn.Count)]);
            }
        }

        // HP and max HP are both set to 1 so that fHpRate is 1 when RefreshStat keeps the ratio,
        // which leaves the unit at full computed HP.
        fUnitMaxHP = 1f;
        fUnitHP = 1f;

        vRealPos = Vector3.zero;

        nowArea = _nowArea;
        // Walking starts from the area's portal, or from the parent object's position when the
        // unit has no area.
        vStartWayPos = (nowArea == null ? (Vector2)transform.parent.transform.position : nowArea.vPortal);

        listMovePoint = new List<Vector3>();

        //영웅만 특별하게 취급
        if (this.isHero)
        {
            // Heroes start walking at once: toward the dungeon entrance when they have no area,
            // otherwise along the area's path. SetState(eMoving) then reads listMovePoint[0], so
            // the list must not be empty.
            eMoving = MovingState.eNone;
            transform.position = vMyObjDefalutPos = vStartWayPos;
            vNextWayPos = Vector2.zero;

            if (this.nowArea == null)
                listMovePoint.Add(pageDefence.obj.vDgEnterPosi);
            else
                listMovePoint = this.nowArea.GetMovePoint(vStartWayPos);

            SetState(State.eMoving);
            srChildSprite.flipX = false;
        }

        // Immunities, buffs, charges and cooldowns are cleared before being rebuilt from the new
        // skill list.
        listImmune.Clear();
        dictUnitBuff.Clear();
        dictSkillCharge.Clear();
        dictSkillCooldown.Clear();

        for (int i = 0; i < listSkill.Count; i++)
        {
            CALMENO.SkillData sData = BData.GetSkill(listSkill[i]);

            switch (sData.eType)
            {
                // Skills of type eImmune add their buff keys to the immunity list. Because this
                // runs inside the same loop, a later immunity skill does not block start buffs
                // already added by earlier skills.
                case CALMENO.SkillType.eImmune:
                    listImmune.AddRange(sData.arrBuffKey);
                    break;
            }

            for (int j = 0; j < sData.arrStartBuffKey.Length; j++)
            {
                // Start buffs with the keys eAttack, eDefence and eHP are not added as stacks, so
                // they never reach the flat stat additions in RefreshStat.
                if (sData.arrStartBuffKey[j].Equals(CALMENO.BuffKey.eAttack))
                    continue;
                if (sData.arrStartBuffKey[j].Equals(CALMENO.BuffKey.eDefence))
                    continue;
                if (sData.arrStartBuffKey[j].Equals(CALMENO.BuffKey.eHP))
                    continue;

                AddBuff(sData.arrStartBuffKey[j], sData.arrStartBuffValue[j]);
            }
        }

        // eMysticOne makes every key in BData.listDebuff immune. It is added after the start-buff
        // loop and before the relic buffs below.
        if (CheckSkill(CALMENO.SkillKey.eMysticOne))
            listImmune.AddRange(BData.listDebuff);

        // Monsters and the flagged unit get helpful relic buffs here, while heroes get the relic
        // debuffs and dungeon visit buffs in the else branch.
        if (this.isHero == false)
        {
            if (GC.CheckRelic(CALMENO.RelicKey.eBloodyMask))
                this.AddBuff(CALMENO.BuffKey.eBerserk, 1);

            if (GC.CheckRelic(CALMENO.RelicKey.ePlate))
                this.AddBuff(CALMENO.BuffKey.eArmor, Mathf.RoundToInt(BData.GetRelic(CALMENO.RelicKey.ePlate).fValue01));

            if (GC.CheckRelic(CALMENO.RelicKey.eBloodParchment))
                this.AddBuff(CALMENO.BuffKey.eVamp, GC.GetRelicValue01ToInt(CALMENO.RelicKey.eBloodParchment));
            
            if (GC.CheckRelic(CALMENO.RelicKey.eSharpThorn))
                this.AddBuff(CALMENO.BuffKey.eThorns, GC.GetRelicValue01ToInt(CALMENO.RelicKey.eSharpThorn));

            if (GC.CheckRelic(CALMENO.RelicKey.eUndeadOnStart))
                this.AddBuff(CALMENO.BuffKey.eUndead, GC.GetRelicValue01ToInt(CALMENO.RelicKey.eUndeadOnStart));
            
            // The eRage stack equals the flagged unit's level.
            if (GC.CheckRelic(CALMENO.RelicKey.eRageOnStart))
                this.AddBuff(CALMENO.BuffKey.eRage, (int)GC.current.dataMW.nLevel);

            // The flagged unit gets one eVamp stack per owned monster whose uBattleArea is not 0;
            // for example, three placed monsters give 3 stacks.
            if (GC.CheckRelic(CALMENO.RelicKey.eVampBatchMonster) && this.isMW)
            {
                List<CALMENO.PlayerMonsterData> listMonster = new List<CALMENO.PlayerMonsterData>(GC.current.dictMonster.Values);
                int nCount = 0;
                for (int i = 0; i < listMonster.Count; i++)
                {
                    if (listMonster[i].uBattleArea != 0)
                        nCount += 1;
                }

                this.AddBuff(CALMENO.BuffKey.eVamp, nCount);
            }
        }
        //영웅 전용
        else
        {
            if (GC.CheckRelic(CALMENO.RelicKey.eMonocle))
                this.AddBuff(CALMENO.BuffKey.eVulnerable, GC.GetRelicValue01ToInt(CALMENO.RelicKey.eMonocle));
            if (GC.CheckRelic(CALMENO.RelicKey.eRustyBlade))
                this.AddBuff(CALMENO.BuffKey.eWeak, GC.GetRelicValue01ToInt(CALMENO.RelicKey.eRustyBlade));
            if (GC.CheckRelic(CALMENO.RelicKey.eEmerald))
                this.AddBuff(CALMENO.BuffKey.ePoison, GC.GetRelicValue01ToInt(CALMENO.RelicKey.eEmerald));
            if (GC.CheckRelic(CALMENO.RelicKey.eDazeOnStart))
                this.AddBuff(CALMENO.BuffKey.eDaze, GC.GetRelicValue01ToInt(CALMENO.RelicKey.eDazeOnStart));

            AddBuff(pageDefence.obj.dictDungeonVisitBuff);
        }
        // The first real stat pass. Buffs added above already called it, but the HP ratio stays 1
        // throughout, so the unit ends at full HP.
        RefreshStat();
        // A random start between 0 and 1 second shortens the first wait before an action by that
        // much.
        fAttackTimer = GC.GetRandom(0, 1f);

        // Overrides full HP with the stored value, which the setter clamps to the new max.
        if (isMW)
            fCurrentHP = (float)GC.current.fMWHP;

        // Registers with the page, and the collider follows whether units are currently touchable.
        pageDefence.obj.listAllUnit.Add(this);
        this.SetCollider(pageDefence.obj.isUnitTouchable);
    }

    /// <summary>
    /// Builds outgoing damage for eSkill before the target's defence, which CalcTakeDamage
    /// subtracts later. It starts from the skill's flat fDamage, adds attack and rage, then applies
    /// bonuses in a fixed order. target is dereferenced, so it must not be null.
    /// </summary>
    public float CalcGiveDamage(CALMENO.SkillKey eSkill = CALMENO.SkillKey.eNone, Unit target = null)
    {
        float damage = BData.GetSkill(eSkill).fDamage;

        // Hero against hero with this relic scales only the skill's flat part, because attack is
        // added afterward.
        if (target.isHero && this.isHero && GC.CheckRelic(CALMENO.RelicKey.eTraitordagger))
            damage *= GC.GetRelicValue01(CALMENO.RelicKey.eTraitordagger);

        // Attack is split over the skill's hit count, with 0 treated as 1. Example: fDamage 5,
        // attack 30, nRepeat 3 gives 5 + 10 = 15. With 4 rage stacks and eMinotaur that becomes 15
        // + 8 = 23.
        damage += fFixAtk * (1f / Mathf.Max(1, BData.GetSkill(eSkill).nRepeat));
        damage += GetBuffStack(CALMENO.BuffKey.eRage) * (this.CheckSkill(CALMENO.SkillKey.eMinotaur) || this.CheckSkill(CALMENO.SkillKey.eMinotaurKing) ? 2 : 1);

        // Adds fValue01 once for each debuff in listDebuff that the target carries; for example,
        // two debuffs at 3 add 6.
        if (CheckSkill(CALMENO.SkillKey.eDeathknightGirl))
        {
            float fDmg = BData.GetSkill(CALMENO.SkillKey.eDeathknightGirl).fValue01;
            for (int i = 0; i < BData.listDebuff.Count; i++)
            {
                if (target.CheckBuff(BData.listDebuff[i]))
                    damage += fDmg;
            }
        }

        if (this.isHero == false)
        {
            if (GC.CheckRelic(CALMENO.RelicKey.eDumbbell) && this.fHpRate >= 1f)
                damage *= 1f + GC.GetRelicValue01(CALMENO.RelicKey.eDumbbell);

            // Compares absolute current HP, not the HP ratio, with the relic value.
            if (GC.CheckRelic(CALMENO.RelicKey.eDeadlyIncAtk) && this.fCurrentHP <= GC.GetRelicValue01(CALMENO.RelicKey.eDeadlyIncAtk))
                damage *= 1f + GC.GetRelicValue02(CALMENO.RelicKey.eDeadlyIncAtk);

            if (GC.CheckRelic(CALMENO.RelicKey.eUndeadIncAtk) && this.CheckBuff(CALMENO.BuffKey.eUndead))
                damage *= 1f + this.GetBuffStack(CALMENO.BuffKey.eUndead) * GC.GetRelicValue01(CALMENO.RelicKey.eUndeadIncAtk);
        }
        
        if (this.isMW && GC.CheckMWRebirth(CALMENO.MWRebirthKey.eFlorialSeedDmg))
            damage *= 1f + this.GetBuffStack(CALMENO.BuffKey.eSeed) * GC.GetMWRebirthValue(CALMENO.MWRebirthKey.eFlorialSeedDmg);
        
        if (CheckSkill(CALMENO.SkillKey.eAcientMummy) && CheckBuff(CALMENO.BuffKey.eFear))
            damage *= 1f - GetSkillValue01(CALMENO.SkillKey.eAcientMummy);
        
        if (CheckSkill(CALMENO.SkillKey.eArachne) && target.CheckBuff(CALMENO.BuffKey.eSlow))
            damage *= 1f + GetSkillValue01(CALMENO.SkillKey.eArachne);

        if (target.CheckSkill(CALMENO.SkillKey.eThetis))
            if (CheckBuff(CALMENO.BuffKey.eSlow) || CheckBuff(CALMENO.BuffKey.eDaze))
                damage *= 1f - this.GetSkillValue01(CALMENO.SkillKey.eThetis);

        if (target.CheckSkill(CALMENO.SkillKey.eSuparna) && CheckBuff(CALMENO.BuffKey.eBurn))
            damage *= 1f - GetSkillValue01(CALMENO.SkillKey.eSuparna);

        if (target.CheckSkill(CALMENO.SkillKey.eBaphomet) && CheckBuff(CALMENO.BuffKey.eConfuse))
            damage *= 1f - GetSkillValue01(CALMENO.SkillKey.eBaphomet);

        // Flat additions placed here are not scaled by the multipliers above, but the ones below,
        // such as eGoblinGirl, eExecutioner, eFocus and eBerserk, do scale them.
        if (CheckSkill(CALMENO.SkillKey.eHolyWeapon) && target.isMW)
            damage += BData.GetSkill(CALMENO.SkillKey.eHolyWeapon).fValue01;

        if (this.isHero && GC.CheckRelic(CALMENO.RelicKey.eRdcAtkAllHero))
            damage *= 1f - GC.GetRelicValue01(CALMENO.RelicKey.eRdcAtkAllHero);

        // Subtracts a flat amount but never goes below 1.
        if (this.isMW && target.CheckSkill(CALMENO.SkillKey.eGraceofGoddness))
            damage = Mathf.Max(1f, damage - BData.GetSkill(CALMENO.SkillKey.eGraceofGoddness).fValue01);

        if (CheckSkill(CALMENO.SkillKey.eGoblinGirl))
            if (target.CheckBuff(CALMENO.BuffKey.eConfuse) || target.CheckBuff(CALMENO.BuffKey.eStun))
                damage *= 2;

        if (CheckSkill(CALMENO.SkillKey.eDemonCunning) && target.CheckBuff(CALMENO.BuffKey.eConfuse))
            damage *= 2;

        if (CheckSkill(CALMENO.SkillKey.eWaterGolem) && CheckBuff(CALMENO.BuffKey.eSlow))
            damage *= 1f - GetSkillValue01(CALMENO.SkillKey.eWaterGolem);

        if (CheckSkill(CALMENO.SkillKey.eExecutioner) && target.fHpRate < 0.5f)
            damage *= 2f;

        // Focus multiplies by 1.75, or by 1 plus the relic value for non-heroes that have
        // eUnknowRelic11.
        if (CheckBuff(CALMENO.BuffKey.eFocus))
            damage *= 1f + 
                (GC.CheckRelic(CALMENO.RelicKey.eUnknowRelic11) && !this.isHero ? GC.GetRelicValue01(CALMENO.RelicKey.eUnknowRelic11) : 0.75f);
        
        // Berserk doubles the total last, after every other modifier.
        if (CheckBuff(CALMENO.BuffKey.eBerserk))
            damage *= 2f;

        return damage;
    }

    /// <summary>
    /// Returns the heal unchanged; eSkill plays no part.
    /// </summary>
    public float CalcGiveHeal(float fHeal, CALMENO.SkillKey eSkill = CALMENO.SkillKey.eNone)
    {
        return fHeal;
    }

    /// <summary>
    /// Multipliers stack, so a unit with both eHolyResponse and eDivinity heals six times the
    /// amount, and eBodyofUndeath adds another x2 below half HP.
    /// </summary>
    public float CalcTakeHeal(float fHeal, CALMENO.SkillKey eSkill = CALMENO.SkillKey.eNone)
    {
        if (GC.CheckRelic(CALMENO.RelicKey.eAromaticVinegar) && !this.isHero)
            fHeal *= 1f + GC.GetRelicValue01(CALMENO.RelicKey.eAromaticVinegar);

        if (CheckSkill(CALMENO.SkillKey.eBodyofUndeath) && this.fHpRate < 0.5f)
            fHeal *= 2f;

        if (CheckSkill(CALMENO.SkillKey.eHolyResponse))
            fHeal *= 2f;

        if (CheckSkill(CALMENO.SkillKey.eFetish))
            fHeal *= 1f + GetSkillValue02(CALMENO.SkillKey.eFetish);

        if (CheckSkill(CALMENO.SkillKey.eDivinity))
            fHeal *= 3f;

        return fHeal;
    }

    /// <summary>
    /// Turns raw incoming damage into the amount for SetDamage. Defence comes off first with a
    /// floor of 1, so 20 damage against 25 defence gives 1. Skill-specific additions, hard skin,
    /// berserk, relic and difficulty multipliers, flat shock and block follow in order.
    /// </summary>
    public float CalcTakeDamage(float fDmg, CALMENO.SkillKey eSkill = CALMENO.SkillKey.eNone)
    {
        fDmg = Mathf.Max(1f, fDmg - this.fFixDef);

        switch (eSkill)
        {
            case CALMENO.SkillKey.eSalamanderGirl:
                fDmg += GetBuffStack(CALMENO.BuffKey.eBurn);
                break;
            case CALMENO.SkillKey.eShank:
                // eShank adds back half the defence that was just subtracted.
                fDmg += this.fFixDef * 0.5f;
                break;
            case CALMENO.SkillKey.eBloodyFang:
                fDmg += GetBuffStack(CALMENO.BuffKey.eVamp);
                break;
            case CALMENO.SkillKey.eSahagin:
                if (CheckBuff(CALMENO.BuffKey.eSlow))
                    fDmg *= 2;
                break;
            case CALMENO.SkillKey.eExcute:
                if (this.fHpRate < 0.5)
                    fDmg *= 2;
                break;
        }
        
        // Hard skin applies only when damage is above the stack: 10 against 4 gives 6, while 3
        // against 4 stays 3.
        if (fDmg > GetBuffStack(CALMENO.BuffKey.eHardSkin))
            fDmg -= GetBuffStack(CALMENO.BuffKey.eHardSkin);

        // Berserk makes the unit take x1.5. For non-heroes the eIceFire relic removes this
        // penalty.
        if (CheckBuff(CALMENO.BuffKey.eBerserk))
            if (this.isHero)
                fDmg *= 1.5f;
            else if (!GC.CheckRelic(CALMENO.RelicKey.eIceFire))
                fDmg *= 1.5f;

        // Relic amplifiers that apply only to damage heroes take.
        if (this.isHero)
        {
            if (GC.CheckRelic(CALMENO.RelicKey.eBurnIncDmg) && CheckBuff(CALMENO.BuffKey.eBurn))
                fDmg *= 1f + GC.GetRelicValue01(CALMENO.RelicKey.eBurnIncDmg);

            if (GC.CheckRelic(CALMENO.RelicKey.eFearIncDmg) && CheckBuff(CALMENO.BuffKey.eFear))
                fDmg *= 1f + GC.GetRelicValue01(CALMENO.RelicKey.eFearIncDmg);

            if (GC.CheckRelic(CALMENO.RelicKey.eBurnAddDmgByHP) && GetBuffStack(CALMENO.BuffKey.eBurn) >= fFixMaxHP)
                fDmg *= 1f + GC.GetRelicValue01(CALMENO.RelicKey.eBurnAddDmgByHP);

            if (GC.CheckRelic(CALMENO.RelicKey.eSlowIncDmgByStack) && CheckBuff(CALMENO.BuffKey.eSlow))
                fDmg *= 1f + GC.GetRelicValue01(CALMENO.RelicKey.eSlowIncDmgByStack) * GetBuffStack(CALMENO.BuffKey.eSlow);

            if (GC.CheckRelic(CALMENO.RelicKey.eStunIncDmg) && CheckBuff(CALMENO.BuffKey.eStun))
                fDmg *= 1f + GC.GetRelicValue01(CALMENO.RelicKey.eStunIncDmg);
        }
        else
        {
            // Relic reductions that apply only to non-heroes; the flagged unit and the other
            // monsters use separate relics.
            if (this.isMW && GC.CheckRelic(CALMENO.RelicKey.eRdcDmgToMW))
                fDmg *= 1f - GC.GetRelicValue01(CALMENO.RelicKey.eRdcDmgToMW);
            
            if (this.isMW == false && GC.CheckRelic(CALMENO.RelicKey.eRdcDmgAllMonster))
                fDmg *= 1f - GC.GetRelicValue01(CALMENO.RelicKey.eRdcDmgAllMonster);
            
            if (GC.CheckRelic(CALMENO.RelicKey.eHasteRdcDmg) && CheckBuff(CALMENO.BuffKey.eHaste))
                fDmg *= 1f - GC.GetRelicValue01(CALMENO.RelicKey.eHasteRdcDmg);
        }

        // Vulnerable adds 50%, or the relic value for heroes that have eUnknowRelic7.
        if (CheckBuff(CALMENO.BuffKey.eVulnerable))
            fDmg *= 1 + 
                (GC.CheckRelic(CALMENO.RelicKey.eUnknowRelic7) && this.isHero ? GC.GetRelicValue01(CALMENO.RelicKey.eUnknowRelic7) : 0.5f);

        if (GC.CheckRelic(CALMENO.RelicKey.eCharmAddDamage) && this.isHero)
            fDmg *= 1 + GC.GetRelicValue01(CALMENO.RelicKey.eCharmAddDamage);
            
        // Shock adds its stack as flat damage after all the multipliers above. SetDamage consumes
        // shock after a hit is survived.
        fDmg += GetBuffStack(CALMENO.BuffKey.eShock);
        
        // Block halves the damage, or scales it by the relic value for non-heroes that have
        // eUnknowRelic10.
        if (CheckBuff(CALMENO.BuffKey.eBlock))
            fDmg *= GC.CheckRelic(CALMENO.RelicKey.eUnknowRelic10) && this.isHero == false ? GC.GetRelicValue01(CALMENO.RelicKey.eUnknowRelic10) : 0.5f;
            
        if (CheckSkill(CALMENO.SkillKey.eFetish))
            fDmg *= 1f - GetSkillValue01(CALMENO.SkillKey.eFetish);
            
        if (CheckSkill(CALMENO.SkillKey.eFireGolem))
            fDmg *= 1f - GetSkillValue01(CALMENO.SkillKey.eFireGolem);
            
        if (CheckSkill(CALMENO.SkillKey.eLegendArmor))
            fDmg *= 0.5f;

        // When difficulty value 10 is positive, heroes take 10% less; RefreshStat also adds that
        // value to hero defence.
        if (this.isHero && GC.GetDifficultValue(10) > 0)
            fDmg *= 0.9f;
            
        return fDmg;
    }
    
    // 데미지 계산은 이곳에서 처리
    public virtual float SetDamage(float _damage, bool bTrue = false)
    {
        // Applies a finished amount to HP: positive values damage and negative values heal. Units
        // without an area, or already at 0 HP, are left unchanged. Unless bTrue, shield, armor and
        // rage can absorb hits and burn can eat heals. Then it shows text and settles death or
        // revival, and it returns the resulting HP.
        if (this.nowArea == null)
            return this.fCurrentHP;

        if (fCurrentHP <= 0)
            return this.fCurrentHP;

        if (bTrue == false)
        {
            this.bImmune = false;
            this.nBlock = 0;

            if (_damage > 0)
            {
                // A shield cancels any positive hit entirely and spends one stack, and the hit
                // shows as IMMUNE.
                if (CheckBuff(CALMENO.BuffKey.eShield))
                {
                    _damage = 0f;
                    this.bImmune = true;

                    this.ReduceBuff(CALMENO.BuffKey.eShield, 1);
                }
                else if (CheckBuff(CALMENO.BuffKey.eArmor))
                {
                    // Armor absorbs up to its stack. With armor 5, a hit of 8.3 (ceiling 9)
                    // becomes 3.3 and removes the armor. A hit of 4.2 (ceiling 5) is fully blocked
                    // and takes 5 stacks, which empties the armor.
                    this.nBlock = GetBuffStack(CALMENO.BuffKey.eArmor);
                    if (Mathf.CeilToInt(_damage) > this.nBlock)
                    {
                        _damage -= this.nBlock;
                        this.RemoveBuffByType(CALMENO.BuffKey.eArmor);
                    }
                    else
                    {
                        this.nBlock = Mathf.CeilToInt(_damage);
                        this.ReduceBuff(CALMENO.BuffKey.eArmor, this.nBlock);
                        _damage = 0;
                    }
                }
                else if (this.isMW && GC.CheckRelic(CALMENO.RelicKey.eRageRdcDmg) && CheckBuff(CALMENO.BuffKey.eRage))
                {
                    // With the relic, rage absorbs only the relic's share of the hit. For damage
                    // 10 at 0.5, that share is 5: rage 3 takes 3 and is removed, leaving 7, while
                    // rage 8 takes 5, leaving 3 rage and 5 damage.
                    float fDmg = _damage * GC.GetRelicValue01(CALMENO.RelicKey.eRageRdcDmg);
                    
                    this.nBlock = GetBuffStack(CALMENO.BuffKey.eRage);
                    if (Mathf.CeilToInt(fDmg) > this.nBlock)
                    {
                        _damage -= this.nBlock;
                        this.RemoveBuffByType(CALMENO.BuffKey.eRage);
                    }
                    else
                    {
                        this.nBlock = Mathf.CeilToInt(fDmg);
                        this.ReduceBuff(CALMENO.BuffKey.eRage, this.nBlock);
                        _damage -= this.nBlock;
                    }
                }
            }
            else if (_damage < 0)
                if (CheckBuff(CALMENO.BuffKey.eBurn))
                {
                    // Burn eats healing. A heal of -7.4 has a floor of -8, so 8 points. Burn 5
                    // leaves a heal of -2.4 and removes the burn, while burn 10 blocks all of it,
                    // drops to 2 and leaves 0.
                    this.nBlock = GetBuffStack(CALMENO.BuffKey.eBurn);

                    if (Mathf.FloorToInt(_damage) * -1 > this.nBlock)
                    {
                        _damage += this.nBlock;
                        this.RemoveBuffByType(CALMENO.BuffKey.eBurn);
                    }
                    else
                    {
                        this.nBlock = (Mathf.FloorToInt(_damage) * -1);
                        this.ReduceBuff(CALMENO.BuffKey.eBurn, this.nBlock);
                        _damage = 0f;
                    }

                    // For heroes with this relic, the heal that burn blocked turns into damage of
                    // the same size.
                    if (this.isHero && GC.CheckRelic(CALMENO.RelicKey.eBurnDealDmg))
                        _damage += this.nBlock;
                }
        }

        if (_damage != 0)
        {
            if (_damage > 0f)
            {
                // Absorb caps a single hit at 10% of max HP and spends one stack.
                if (CheckBuff(CALMENO.BuffKey.eAbsorb) && _damage > fFixMaxHP * 0.1f)
                {
                    _damage = fFixMaxHP * 0.1f;
                    this.ReduceBuff(CALMENO.BuffKey.eAbsorb, 1);

                    if (GC.CheckRelic(CALMENO.RelicKey.eAbsorbAddFocusOnActive))
                        this.AddBuff(CALMENO.BuffKey.eFocus, GC.GetRelicValue01ToInt(CALMENO.RelicKey.eAbsorbAddFocusOnActive));
                }

                // Once the seed stack reaches the rebirth threshold, it cancels the hit and spends
                // that many seeds.
                if (isMW && this.GetBuffStack(CALMENO.BuffKey.eSeed) >= GC.GetMWRebirthValueToInt(CALMENO.MWRebirthKey.eFlorialSeedShield) && GC.CheckMWRebirth(CALMENO.MWRebirthKey.eFlorialSeedShield))
                {
                    _damage = 0;
                    ReduceBuff(CALMENO.BuffKey.eSeed, GC.GetMWRebirthValueToInt(CALMENO.MWRebirthKey.eFlorialSeedShield));
                }

                // Regen is granted from the damage left after the caps above, rounded up.
                if (GC.CheckRelic(CALMENO.RelicKey.eDmgToRegen) && this.isHero == false)
                    this.AddBuff(CALMENO.BuffKey.eRegen, Mathf.CeilToInt(_damage * GC.GetRelicValue01(CALMENO.RelicKey.eDmgToRegen)));
            }

            // The setter clamps to the range from 0 to max HP and flags the HP bar.
            fCurrentHP = fCurrentHP - _damage;
        }

        if (this.bImmune)
            pageDefence.obj.ShowUnitStateText("IMMUNE", transform.position);
        else
            pageDefence.obj.ShowBattleText(_damage, this.nBlock, this);

        // At 0 HP the first match wins: the ePheonixGirl skill, which is removed so it works once,
        // then the eShield-granting relic, which is deactivated, then an eUndead stack. Otherwise
        // the unit enters eDead.
        if (fCurrentHP <= 0)
        {
            if (CheckSkill(CALMENO.SkillKey.ePheonixGirl))
            {
                pageDefence.obj.OnSkillAttack(this, CALMENO.SkillKey.ePheonixGirl);
                this.listUnitSkill.Remove(CALMENO.SkillKey.ePheonixGirl);

                fCurrentHP = fFixMaxHP;
            }
            else if (this.isMW && GC.CheckRelic(CALMENO.RelicKey.ePhoenixFeather))
            {
                this.fCurrentHP = this.fFixMaxHP * GC.GetRelicValue01(CALMENO.RelicKey.ePhoenixFeather);
                this.AddBuff(CALMENO.BuffKey.eShield, 50);

                GC.InActiveRelic(CALMENO.RelicKey.ePhoenixFeather);
                pageDefence.obj.AlertBox.InitAlert("<color='orange'>" + BData.GetRelic(CALMENO.RelicKey.ePhoenixFeather).strName + "</color>", 
                                                        GC.GetRelicDesc(CALMENO.RelicKey.ePhoenixFeather), false);
            }
            else if (CheckBuff(CALMENO.BuffKey.eUndead))
            {
                if (this.isMW && GC.CheckMWRebirth(CALMENO.MWRebirthKey.eRebeccaUndead))
                    fCurrentHP = fFixMaxHP * GC.GetMWRebirthValue(CALMENO.MWRebirthKey.eRebeccaUndead);
                else
                    fCurrentHP = 1f;
                
                if (GC.CheckRelic(CALMENO.RelicKey.eUndeadAddShield))
                    this.AddBuff(CALMENO.BuffKey.eShield, GC.GetRelicValue01ToInt(CALMENO.RelicKey.eUndeadAddShield));

                ReduceBuff(CALMENO.BuffKey.eUndead, 1);
            }
            else
            {
                SetState(State.eDead);
            }
        }
        else if (_damage > 0f)
        {
            ReduceBuff(CALMENO.BuffKey.eShock, 1);
            SetCharShake(true);
        }

        return fCurrentHP;
    }

    /// <summary>
    /// Advances the unit along the current segment each frame. Once fMoveTimer reaches 1 the unit
    /// sits on vNextWayPos, and MoveEnd picks the next segment.
    /// </summary>
    private void UpdateMoving()
    {
        fBuffTicker += Time.deltaTime;
        if (fBuffTicker > 1f)
        {
            fBuffTicker -= 1f;
            this.CheckPreActionBuff();
        }

        if (fStiffTime > 0f)
        {
            fStiffTime -= Time.deltaTime;
            return;
        }

        fMoveTimer += Time.deltaTime * fMoveSpdFactor * fMoveSpeed;
        transform.position = Vector3.Lerp(vStartWayPos, vNextWayPos, fMoveTimer);

        if (fMoveTimer >= 1f)
            MoveEnd();
    }

    public void MoveInterval()
    {
    }

    /// <summary>
    /// Moves to the next waypoint, or requests a new path when the list is used up. The lerp timer
    /// restarts at 0.
    /// </summary>
    public void MoveEnd()
    {
        fMoveTimer = 0f;

        this.nMovePointIdx += 1;
        this.vStartWayPos = vNextWayPos;

        if (this.nMovePointIdx >= this.listMovePoint.Count)
        {
            SetState(State.eFindPath);
        }
        else
        {
            this.vNextWayPos = listMovePoint[nMovePointIdx];
            // The sprite flips only when the horizontal gap is more than 1, so nearly vertical
            // segments keep the current facing.
            if (vStartWayPos.x - vNextWayPos.x > 1f)
                this.srChildSprite.flipX = false;
            else if (vStartWayPos.x - vNextWayPos.x < -1f)
                this.srChildSprite.flipX = true;

            // A segment of length d takes d / (120 * fMoveSpeed) seconds.
            this.fMoveSpdFactor = 120f / Vector3.Distance(this.vStartWayPos, vNextWayPos);

            // A hero on an eEnterRoom path pauses and notifies the room at its first waypoint,
            // which for fight rooms is the inserted in/out position. If the room key is eNone it
            // simply walks on.
            if (this.isHero && this.eMoving.Equals(MovingState.eEnterRoom))
            {
                if (!this.nowArea.scRoom.eRoom.Equals(CALMENO.RoomKey.eNone))
                {
                    this.eMoving = MovingState.ePause;

                    this.nowArea.scRoom.OnUnitRoomEnter(this);
                }
                else
                    this.eMoving = MovingState.eNone;
            }
        }
    }

    /// <summary>
    /// Battle loop. It fires actions every fAttackCycle seconds until fBattleTime reaches the
    /// random limit, then asks the page to end the battle. Only heroes outside eDarkRoad advance
    /// fBattleTime here, and the page is asked to end the battle only outside eDarkRoad.
    /// </summary>
    private void UpdateBattle()
    {
        if (this.nowArea == null)
            return;

        if (this.isHero && !this.nowArea.scRoom.eRoom.Equals(CALMENO.RoomKey.eDarkRoad))
            this.fBattleTime += Time.deltaTime;

        {
            if (fBattleTime < fBattleTimer)
            {
                fAttackTimer += Time.deltaTime;
                if (fAttackTimer >= fAttackCycle)
                {
                    // Subtracting keeps any overshoot, so long frames do not delay the next
                    // action.
                    fAttackTimer -= fAttackCycle;

                    RefreshAttackCycle();

                    CALMENO.SkillKey eSelectSkill = CALMENO.SkillKey.eAttack;

                    // A feared unit skips skill selection and uses only the basic attack.
                    // Otherwise skills are tried in list order. Ones that are not eAction, target
                    // enemies while entangled or are on cooldown are skipped, and each remaining
                    // one is taken only when GC.GetRandom(0, 100) returns 90 or more.
                    if (!this.CheckBuff(CALMENO.BuffKey.eFear))
                        for (int i = 0; i < this.listUnitSkill.Count; i++)
                        {
                            if (BData.GetSkill(this.listUnitSkill[i]).eType != CALMENO.SkillType.eAction)
                                continue;

                            if ((BData.GetSkill(this.listUnitSkill[i]).eTarget == CALMENO.TargetFindType.eAllEnemies || BData.GetSkill(this.listUnitSkill[i]).eTarget == CALMENO.TargetFindType.eEnemy) &&
                                this.CheckBuff(CALMENO.BuffKey.eEntangle))
                                continue;
                            if (this.CheckCooldown(this.listSkill[i]))
                                continue;

                            if (GC.GetRandom(0, 100) < 90)
                                continue;

                            eSelectSkill = this.listUnitSkill[i];

                            break;
                        }
                    else
                        pageDefence.obj.ShowUnitStateText("FEAR", this.transform.position);

                    // Regen and poison fire before each action, and only non-basic skills go on
                    // cooldown.
                    this.CheckPreActionBuff();
                    pageDefence.obj.OnUnitAction(this, eSelectSkill);

                    if (eSelectSkill != CALMENO.SkillKey.eAttack)
                        this.SetSkillCooldown(eSelectSkill);
                        
                }
            }
            else if (!this.nowArea.scRoom.eRoom.Equals(CALMENO.RoomKey.eDarkRoad))
            {
                //전투 시간이 끝나면 다시 이동처리
                pageDefence.obj.OnUnitBattleLeave(this, this.nowArea.uAreaUID);
            }
        }
    }

    /// <summary>
    /// Skills never put on cooldown are always ready.
    /// </summary>
    public bool CheckCooldown(CALMENO.SkillKey eSkill)
    {
        if (this.dictSkillCooldown.ContainsKey(eSkill))
            return this.dictSkillCooldown[eSkill] > 0;

        return false;
    }

    /// <summary>
    /// Cooldown is nGrade + 1 steps of OnUnitEndAction; with nGrade 2, the skill is blocked until
    /// three decrements have passed.
    /// </summary>
    public void SetSkillCooldown(CALMENO.SkillKey eSkill)
    {
        if (!this.dictSkillCooldown.ContainsKey(eSkill))
            this.dictSkillCooldown.Add(eSkill, 0);

        this.dictSkillCooldown[eSkill] = BData.GetSkill(eSkill).nGrade + 1;
    }

    /// <summary>
    /// Stops any running lunge first. Passing false, or calling it while dead, only stops the
    /// lunge.
    /// </summary>
    public void SetAttackMotion(bool bEnable)
    {
        if (this.crAttackMotion != null)
            StopCoroutine(crAttackMotion);

        if (this.eState != State.eDead && bEnable)
        {
            this.animator.SetTrigger("trigger_atk");
            this.crAttackMotion = StartCoroutine(ShowAttackMotion());
        }
    }

    /// <summary>
    /// Lunge from vMyObjDefalutPos with an exponential ease-out, then a snap back. Heroes move
    /// toward negative x and others toward positive x, by 30 outside rooms and 12 inside. At
    /// fAspBonus 1 progress is 2.4 per second, so about 0.42 s. nowArea must be set.
    /// </summary>
    private IEnumerator ShowAttackMotion()
    {
        float fAttackMotionTime = 0;
        float tempX = 0;

        float fMoveX = this.nowArea.scRoom.eRoom == CALMENO.RoomKey.eNone ? 30f : 12f;

        while (fAttackMotionTime < 1f)
        {
            fAttackMotionTime += Time.deltaTime * (0.75f + this.fAspBonus * 0.25f) * (2.0f * 1.2f);
            tempX = vMyObjDefalutPos.x + (isHero ? -fMoveX : fMoveX) * Easing.Exponential.Out(fAttackMotionTime);

            transform.position = new Vector3(tempX, vMyObjDefalutPos.y, 1f);
            yield return null;
        }

        transform.position = vMyObjDefalutPos;

        yield break;
    }

    /// <summary>
    /// Rebuilds the path in the current area from where the unit now stands and resumes walking.
    /// </summary>
    public void BattleLeave()
    {
        vStartWayPos = transform.position;

        listMovePoint = nowArea.GetMovePoint(vStartWayPos);
        eMoving = MovingState.eNone;

        SetState(State.eMoving);
    }

    /// <summary>
    /// Heroes fly off in an arc and fade, play a death sound once, and are destroyed near the end
    /// of the arc. Other units fade out in place and are deactivated; when the flagged unit fades
    /// out, the game ends.
    /// </summary>
    private void UpdateDead()
    {
        if (this.isHero)
        {
            // Progress grows at (2 - t) per second, so it slows as it nears the clamp at 1. x
            // moves linearly to fDieMoveX and y follows a sine bump of height fDieMoveY.
            fDieActionTime = Mathf.Clamp(this.fDieActionTime + Time.deltaTime * (2 - this.fDieActionTime * 1), 0, 1);
            if (this.fDieMoveX != 0)
                this.vDieDiffPos.y = this.fDieMoveY * Mathf.Sin(this.fDieActionTime * Mathf.PI);
            this.vDieDiffPos.x = this.fDieMoveX * this.fDieActionTime * 1;

            this.vRealPos = this.vDieDefPos + this.vDieDiffPos;

            this.transform.position = this.vRealPos;
            
            // Alpha falls from 1 to 0 over the last quarter: at t = 0.875 it is 0.5.
            if (this.fDieActionTime > 0.75f)
                this.srChildSprite.color = new Color(1, 1, 1, 1 - (this.fDieActionTime - 0.75f) * 4);

            if (this.isDeadFx == false)
            {
                this.isDeadFx = true;

                // The sound set depends on GC.option.bGentleman, and one of four or three clips is
                // picked at random.
                if (GC.option.bGentleman == false)
                {
                    switch (GC.GetRandom(0, 4))
                    {
                        case 0:
                            UIMgr.PlaySoundOneShot("033_01");
                            break;

                        case 1:
                            UIMgr.PlaySoundOneShot("033_02");
                            break;

                        case 2:
                            UIMgr.PlaySoundOneShot("033_05");
                            break;

                        case 3:
                            UIMgr.PlaySoundOneShot("033_04");
                            break;

                        default:
                            UIMgr.PlaySoundOneShot("033_01");
                            break;
                    }
                }
                else
                {
                    switch (GC.GetRandom(0, 3))
                    {
                        case 0:
                            UIMgr.PlaySoundOneShot("Dead0");
                            break;

                        case 1:
                            UIMgr.PlaySoundOneShot("Dead1");
                            break;

                        case 2:    
                            UIMgr.PlaySoundOneShot("Dead2");
                            break;

                        default:
                            UIMgr.PlaySoundOneShot("Dead0");
                            break;
                    }
                }
            }

            // Destruction is requested once progress passes 0.95.
            if (this.fDieActionTime > 0.95f)
                pageDefence.obj.OnHeroDestroy(this);
        }
        else
        {
            var tempColor = this.srChildSprite.color;
            
            // Fades at 0.8 alpha per second, so about 1.25 seconds from full alpha.
            tempColor.a -= Time.deltaTime * 0.8f;
            this.srChildSprite.color = tempColor;

            if (tempColor.a <= 0f)
            {
                base.gameObject.SetActive(false);

                if (isMW)
                    pageDefence.obj.GameOver();
            }
        }
    }

    /// <summary>
    /// Always stops any running shake and resets color and offset, and it starts a new shake only
    /// when bEnable is true.
    /// </summary>
    public void SetCharShake(bool bEnable)
    {
        if (this.crShake != null)
            StopCoroutine(crShake);

        srChildSprite.color = Color.white;
        trChildSprite.localPosition = Vector2.zero;

        if (bEnable == false)
            return;
        
        this.crShake = StartCoroutine(StartCharShake());
    }

    /// <summary>
    /// The shake lasts 0.4 s. The tint starts red and returns to white quadratically, while x
    /// wobbles through five sine periods whose amplitude shrinks from 10 to 0.
    /// </summary>
    private IEnumerator StartCharShake()
    {
        float fTime = 0;
        Color crTemp = Color.red;

        while (fTime < 1f)
        {
            fTime = Mathf.Min(fTime + Time.deltaTime * 2.5f, 1);

            crTemp.g = crTemp.b = fTime * fTime;
            this.trChildSprite.localPosition = new Vector2(Mathf.Sin(fTime * 10 * Mathf.PI) * (1f - fTime) * 10, 0);
            this.srChildSprite.color = crTemp;

            yield return null;
        }

        srChildSprite.color= Color.white;
        this.trChildSprite.localPosition = Vector2.zero;

        yield break;
    }

    /// <summary>
    /// A dead unit at 0 HP cannot change state. Asking for the current state does nothing, so
    /// repeated SetState(eMoving) calls do not restart the path.
    /// </summary>
    public void SetState(Unit.State _eState)
    {
        //강제종료
        if (eState == State.eDead && this.fCurrentHP <= 0)
        {
            return;
        }

        if (this.eState != _eState) OnStateChanged(_eState);
    }
    /// <summary>
    /// End-of-action step. Each turn-based buff loses one step through ReduceBuff's rules,
    /// cooldowns fall by one with a floor of 0, and stats are refreshed. The keys are copied first
    /// because ReduceBuff can remove entries.
    /// </summary>
    public void OnUnitEndAction()
    {
        List<CALMENO.BuffKey> listKeys = new List<CALMENO.BuffKey>(this.dictUnitBuff.Keys);

        for (int i = 0; i < listKeys.Count; i++)
        {
            if (BData.IsTurnbaseBuff(listKeys[i]))
                this.ReduceBuff(listKeys[i], 1);
        }

        List<CALMENO.SkillKey> listCooldown = new List<CALMENO.SkillKey>(dictSkillCooldown.Keys);

        for (int i = 0; i < listCooldown.Count; i++)
        {
            if (dictSkillCooldown[listCooldown[i]] > 0)
                dictSkillCooldown[listCooldown[i]]--;
        }

        RefreshStat();
    }

    /// <summary>
    /// eState is set before the switch, so the nested SetState(eMoving) calls in eStart and
    /// eFindPath see the new state and switch again.
    /// </summary>
    public virtual void OnStateChanged(State _eState)
    {
        eState = _eState;

        switch (eState)
        {
            case State.eStart:
                // eStart resets to a single waypoint at the dungeon entrance and clears the area
                // once walking has started.
                fMoveTimer = 0f;
                eMoving = MovingState.eNone;

                listMovePoint.Clear();

                vMyObjDefalutPos = vStartWayPos = transform.position;
                vNextWayPos = Vector2.zero;

                listMovePoint.Add(pageDefence.obj.vDgEnterPosi);

                SetState(State.eMoving);

                srChildSprite.flipX = false;

                nowArea = null;

                break;

            case State.eNone:
                this.srChildSprite.sortingOrder = this.nDefalutSortOrder;
                break;

            case State.eFindPath:
                {
                    // Asks the page for the next area, passing 0 when the unit has none, and takes
                    // that area's path. If the area has a room the unit enters it in eEnterRoom
                    // mode, and fight rooms first send it to the nearest in/out position.
                    eMoving = MovingState.eNone;
                    vStartWayPos = vNextWayPos;

                    nowArea = pageDefence.obj.GetNextArea(nowArea == null ? 0 : nowArea.uAreaUID, vStartWayPos);

                    listMovePoint = this.nowArea.GetMovePoint(vStartWayPos);

                    if (this.nowArea.scRoom != null)
                    {
                        eMoving = MovingState.eEnterRoom;
                        if (this.nowArea.scRoom.eType.Equals(CALMENO.RoomType.eFight))
                            this.listMovePoint.Insert(0, this.nowArea.GetNearRoomInoutPos(vStartWayPos));
                    }

                    SetState(State.eMoving);
                }
                break;

            case State.eBattle:
                // Heroes stay unflipped and other units are flipped, matching their opposite lunge
                // directions. Battle time restarts with a new random limit from 10 to 15, and
                // eVanguard applies its buffs on each battle entry.
                animator.SetBool("bool_moving", false);
                srChildSprite.flipX = !isHero;
                fBattleTime = 0f;
                fBattleTimer = GC.GetRandom(10f, 15f);

                if (CheckSkill(CALMENO.SkillKey.eVanguard))
                    this.AddBuff(CALMENO.SkillKey.eVanguard);
                    
                break;

            case State.eMoving:

                // Unless paused, walking restarts at index 0, so listMovePoint must hold at least
                // one point. The timer and speed factor always restart for the current segment.
                SetAttackMotion(false);

                animator.SetBool("bool_moving", true);

                if (this.eMoving.Equals(MovingState.ePause) == false)
                {
                    nMovePointIdx = 0;
                    vNextWayPos = listMovePoint[nMovePointIdx];
                }

                fMoveTimer = 0;

                fMoveSpdFactor = 120f / Vector3.Distance(vStartWayPos, vNextWayPos);
                vRealPos = vStartWayPos;

                break;

            case State.eDead:
                
                this.SetAttackMotion(false);
                this.SetCharShake(false);

                // Heroes get a random arc: X from 120 to 180 and Y = 140 - X / 4, so X 160 gives Y
                // 100. Their HP bars are hidden and the die animation is triggered. The page is
                // notified for every unit.
                if (isHero)
                {
                    vDieDefPos = transform.position;

                    fDieMoveX = GC.GetRandom(120f, 180f);
                    fDieMoveY = 140 - fDieMoveX * 0.25f;

                    HpBarGreen.gameObject.SetActive(false);
                    HpBarRed.gameObject.SetActive(false);

                    animator.SetTrigger("trigger_die");
                }

                pageDefence.obj.OnUnitDead(this);

                break;
        }
    }

    /// <summary>
    /// Applies a power's buff list. Immune keys are skipped. The first debuff met while eImmune is
    /// active spends one immune stack and returns, so that debuff and all later entries are
    /// dropped. A value of 0 removes the key, and eDispel clears all debuffs.
    /// </summary>
    public void AddBuff(CALMENO.PowerKey ePower)
    {
        CALMENO.PowerData data = BData.GetPower(ePower);

        for (int i = 0; i < data.arrBuffKey.Length; i++)
        {
            if (listImmune.Contains(data.arrBuffKey[i]))
                continue;

            if (BData.IsDebuff(data.arrBuffKey[i]))
                if (this.CheckBuff(CALMENO.BuffKey.eImmune))
                {
                    this.ReduceBuff(CALMENO.BuffKey.eImmune, 1);
                    return;
                }

            if (data.arrBuffValue[i] == 0)
                this.RemoveBuffByType(data.arrBuffKey[i]);
            else if (data.arrBuffKey[i].Equals(CALMENO.BuffKey.eDispel))
                RemoveDebuffAll();
            else
                this.AddBuff(data.arrBuffKey[i], data.arrBuffValue[i]);
        }
    }

    /// <summary>
    /// Same rules as the power overload, using the skill's buff list.
    /// </summary>
    public void AddBuff(CALMENO.SkillKey eSkill)
    {
        CALMENO.SkillData data = BData.GetSkill(eSkill);

        for (int i = 0; i < data.arrBuffKey.Length; i++)
        {
            if (listImmune.Contains(data.arrBuffKey[i]))
                continue;

            if (BData.IsDebuff(data.arrBuffKey[i]))
                if (this.CheckBuff(CALMENO.BuffKey.eImmune))
                {
                    ReduceBuff(CALMENO.BuffKey.eImmune, 1);
                    return;
                }

            if (data.arrBuffValue[i] == 0)
                this.RemoveBuffByType(data.arrBuffKey[i]);
            else if (data.arrBuffKey[i].Equals(CALMENO.BuffKey.eDispel))
                RemoveDebuffAll();
            else
                this.AddBuff(data.arrBuffKey[i], data.arrBuffValue[i]);
        }
    }

    /// <summary>
    /// Same rules for a room's buff list. With the eHammer relic, a non-hero receiving eStun first
    /// takes the relic's damage through the normal SetDamage path.
    /// </summary>
    public void AddBuff(Room room)
    {
        for (int i = 0; i < room.arrBuffKey.Length; i++)
        {
            if (this.listImmune.Contains(room.arrBuffKey[i]))
                continue;

            if (BData.IsDebuff(room.arrBuffKey[i]))
                if (this.CheckBuff(CALMENO.BuffKey.eImmune))
                {
                    this.ReduceBuff(CALMENO.BuffKey.eImmune, 1);
                    return;
                }

            if (this.isHero == false && GC.CheckRelic(CALMENO.RelicKey.eHammer) && room.arrBuffKey[i].Equals(CALMENO.BuffKey.eStun))
                this.SetDamage(BData.GetRelic(CALMENO.RelicKey.eHammer).fValue01, false);

            if (room.arrBuffValue[i] == 0)
                this.RemoveBuffByType(room.arrBuffKey[i]);
            else if (room.arrBuffKey[i].Equals(CALMENO.BuffKey.eDispel))
                RemoveDebuffAll();
            else
                this.AddBuff(room.arrBuffKey[i], room.arrBuffValue[i]);
        }
    }

    /// <summary>
    /// Adds each entry through the core overload. The keys are copied into a list before the loop.
    /// </summary>
    public void AddBuff(Dictionary<CALMENO.BuffKey, int> dict)
    {
        if (dict.Count < 1)
            return;
        
        List<CALMENO.BuffKey> listKeys = new  List<CALMENO.BuffKey>();
        listKeys.AddRange(dict.Keys);
        
        for (int i = 0; i < listKeys.Count; i++)
        {
            AddBuff(listKeys[i], dict[listKeys[i]]);
        }
    }

    /// <summary>
    /// Core buff add. Relic side effects run first and may add another buff recursively. A positive
    /// value for an immune key is then refused. Otherwise the stack grows by nValue, so negative
    /// values lower it. The rage log and quest are updated, and stats are refreshed.
    /// </summary>
    public void AddBuff(CALMENO.BuffKey eType, int nValue)
    {
        if (this.isHero)
        {
            if (GC.CheckRelic(CALMENO.RelicKey.eCharmPlusFocus) && eType == CALMENO.BuffKey.eCharm && nValue > 0)
                this.AddBuff(CALMENO.BuffKey.eFocus, Mathf.RoundToInt(GC.GetRelicValue01(CALMENO.RelicKey.eCharmPlusFocus)));
            if (GC.CheckRelic(CALMENO.RelicKey.eDazeAddSlow) && eType.Equals(CALMENO.BuffKey.eDaze) && nValue > 0)
                this.AddBuff(CALMENO.BuffKey.eSlow, GC.GetRelicValue01ToInt(CALMENO.RelicKey.eDazeAddSlow));
        }
        else
        {
            if (GC.CheckRelic(CALMENO.RelicKey.eVampPlusRage) && eType == CALMENO.BuffKey.eVamp && nValue > 0)
                this.AddBuff(CALMENO.BuffKey.eRage, nValue);
            if (GC.CheckRelic(CALMENO.RelicKey.eAbsorbAddBlock) && eType == CALMENO.BuffKey.eAbsorb && nValue > 0)
                this.AddBuff(CALMENO.BuffKey.eBlock, GC.GetRelicValue01ToInt(CALMENO.RelicKey.eAbsorbAddBlock));
        }

        if (listImmune.Contains(eType) && nValue > 0)
            return;
        
        if (!dictUnitBuff.ContainsKey(eType))
            dictUnitBuff.Add(eType, 0);

        dictUnitBuff[eType] += nValue;

        // Records the highest rage stack any non-hero has reached.
        if (eType == CALMENO.BuffKey.eRage && !this.isHero && GC.GetLog(CALMENO.LogKey.eMonsterRage) < dictUnitBuff[eType])
            GC.SetLog(CALMENO.LogKey.eMonsterRage, dictUnitBuff[eType]);

        if (eType == CALMENO.BuffKey.eRage && GC.GetPlayerQuestCompleteStep(CALMENO.QuestType.eOneMonsterAccRage) == 0)
            GC.CompleteQuest(CALMENO.QuestType.eOneMonsterAccRage);

        RefreshStat();
    }

    /// <summary>
    /// Lowers a stack. For eShock, eVamp, eThorns, eRegen, eRage and ePoison, nValue is replaced by
    /// ceil(stack * factor), capped at the stack: stack 7 at 0.5 loses 4. The method never calls
    /// RefreshStat, so callers refresh afterward when needed.
    /// </summary>
    public void ReduceBuff(CALMENO.BuffKey eID, int nValue = 1)
    {
        if (!dictUnitBuff.ContainsKey(eID))
            return;

        float fFactor = 0f;

        switch (eID)
        {
            case CALMENO.BuffKey.eShock:
            case CALMENO.BuffKey.eVamp:
            case CALMENO.BuffKey.eThorns:
                fFactor = 0.5f;
                break;
            case CALMENO.BuffKey.eRegen:
                fFactor = this.isHero == false && GC.CheckRelic(CALMENO.RelicKey.eRegenDecRdc) ? GC.GetRelicValue01(CALMENO.RelicKey.eRegenDecRdc) : 0.5f;
                break;
            case CALMENO.BuffKey.eRage:
                fFactor = this.isHero == false && GC.CheckRelic(CALMENO.RelicKey.eBubblingBlood) ? GC.GetRelicValue01(CALMENO.RelicKey.eBubblingBlood) : 0.5f;
                break;
            case CALMENO.BuffKey.ePoison:
                fFactor = this.isHero && GC.CheckRelic(CALMENO.RelicKey.eMonkShood) ? GC.GetRelicValue01(CALMENO.RelicKey.eMonkShood) : 0.5f;
                break;
        }

        if (fFactor > 0f)
        {
            // When difficulty value 7 is positive, hero debuffs decay 0.1 faster, and that value
            // is also added to every hero debuff reduction.
            if (this.isHero && GC.GetDifficultValue(7) > 0 && BData.IsDebuff(eID))
                fFactor += 0.1f;

            nValue = Mathf.Min(this.GetBuffStack(eID), Mathf.CeilToInt(this.GetBuffStack(eID) * fFactor));
        }

        if (this.isHero && BData.IsDebuff(eID))
            nValue += (int)GC.GetDifficultValue(7);

        dictUnitBuff[eID] -= nValue;

        // With eVampLimit, a non-hero's vamp never drops below the relic value, so it is never
        // removed below it.
        if (this.isHero == false && GC.CheckRelic(CALMENO.RelicKey.eVampLimit) && eID.Equals(CALMENO.BuffKey.eVamp) && dictUnitBuff[eID] < Mathf.RoundToInt(GC.GetRelicValue01(CALMENO.RelicKey.eVampLimit)))
            dictUnitBuff[eID] = Mathf.RoundToInt(GC.GetRelicValue01(CALMENO.RelicKey.eVampLimit));

        switch (eID)
        {
            case CALMENO.BuffKey.eAttack:
            case CALMENO.BuffKey.eDefence:
            case CALMENO.BuffKey.eHP:
                if (dictUnitBuff[eID] == 0)
                    dictUnitBuff.Remove(eID);
                break;
                
            default:
                if (dictUnitBuff[eID] <= 0)
                    dictUnitBuff.Remove(eID);
                break;
        }
    }

    /// <summary>
    /// Drops the whole stack at once and refreshes stats; nothing happens when the key is absent.
    /// </summary>
    public void RemoveBuffByType(CALMENO.BuffKey eType)
    {
        if (dictUnitBuff.ContainsKey(eType))
        {
            dictUnitBuff.Remove(eType);

            RefreshStat();
        }
    }

    public void RemoveBuffAll()
    {
        dictUnitBuff.Clear();
        RefreshStat();
    }

    /// <summary>
    /// Collects the debuff keys first, then removes them, because entries cannot be removed while
    /// the dictionary's keys are being enumerated.
    /// </summary>
    public void RemoveDebuffAll()
    {
        List<CALMENO.BuffKey> listKeys = new List<CALMENO.BuffKey>(this.dictUnitBuff.Keys);
        List<CALMENO.BuffKey> listRemove = new List<CALMENO.BuffKey>();

        for (int i = 0; i < listKeys.Count; i++)
        {
            if (BData.IsDebuff(listKeys[i]))
                listRemove.Add(listKeys[i]);
        }

        for (int i = 0; i < listRemove.Count; i++)
        {
            if (dictUnitBuff.ContainsKey(listRemove[i]))
                dictUnitBuff.Remove(listRemove[i]);
        }

        RefreshStat();
    }

    /// <summary>
    /// Recomputes all derived stats. Base stats come from the flagged unit's data, from the player
    /// monster record, or from the unit table, in that order. Difficulty, boss, buff, room, relic
    /// and speed modifiers are layered on, HP is rescaled to the old ratio, and the attack cycle is
    /// refreshed.
    /// </summary>
    public void RefreshStat()
    {
        CALMENO.BattleStat baseStat;

        if (this.isMW)
            baseStat = GC.GetBaseStat(GC.current.dataMW, false, false);
        else if (GC.GetPlayerMonster(uMonsterID) != null)
            baseStat = GC.GetBaseStat(GC.GetPlayerMonster(uMonsterID), false, false);
        else
            baseStat = GC.CalcBaseStat(this.sID, this.bUpgrade, this.isHero, this.isMW, this.nLevel, this.byGrade, this.listSkill, new Dictionary<CALMENO.LevelUpKey, ObscuredInt>(), this.listUnitEquipment);

        // The ratio is taken before max HP changes. For example, 100 of 200 HP stays at 50% when
        // max rises to 300, giving 150.
        float ratio = fHpRate;

        fUnitMaxHP =
            baseStat.fCalcHP
            * (1f + (eUnitType == CALMENO.UnitType.eHeroGeneral ? GC.GetDifficultValue(2) : 0))
            * (1f + (pageDefence.obj.eBattleKind == CALMENO.TaskKey.eBossBattle && this.isHero ? GC.GetDifficultValue(3) : 0))
            * (1f + (eUnitType == CALMENO.UnitType.eHeroSpecial ? GC.GetDifficultValue(8) : 0));

        fBaseAtk = baseStat.fCalcAtk;
        fBaseDef = baseStat.fCalcDef;
        fAspBonus = baseStat.fActionSpd;
        fAttackCooldown = 1f;

        if (bBoss) //보스 유닛
        {
            fUnitMaxHP *= 3;
            fBaseAtk *= 1.6f;
            fAspBonus *= 1.5f;
        }

        // eHP stacks add flat max HP after the multipliers, and a negative stack lowers it.
        fUnitMaxHP += GetBuffStack(CALMENO.BuffKey.eHP);

        CALMENO.RoomKey eRoom = CALMENO.RoomKey.eNone;
        if (this.nowArea != null && nowArea.scRoom != null)
            eRoom = nowArea.scRoom.eRoom;

        if (this.isHero == false && GC.CheckRelic(CALMENO.RelicKey.eMorningStar))
            fBaseAtk += this.GetBuffStack(CALMENO.BuffKey.eThorns);

        // Room bonuses apply only to non-heroes, based on the room the unit stands in. The giant
        // rooms also reset the scale to 1.5, which replaces the scale set in SetUnit.
        if (this.isHero == false)
        {
            switch (eRoom)
            {
                case CALMENO.RoomKey.eArena:
                    this.fBaseAtk += nowArea.scRoom.fValue1;
                    break;
                case CALMENO.RoomKey.eBarrier:
                    this.fBaseDef += nowArea.scRoom.fValue1;
                    break;
                case CALMENO.RoomKey.eSwordShield:
                    this.fBaseAtk += nowArea.scRoom.fValue1;
                    this.fBaseDef += nowArea.scRoom.fValue2;
                    break;

                case CALMENO.RoomKey.eGiant:
                case CALMENO.RoomKey.eDoubleGiant:
                case CALMENO.RoomKey.eTripleGiant:
                    this.fUnitMaxHP *= nowArea.scRoom.fValue1;
                    this.fBaseAtk *= nowArea.scRoom.fValue2;
                    this.transform.localScale = Vector3.one * 1.5f;
                    break;

                case CALMENO.RoomKey.eAmbush:
                    this.fBaseAtk += nowArea.scRoom.nAdjacentTrap * nowArea.scRoom.fValue1;
                    break;

                case CALMENO.RoomKey.eSolitude:
                    this.fBaseAtk += (nowArea.scRoom.nAdjacentTrap + nowArea.scRoom.nAdjacentFunction) * nowArea.scRoom.fValue1;
                    break;

                case CALMENO.RoomKey.eBattle:
                    this.fUnitMaxHP += nowArea.scRoom.fValue1;
                    break;

                case CALMENO.RoomKey.eHaste:
                    this.fAspBonus *= 1f + nowArea.scRoom.fValue1;
                    break;

                case CALMENO.RoomKey.eDarkRoad:
                    if (this.isMW && GC.CheckRelic(CALMENO.RelicKey.eDefMWRoomHero))
                        this.fBaseDef = this.fBaseDef + nowArea.scRoom.listHero.Count;
                    break;

                default:
                    break;
            }

            // The global unit speed bonus applies to non-heroes only, after the room effects.
            this.fAspBonus *= GC.fUnitBonusSpd;
        }

        this.fCurrentHP = ratio * this.fUnitMaxHP;
        // Attack is (base + attack stack) times the weak factor and difficulty factors. Example:
        // 40 + 10 under weak gives 50 * 0.25 = 12.5.
        this.fCalcAtk = (this.fBaseAtk + this.GetBuffStack(CALMENO.BuffKey.eAttack)) 
                        * (GetBuffStack(CALMENO.BuffKey.eWeak) > 0 ? (GC.CheckRelic(CALMENO.RelicKey.eUnknowRelic8) && this.isHero ? GC.GetRelicValue01(CALMENO.RelicKey.eUnknowRelic8) : 0.25f) : 1f) 
                        * (1f + (eUnitType == CALMENO.UnitType.eHeroSpecial ? GC.GetDifficultValue(1) : 0)) 
                        * (1f + (pageDefence.obj.eBattleKind == CALMENO.TaskKey.eBossBattle && this.isHero ? GC.GetDifficultValue(3) : 0))
                        * (1f + (eUnitType == CALMENO.UnitType.eHeroGeneral ? GC.GetDifficultValue(9) : 0));
        // Defence is (base + defence stack + hero difficulty 10) times 0.25 under eFeeble, or the
        // relic value for heroes.
        this.fCalcDef = (this.fBaseDef + this.GetBuffStack(CALMENO.BuffKey.eDefence) + (this.isHero ? GC.GetDifficultValue(10) : 0)) 
                        * (GetBuffStack(CALMENO.BuffKey.eFeeble) > 0 ? (GC.CheckRelic(CALMENO.RelicKey.eUnknowRelic9) && this.isHero ? GC.GetRelicValue01(CALMENO.RelicKey.eUnknowRelic9) : 0.25f) : 1f);

        // Slow cuts action speed to a quarter and haste multiplies it by 3 by default, with relic
        // values changing either factor. Both can apply together.
        if (this.CheckBuff(CALMENO.BuffKey.eSlow))
            this.fAspBonus *= GC.CheckRelic(CALMENO.RelicKey.eUnknowRelic13) && !this.isHero ? GC.GetRelicValue01(CALMENO.RelicKey.eUnknowRelic13) : 0.25f;
        if (this.CheckBuff(CALMENO.BuffKey.eHaste))
        {
            float fAddSpd = 0;
            fAddSpd = GC.CheckRelic(CALMENO.RelicKey.eUnknowRelic12) && !this.isHero ? GC.GetRelicValue01(CALMENO.RelicKey.eUnknowRelic12) : 2;
            
            if (!this.isHero && GC.CheckRelic(CALMENO.RelicKey.eHasteIncEffectByStack) && this.GetBuffStack(CALMENO.BuffKey.eHaste) >= GC.GetRelicValue01ToInt(CALMENO.RelicKey.eHasteIncEffectByStack))
                fAddSpd += GC.GetRelicValue02(CALMENO.RelicKey.eHasteIncEffectByStack);
                
            this.fAspBonus *= 1f + fAddSpd;
        }

        // Walk speed: x0.6 when slowed, scaled up by the speed goddess and down for non-heroes by
        // the eDazeRdcMoveSpd relic.
        this.fMoveSpeed =
            1f
            * (this.CheckBuff(CALMENO.BuffKey.eSlow) ? 0.6f : 1f)
            * (1f + pageDefence.obj.GetGoddessValue01(CALMENO.GoddessType.eGoddessSpeed));
            
        if (GC.CheckRelic(CALMENO.RelicKey.eDazeRdcMoveSpd) && this.isHero == false)
            this.fMoveSpeed *= 1f - GC.GetRelicValue01(CALMENO.RelicKey.eDazeRdcMoveSpd);

        this.fAttackSpeed = 100 * fAspBonus;

        RefreshAttackCycle();
    }

    /// <summary>
    /// Cycle = 200 / (100 + 100 * fAspBonus) * fAttackCooldown. At bonus 1 that is 1 s, at bonus 3
    /// it is 0.5 s, and at bonus 0.25 it is 1.6 s. The animation speed never goes below 2.4.
    /// </summary>
    public void RefreshAttackCycle()
    {
        fAttackCycle = 200f / (100f + fAttackSpeed) * fAttackCooldown;

        if (this.animator != null)
            this.animator.SetFloat("AttackSpeed", Mathf.Max(2.4f, 2.4f * (0.75f + this.fAspBonus * 0.25f)));
    }

    public bool CheckBuff(CALMENO.BuffKey eID)
    {
        return dictUnitBuff.ContainsKey(eID);
    }

    /// <summary>
    /// Returns 0 for absent buffs. eAttack, eDefence and eHP may return negative stacks.
    /// </summary>
    public int GetBuffStack(CALMENO.BuffKey eID)
    {
        if (!dictUnitBuff.ContainsKey(eID))
            return 0;

        return dictUnitBuff[eID];
    }

    /// <summary>
    /// Presence only; duplicate entries make no difference here.
    /// </summary>
    public bool CheckSkill(CALMENO.SkillKey eID)
    {
        return this.listUnitSkill.Contains(eID);
    }

    /// <summary>
    /// Builds a new list of this unit's eAura skills, in list order.
    /// </summary>
    public List<CALMENO.SkillKey> GetAuraSkills()
    {
        List<CALMENO.SkillKey> listTemp = new List<CALMENO.SkillKey>();
        for (int i = 0; i < this.listUnitSkill.Count; i++)
        {
            if (BData.GetSkill(this.listUnitSkill[i]).eType == CALMENO.SkillType.eAura)
                listTemp.Add(this.listUnitSkill[i]);
        }

        return listTemp;
    }

    /// <summary>
    /// Returns 0 when this unit lacks the skill, so callers can multiply by (1 - value) without
    /// checking first.
    /// </summary>
    public float GetSkillValue01(CALMENO.SkillKey eID)
    {
        if (!CheckSkill(eID))
            return 0;

        return BData.GetSkill(eID).fValue01;
    }

    public float GetSkillValue02(CALMENO.SkillKey eID)
    {
        if (!CheckSkill(eID))
            return 0;

        return BData.GetSkill(eID).fValue02;
    }

    /// <summary>
    /// The basic eAttack is always available, even though it is not in the skill list.
    /// </summary>
    public float GetSkillDamage(CALMENO.SkillKey eID)
    {
        if (!CheckSkill(eID) && eID != CALMENO.SkillKey.eAttack)
            return 0;

        return BData.GetSkill(eID).fDamage;
    }

    /// <summary>
    /// Removes one skill at a random index. Stats and immunities built from the skill are not
    /// recomputed here.
    /// </summary>
    public void RemoveSkillRandom()
    {
        if (this.listUnitSkill.Count > 0)
        {
            int nIndex = GC.GetRandom(0, this.listUnitSkill.Count);
            this.listUnitSkill.RemoveAt(nIndex);
        }
    }

    public void AddSkill(CALMENO.SkillKey eID)
    {
        this.listUnitSkill.Add(eID);
    }

    public bool CheckAura(bool isFriendly, CALMENO.SkillKey eID)
    {
        {
            Room room = null;
            if (room == null)
                return false;

            return room.CheckAura(this.isHero, isFriendly, eID);
        }
    }

    public float GetAuraFactor(bool isFriendly, CALMENO.SkillKey eID)
    {
        {
            Room room = null;
            if (room == null)
                return 0f;

            return room.GetAuraFactor(this.isHero, isFriendly, eID);
        }
    }

    /// <summary>
    /// Returns the live list, not a copy, so changes through it alter this unit's skills.
    /// </summary>
    public List<CALMENO.SkillKey> listSkill
    {
        get { return listUnitSkill; }
    }

    /// <summary>
    /// Lets the page apply regen and poison at their current stacks. Walking calls it once per
    /// second and battle calls it before each action.
    /// </summary>
    public void CheckPreActionBuff()
    {
        if (this.CheckBuff(CALMENO.BuffKey.eRegen))
            pageDefence.obj.OnBuffActive(this, CALMENO.BuffKey.eRegen, this.GetBuffStack(CALMENO.BuffKey.eRegen));
        if (this.CheckBuff(CALMENO.BuffKey.ePoison))
            pageDefence.obj.OnBuffActive(this, CALMENO.BuffKey.ePoison, this.GetBuffStack(CALMENO.BuffKey.ePoison));
    }

    /// <summary>
    /// Raises the charge by one and activates the skill once the count reaches the skill's nCharge.
    /// </summary>
    public void AddSkillCharge(CALMENO.SkillKey eSkill)
    {
        if (!this.dictSkillCharge.ContainsKey(eSkill))
            this.dictSkillCharge.Add(eSkill, 0);

        this.dictSkillCharge[eSkill]++;
        
        if (this.dictSkillCharge[eSkill] >= BData.GetSkill(eSkill).nCharge)
        {
            this.ActiveSkill(eSkill);
        }
    }
    public void ActiveSkill(CALMENO.SkillKey eSkill)
    {
        pageDefence.obj.OnActiveSkill(this, eSkill);
    }

    /// <summary>
    /// Fires every skill of the given trigger type. Skills with nCharge above 0 charge up instead
    /// of firing at once.
    /// </summary>
    public void OnActiveSkillByType(CALMENO.SkillType eType)
    {
        for (int i = 0; i < listSkill.Count; i++)
        {
            var data = BData.GetSkill(listSkill[i]);
            if (data.eType != eType)
                continue;

            if (data.nCharge > 0)
                AddSkillCharge(data.eID);
            else
                ActiveSkill(data.eID);
        }
    }

    /// <summary>
    /// Called on an attack. Focus loses one stack, while rage decays by its factor through
    /// ReduceBuff, and then the eAttack skills fire.
    /// </summary>
    public void OnAttack() //전투시
    {
        this.ReduceBuff(CALMENO.BuffKey.eFocus);
        this.ReduceBuff(CALMENO.BuffKey.eRage);

        OnActiveSkillByType(CALMENO.SkillType.eAttack);
    }

    /// <summary>
    /// Vamp takes effect through the page on every damage dealt, and eBloodlust adds its buffs each
    /// time vamp triggers.
    /// </summary>
    public void OnDealDamage() //데미지를 가함
    {
        if (this.CheckBuff(CALMENO.BuffKey.eVamp))
        {
            pageDefence.obj.OnBuffActive(this, CALMENO.BuffKey.eVamp, this.GetBuffStack(CALMENO.BuffKey.eVamp));
            if (this.CheckSkill(CALMENO.SkillKey.eBloodlust))
                this.AddBuff(CALMENO.SkillKey.eBloodlust);
        }

        OnActiveSkillByType(CALMENO.SkillType.eDeal);
    }

    /// <summary>
    /// Fires the unit's eDead-trigger skills.
    /// </summary>
    public void OnUnitDead() //자신이 죽을 시
    {
        OnActiveSkillByType(CALMENO.SkillType.eDead);
    }

    /// <summary>
    /// Clicks over UI elements are ignored for the mouse (-1), the first finger (0) and the first
    /// touch's finger id. A unit click then shows its card in the top dungeon menu, using the
    /// flagged unit's data when uMonsterID is 0. In monster placement mode it clears the monster's
    /// uBattleArea and refreshes the lists, while the flagged unit is left out. Otherwise the page
    /// handles it as a normal click.
    /// </summary>
    public void OnMouseUpAsButton()
    {
        //IsPointerOverGameObject(int pointerId) / ( IsPointerOverGameObject(-1) : 터치가 마우스, IsPointerOverGameObject(0) : 터치가 손가락)
        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(0))
            return;
        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(-1))
            return;
        if (Input.touchCount > 0)
        {
            if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                return;
        }

        if (pageDefence.obj.bTopDungeonMenu)
        {
            pageDefence.obj.SettingLeftCard(CALMENO.ItemType.ePlayerMonster, this.uMonsterID == 0 ? GC.current.dataMW : GC.GetPlayerMonster(this.uMonsterID));
        }
        else if (GC.eDungeonUIType.Equals(CALMENO.UIActionType.eMonsterSet))
        {
            if (isMW)
                return;

            CALMENO.PlayerMonsterData mData = GC.GetPlayerMonster(uMonsterID);
            mData.uBattleArea = 0;

            pageDefence.obj.RefreshBatchMonster();
            pageDefence.obj.RefreshBatchMonsterListSort(true);
        }
        else
        {
            pageDefence.obj.OnUnitClick(this);
        }
    }

    /// <summary>
    /// The collider controls whether the unit receives the mouse click above.
    /// </summary>
    public void SetCollider(bool bEnable)
    {
        this.boxCollider.enabled = bEnable;
    }
}
