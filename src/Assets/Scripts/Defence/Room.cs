/*
 * Runs one room of the defence map, bound to an Area. InitRoom binds the room to its area, loads
 * the static room record from BData and works out the room's entry and exit points. After that,
 * CreateMonster places monsters in the room, and OnUnitRoomEnter sorts each entering unit into
 * fight, function/shrine or trap handling by room type. The room keeps two rosters, listHero and
 * listMonster. After an entry, a death, a battle leave or a retreat, the code redoes the fight
 * layout, the aura lists and, except on entry, the battle state. The numeric room values are read
 * live from the player's area data by area UID, so InitRoom must run before any of them is used.
 */
using CALMENO;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;

public class Room : MonoBehaviour
{
    public Area scArea;

    public CALMENO.RoomKey eRoom = CALMENO.RoomKey.eNone;
    public CALMENO.RoomType eType = CALMENO.RoomType.eNone;

    /// <summary>
    /// Must be assigned before InitRoom, which writes its sprite and, for an unusable room, its
    /// colour.
    /// </summary>
    public SpriteRenderer srRoomImage;

    /// <summary>
    /// Each of these getters looks up the player's area data again on every read. Changes to the
    /// area's stored values therefore show up without calling InitRoom again.
    /// </summary>
    public float fValue1 { get { return GC.GetPlayerAreaData(scArea.uAreaUID).fValue1; } }
    public float fValue2 { get { return GC.GetPlayerAreaData(scArea.uAreaUID).fValue2; } }
    public float fDamage { get { return GC.GetPlayerAreaData(scArea.uAreaUID).fDamage; } }
    public CALMENO.BuffKey[] arrBuffKey { get { return GC.GetPlayerAreaData(scArea.uAreaUID).arrBuffKey; } }
    public int[] arrBuffValue { get { return GC.GetPlayerAreaData(scArea.uAreaUID).arrBuffValue; } }
    /// <summary>
    /// In the dark road room the unit held in pageDefence.obj.MWUnit sits in listMonster but is
    /// left out of this count. For example, four entries that include it give 3.
    /// </summary>
    public int nMonsterCntInRoom
    {
        get
        {
            if (eRoom.Equals(RoomKey.eDarkRoad) && pageDefence.obj.MWUnit != null && listMonster.Contains(pageDefence.obj.MWUnit))
            {
                return listMonster.Count - 1;
            }
            else
            {
                return listMonster.Count;
            }
        }
    }
    /// <summary>
    /// Read from static room data on every access; it is separate from the nBatchMonster field that
    /// InitRoom copies.
    /// </summary>
    public int nMaxBatchMonster { get { return BData.GetRoom(eRoom).nBatchMonster; } }
    /// <summary>
    /// Both defaults are overwritten in InitRoom from the room record. nBatchHero caps how many
    /// heroes can join a fight in any room other than the dark road.
    /// </summary>
    int nBatchHero = 3;
    int nBatchMonster = 3;

    /// <summary>
    /// Counts trap triggers on this room. InitRoom resets it, the end of every trap entry adds one
    /// (even when the trap was evaded), and it scales the eUnknowRelic14 damage bonus.
    /// </summary>
    int nTrapAtkUpgCnt;
    /// <summary>이 방의 출입구 좌표</summary>
    public List<Vector3> listRoomInoutPos;
    public List<Unit> listMonster;
    public List<Unit> listHero;

    /// <summary>
    /// A time on the pageDefence.obj.fBuffTimer clock. The room counts as broken while that timer
    /// is below it, and SetBroken only ever moves it later.
    /// </summary>
    float fBrokenEndTime;
    private bool isBroken { get { return pageDefence.obj.fBuffTimer < fBrokenEndTime; } }
    private bool isFightable { get { return eType == RoomType.eFight; } }

    // Fight room action
    private float fightPosStartY = -45;
    /// <summary>
    /// The vertical band that fight units are spread across. The dark road room flips it to 80 down
    /// to -90 in InitRoom.
    /// </summary>
    private float fightPosEndY = 40;
    /// <summary>
    /// In normal rooms heroes stand 25 right of centre and monsters 25 left. In the dark road room
    /// heroes stand at 0 and monsters at -105.
    /// </summary>
    private float fHeroPosX { get { return eRoom == CALMENO.RoomKey.eDarkRoad ? 0 : 25; } }
    private float fMonsterPosX { get { return eRoom == CALMENO.RoomKey.eDarkRoad ? -105 : -25; } }
    private bool bTrapAllStop;

    /// <summary>
    /// Trigger counter for the eReturn trap; it is reset to 0 each time a unit is sent back.
    /// </summary>
    private int nCharge;

    /// <summary>
    /// Rebuilt from scratch by RefreshAura with no duplicate keys; CheckAura reads them.
    /// </summary>
    public List<SkillKey> listHeroAura = new List<SkillKey>();
    public List<SkillKey> listMonsterAura = new List<SkillKey>();

    [HideInInspector]
    public int nAdjacentBattle;
    [HideInInspector]
    public int nAdjacentTrap;
    [HideInInspector]
    public int nAdjacentFunction;
    /// <summary>
    /// Set by RefreshAura when any adjacent room is eDoubleTrap. It makes the trap loop in
    /// OnUnitRoomEnter run twice.
    /// </summary>
    private bool bDoubleTrap;

    /// <summary>
    /// Must run before any other member is used. It sets the area's back-reference to this room,
    /// and bUsable only greys the image: whether entries do anything is decided later from the
    /// player area's isUsable flag.
    /// </summary>
    public void InitRoom(Area _area, RoomKey _type, bool bUsable)
    {
        scArea = _area;
        scArea.scRoom = this;

        if(_type == RoomKey.eDarkRoad)
        {
            // The dark road room hides the area sprite and widens the build-check marker and
            // collider to fit its larger footprint.
            scArea.srArea.enabled = false;
            scArea.goBuildChk.transform.localPosition = new Vector2(-60, 5);
            scArea.goBuildChk.transform.localScale = new Vector2(2, 2);
            scArea.vBuildChkScale = scArea.goBuildChk.transform.localScale;
            scArea.boxCollider.size = new Vector3(200, 180);
            scArea.boxCollider.center = new Vector3(-60, 0);
        }

        eRoom = _type;
        nTrapAtkUpgCnt = 0;

        if (eRoom.Equals(RoomKey.eDarkRoad))
        {
            scArea.srAreaFrame.sprite = ResourceMgr.GetEtcSprite("MWRoom");
        }
        else
        {
            // The int overload of Random.Range excludes the upper bound, so this picks frame
            // sprite Room0, Room1 or Room2. The frame renderer is switched off right after it is
            // assigned.
            int rand = UnityEngine.Random.Range(0, 3);
            scArea.srAreaFrame.sprite = ResourceMgr.GetEtcSprite("Room" + rand);
            
            scArea.srAreaFrame.enabled = false;

            var spr = ResourceMgr.GetRoomSprite(eRoom.ToString());
            // Falls back to the eFightRoom sprite when no room sprite is named after the room key.
            if (spr == null)
            {
                srRoomImage.sprite = ResourceMgr.GetRoomSprite("eFightRoom");
            }
            else
            {
                srRoomImage.sprite = ResourceMgr.GetRoomSprite(eRoom.ToString());
            }
        }
        if (!bUsable)
        {
            srRoomImage.color = Color.gray;
        }
        transform.localPosition = Vector3.zero;

        var data = BData.GetRoom(eRoom);
        nBatchHero = data.nBatchHero;
        nBatchMonster = data.nBatchMonster;

        eType = data.eRoomType;

        // With the flipped band the gap becomes positive, so units are laid out downward from 80
        // instead of upward from -45.
        if (data.eRoomKey == RoomKey.eDarkRoad)
        {
            fightPosStartY = 80;
            fightPosEndY = -90;
        }

        // 리스트 초기화
        listMonster = new List<Unit>();
        listHero = new List<Unit>();

        listRoomInoutPos = new List<Vector3>();
        // Each entry/exit point is the waypoint moved back against its direction by fRoomInterval.
        // For example, waypoint (100,0), direction (1,0) and interval 30 give (70,0,0).
        // listWayPointDir must have at least as many entries as listWayPointPos.
        for(int i = 0; i < scArea.listWayPointPos.Count; i++)
        {
            float fx = scArea.listWayPointPos[i].x + (-scArea.listWayPointDir[i].x * scArea.fRoomInterval);
            float fy = scArea.listWayPointPos[i].y + (-scArea.listWayPointDir[i].y * scArea.fRoomInterval);
            listRoomInoutPos.Add(new Vector3(fx, fy, 0));
        }
    }

    /// <summary>
    /// Takes a monster object from pageDefence.obj, activates it and names it
    /// "&lt;areaUID&gt;_Monster_&lt;count&gt;". It adds the monster to listMonster before
    /// positioning so the fight layout includes it, and calls SetUnit last.
    /// </summary>
    public Unit CreateMonster(PlayerMonsterData mon)
    {
        bool isMW = false;
        Unit newUnit = pageDefence.obj.GetMonsterPrefab();
        newUnit.gameObject.SetActive(true);
        newUnit.transform.name = scArea.uAreaUID.ToString() + "_Monster_" + listMonster.Count;
        newUnit.transform.localScale = Vector2.one;
        listMonster.Add(newUnit);

        if (eRoom.Equals(RoomKey.eDarkRoad))
        {
            // isMW is set only in the dark road room, from comparing mon with GC.current.dataMW.
            isMW = (mon == GC.current.dataMW);

            // 던전 객체 포지션 위치 지정
            Vector3 vMWPos = transform.position;
            // The default dark road spot is 90 left of and 5 below the room. In a fight room the
            // relayout that follows overwrites it.
            vMWPos.x = vMWPos.x - 90;
            vMWPos.y = vMWPos.y - 5;
            newUnit.transform.position = newUnit.vMyObjDefalutPos = vMWPos;
        }

        // 포지션 지정
        if (eType.Equals(RoomType.eFight))
        {
            // 전투룸일 경우 룸에서 자동으로 배치
            RefreshFightPosForMonster();
        }
        else
        {
            // Non-fight rooms put the monster on the room's own position.
            Vector3 vMonstPos = transform.position;
            newUnit.transform.position = newUnit.vMyObjDefalutPos = vMonstPos;
        }

        newUnit.SetUnit(mon.sID, mon.nLevel, mon.byGrade, scArea, mon.uID, isMW);
        return newUnit;
    }

    /// <summary>
    /// Called at the end of RefreshAura so that changed auras reach every unit's stats.
    /// </summary>
    public void RefreshStatAllUnit()
    {
        // 영웅 갱신
        for (int i = 0; i < listHero.Count; i++)
        {
            listHero[i].RefreshStat();
        }
        // 몬스터 갱신
        for (int i = 0; i < listMonster.Count; i++)
        {
            listMonster[i].RefreshStat();
        }
    }

    /// <summary>
    /// 히어로가 건설된 방에 진입하면 작동됨
    /// </summary>
    public void OnUnitRoomEnter(Unit unit)
    {
        // One slow stack is used up on every room entry, before the usability check.
        if (unit.CheckBuff(BuffKey.eSlow))
        {
            unit.ReduceBuff(BuffKey.eSlow, 1);
        }

        // In an unusable room the unit just stops moving. No room effect, dark road hook or sound
        // runs.
        if (!GC.GetPlayerAreaData(scArea.uAreaUID).isUsable)
        {
            unit.eMoving = Unit.MovingState.eNone;
            return;
        }

        var data = BData.GetRoom(eRoom);

        List<Unit> targetList = new List<Unit>();

        switch (eType)
        {
            // Only heroes are handled here. A monster entering a fight room still reaches the dark
            // road hook and the sound at the end.
            case RoomType.eFight:
                if (unit.isHero)
                {
                    // The eLastResort relic gives the dark road unit rage whenever a hero enters
                    // that room, even one that then skips the fight.
                    if (GC.CheckRelic(RelicKey.eLastResort)
                            && eRoom.Equals(RoomKey.eDarkRoad))
                    {
                        pageDefence.obj.MWUnit.AddBuff(BuffKey.eRage, GC.GetRelicValue01ToInt(RelicKey.eLastResort));
                    }

                    // 방에 적 몬스터가 없다면 진입 스킵
                    if (listMonster.Count < 1)
                    {
                        // With no monsters to fight, the hero only stops. It still gets the room
                        // buffs, spike damage and betray damage below, because those run after
                        // this if/else chain.
                        unit.eMoving = Unit.MovingState.eNone;
                    }
                    // 입장한 적이 제한인원을 넘었고 던전 방이 아닐 경우
                    else if (listHero.Count >= nBatchHero && eRoom != RoomKey.eDarkRoad)
                    {
                        // 다음 무브포인으로 이동 시작
                        unit.fMoveTimer = 1;
                        // In a full room the hero is put on its current move point and its move
                        // timer set to 1, without joining listHero.
                        unit.transform.position = unit.listMovePoint[unit.nMovePointIdx];
                        unit.eMoving = Unit.MovingState.eNone;
                    }
                    else
                    {
                        // 은신 무시
                        if (unit.CheckBuff(BuffKey.eHide))
                        {
                            // 다음 무브포인으로 이동 시작
                            unit.fMoveTimer = 1;
                            // A hidden hero spends one eHide stack and leaves right away. The
                            // return skips the buffs, relics, dark road hook and sound.
                            unit.transform.position = unit.listMovePoint[unit.nMovePointIdx];
                            unit.ReduceBuff(BuffKey.eHide, 1);
                            unit.eMoving = Unit.MovingState.eNone;
                            return;
                        }

                        // 적이 들어왔을 경우 영웅 리스트에 포함시킴
                        listHero.Add(unit);
                        // 몬스터 스킬 효과를 적에게 부여

                        for (int i = 0; i < listMonster.Count; i++)
                        {
                            if (listMonster[i].CheckSkill(SkillKey.eNightmare))
                            {
                                unit.AddBuff(SkillKey.eNightmare);
                            }
                            if (listMonster[i].CheckSkill(SkillKey.eArachne))
                            {
                                unit.AddBuff(SkillKey.eArachne);
                            }
                            if (listMonster[i].CheckSkill(SkillKey.eShiva))
                            {
                                unit.AddBuff(SkillKey.eShiva);
                            }
                        }

                        // The hero is already in listHero, so its aura skills are counted before
                        // the layout is redone.
                        RefreshAura();

                        // 배틀 포지션 갱신
                        RefreshFightPosForHero();

                        if (unit != null)
                        {
                            // Puts the hero and every monster not already fighting into battle
                            // state.
                            unit.SetState(Unit.State.eBattle);

                            for(int i = 0; i < listMonster.Count; i++)
                            {
                                if (listMonster[i].eState != Unit.State.eBattle)
                                {
                                    listMonster[i].SetState(Unit.State.eBattle);
                                }
                            }
                        }
                    }

                    // 버프 일괄 적용

                    if (data.eBuffTarget.Equals(TargetFindType.eVisitor))
                    {
                        targetList.Add(unit);
                    }
                    else
                    {
                        targetList = pageDefence.obj.GetTarget(scArea.uAreaUID, unit.isHero, data.eBuffTarget,
                            1, unit);
                    }

                    for (int i = 0; i < targetList.Count; i++)
                    {
                        targetList[i].AddBuff(this);

                        if (!string.IsNullOrEmpty(data.strEffect))
                        {
                            ParticleMgr.Play(data.strEffect, targetList[i].transform.position);                        
                        }
                    }

                    if (GC.CheckRelic(RelicKey.eSpike))
                    {
                        // Spike damage goes straight to SetDamage without CalcTakeDamage, unlike
                        // trap damage.
                        unit.SetDamage(BData.GetRelic(RelicKey.eSpike).fValue01);
                    }

                    if (data.eRoomKey.Equals(RoomKey.eBetray))
                    {
                        // Living heroes are gathered first and then each takes fValue1 through
                        // SetDamage directly. The entering hero is included only if it joined
                        // listHero.
                        List<Unit> listSurvivalHero = new List<Unit>();
                        for (int i = 0; i < listHero.Count; i++)
                        {
                            if (listHero[i].isDead)
                                continue;

                            listSurvivalHero.Add(listHero[i]);
                        }
                        for (int i = 0; i < listSurvivalHero.Count; i++)
                        {
                            listSurvivalHero[i].SetDamage(fValue1);
                        }
                    }
                }
                break;

            // Applies to any unit that enters, hero or monster.
            case RoomType.eFunction:
            case RoomType.eShrine:

                switch(eRoom)
                {
                    case RoomKey.eResearch:
                        // A shared research counter goes up by one per entry. When it reaches 200
                        // it drops by 200 and one random monster with byGrade at most 3 gains a
                        // grade. The copy taken before the increment is shown next to the changed
                        // monster. If no monster qualifies, the 200 is still spent.
                        GC.AddInt(ValueKey.eResearch, 1);
                        if(GC.GetInt(ValueKey.eResearch) >= 200)
                        {
                            GC.AddInt(ValueKey.eResearch, -200);
                            List<PlayerMonsterData> listMonsterData = new List<PlayerMonsterData>(GC.current.dictMonster.Values);
                            List<PlayerMonsterData> listCopy = new List<PlayerMonsterData>();
                            for(int i = 0; i < listMonsterData.Count; i++)
                            {
                                if (listMonsterData[i].byGrade <= 3)
                                {
                                    listCopy.Add(listMonsterData[i]);
                                }
                            }
                            if (listCopy.Count > 0)
                            {
                                PlayerMonsterData target = listCopy[UnityEngine.Random.Range(0, listCopy.Count)];
                                PlayerMonsterData from = target.copy;
                                target.nGrade++;
                                pageDefence.obj.ShowChangeMonster(from, target);
                            }
                        }
                        break;
                }

                if (data.eBuffTarget.Equals(TargetFindType.eVisitor))
                {
                    targetList.Add(unit);
                }
                else
                {
                    targetList = pageDefence.obj.GetTarget(scArea.uAreaUID, unit.isHero, data.eBuffTarget,
                        1, unit);
                }

                for (int i = 0; i < targetList.Count; i++)
                {
                    targetList[i].AddBuff(this);
                }

                if (eRoom == RoomKey.eHeal)
                {
                    // eHeal refills HP to fFixMaxHP; ePurify and eBless also clear every debuff.
                    unit.fCurrentHP = unit.fFixMaxHP;
                }
                else if(eRoom == RoomKey.ePurify || eRoom == RoomKey.eBless)
                {
                    unit.fCurrentHP = unit.fFixMaxHP;
                    unit.RemoveDebuffAll();
                }

                // Dead units keep their movement state.
                if (!unit.isDead)
                {
                    unit.eMoving = Unit.MovingState.eNone;
                }

                if (!string.IsNullOrEmpty(data.strEffect))
                {
                    ParticleMgr.Play(data.strEffect, unit.transform.position);
                }
                break;

            case RoomType.eTrap:
                bool bIsDead = false;

                // The ePopBox fear applies only on a unit's first trap, tracked by its bTrapIn
                // flag.
                if (GC.CheckRelic(RelicKey.ePopBox) && !unit.bTrapIn)
                {
                    unit.AddBuff(BuffKey.eFear, GC.GetRelicValue01ToInt(RelicKey.ePopBox));
                    unit.bTrapIn = true;
                }

                int cnt = 0;
                // Runs once, or twice when an adjacent room is eDoubleTrap. Each evade breaks out
                // of the whole loop, so an evade on the first pass also cancels the second.
                while (cnt < (bDoubleTrap ? 2 : 1))
                {
                    targetList.Clear();

                    // GetDifficultValue(4) is used as the evade chance, and a roll equal to it
                    // also evades.
                    if (GC.GetRandom(0f, 1f) <= GC.GetDifficultValue(4))
                    {
                        pageDefence.obj.ShowUnitStateText("EVADE", unit.transform.position);
                        break;
                    }

                    if (unit.CheckBuff(BuffKey.eTrapevade))
                    {
                        // A trap-evade stack dodges the trap and is used up, unless the eGuideMap
                        // relic roll succeeds. In that case the trap fires and the stack stays.
                        if (!GC.CheckRelic(RelicKey.eGuideMap) || !(UnityEngine.Random.Range(0f, 1f) < GC.GetRelicValue01(RelicKey.eGuideMap)))
                        {
                            pageDefence.obj.ShowUnitStateText("EVADE", unit.transform.position);
                            unit.ReduceBuff(BuffKey.eTrapevade, 1);
                            break;
                        }
                    }

                    // Picks this pass's targets. eThunder and eChainLightning take random units,
                    // area traps take every unit in or next to this area, and any other key hits
                    // only the entering unit.
                    switch (eRoom)
                    {
                        case RoomKey.eThunder:
                            targetList = pageDefence.obj.GetRandomUnit(true, 1);
                            break;
                        case RoomKey.eChainLightning:
                            targetList = pageDefence.obj.GetRandomUnit(true, Mathf.RoundToInt(fValue1));
                            break;
                        case RoomKey.ePhosgene:
                        case RoomKey.eStaticField:
                        case RoomKey.eElectricLeakage:     // 감전(이속감소에 비례한 데미지)
                        case RoomKey.eExplode:            // 폭파 
                            targetList = pageDefence.obj.GetAdjacentUnit(scArea.uAreaUID, true);
                            break;
                        case RoomKey.eMeteor:
                        case RoomKey.eSkewer:
                        case RoomKey.eArrowrain:
                            targetList = pageDefence.obj.GetUnitInArea(scArea.uAreaUID, true);
                            break;
                        case RoomKey.eMultishot:
                            List<Unit> listTarget = pageDefence.obj.GetUnitInArea(scArea.uAreaUID, true);
                            // Takes the first round(fValue1) units in the area. For example,
                            // fValue1 2.6 asks for 3; with only 2 units present both are hit and
                            // the loop stops at the list end.
                            for (int i = 0; i < Mathf.RoundToInt(fValue1); i++)
                            {
                                if (listTarget.Count < 1)
                                {
                                    break;
                                }
                                if (listTarget.Count - 1 < i)
                                {
                                    break;
                                }

                                targetList.Add(listTarget[i]);
                            }
                            break;
                        default:
                            // 해당안됨. 진입한 유닛을 타겟으로 지정
                            targetList.Add(unit);
                            break;
                    }

                    for (int i = 0; i < targetList.Count; i++)
                    {
                        // Records whether the target was dead before this hit, so the eTrapCoin
                        // gold is paid only for kills made by the trap.
                        bIsDead = targetList[i].isDead;

                        // The live fDamage is used only when the static record's damage is
                        // positive. Rooms with zero base damage deal none and only apply their
                        // buff.
                        float fResultDmg = data.fDamage > 0 ? fDamage : 0;

                        if (eRoom.Equals(RoomKey.eElectricLeakage))
                        {
                            // The damage uses the entering unit's shock stacks for every target.
                            // For example, 4 stacks with fValue1 5 gives 20 before the random
                            // roll. Those stacks are removed after the loop.
                            fResultDmg = unit.GetBuffStack(BuffKey.eShock) * fValue1;
                        }
                        else if (eRoom.Equals(RoomKey.eExploit))
                        {
                            // 의료(det.fValue1)만큼 회복
                            pageDefence.obj.OnUnitHeal(pageDefence.obj.MWUnit, fValue1);
                            ParticleMgr.Play("Healing", pageDefence.obj.MWUnit.transform.position);
                        }
                        if (fResultDmg > 0)
                        {
                            // 데이터 따로 조정
                            if (GC.CheckRelic(RelicKey.eUnknowRelic14))
                            {
                                // Multiplies damage by 1 + min(cap, triggers × step). For example,
                                // with a step of 0.05, a cap of 0.5 and 4 earlier triggers the
                                // factor is 1.2; from 10 triggers on it stays at 1.5.
                                fResultDmg *= (1 + Mathf.Min(GC.GetRelicValue02(RelicKey.eUnknowRelic14), nTrapAtkUpgCnt
                                    * GC.GetRelicValue01(RelicKey.eUnknowRelic14)));
                            }

                            switch (eRoom)
                            {
                                case RoomKey.eIgnite: fResultDmg += targetList[i].GetBuffStack(BuffKey.eBurn); break;
                                case RoomKey.eCombust: fResultDmg += targetList[i].GetBuffStack(BuffKey.eBurn) * 2; break;
                                // The factor is 4 − 3 × HP rate: ×1 at full HP, ×2.5 at half HP
                                // and close to ×4 near death.
                                case RoomKey.eGillotin: fResultDmg = fResultDmg * (4 - (targetList[i].fHpRate * 3)); break;
                                case RoomKey.eMeteor: if (targetList[i].CheckBuff(BuffKey.eSlow)) { fResultDmg *= 2; } break;
                                case RoomKey.eRock: if (targetList[i].CheckBuff(BuffKey.eSlow)) { fResultDmg *= 3; } break;
                                // eHole only stuns for 0.5 s and leaves damage unchanged. eSkewer
                                // stuns the entering unit longer than bystanders.
                                case RoomKey.eHole: /* 타겟이 멈춘다. */ targetList[i].SetStiffTime(0.5f); break;

                                case RoomKey.eSkewer:
                                    if (targetList[i] == unit)
                                    {
                                        targetList[i].SetStiffTime(0.25f);
                                    }
                                    else
                                    {
                                        targetList[i].SetStiffTime(0.15f);
                                    }
                                    break;
                                case RoomKey.eBlitz:
                                    if (targetList[i].CheckBuff(BuffKey.eConfuse) || targetList[i].CheckBuff(BuffKey.eCharm))
                                    {
                                        fResultDmg *= fValue1;
                                    }
                                    break;
                            }

                            // The damage is rolled between half and the full amount and passed
                            // through CalcTakeDamage. Daze then doubles it and uses one stack, and
                            // the slow relic multiplies it by 1 plus the relic value.
                            float dmg = targetList[i].CalcTakeDamage(UnityEngine.Random.Range(fResultDmg * 0.5f, fResultDmg));
                            if (targetList[i].CheckBuff(BuffKey.eDaze))
                            {
                                dmg *= 2;
                                targetList[i].ReduceBuff(BuffKey.eDaze, 1);
                            }

                            // 유물 - 슬로우 상태의 적이 함정에 닿으면 60/70...%만큼 추가 피해
                            if (GC.CheckRelic(RelicKey.eSlowIncTrapDmg) && targetList[i].CheckBuff(BuffKey.eSlow))
                            {
                                dmg *= 1 + GC.GetRelicValue01(RelicKey.eSlowIncTrapDmg);
                            }

                            targetList[i].SetDamage(dmg);
                            ParticleMgr.Play("HitLine", targetList[i].transform.position);

                            // 함정에 취약(진입)당할 시 데미지보충
                            // 한대 맞으면 취약 해제
                            if (targetList[i].CheckBuff(BuffKey.eVulnerable))
                            {
                                // Each hit on a vulnerable target uses up one eVulnerable stack.
                                targetList[i].ReduceBuff(BuffKey.eVulnerable, 1);
                            }
                        }

                        // 사망한 대상이 있고 해당 유물 패시브 있으면 gold를 획득
                        if (!bIsDead && targetList[i].isDead 
                            && GC.CheckRelic(RelicKey.eTrapCoin))
                        {
                            pageDefence.obj.nBattleGold += (long)GC.GetRelicValue01(RelicKey.eTrapCoin);
                        }

                        // 상태이상 효과 
                        targetList[i].AddBuff(this);

                        // targetList 타겟이 죽었더라도 자기한테 이펙트는 해야함
                        if (!string.IsNullOrEmpty(data.strEffect))
                        {
                            ParticleMgr.Play(data.strEffect, targetList[i].transform.position);                            
                        }

                        switch (eRoom)
                        {
                            case RoomKey.eReturn:
                                // Counts hits. Once nCharge has reached round(fValue1) and the
                                // target has not been returned yet, the target is sent back to
                                // just past the dungeon entrance and the counter resets. For
                                // example, with fValue1 3 every fourth hit returns a unit; a hit
                                // on an already-returned target still adds to the counter.
                                if (nCharge >= Mathf.Round(fValue1)
                                    && !targetList[i].bReturned)
                                {
                                    targetList[i].transform.position = pageDefence.obj.vDgEnterPosi + new Vector2(scArea.fRoomInterval, 0);
                                    targetList[i].SetState(Unit.State.eStart);
                                    targetList[i].bReturned = true;

                                    nCharge = 0;
                                }
                                else
                                {
                                    nCharge++;
                                }
                                break;
                            case RoomKey.eExtract:
                                // A shared extract counter goes up by one per target hit. At 100
                                // it drops by 100 and the first monster in dictionary order that
                                // has no bUpgrade flag is marked upgraded and shown.
                                GC.AddInt(ValueKey.eExtract, 1);
                                if (GC.GetInt(ValueKey.eExtract) >= 100)
                                {
                                    GC.AddInt(ValueKey.eExtract, -100);
                                    List<PlayerMonsterData> listMonsterData = new List<PlayerMonsterData>(GC.current.dictMonster.Values);
                                    for (int q = 0; q < listMonsterData.Count; q++)
                                    {
                                        if (listMonsterData[q].bUpgrade)
                                            continue;

                                        listMonsterData[q].bUpgrade = true;
                                        pageDefence.obj.ShowUpgradeMonster(listMonsterData[q]);
                                        break;
                                    }
                                }
                                break;
                        }
                    }
                    cnt++;
                }
                // 메뉴얼 유물
                if(GC.CheckRelic(RelicKey.eOldPicture) &&
                    !unit.bReturned && GC.GetRandom(0f, 1f) < GC.GetRelicValue01(RelicKey.eOldPicture))
                {
                    unit.transform.position = pageDefence.obj.vDgEnterPosi + new Vector2(scArea.fRoomInterval, 0);
                    unit.SetState(Unit.State.eStart);
                    unit.bReturned = true;
                }
                if (eRoom == RoomKey.eElectricLeakage)
                {
                    // Removes the shock stacks that eElectricLeakage has just turned into damage.
                    unit.RemoveBuffByType(BuffKey.eShock);
                }

                if (!unit.isDead)
                {
                    unit.eMoving = Unit.MovingState.eNone;
                }

                nTrapAtkUpgCnt++;
                break;
        }

        // Runs after any room-type branch unless the entry returned early.
        if(data.eRoomKey.Equals(RoomKey.eDarkRoad))
        {
            pageDefence.obj.OnMWRoomEnter(unit);
        }

        if (!string.IsNullOrEmpty(data.strSound))
        {
            UIMgr.PlaySoundOneShot(data.strSound);
        }
    }

    /// <summary>
    /// Spreads the heroes evenly between the band ends. With the default band and 2 heroes the gap
    /// is -85/3 ≈ -28.3, giving y ≈ -16.7 and 11.7. Null entries are removed from listHero as they
    /// are met.
    /// </summary>
    public void RefreshFightPosForHero()
    {
        float fGap = (fightPosStartY - fightPosEndY)
               / (listHero.Count + 1);
        // 전투 위치 지정
        for (int i = 0; i < listHero.Count; i++)
        {
            if (listHero[i] == null)
            {
                listHero.RemoveAt(i);
                continue;
            }
            float fCalcPosY = fightPosStartY - (fGap * (i + 1));
            Vector3 vPos = pageDefence.obj.MapLocalPosToWorldPos(transform.position
                , new Vector3(fHeroPosX, fCalcPosY, 1));
            listHero[i].transform.position = vPos;
            listHero[i].vMyObjDefalutPos = vPos;
            // Sort order drops by 10 per unit of height, so lower units draw in front. Heroes get
            // -1 and monsters +1, so at equal height a monster draws over a hero.
            listHero[i].srChildSprite.sortingOrder = (int)(listHero[i].nDefalutSortOrder - (listHero[i].vMyObjDefalutPos.y * 10)) - 1;
        }
    }

    /// <summary>
    /// The dark road unit is pinned at y 0 and x fMonsterPosX. The other monsters are spaced with
    /// their own counter, but the gap is divided by the full list count, which includes that unit.
    /// In the dark road room they sit 35 further right, at -70.
    /// </summary>
    public void RefreshFightPosForMonster()
    {
        float fGap = (fightPosStartY - fightPosEndY)
               / (listMonster.Count + 1);
        // 전투 위치 지정
        int cnt = 0;
        for (int i = 0; i < listMonster.Count; i++)
        {
            float fCalcPosY = 0;
            float fCalcPosX = 0;
            if (pageDefence.obj.MWUnit != null && listMonster[i] == pageDefence.obj.MWUnit) 
            {
                fCalcPosY = 0;
                fCalcPosX = fMonsterPosX;
            }
            else
            {
                fCalcPosY = fightPosStartY - fGap * (cnt + 1);
                fCalcPosX = fMonsterPosX + (eRoom == RoomKey.eDarkRoad ? 35 : 0);
                cnt++;
            }
            Vector3 vPos = pageDefence.obj.MapLocalPosToWorldPos(transform.position
                   , new Vector3(fCalcPosX, fCalcPosY, 1));
            listMonster[i].transform.position = vPos;
            listMonster[i].vMyObjDefalutPos = vPos;
            listMonster[i].srChildSprite.sortingOrder = (int)(listMonster[i].nDefalutSortOrder - (listMonster[i].vMyObjDefalutPos.y * 10)) + 1;
        }
    }

    /// <summary>
    /// Only deactivates the monsters; listMonster keeps its entries.
    /// </summary>
    public void DeleteAllMosnter()
    {
        // 방의 몬스터 전부 비활성화
        for (int i = 0; i < listMonster.Count; i++)
        {
            listMonster[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Removes the dead unit from its roster and redoes that side's layout. Everything after the
    /// UI-type check runs only while the dungeon UI is in battle mode.
    /// </summary>
    public void OnUnitDeadInRoom(Unit unit)
    {
        // 유닛 사망시 자기 리스트에서 삭제
        if (unit.isHero)
        {
            listHero.Remove(unit);

            RefreshFightPosForHero();
        }
        else
        {
            listMonster.Remove(unit);

            RefreshFightPosForMonster();
        }

        // 던전 화면이 방어중이 아니라면 여기서 리턴
        if (GC.eDungeonUIType != CALMENO.UIActionType.eBattle)
            return;

        if (unit.isHero)
        {
            if (eRoom.Equals(RoomKey.eSacrifice))
            {
                // eSacrifice heals the dark road unit by fValue1 for each hero that dies here.
                pageDefence.obj.OnUnitHeal(pageDefence.obj.MWUnit, fValue1);
            }
        }

        // Every remaining unit on both sides is told of the death.
        for (int i = 0; i < listHero.Count; i++)
        {
            listHero[i].OnUnitDead();
        }
        for (int i = 0; i < listMonster.Count; i++)
        {
            listMonster[i].OnUnitDead();
        }

        // Corpsebomb damages the dead unit's own side, which is still in this room's rosters, by
        // its stack count.
        if (unit.CheckBuff(BuffKey.eCorpsebomb))
        {
            GiveDamageToSide(unit.isHero, unit.GetBuffStack(BuffKey.eCorpsebomb));
        }

        switch(eRoom)
        {
            case RoomKey.eScream:
                // eScream scares every hero in the dungeon, not just this room's heroes.
                List<Unit> allHero = pageDefence.obj.listAllHero;
                for (int i = 0; i < allHero.Count; i++)
                {
                    allHero[i].AddBuff(BuffKey.eFear, Mathf.RoundToInt(fValue1));
                }
                break;
        }

        RefreshBattleState();
        RefreshAura();
    }

    /// <summary>
    /// Copies the chosen roster first and loops over that copy. Dead units are skipped, and
    /// everyone else takes fDmg after CalcTakeDamage.
    /// </summary>
    public void GiveDamageToSide(bool isHero, float fDmg)
    {
        List<Unit> listTarget = new List<Unit>();
        // 영웅 몬스터 비교해서 적용받는 리스트 결정
        if (isHero)
        {
            listTarget.AddRange(listHero);
        }
        else
        {
            listTarget.AddRange(listMonster);
        }

        // 영웅 목록을 받아서 일괄 처리
        for (int i = 0; i < listTarget.Count; i++)
        {
            if (listTarget[i].isDead) continue;

            listTarget[i].SetDamage(listTarget[i].CalcTakeDamage(fDmg));
        }
    }

    /// <summary>
    /// Only the hero roster is changed here; the unit's own BattleLeave runs before the relayout.
    /// </summary>
    public void OnUnitBattleLeave(Unit _unit)
    {
        // 배틀중인 히어로 리스트에서 제거
        listHero.Remove(_unit);

        _unit.BattleLeave();

        RefreshFightPosForHero();
        RefreshBattleState();
        RefreshAura();
    }

    /// <summary>
    /// Like a death, but with no death effects: the unit just leaves its roster and the room is
    /// refreshed.
    /// </summary>
    public void OnUnitRetreat(Unit _unit)
    {
        if (_unit.isHero)
        {
            listHero.Remove(_unit);
            RefreshFightPosForHero();
        }
        else
        {
            listMonster.Remove(_unit);
            RefreshFightPosForMonster();
        }

        RefreshBattleState();
        RefreshAura();
    }

    /// <summary>
    /// No heroes puts every monster in idle state. No monsters makes every hero leave battle and
    /// empties listHero. When both rosters are empty, both steps run.
    /// </summary>
    private void RefreshBattleState()
    {
        if (listHero.Count <= 0)
        {
            for (int i = 0; i < listMonster.Count; i++)
            {
                listMonster[i].SetState(Unit.State.eIdle);
            }
        }
        if (listMonster.Count <= 0)
        {
            for (int i = 0; i < listHero.Count; i++)
            {
                listHero[i].BattleLeave();
            }

            // 목록도 초기화
            listHero.Clear();
        }
    }

    /// <summary>
    /// Alive means fCurrentHP above 0, not the isDead flag.
    /// </summary>
    public List<Unit> GetLiveMonsterInRoom()
    {
        List<Unit> ret = new List<Unit>();
        for (int i = 0; i < listMonster.Count; i++)
        {
            if (listMonster[i].fCurrentHP > 0)
            {
                ret.Add(listMonster[i]);
            }
        }
        return ret;
    }

    /// <summary>
    /// Only ever extends the broken period. For example, with the timer at 10 and an end time of
    /// 20, SetBroken(5) gives 15 and the end stays at 20.
    /// </summary>
    public void SetBroken(float fTime)
    {
        float fNewEnd = pageDefence.obj.fBuffTimer + fTime;
        if (fBrokenEndTime < fNewEnd)
        {
            fBrokenEndTime = fNewEnd;
        }
    }

    public void RefreshAura()
    {
        listHeroAura.Clear();
        listMonsterAura.Clear();
        List<SkillKey> listNewKey = new List<SkillKey>();
        List<RoomKey> listAdjacentRoom = pageDefence.obj.GetAdjacentRoom(scArea.uAreaUID);

        // 인접한 방 체크
        nAdjacentBattle = nAdjacentTrap = nAdjacentFunction = 0;
        // Adjacency is re-read from pageDefence.obj on every call, so placing rooms nearby changes
        // bDoubleTrap and the counts the next time this runs.
        bDoubleTrap = listAdjacentRoom.Contains(RoomKey.eDoubleTrap);

        for (int i = 0; i < listAdjacentRoom.Count; i++)
        {
            // Shrine rooms and other types are not counted.
            switch(BData.GetRoom(listAdjacentRoom[i]).eRoomType)
            {
                case RoomType.eFight: nAdjacentBattle++; break;
                case RoomType.eTrap: nAdjacentTrap++; break;
                case RoomType.eFunction: nAdjacentFunction++; break;
            }
        }

        // 몬스터 오라 체크
        for (int i = 0; i < listMonster.Count; i++)
        {
            // Aura skills are gathered from every unit on each side and then reduced to unique
            // keys.
            listNewKey.AddRange(listMonster[i].GetAuraSkills());
        }
        for (int i = 0; i < listNewKey.Count; i++)
        {
            if (!listMonsterAura.Contains(listNewKey[i]))
            {
                listMonsterAura.Add(listNewKey[i]);
            }
        }        
        // 히어로 오라 체크
        listNewKey.Clear();
        for (int i = 0; i < listHero.Count; i++)
        {
            listNewKey.AddRange(listHero[i].GetAuraSkills());
        }
        for (int i = 0; i < listNewKey.Count; i++)
        {
            if (!listHeroAura.Contains(listNewKey[i]))
            {
                listHeroAura.Add(listNewKey[i]);
            }
        }

        RefreshStatAllUnit();
    }

    /// <summary>
    /// 대상이 해당 오라를 제공받는지 여부를 리턴
    /// </summary>
    public bool CheckAura(bool isHero, bool isFriendly, SkillKey eSkill)
    {
        if (isHero == isFriendly)
        {
            return listHeroAura.Contains(eSkill);
        }
        else
        {
            return listMonsterAura.Contains(eSkill);
        }
    }
    /// <summary>
    /// Returns the skill's fValue01 when the aura is present and 0 otherwise. Several providers of
    /// the same aura do not stack, because the lists hold unique keys.
    /// </summary>
    public float GetAuraFactor(bool isHero, bool isFriendly, SkillKey eSkill)
    {
        if(CheckAura(isHero, isFriendly, eSkill))
        {
            return BData.GetSkill(eSkill).fValue01;
        }
        return 0;
    }
}
