/*
 * Runs the battle rules of the defence page. A unit's turn enters OnUnitAction, which sends one
 * skill to damage, heal or buff handling. Each of those picks targets through GetTarget and
 * applies the results to units. After every landed hit, OnUnitDamaged adds on-hit effects, thorns,
 * room effects and damage-triggered skills. Deaths go through OnKillUnit and OnUnitDead, which
 * grant mana and relic effects and prune listAllUnit, and CheckBattleOver turns a cleared hero
 * side into the victory sequence followed by a delayed switch to night. The rest holds
 * presentation helpers: pooled floating text, a retreat animation, and top-bar menus that snapshot
 * the UI with BackupUI before opening and restore it with RollbackUI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class pageDefence : UIMgr
{
    public void OnUnitAction(Unit unit, CALMENO.SkillKey eSkill)  //유닛 행동처리
    {
        // A dead unit or one with no area returns here without calling OnUnitEndAction, so nothing
        // past this point runs for it, including mana gain and the end-of-action hook.
        if (unit.isDead) { return; }

        if (unit.nowArea == null) { return; }

        CALMENO.SkillData sData = BData.GetSkill(eSkill);

        // A stunned unit only shows the STUN text and skips its skill, but still falls through to
        // the mana gain and OnUnitEndAction below.
        if (unit.CheckBuff(CALMENO.BuffKey.eStun))  //스턴일땐 행동X
        {
            ShowUnitStateText("STUN", unit.transform.position);
        }
        else
        {
            // The plain attack shows no action caption; every other skill shows its name over the
            // unit.
            if (eSkill != CALMENO.SkillKey.eAttack)
            {
                ShowUnitActionText(sData.strName, unit.transform.position);
            }

            // The chain picks exactly one handler: damage wins over heal, and heal wins over buff.
            // A skill with both damage and buff keys gets its buffs applied per hit inside
            // OnSkillAttack instead.
            if (sData.fDamage != 0)
            {
                OnSkillAttack(unit, eSkill);
            }

            else if (sData.fHeal != 0)
            {
                OnSkillHeal(unit, eSkill);
            }

            else if (sData.arrBuffKey.Length > 0)
            {
                OnSkillBuff(unit, eSkill);
            }


            // These two skills also pull the unit out of the fight, but only when its area is a
            // real room (not eNone), because OnUnitBattleLeave indexes dictRoom directly.
            if (eSkill.Equals(CALMENO.SkillKey.eInvisibility) || eSkill.Equals(CALMENO.SkillKey.eSurvivalInstinct))
            {
                if (unit.nowArea != null && unit.nowArea.scRoom != null && unit.nowArea.scRoom.eRoom != CALMENO.RoomKey.eNone)
                {
                    OnUnitBattleLeave(unit, unit.nowArea.uAreaUID);
                }
            }

            if (!string.IsNullOrEmpty(sData.strSound))
            {
                PlaySoundOneShot(sData.strSound);
            }

            // The attack motion is skipped when the unit died during its own action, for example
            // from thorns reflected back at it.
            if (unit.isDead == false)
            {
                unit.SetAttackMotion(true);
            }
        }


        // Each action of the isMW unit adds 0.1 to GC.fMana. With the eVampLimit relic it also
        // stacks eVamp on MWUnit, whether or not the action was stunned.
        if (unit.isMW)
        {
            GC.fMana += 0.1f;

            // 유니크 유물
            if(GC.CheckRelic(CALMENO.RelicKey.eVampLimit))
            {
                MWUnit.AddBuff(CALMENO.BuffKey.eVamp, GC.GetRelicValue01ToInt(CALMENO.RelicKey.eVampLimit));
            }
        }

        // lastDealTarget is cleared before the end-of-action hook, so it only holds the last hit
        // target during the current action.
        unit.lastDealTarget = null;
        unit.OnUnitEndAction();
    }

    /// <summary>
    /// Applies the single-target heal to each list entry in order, with the same caster and skill
    /// for all.
    /// </summary>
    public void OnUnitHeal(List<Unit> list, float fHeal, Unit caster = null, CALMENO.SkillKey eSkill = CALMENO.SkillKey.eNone)
    {
        for(int i = 0; i < list.Count; i++)
        {
            OnUnitHeal(list[i], fHeal, caster, eSkill);
        }
    }

    /// <summary>
    /// The amount passes through two stages: the caster's CalcGiveHeal when there is a caster, then
    /// the target's CalcTakeHeal. The result is applied as negative damage through SetDamage.
    /// </summary>
    public void OnUnitHeal(Unit unit, float fHeal, Unit caster = null, CALMENO.SkillKey eSkill = CALMENO.SkillKey.eNone)  //유닛 회복처리
    {
        if (caster != null)
        {
            fHeal = caster.CalcGiveHeal(fHeal, eSkill);
        }

        fHeal = unit.CalcTakeHeal(fHeal, CALMENO.SkillKey.eNone);

        unit.SetDamage(-fHeal, false);
    }

    public void OnSkillAttack(Unit unit, CALMENO.SkillKey eSkill)   //스킬에 의한 피해 처리
    {
        // eNone is treated as a plain attack, so callers without a skill still get eAttack data.
        if (eSkill == CALMENO.SkillKey.eNone) { eSkill = CALMENO.SkillKey.eAttack; }

        CALMENO.SkillData sData = BData.GetSkill(eSkill);
        // 명중 실패했을 때
        bool bMiss = false;

        // attTarget is the number of distinct enemies hit per repeat, nRepeat is how many times
        // targeting is redone, and nBurnSkillCharge is how many hits one target takes.
        int attTarget = 1;
        int nRepeat = 1;
        int nBurnSkillCharge = 1;

        // The steel boomerang relic makes the isMW unit hit two targets. eCerberos below overrides
        // this with its own fValue01.
        if (unit.isMW && GC.CheckRelic(CALMENO.RelicKey.eSteelBoomerang)) { attTarget = 2; } // 스틸부메랑 유물
        if (sData.nRepeat != 0) { nRepeat = sData.nRepeat; }

        if(eSkill.Equals(CALMENO.SkillKey.eCerberos)) { attTarget = Mathf.RoundToInt(sData.fValue01); }


        // Targets are rechosen on every repeat, so a multi-repeat skill can hit different enemies
        // each time, or the same one again.
        for(int i = 0; i < nRepeat; i++)
        {
            List<Unit> lTarget = GetTarget(unit.nowArea.uAreaUID, unit.isHero, sData.eTarget, attTarget, unit, true);
            float fDmgForRefreshTime = 0;

            for(int j = 0; j < lTarget.Count; j++)
            {
                Unit targetUnit = lTarget[j];
                // Reset per target so that extra Cerberos hits apply only to burning targets. For
                // example, with fValue01 = 3, a burning target takes 3 hits and a non-burning one
                // takes 1.
                nBurnSkillCharge = 1;

                if(eSkill.Equals(CALMENO.SkillKey.eCerberos))
                {
                    if (targetUnit.CheckBuff(CALMENO.BuffKey.eBurn))
                    {
                        nBurnSkillCharge = Mathf.RoundToInt(sData.fValue01);
                    }
                }

                if (!string.IsNullOrEmpty( sData.strEffect))
                {
                    ParticleMgr.Play(sData.strEffect, targetUnit.transform.position);
                }

                for (int k = 0; k < nBurnSkillCharge; k++)
                {
                    // A target killed by an earlier hit in this loop takes no further hits.
                    if (targetUnit.isDead) { continue; }
                    bMiss = false;

                    // 2020-02-15 명중 실패 조건
                    // 2020-02-18 회피 조건

                    //실명 상태
                    if (!bMiss && unit.CheckBuff(CALMENO.BuffKey.eBlind))
                    {
                        // Blind makes the attacker miss. Evade is checked only if the attack has
                        // not already missed, and each evade that triggers spends one stack.
                        bMiss = true;
                    }
                    //회피 상태
                    if (!bMiss && targetUnit.CheckBuff(CALMENO.BuffKey.eEvade))
                    {
                        bMiss = true;
                        targetUnit.ReduceBuff(CALMENO.BuffKey.eEvade, 1);
                    }


                    // eMindEye cancels any miss, even one caused by evade, and the evade stack
                    // spent just above is not refunded.
                    if (unit.CheckSkill(CALMENO.SkillKey.eMindEye))
                    {
                        bMiss = false;
                    }

                    // 명중 성공시 처리
                    if (bMiss == false)
                    {
                        // The dead state is captured before damage, so OnKillUnit fires only for
                        // the hit that actually killed the target.
                        bool bTargetWasDead = targetUnit.isDead;

                        // Damage goes through CalcSkillDamage using the attacker's per-skill base.
                        // The same value is then passed to OnUnitDamaged for reactions such as the
                        // Fire Golem burn.
                        fDmgForRefreshTime = CalcSkillDamage(unit, targetUnit, unit.GetSkillDamage(eSkill), eSkill);

                        targetUnit.SetDamage(fDmgForRefreshTime, false);
                        OnUnitDamaged(unit, targetUnit, eSkill, fDmgForRefreshTime);

                        ParticleMgr.Play("HitLine", targetUnit.transform.position);
                        // Results 0 to 3 each pick one of four hit sounds; any other result falls
                        // back to the first sound.
                        switch (GC.GetRandom(0, 4))
                        {
                            case 0: PlaySoundOneShot("010_01"); break;
                            case 1: PlaySoundOneShot("010_02"); break;
                            case 2: PlaySoundOneShot("011_01"); break;
                            case 3: PlaySoundOneShot("011_02"); break;
                            default: PlaySoundOneShot("010_01"); break;
                        }

                        // White Fang stuns a target that is already slowed, adding 1 stun stack
                        // per landed hit.
                        if (eSkill.Equals(CALMENO.SkillKey.eWhiteFang))
                        {
                            if (targetUnit.CheckBuff(CALMENO.BuffKey.eSlow))
                            {
                                targetUnit.AddBuff(CALMENO.BuffKey.eStun, 1);
                            }
                        }

                        // Kill handling here runs only when a hero dies. Monsters killed by
                        // attacks are not routed through OnKillUnit from this path.
                        if (!bTargetWasDead && targetUnit.isDead && targetUnit.isHero)
                        {
                            OnKillUnit(unit, targetUnit, eSkill);
                        }

                        // A skill that also carries buff keys applies its buff on each landed hit,
                        // not once per cast.
                        if (sData.arrBuffKey.Length > 0) { targetUnit.AddBuff(sData.eID); }
                    }
                    // 명중 실패시
                    else
                    {
                        // Each missed hit shows its own Miss text, so a multi-hit skill can show
                        // several.
                        ShowUnitStateText("Miss", targetUnit.transform.position);
                    }
                }
            }
        }

        // OnAttack runs once per call, after all repeats and targets, whether or not anything was
        // hit.
        unit.OnAttack();
    }


    /// <summary>
    /// Runs after every landed hit. The order is: one skill-specific on-hit effect, a relic roll,
    /// retaliation from the hit unit's skills, recording the hit, thorns, room effects, and finally
    /// the hit unit's damage-triggered skills.
    /// </summary>
    public void OnUnitDamaged(Unit atk, Unit hit, CALMENO.SkillKey eSkill, float fDmg)
    {
        //나이트메어걸 (적) 접근 공포 상태 태그 스턴
        if (eSkill == CALMENO.SkillKey.eNightmareGirl && hit.CheckBuff(CALMENO.BuffKey.eFear))
        {
            hit.AddBuff(CALMENO.BuffKey.eStun, 1);
        }

        else if (eSkill == CALMENO.SkillKey.eFightPower)
        {
            // Fight Power applies 2 stacks of weak only when the attacker's fixed attack is
            // strictly greater than the target's.
            if (atk.fFixAtk > hit.fFixAtk) { hit.AddBuff(CALMENO.BuffKey.eWeak, 2); }
        }
        else if (eSkill.Equals(CALMENO.SkillKey.eSuparna))
        {
            hit.AddBuff(CALMENO.BuffKey.eBurn, atk.nLevel);
        }
        else if (eSkill.Equals(CALMENO.SkillKey.eFireImp))
        {
            hit.AddBuff(CALMENO.BuffKey.eBurn, atk.nLevel);
        }
        else if (eSkill.Equals(CALMENO.SkillKey.eFlameHound))
        {
            // Burn stacks are the attacker's level times the skill value, rounded up. For example,
            // level 5 and value 0.3 give Ceil(1.5) = 2 stacks.
            hit.AddBuff(CALMENO.BuffKey.eBurn, Mathf.CeilToInt(atk.nLevel * atk.GetSkillValue01(CALMENO.SkillKey.eFlameHound)));
        }

        if(atk.isHero == false)
        {
            // Applies to non-hero attackers hitting a burning target. The roll is on 0 to 100, so
            // a relic value of 25 gives about a one-in-four chance of gaining haste.
            if(GC.CheckRelic(CALMENO.RelicKey.eBurnGiveHasteByAttack) && hit.CheckBuff(CALMENO.BuffKey.eBurn))
            {
                if(UnityEngine.Random.Range(0,100f) < GC.GetRelicValue01(CALMENO.RelicKey.eBurnGiveHasteByAttack))
                {
                    atk.AddBuff(CALMENO.BuffKey.eHaste, GC.GetRelicValue02ToInt(CALMENO.RelicKey.eBurnGiveHasteByAttack));
                }
            }
        }

        // The hit unit's own skills punish the attacker: charm, stun or entangle stacks equal to
        // the rounded skill value. More than one can apply if the unit has several of these
        // skills.
        if (hit.CheckSkill(CALMENO.SkillKey.eCleopatra))
        {
            atk.AddBuff(CALMENO.BuffKey.eCharm, Mathf.RoundToInt(hit.GetSkillValue01(CALMENO.SkillKey.eCleopatra)));
        }
        if (hit.CheckSkill(CALMENO.SkillKey.eShiva))
        {
            atk.AddBuff(CALMENO.BuffKey.eStun, Mathf.RoundToInt(hit.GetSkillValue01(CALMENO.SkillKey.eShiva)));
        }
        if (hit.CheckSkill(CALMENO.SkillKey.eSephiroth))
        {
            atk.AddBuff(CALMENO.BuffKey.eEntangle, Mathf.RoundToInt(hit.GetSkillValue01(CALMENO.SkillKey.eSephiroth)));
        }

        // Red Wyvern rewards its owner with its buff whenever it lands a hit on a burning target.
        if (atk.CheckSkill(CALMENO.SkillKey.eRedWyvern))
        {
            if(hit.CheckBuff(CALMENO.BuffKey.eBurn))
            {
                atk.AddBuff(CALMENO.SkillKey.eRedWyvern);
            }
        }

        if (hit.CheckSkill(CALMENO.SkillKey.eFireGolem))
        {
            // Fire Golem burns the attacker with stacks equal to the damage taken, rounded up. For
            // example, 7.2 damage gives 8 stacks.
            atk.AddBuff(CALMENO.BuffKey.eBurn, Mathf.CeilToInt(fDmg));
        }

        // lastDealTarget is set before OnDealDamage, so that hook and any eLastDeal targeting see
        // this hit unit.
        atk.lastDealTarget = hit;

        atk.OnDealDamage();

        #region 가시 반격
        if (hit.CheckBuff(CALMENO.BuffKey.eThorns))
        {
            // Thorn damage equals the current stack count, doubled by the steel thorn relic. For
            // example, 3 stacks give 6 damage, and the stack count then drops to 2.
            float fThornsDmg = hit.GetBuffStack(CALMENO.BuffKey.eThorns);
            if (GC.CheckRelic(CALMENO.RelicKey.eSteelThorn)) { fThornsDmg *= 2; } // 스틸가시 유물

            List<Unit> listThornsTarget = new List<Unit>();

            // By default the attacker takes the thorns. With eUnknowRelic21, every enemy of the
            // hit unit in its room takes them.
            if (GC.CheckRelic(CALMENO.RelicKey.eUnknowRelic21)) { listThornsTarget = GetTarget(hit.nowArea.uAreaUID, hit.isHero, CALMENO.TargetFindType.eAllEnemies, 1, hit); } // 미지의 유물(?) : 가시의 적용 대상이 모든 적으로 변경
            else { listThornsTarget.Add(atk); }

            for (int i = 0; i < listThornsTarget.Count; i++)
            {
                listThornsTarget[i].SetDamage(fThornsDmg, false);
            }

            hit.ReduceBuff(CALMENO.BuffKey.eThorns, 1);
        }
        #endregion

        #region 공격 반격
        // Room retaliation needs the non-hero attacker to be standing in an area that has a room.
        if (atk.nowArea != null && atk.nowArea.scRoom != null && atk.isHero == false)
        {
            // 화약고 방
            switch (atk.nowArea.scRoom.eRoom)
            {
                case CALMENO.RoomKey.eGunpowder:
                {
                    ParticleMgr.Play("Explosion", hit.transform.position);
                    if (hit.CheckBuff(CALMENO.BuffKey.eBurn))
                    {
                        // Gunpowder deals the target's burn stacks times the room's fValue1 to one
                        // side. Because this branch requires a non-hero attacker, the first
                        // argument is always true.
                        atk.nowArea.scRoom.GiveDamageToSide(!atk.isHero, hit.GetBuffStack(CALMENO.BuffKey.eBurn) * atk.nowArea.scRoom.fValue1);
                    }
                }
                break;
            }
        }
        #endregion

        #region 피격 사망 반격
        // Scans the hit unit's skills for damage-triggered ones. Skills that use charges only gain
        // a charge here, while the others fire immediately.
        for (int i = 0; i < hit.listSkill.Count; i++)
        {
            CALMENO.SkillData sData = BData.GetSkill(hit.listSkill[i]);

            if (sData.eType != CALMENO.SkillType.eDamaged) { continue; }

            if (sData.nCharge > 0) { hit.AddSkillCharge(sData.eID); continue; }

            List<Unit> listTarget = new List<Unit>();

            // Target types not listed here leave the list empty, so the skill does nothing.
            switch (sData.eTarget)
            {
                case CALMENO.TargetFindType.eSelf: { listTarget.Add(hit); } break;
                case CALMENO.TargetFindType.eAttacker: { listTarget.Add(atk); } break;
                case CALMENO.TargetFindType.eAllAllies:
                case CALMENO.TargetFindType.eAllEnemies:
                {
                    listTarget = GetTarget(hit.nowArea.uAreaUID, hit.isHero, sData.eTarget, 1, hit);
                }
                break;
            }

            for (int j = 0; j < listTarget.Count; j++)
            {
                // Only positive damage or heal values are applied, heal as negative damage, and
                // the skill's buff is added to each target even when both values are zero.
                if (sData.fDamage > 0) { listTarget[j].SetDamage(sData.fDamage, false); }
                if (sData.fHeal > 0) { listTarget[j].SetDamage(-sData.fHeal, false); }

                listTarget[j].AddBuff(sData.eID);
            }
        }
        #endregion
    }

    /// <summary>
    /// Adds the skill's buff to every target that GetTarget returns for the skill's target type. No
    /// miss checks apply here.
    /// </summary>
    private void OnSkillBuff(Unit unit, CALMENO.SkillKey eSkill)
    {
        CALMENO.SkillData sData = BData.GetSkill(eSkill);

        // 우선 순위상 가장 먼저 건 후 다른 버프는 별도로 걸어준다.
        List<Unit> lTarget = new List<Unit>();
        lTarget.AddRange(GetTarget(unit.nowArea.uAreaUID, unit.isHero, sData.eTarget, 1, unit));

        for (int i = 0; i < lTarget.Count; i++)
        {
            Unit targetUnit = lTarget[i];
            targetUnit.AddBuff(sData.eID);

            if (eSkill.Equals(CALMENO.SkillKey.eFairy) || eSkill.Equals(CALMENO.SkillKey.eDruid))
            {
                // Fairy and Druid also give each target regen stacks equal to the caster's level.
                targetUnit.AddBuff(CALMENO.BuffKey.eRegen, unit.nLevel);
            }

            if (!string.IsNullOrEmpty(sData.strEffect))
            {
                ParticleMgr.Play(sData.strEffect, targetUnit.transform.position);
            }
        }
    }

    /// <summary>
    /// Heals each target by the skill's fHeal, scaled by the caster and target through OnUnitHeal,
    /// then adds the skill's buff keyed by the skill.
    /// </summary>
    public void OnSkillHeal(Unit unit, CALMENO.SkillKey eSkill)
    {
        CALMENO.SkillData sData = BData.GetSkill(eSkill);

        // 우선 순위상 가장 먼저 건 후 다른 버프는 별도로 걸어준다.
        List<Unit> lTarget = new List<Unit>();
        lTarget.AddRange(GetTarget(unit.nowArea.uAreaUID, unit.isHero, sData.eTarget, 1, unit));

        Unit targetUnit;
        float fAmountHeal = sData.fHeal;
        for (int i = 0; i < lTarget.Count; i++)
        {
            targetUnit = lTarget[i];
            OnUnitHeal(targetUnit, fAmountHeal, unit, eSkill);
            targetUnit.AddBuff(eSkill);

            if (string.IsNullOrEmpty(sData.strEffect) == false)
            {
                ParticleMgr.Play(sData.strEffect, targetUnit.transform.position);
            }
        }
    }

    /// <summary>
    /// Called from OnSkillAttack when a hero dies. Non-hero killers get the undead relic buff and
    /// set bKillBoss on a boss kill, while hero killers only play a sound.
    /// </summary>
    public void OnKillUnit(Unit killer, Unit victim, CALMENO.SkillKey eSkill = CALMENO.SkillKey.eNone)  //유닛이 적을 죽였을 때 처리
    {
        if (killer.isHero == false)
        {   
            if(GC.CheckRelic(CALMENO.RelicKey.eAddUndeadOnKill)) // + 유닛 킬 시 언데드 버프 획득
            {
                killer.AddBuff(CALMENO.BuffKey.eUndead, GC.GetRelicValue01ToInt(CALMENO.RelicKey.eAddUndeadOnKill));
            }

            if(victim.isBoss)
            {
                bKillBoss = true;
            }
        }
        else
        {
            PlaySoundOneShot("MonsterShot");
        }

        //액션 스킬
        if (killer.CheckSkill(CALMENO.SkillKey.eLegendWeapon)) { killer.AddBuff(CALMENO.SkillKey.eLegendWeapon); }

        // Death Knight buffs every monster in listAllMonster, not only those in the killer's room.
        if (killer.CheckSkill(CALMENO.SkillKey.eDeathknight))
        {
            List<Unit> list = listAllMonster;
            for (int i = 0; i < list.Count; i++)
            {
                list[i].AddBuff(CALMENO.SkillKey.eDeathknight);
            }
        }

        switch (eSkill)
        {
            case CALMENO.SkillKey.eReaper:
            {
                CALMENO.SkillData sData = BData.GetSkill(eSkill);

                // Reaper heals every ally in the killer's room by the skill's fValue01, scaled
                // through OnUnitHeal with the killer as caster.
                OnUnitHeal(GetTarget(killer.nowArea.uAreaUID, killer.isHero, CALMENO.TargetFindType.eAllAllies, 1, killer), sData.fValue01, killer, eSkill);
            }
            break;
        }
    }

    /// <summary>
    /// Records the destroyed hero's id and level in listKill before destroying its object, then
    /// rechecks for victory.
    /// </summary>
    public void OnHeroDestroy(Unit unit)    //적 영웅 파괴
    {
        CALMENO.KillData kill = new CALMENO.KillData();
        kill.sID = unit.sUnitID;
        kill.nLv = unit.nLevel;
        listKill.Add(kill);

        Destroy(unit.gameObject);
        CheckBattleOver();
    }

    /// <summary>
    /// Returns null, not an empty list, when no living unit on the requested side exists. Otherwise
    /// it returns up to nNum distinct units, removing each pick so none repeats. For example,
    /// asking for 5 from 3 candidates returns all 3.
    /// </summary>
    public List<Unit> GetRandomUnit(bool isHero, int nNum)
    {
        List<Unit> l = new List<Unit>();

        for (int i = 0; i < listAllUnit.Count; i++)
        {
            if (listAllUnit[i].isDead) { continue; }
            if (listAllUnit[i].isHero != isHero) { continue; }
            l.Add(listAllUnit[i]);
        }

        if (l.Count == 0) { return null; }

        List<Unit> ret = new List<Unit>();
        Unit u;
        for (int i = 0; i < nNum; i++)
        {
            if (l.Count < 1) { break; }
            u = l[GC.GetRandom(0, l.Count)];
            ret.Add(u);
            l.Remove(u);
        }
        return ret;
    }

    /// <summary>
    /// Returns living units on the given side that stand in area uID or in an area listed as
    /// adjacent to it. The list is empty when uID has no adjacency entry.
    /// </summary>
    public List<Unit> GetAdjacentUnit(long uID, bool isHero = true)
    {
        List<Unit> l = new List<Unit>();

        if (dictAdjacentArea.ContainsKey(uID) == false) { return l; }


        for (int i = 0; i < listAllUnit.Count; i++)
        {
            if (listAllUnit[i].isDead) { continue; }
            if (listAllUnit[i].isHero != isHero) { continue; }
            if (listAllUnit[i].nowArea == null) { continue; }
            if (!dictAdjacentArea[uID].Contains(listAllUnit[i].nowArea.uAreaUID) && uID != listAllUnit[i].nowArea.uAreaUID) { continue; }
            l.Add(listAllUnit[i]);
        }

        return l;
    }

    /// <summary>
    /// Like GetAdjacentUnit, but only units whose current area is exactly uID.
    /// </summary>
    public List<Unit> GetUnitInArea(long uID, bool isHero = true)
    {
        List<Unit> l = new List<Unit>();

        for (int i = 0; i < listAllUnit.Count; i++)
        {
            if (listAllUnit[i].isDead) { continue; }
            if (listAllUnit[i].isHero != isHero) { continue; }
            if (listAllUnit[i].nowArea == null) { continue; }
            if (listAllUnit[i].nowArea.uAreaUID != uID) { continue; }
            l.Add(listAllUnit[i]);
        }

        return l;
    }

    public void CheckBattleOver()   //배틀에 승리했는지 체크하여 승리 처리
    {
        // Returns early once victory has been declared or when MWUnit has no HP left, so victory
        // cannot trigger after a defeat.
        if (bClearHero) { return; }
        if (MWUnit.fCurrentHP <= 0) { return; }


        // Victory needs every queued hero to have been created (the create index has reached the
        // end of listTempCreateHero) and no hero left in listAllUnit.
        bClearHero = nCreateHeroListIdx >= listTempCreateHero.Count;

        for (int i = 0; i < listAllUnit.Count; i++)
        {
            if (!listAllUnit[i].isHero) { continue; }
            bClearHero = false;
            break;
        }

        // During the night no victory sequence runs even when bClearHero becomes true. Because
        // bClearHero then stays true, the early return above blocks any later attempt.
        if (bClearHero && bEnterNight == false)
        {
            txtVictory.text = BData.GetStrings("UI0184");
            GoVictory.SetActive(true);
            OnReadyPower(CALMENO.PowerKey.eNone);

            if (crRechargeMana != null) { StopCoroutine(crRechargeMana); }

            // The victory flow resets the power selection, stops mana recharge, hides the battle
            // panel, resets speed to 1 and swaps music, then switches to night after 3 seconds.
            StartCoroutine(ShowBattlePanel(false));
            fBattleSpeed = 1;

            StopMusic();
            PlaySoundOneShot("victory2");

            crSetNight = StartCoroutine(WaitAndSetNight(3));
            return;
        }
    }

    IEnumerator WaitAndSetNight(float fWait)
    {
        yield return new WaitForSeconds(fWait);

        SetNight();
    }

    public void GameOver()  //마왕 사망
    {
        AddPage("PopupGameOver");
    }

    public void OnUnitDead(Unit unit)   //유닛 죽었을 때 
    {
        // -1 is used when the unit has no area, so the room is only notified when dictRoom holds
        // that key.
        long uID = -1;
        if(unit.nowArea != null)
        {
            uID = unit.nowArea.uAreaUID;
        }

        if (dictRoom.ContainsKey(uID))
        {
            dictRoom[uID].OnUnitDeadInRoom(unit);
        }

        // The unit leaves listAllUnit here, which CheckBattleOver and the target helpers rely on.
        // Monsters are also kept in listDeadMonster.
        listAllUnit.Remove(unit);

        if(unit.isHero == false)
        {
            listDeadMonster.Add(unit);

            // 지옥염소 유물
            if(GC.CheckRelic(CALMENO.RelicKey.eRegenManaMonDead))
            {
                GC.fMana += GC.GetRelicValue01(CALMENO.RelicKey.eRegenManaMonDead);
            }
            
            // 유령부적 유물
            if(GC.CheckRelic(CALMENO.RelicKey.eGhostCharm))
            {
                // The ghost charm relic deals the dead monster's fixed max HP times the relic
                // value to every living hero in listAllHero.
                float fGhostDmg = unit.fFixMaxHP * BData.GetRelic(CALMENO.RelicKey.eGhostCharm).fValue01;
                List<Unit> listHero = listAllHero;
                for(int nIndex = 0; nIndex < listHero.Count; nIndex++)
                {
                    if(listHero[nIndex].isDead == false)
                    {
                        listHero[nIndex].SetDamage(fGhostDmg, false);
                    }
                }
            }
        }
        else
        {
            if (unit.isBoss)
            {
                // Mana from a hero death scales with level. For example, at level 10 a boss gives
                // 1 to 1.5, an elite 0.5 to 0.7, and a normal hero 0.25 to 0.35.
                GC.fMana += GC.GetRandom(1f, 1f + unit.nLevel * 0.05f);
            }
            else
            {
                switch (BData.GetUnit(unit.sUnitID).eUnitType)
                {
                    case CALMENO.UnitType.eHeroSpecial:
                    GC.AddLong(CALMENO.ValueKey.eEliteHeroKill, 1);
                    GC.fMana += GC.GetRandom(0.5f, 0.5f + unit.nLevel * 0.02f);
                    break;

                    default:
                    GC.AddLong(CALMENO.ValueKey.eNormalHeroKill, 1);
                    GC.fMana += GC.GetRandom(0.25f, 0.25f + unit.nLevel * 0.01f);
                    break;
                }
            }

            // 상처치료 유물
            if(GC.CheckRelic(CALMENO.RelicKey.eHealCharmDead) && unit.CheckBuff(CALMENO.BuffKey.eCharm)) 
            {
                OnUnitHeal(MWUnit, GC.GetRelicValue01(CALMENO.RelicKey.eHealCharmDead));
            }

            //주검마녀 재탑승
            if(GC.CheckMWRebirth(CALMENO.MWRebirthKey.eTaniaGiveHaste))
            {
                MWUnit.AddBuff(CALMENO.BuffKey.eHaste, GC.GetMWRebirthValueToInt(CALMENO.MWRebirthKey.eTaniaGiveHaste));
            }
        }

        // When the isMW unit dies, every remaining unit's state is reset to eNone.
        if(unit.isMW)
        {
            for (int i = 0; i < listAllUnit.Count; i++)
            {
                listAllUnit[i].SetState(Unit.State.eNone);
            }
        }
    }

    /*---------- Motion,Battle String ----------*/
    public void OnUnitBattleLeave(Unit _unit,long _areaIdx)
    {
        // Indexes dictRoom directly, so the area must be a room. The caller in OnUnitAction checks
        // for this first.
        dictRoom[_areaIdx].OnUnitBattleLeave(_unit);
    }

    public void OnMWRoomEnter(Unit unit)   //용사가 마왕방에 진입
    {
        MWUnit.RefreshStat();   // 마왕방 용사 수로 방어력 갱신 (유물)
    }

    /// <summary>
    /// Slides the unit 10 units left while fading its sprite. fTime grows at 7 per second, so the
    /// motion lasts about 1/7 of a second. Heroes are then destroyed, while monsters are only
    /// deactivated so the object survives.
    /// </summary>
    IEnumerator UnitRetreatMotion(Unit _unit)
    {
        float fTime = 0;
        Vector2 vDefaultPos = _unit.transform.position;
        Vector2 vTargetPos = vDefaultPos + new Vector2(-10, 0);
        Color c = _unit.srChildSprite.color;

        while (true)
        {
            fTime += Time.deltaTime * 7;
            _unit.transform.position = Vector2.Lerp(vDefaultPos, vTargetPos, fTime);

            c.a = 1 - fTime;
            _unit.srChildSprite.color = c;

            if (fTime >= 1)
            {
                if (_unit.isHero)
                {
                    Destroy(_unit.gameObject);
                }
                else
                {
                    _unit.gameObject.SetActive(false);
                }              

                yield break;
            }
            yield return null;
        }
    }

    public void ShowUnitStateText(string _text, Vector3 _pos) //유닛 상태텍스트 보여줌
    {
        // Empty text is ignored. State text drifts straight up by 60 with no sideways motion,
        // while action text below does not move.
        if (_text.Length > 0)
        {
            nextBattleText.SetUnitText(_text, _pos, Color.white,0, 60);
        }
    }

    public void ShowUnitActionText(string _text, Vector3 _pos)// 유닛 행동텍스트 보여줌
    {
        if(_text.Length > 0)
        {
            nextBattleText.SetUnitText(_text, _pos, Color.white, 0, 0);
        }
    }

    /// <summary>
    /// Shows nothing when the damage-text option is off. The sideways drift is random between 50
    /// and 100, mirrored by side, and the rise is 50 minus 0.4 times that. For example, a drift of
    /// 75 gives X of ±75 and Y of 20.
    /// </summary>
    public void ShowBattleText(float fDmg, int nBlock, Unit unit) //배틀텍스트 보여줌
    {
        if (GC.option.bShowDmageText == false) { return; }

        float fDirection = GC.GetRandom(50f, 100f);

        if (fDmg != 0)
        {
            // Positive damage is red and negative damage (healing) is green, shown as an absolute
            // value. A block count is appended in brackets, so -12.4 with 3 blocked shows as "12
            // (3)".
            ShowBattleText(Mathf.Abs(fDmg).ToString("N0") + (nBlock > 0 ? " (" + nBlock + ")" : string.Empty), unit.transform.position, fDmg > 0 ? Color.red : Color.green, unit.isHero ? fDirection : -fDirection, 50 - fDirection * 0.4f);
        }
        else if (nBlock > 0)
        {
            ShowBattleText(nBlock.ToString("N0"), unit.transform.position, Color.gray, unit.isHero ? fDirection : -fDirection, 50 - fDirection * 0.4f);
        }
        else
        {
            ShowBattleText("0", unit.transform.position, Color.white, unit.isHero ? fDirection : -fDirection, 50 - fDirection * 0.4f);
        }
            
    }

    public void ShowBattleText(string strText, Vector3 vPos, Color crText, float fMoveX = 0, float fMoveY = 50)
    {
        nextBattleText.SetUnitText(strText, vPos, crText, fMoveX, fMoveY);
    }

    /// <summary>
    /// Pools the text objects: it returns the first inactive entry, or clones entry 0 under the
    /// same parent and adds the clone to the pool. listBattleText must hold at least one entry.
    /// </summary>
    public BattleText nextBattleText
    {
        get
        {
            BattleText retValue = null;

            for (int i = 0; i < listBattleText.Count; i++)
            {
                if (listBattleText[i].gameObject.activeInHierarchy == false)
                {
                    retValue = listBattleText[i];
                    break;
                }
            }

            if (retValue == null)
            {
                GameObject go = Instantiate(listBattleText[0].gameObject);
                go.transform.SetParent(listBattleText[0].transform.parent, false);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                retValue = go.GetComponent<BattleText>();
                listBattleText.Add(retValue);
            }

            return retValue;
        }
    }

    /// <summary>
    /// Builds a candidate list by target type, then picks nTarget distinct units at random. Several
    /// types return their whole list immediately, and target types not handled leave the list
    /// empty.
    /// </summary>
    public List<Unit> GetTarget(long uAreaIdx, bool isHero, CALMENO.TargetFindType eType, int nTarget = 1, Unit unit = null, bool bCanReverse = true)    //타겟 찾음
    {
        List<Unit> list = new List<Unit>();
        List<Unit> mat = new List<Unit>();

        bool bTargetReverse = false;

        // 타겟 역전 조건(매혹 유닛일 때)
        if(unit != null && bCanReverse)
        {
            if(unit.CheckBuff(CALMENO.BuffKey.eCharm))
            {
                bTargetReverse = true;
            }

            // 타겟 역전 조건(혼란 유닛일 때)
            if(unit.CheckBuff(CALMENO.BuffKey.eConfuse))
            {
                if(GC.GetRandom(0, 1f) <  (GC.CheckRelic(CALMENO.RelicKey.eConfusePlus) ? GC.GetRelicValue01(CALMENO.RelicKey.eConfusePlus) : 0.5f)) // 조건부 혼란 증가 유물
                {
                    bTargetReverse = true;
                }
            }
        }

        switch (eType)
        {
            // eLastDeal and eAlly fall through to the random pick, so they return at most nTarget
            // units.
            case CALMENO.TargetFindType.eLastDeal: { list.Add(unit.lastDealTarget); } break;

            case CALMENO.TargetFindType.eAlly:
            {
                list.AddRange((isHero) ? GetRoom(uAreaIdx).listHero : GetRoom(uAreaIdx).listMonster);
            }
            break;

            case CALMENO.TargetFindType.eAllAllies:
            {
                list.AddRange(isHero ? GetRoom(uAreaIdx).listHero : GetRoom(uAreaIdx).listMonster);
                return list;
            }
            
            case CALMENO.TargetFindType.eAllMonster:
            {
                // 몬스터 강제 광역 기능
                list.AddRange(listAllMonster);
                return list;
            }
            
            case CALMENO.TargetFindType.eAllHero:
            {
                // 영웅 강제 광역 기능
                list.AddRange(listAllHero);
                return list;
            }

            
            case CALMENO.TargetFindType.eBattleHero:
            {
                list.AddRange(listUnitBattle);
                return list;
            }

            case CALMENO.TargetFindType.eEnemy:
            {
                if(bTargetReverse) { isHero = !isHero; }

                list.AddRange((isHero) ? GetRoom(uAreaIdx).listMonster : GetRoom(uAreaIdx).listHero);

                // Taunting units override the normal pick: one random taunter is returned even
                // when nTarget asks for more.
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].CheckBuff(CALMENO.BuffKey.eTaunt))
                    {
                        mat.Add(list[i]);
                    }
                }

                if (mat.Count > 0)
                {
                    list.Clear();
                    list.Add(mat[GC.GetRandom(0, mat.Count)]);
                    return list;
                }
            }
            break;

            case CALMENO.TargetFindType.eAllEnemies:
            {
                if (bTargetReverse) { isHero = !isHero; }

                list.AddRange((isHero) ? GetRoom(uAreaIdx).listMonster : GetRoom(uAreaIdx).listHero);

                return list;
            }

            case CALMENO.TargetFindType.eSelf: { list.Add(unit); return list; }
        }

        Unit targetUnit;
        // Picks without repeats. When candidates run out, the picks made so far are returned, so
        // asking for 3 from 2 units returns those 2.
        for (int i = 0; i < nTarget; i++)
        {
            if (list.Count < 1) { return mat; }
            targetUnit = list[GC.GetRandom(0, list.Count)];
            mat.Add(targetUnit);
            list.Remove(targetUnit);

        }
        return mat;
    }

    /// <summary>
    /// Both lookups use the dictionary indexer, which throws KeyNotFoundException for an unknown
    /// id.
    /// </summary>
    public Area GetArea(long uID) { return dictArea[uID]; }

    public Room GetRoom(long uID) { return dictRoom[uID]; }

    public void ChageAttach()
    {
        // Each call raises the battle speed by 1 with no cap here, and stores the new value under
        // the "BattleSpeed" preference.
        fBattleSpeed += 1;

        PlayerPrefs.SetFloat("BattleSpeed", fBattleSpeed);
    }

    public void OnClickNightMenu(string _strPopupPrefab)
    {
        PlaySoundOneShot("Sword confirm");
        AddPage(_strPopupPrefab);
    }

    public void OnClickOptionMenu()
    {
        // Ignored unless this page has focus, so the option popup does not open over another page.
        if (focused != this) { return; }

        PlaySoundOneShot("DropScroll02");
        AddPage("PopupOption");
    }

    public void OnClickMonsterListMenu()   //상단 몬스터 목록 열기/닫기
    {
        if (bTopPlayerMonMenu) { RollbackUI(); return; }

        // The UI is only backed up when no snapshot exists. Switching from one top menu to another
        // therefore keeps the state from before the first menu, which RollbackUI restores.
        if (!bUIActiveSave) BackupUI();
        bTopPlayerMonMenu = true;
        SettingUI(CALMENO.UIActionType.eTopbarViewCard);
        InitMonsterList();
    }

    public void OnClickActionCardMenu()   //상단 행동 카드 트리 보기/닫기 (보기만, 선택은 막힘)
    {
        if (bTopActionCardMenu) { RollbackUI(); return; }

        if (!bUIActiveSave) BackupUI();
        bTopActionCardMenu = true;
        actionTreeCanvas.InitActionTree();   //판의 지금 자리에서 다음 날 카드부터
        SettingUI(CALMENO.UIActionType.eActionCardTree);
    }

    public void OnClickDungeonMenu()   //상단 던전 보기/닫기
    {
        if (bTopDungeonMenu) { RollbackUI(); return; }

        if (!bUIActiveSave) BackupUI();
        bTopDungeonMenu = true;
        SettingUI(CALMENO.UIActionType.eNone);
    }

    public void OnClickQuestMenu()   //상단 퀘스트 목록 열기/닫기
    {
        if (bTopQuestMenu) { RollbackUI(); return; }

        if (!bUIActiveSave) BackupUI();
        bTopQuestMenu = true;
        SettingUI(CALMENO.UIActionType.eQuest);

        List<CALMENO.QuestData> list = new List<CALMENO.QuestData>(BData.dictQuest.Values);
        for (int i = 0; i < list.Count; i++)
        {
            // Item rows are grown by cloning the first row as needed. Rows beyond the quest count
            // are left as they are.
            if (i >= listQuestItem.Count)
            {
                GameObject go = Instantiate(listQuestItem[0].gameObject);
                go.transform.SetParent(listQuestItem[0].transform.parent, false);
                listQuestItem.Add(go.GetComponent<ScrollItemQuest>());
            }
            listQuestItem[i].InitItem(list[i]);
        }
    }

    #region Button Event
    /// <summary>
    /// Restores every snapshot taken by BackupUI, clears all top-menu flags, and refreshes the
    /// restored UI mode, re-sorting lists or deselecting cards as that mode needs.
    /// </summary>
    public void RollbackUI()
    {
        bUIActiveSave = false;

        bTopActionCardMenu = false;
        bTopDungeonMenu = false;
        bTopPlayerMonMenu = false;
        bTopQuestMenu = false;
        bTopRelicInvenMenu = false;


        foreach (var item in dictUIActive)
        {
            item.Key.SetActive(item.Value);
        }

        foreach (var item in dictAreaCursor)
        {
            item.Key.SetActive(item.Value);
        }

        foreach (var item in dictTopButton)
        {
            item.Key.interactable = item.Value;
        }

        GC.eDungeonUIType = eTempUIAction;
        eCardSelectCmd = eCardSelectCmdBak;

        topMenuRollbackButton.SetActive(false);

        PlaySoundOneShot("DropScroll02");

        switch (GC.eDungeonUIType)
        {
            case CALMENO.UIActionType.eMonsterSet:
            {
                RefreshBatchMonsterListSort(true);
            }
            break;

            case CALMENO.UIActionType.eCardSelector:
            {
                AllCardUnClick();
            }
            break;

            case CALMENO.UIActionType.eCompareAndList:
            {
                AllCardUnClick();
                SortCompareMonster(true);
            }
            break;
        }
    }

    /// <summary>
    /// Records which UI objects are active, each area's build cursor, the three top buttons'
    /// interactable states, the UI type and the card command. It then marks the snapshot as saved.
    /// </summary>
    private void BackupUI(bool bFlag = true)
    {
        //돌아가기 버튼 on
        topMenuRollbackButton.SetActive(bFlag);

        // Keys are copied to a list first because the loop writes back into dictUIActive.
        List<GameObject> lGo = new List<GameObject>(dictUIActive.Keys);
        for (int i = 0; i < lGo.Count; i++)
        {
            dictUIActive[lGo[i]] = lGo[i].activeSelf;
        }

        dictAreaCursor.Clear();

        List<Area> lArea = new List<Area>(dictArea.Values);
        for (int i = 0; i < lArea.Count; i++)
        {
            dictAreaCursor.Add(lArea[i].goBuildChk, lArea[i].goBuildChk.activeSelf);
        }

        dictTopButton.Clear();

        dictTopButton.Add(btnTopBarActionCard, btnTopBarActionCard.interactable);
        dictTopButton.Add(btnTopBarDungeon, btnTopBarDungeon.interactable);
        dictTopButton.Add(btnTopBarMonster, btnTopBarMonster.interactable);

        bUIActiveSave = true;

        eTempUIAction = GC.eDungeonUIType;
        eCardSelectCmdBak = eCardSelectCmd;
    }

    public void SetMenuTitle(bool bEnable, string strText)
    {
        // Any running fade is stopped first, so a new title never competes with an older fade.
        // Disabling only hides the title.
        if (crMenuTitle != null) { StopCoroutine(crMenuTitle); }

        goMenuTitle.SetActive( bEnable);
        if (bEnable == false) { return; }

        txtMenuTitle.text = BData.GetStrings(strText);

        crMenuTitle = StartCoroutine(ShowMenuTitle());
    }

    IEnumerator ShowMenuTitle()
    {
        float fTime = 0;
        Color c = txtMenuTitle.color;

        while (fTime < 1)
        {
            // Uses unscaled time, so the fade takes half a second regardless of battle speed or
            // time scale. Alpha follows an exponential ease-out.
            fTime = Mathf.Min(1, fTime + Time.unscaledDeltaTime * 2);
            c.a = Easing.Exponential.Out(fTime);
            txtMenuTitle.color = c;
            yield return null;
        }
    }

    public void SetTopDesc(bool bEnable, string strText = "")
    {
        goTopDesc.SetActive(bEnable);
        txtTopDesc.text = strText;
    }

    public void SetMiddleDesc(bool bEnable, string strText)
    {
        goMiddleDesc.SetActive(bEnable);
        txtMiddleDesc.text = strText;
    }
    #endregion
}
