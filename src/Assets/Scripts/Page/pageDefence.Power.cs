/*
 * Runs the powers that MWUnit casts during a defence battle and applies their effects to heroes
 * and monsters. OnActivePower checks mana, shows the alert, then branches on the power. Area
 * powers gather targets through the listAllHero, listAllMonster, listUnitBattle and listUnitMoving
 * properties, while single-target powers fall back to unitCloseMW, and most per-target work is
 * passed to OnActivePowerToUnit. After the branch it plays the sound, starts the attack motion,
 * spends GC.fMana and highlights the matching power button, but single-target cases return before
 * that when no live target exists. OnUnitClick feeds hero clicks into OnActivePower, and
 * ShowBotPanel is a coroutine that slides the bottom panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class pageDefence : UIMgr
{
    #region 파워 실행
    /// <summary>
    /// Casts power eID, using unit as the target for single-target powers; when unit is null those
    /// powers take unitCloseMW. Mana is only spent at the end, so every early return leaves
    /// GC.fMana, the cast sound and the button highlight untouched.
    /// </summary>
    public void OnActivePower(CALMENO.PowerKey eID = CALMENO.PowerKey.eNone, Unit unit = null)
    {
        // The guard reads eSelectedPower, not the eID argument, so a call with an explicit eID
        // still does nothing while no power is selected.
        if (eSelectedPower == CALMENO.PowerKey.eNone)
            return;

        if (MWUnit.isDead)
            return;

        // The alert text, the cost check and every value used by the cases below come from this
        // record or from eID.
        CALMENO.PowerData data = BData.GetPower(eID);

        // Casting is refused only when the cost is strictly greater than the mana, so a cost of 5
        // with 5 mana still casts; the refusal shows the same alert text with a false flag.
        if (GC.GetPowerCost(data.eID) > GC.fMana)
        {
            AlertBox.InitAlert("<color='orange'>" + BData.GetStrings("UI0124") + " : " + data.strName + "</color>", GC.GetPowerDesc(data.eID, MWUnit.fFixAtk, false), false);
            return;
        }
        // The alert is shown on success too, with the final flag true, before any effect runs.
        AlertBox.InitAlert("<color='orange'>" + BData.GetStrings("UI0124") + " : " + data.strName + "</color>", GC.GetPowerDesc(data.eID, MWUnit.fFixAtk, false), true);

        // fSum is only filled by the ePurify case; i and j are loop counters shared by every case.
        float fSum = 0f;
        int i, j;
        switch (data.eID)
        {
            case CALMENO.PowerKey.ePurify:
                // Damage per hero is seed stacks times fDmg, e.g. 5 seeds and fDmg 3 give 15. It
                // is passed as fDmgPlus, which replaces the default damage in OnActivePowerToUnit,
                // so with zero seeds each hero takes the default GC.GetPowerDmg amount.
                fSum = MWUnit.GetBuffStack(CALMENO.BuffKey.eSeed) * data.fDmg;

                // Switch sections share one scope, so later cases reuse this unitListHero
                // variable.
                List<Unit> unitListHero = listAllHero;
                // The bound re-reads listAllHero, which builds a fresh list on every access; null
                // or dead entries are skipped.
                for (i = 0; i < listAllHero.Count; i++)
                {
                    if (unitListHero[i] != null)
                    {
                        if (!unitListHero[i].isDead)
                        {
                            OnActivePowerToUnit(unitListHero[i], data.eID, fSum);
                            Debug.Log("<color='red'>[" + data.eID + "] 용사 데미지</color> : " + fSum);
                        }
                    }
                }                
                
                //퓨리피 피격시 시드 감소 안하는 부활지식
                if (!GC.CheckMWRebirth(CALMENO.MWRebirthKey.eFlorialPurifySeed) || GC.GetRandom(0f, 1f) > GC.GetMWRebirthValue(CALMENO.MWRebirthKey.eFlorialPurifySeed))
                    MWUnit.ReduceBuff(CALMENO.BuffKey.eSeed, MWUnit.GetBuffStack(CALMENO.BuffKey.eSeed));

                // Before this log the seed stack was cleared in full, unless the
                // eFlorialPurifySeed rebirth is held and the roll came out at or below its value;
                // a value of 0.3 keeps the seeds on about three rolls in ten.
                Debug.Log("<color='red'>[" + data.eID + "] 마왕</color> : " + MWUnit.GetBuffStack(CALMENO.BuffKey.eSeed));
                break;
            case CALMENO.PowerKey.eNature:
                // 몬스터 스피드 병사 포함
                List<Unit> unitListMonster = listAllMonster;
                // Regen per monster is fValue01 plus fValue02 per MWUnit level, truncated: 2 + 0.5
                // × 3 = 3.5 gives 3.
                int nData01 = (int)(data.fValue01 + (data.fValue02 * MWUnit.nLevel));
                // Seeds spent are capped at fValue03: 7 seeds with a cap of 5 use 5, while 3 seeds
                // use all 3.
                int nSeedCount = MWUnit.GetBuffStack(CALMENO.BuffKey.eSeed) > data.fValue03 ? (int)data.fValue03 : MWUnit.GetBuffStack(CALMENO.BuffKey.eSeed);
                for (j = 0; j < unitListMonster.Count; j++)
                {
                    if (unitListMonster[j] != null)
                    {
                        if (!unitListMonster[j].isDead)
                        {
                            unitListMonster[j].AddBuff(CALMENO.BuffKey.eRegen, nData01);
                            if (nSeedCount > 0)
                                unitListMonster[j].AddBuff(CALMENO.BuffKey.eAbsorb, nSeedCount);
                        }
                    }
                }
                // Seeds are paid once for the whole cast, not once per monster, even though every
                // live monster received nSeedCount eAbsorb stacks.
                if (nSeedCount > 0)
                    MWUnit.ReduceBuff(CALMENO.BuffKey.eSeed, nSeedCount);
                Debug.Log("<color='red'>[" + data.eID + "] 마왕</color> : " + MWUnit.GetBuffStack(CALMENO.BuffKey.eSeed));
                break;
            case CALMENO.PowerKey.eDrain:
                // Single-target powers fall back to the hero picked by unitCloseMW; with no live
                // target the method returns before mana is spent.
                if (unit == null)
                    unit = unitCloseMW;

                if (unit == null)
                    return;

                if (unit.isDead)
                    return;

                OnActivePowerToUnit(unit, data.eID);
                // The seed gain is flat, truncated from fValue01. The eFlorialDrainSeed bonus that
                // follows is added only when the hit just applied left the target dead.
                MWUnit.AddBuff(CALMENO.BuffKey.eSeed, (int)(data.fValue01));

                //죽으면 보너스 시드 부활지식
                if (GC.CheckMWRebirth(CALMENO.MWRebirthKey.eFlorialDrainSeed) && unit.isDead)
                    MWUnit.AddBuff(CALMENO.BuffKey.eSeed, GC.GetMWRebirthValueToInt(CALMENO.MWRebirthKey.eFlorialDrainSeed));

                Debug.Log("<color='red'>[" + data.eID + "] 마왕</color> : " + MWUnit.GetBuffStack(CALMENO.BuffKey.eSeed));
                break;
            case CALMENO.PowerKey.eLivingbomb:
                // The first pass collects only live heroes carrying eBurn, so the explosions that
                // follow cannot change which heroes count as sources.
                List<Unit> unitListTarget = new List<Unit>();
                unitListHero = listAllHero;
                for (i = 0; i < unitListHero.Count; i++)
                {
                    if (unitListHero[i] == null)
                        continue;

                    if (unitListHero[i].isDead)
                        continue;

                    if (unitListHero[i].CheckBuff(CALMENO.BuffKey.eBurn))
                        unitListTarget.Add(unitListHero[i]);
                }
                // Each burning source hits every other live hero in its own nowArea. Two burning
                // heroes in one area hit each other, and a source that died to an earlier
                // explosion still explodes. Heroes already dead are skipped, so each kill is
                // counted once.
                int nDeadCount = 0;
                for (i = 0; i < unitListTarget.Count; i++)
                {
                    List<Unit> unitListHeroAll = listAllHero;
                    for (j = 0; j < unitListHeroAll.Count; j++)
                    {
                        if (unitListHeroAll[j] == null)
                            continue;

                        if (unitListHeroAll[j].isDead)
                            continue;

                        if (unitListHeroAll[j] == unitListTarget[i])
                            continue;

                        if (unitListHeroAll[j].nowArea != unitListTarget[i].nowArea)
                            continue;

                        // Damage is the source's current burn stack times fValue01, e.g. 4 stacks
                        // and fValue01 2 deal 8. It goes in as fDmgPlus, so it replaces the
                        // default power damage.
                        float fDmg = unitListTarget[i].GetBuffStack(CALMENO.BuffKey.eBurn) * data.fValue01;

                        OnActivePowerToUnit(unitListHeroAll[j], data.eID, fDmg);
                        if (unitListHeroAll[j].isDead)
                            nDeadCount++;
                    }
                }
                // With the eTaniaHasteFocus rebirth, every live monster gains eHaste and eFocus
                // equal to the rebirth value times the kill count, e.g. value 1 and 2 kills give 2
                // stacks of each.
                if (GC.CheckMWRebirth(CALMENO.MWRebirthKey.eTaniaHasteFocus) && nDeadCount > 0)
                {
                    List<Unit> unitListMons = listAllMonster;
                    for (i = 0; i < unitListMons.Count; i++)
                    {
                        if (unitListMons[i] != null)
                        {
                            if (!unitListMons[i].isDead)
                            {
                                unitListMons[i].AddBuff(CALMENO.BuffKey.eHaste, GC.GetMWRebirthValueToInt(CALMENO.MWRebirthKey.eTaniaHasteFocus) * nDeadCount);
                                unitListMons[i].AddBuff(CALMENO.BuffKey.eFocus, GC.GetMWRebirthValueToInt(CALMENO.MWRebirthKey.eTaniaHasteFocus) * nDeadCount);
                            }
                        }
                    }
                }
                break;
            case CALMENO.PowerKey.eCrushingwave:
                // Both lists are snapshots of live heroes, one of those in battle and one of those
                // moving; a hero flagged both ways appears in both lists and takes both effects.
                List<Unit> unitListUnit = listUnitBattle;
                List<Unit> unitListMove = listUnitMoving;
                for (i = 0; i < unitListUnit.Count; i++)
                {
                    if (unitListUnit[i] != null)
                    {
                        if (!unitListUnit[i].isDead)
                        {
                            // Heroes in battle are stunned for fValue01, truncated, and a slowed
                            // hero also gets eDaze from arrBuffValue[0]. With
                            // eMaryelleCrushingWaveMWLV each hit adds damage equal to MWUnit's
                            // level, adjusted by CalcTakeDamage.
                            unitListUnit[i].AddBuff(CALMENO.BuffKey.eStun, (int)(data.fValue01));
                            if (unitListUnit[i].CheckBuff(CALMENO.BuffKey.eSlow))
                                unitListUnit[i].AddBuff(CALMENO.BuffKey.eDaze, data.arrBuffValue[0]);

                            //쇄파 적중시 마왕 레벨만큼 추가 피해 부활지식
                            if (GC.CheckMWRebirth(CALMENO.MWRebirthKey.eMaryelleCrushingWaveMWLV))
                                unitListUnit[i].SetDamage(unitListUnit[i].CalcTakeDamage(MWUnit.nLevel, CALMENO.SkillKey.eNone), false);
                        }
                    }
                }
                for (i = 0; i < unitListMove.Count; i++)
                {
                    if (unitListMove[i] != null)
                    {
                        if (!unitListMove[i].isDead)
                        {
                            // Moving heroes are not stunned; they get a stiff time of fValue02
                            // instead, under the same daze and rebirth damage rules.
                            unitListMove[i].SetStiffTime(data.fValue02);
                            if (unitListMove[i].CheckBuff(CALMENO.BuffKey.eSlow))
                                unitListMove[i].AddBuff(CALMENO.BuffKey.eDaze, data.arrBuffValue[0]);

                            //쇄파 적중시 마왕 레벨만큼 추가 피해 부활지식
                            if (GC.CheckMWRebirth(CALMENO.MWRebirthKey.eMaryelleCrushingWaveMWLV))
                                unitListMove[i].SetDamage(unitListMove[i].CalcTakeDamage(MWUnit.nLevel, CALMENO.SkillKey.eNone), false);
                        }
                    }
                }
                break;
            case CALMENO.PowerKey.eTidalwave:
                List<Unit> unitListMonster_TD = listAllMonster;
                for (i = 0; i < unitListMonster_TD.Count; i++)
                {
                    if (unitListMonster_TD[i] != null)
                    {
                        if (!unitListMonster_TD[i].isDead)
                        {
                            // Every live monster gains eEvade and eHaste of fValue01 each,
                            // truncated; the two rebirths then clear its debuffs and set its HP to
                            // fFixMaxHP.
                            unitListMonster_TD[i].AddBuff(CALMENO.BuffKey.eEvade, (int)(data.fValue01)); //회피
                            unitListMonster_TD[i].AddBuff(CALMENO.BuffKey.eHaste, (int)(data.fValue01)); //공이속

                            //해일효과 해제 부활지식
                            if (GC.CheckMWRebirth(CALMENO.MWRebirthKey.eMaryelleTidalWaveDbfRemove))
                                unitListMonster_TD[i].RemoveDebuffAll();

                            //해일효과 최대체력 회복 부활지식
                            if (GC.CheckMWRebirth(CALMENO.MWRebirthKey.eMaryelleTidalWaveMonHpMax))
                                unitListMonster_TD[i].fCurrentHP = unitListMonster_TD[i].fFixMaxHP;
                        }
                    }
                }
                // Heroes are passed fDmgPlus 0, and the eTidalwave branch of OnActivePowerToUnit
                // zeroes the damage, so they only receive eSlow and eDaze.
                List<Unit> unitListHero_TD = listAllHero;
                for (i = 0; i < unitListHero_TD.Count; i++)
                {
                    if (unitListHero_TD[i] != null)
                    {
                        if (!unitListHero_TD[i].isDead)
                            OnActivePowerToUnit(unitListHero_TD[i], data.eID, 0);
                    }
                }
                break;
            case CALMENO.PowerKey.eFrostbolt:
                if (unit == null)
                    unit = unitCloseMW;

                if (unit == null)
                    return;

                if (unit.isDead)
                    return;

                OnActivePowerToUnit(unit, data.eID);
                break;
            case CALMENO.PowerKey.eBurning:
                // Burning only buffs monsters, with eFocus from arrBuffValue[0] and eHaste from
                // arrBuffValue[1]; no hero is touched.
                List<Unit> unitListMonster_BN = listAllMonster;
                for (i = 0; i < unitListMonster_BN.Count; i++)
                {
                    if (unitListMonster_BN[i] != null)
                    {
                        if (!unitListMonster_BN[i].isDead)
                        {
                            unitListMonster_BN[i].AddBuff(CALMENO.BuffKey.eFocus, data.arrBuffValue[0]);
                            unitListMonster_BN[i].AddBuff(CALMENO.BuffKey.eHaste, data.arrBuffValue[1]);
                            Debug.Log("<color='red'>[" + data.eID + "] 몬스터</color> : " + unitListMonster_BN[i].GetBuffStack(CALMENO.BuffKey.eFocus));
                            Debug.Log("<color='red'>[" + data.eID + "] 몬스터</color> : " + unitListMonster_BN[i].GetBuffStack(CALMENO.BuffKey.eHaste));
                        }
                    }
                }
                break;
            case CALMENO.PowerKey.eIgnite:
                if (unit == null)
                    unit = unitCloseMW;

                if (unit == null)
                    return;

                if (unit.isDead)
                    return;

                OnActivePowerToUnit(unit, data.eID);
                break;
            case CALMENO.PowerKey.eLifedeath:
                List<Unit> unitListHero_LD = listAllHero;
                // The stack count is rounded here, e.g. 2 + 0.6 × 3 = 3.8 gives 4, while the
                // eLifedeath branch of OnActivePowerToUnit truncates the same formula to 3. Heroes
                // get eCorpsebomb directly, with no effect, damage or power buff.
                int nCount = Mathf.RoundToInt(data.fValue01 + (data.fValue02 * MWUnit.nLevel));
                for (i = 0; i < unitListHero_LD.Count; i++)
                {
                    if (unitListHero_LD[i] != null)
                    {
                        if (!unitListHero_LD[i].isDead)
                            unitListHero_LD[i].AddBuff(CALMENO.BuffKey.eCorpsebomb, nCount);
                    }
                }

                // Every live non-hero unit gets eUndead from arrBuffValue[0].
                List<Unit> unitListMonster_LD = listAllMonster;
                for (i = 0; i < unitListMonster_LD.Count; i++)
                {
                    if (unitListMonster_LD[i] != null)
                    {
                        if (!unitListMonster_LD[i].isDead)
                            unitListMonster_LD[i].AddBuff(CALMENO.BuffKey.eUndead, data.arrBuffValue[0]);
                    }
                }
                break;
            case CALMENO.PowerKey.eScream:
                // Scream reaches only heroes in battle; fear, the rebirth vulnerability and the
                // default damage all come from OnActivePowerToUnit.
                List<Unit> unitListUnit_SC = listUnitBattle;
                for (i = 0; i < unitListUnit_SC.Count; i++)
                {
                    if (unitListUnit_SC[i] != null)
                    {
                        if (!unitListUnit_SC[i].isDead)
                            OnActivePowerToUnit(unitListUnit_SC[i], data.eID);
                    }
                }
                break;
            case CALMENO.PowerKey.eDarkbolt:
                if (unit == null)
                    unit = unitCloseMW;

                if (unit == null)
                    return;

                if (unit.isDead)
                    return;

                OnActivePowerToUnit(unit, data.eID);
                break;
            case CALMENO.PowerKey.eRagebomb:
                // The rage stack is read once before the hits and used as each battle hero's
                // damage through fDmgPlus; with zero rage the heroes take the default power
                // damage.
                int nRageCount = MWUnit.GetBuffStack(CALMENO.BuffKey.eRage);

                Debug.Log("<color='red'>[" + data.eID + "] 마왕의 eRage</color> : " + nRageCount);

                List<Unit> unitListUnit_RG = listUnitBattle;
                for (i = 0; i < unitListUnit_RG.Count; i++)
                {
                    if (unitListUnit_RG[i] != null)
                    {
                        if (!unitListUnit_RG[i].isDead)
                            OnActivePowerToUnit(unitListUnit_RG[i], data.eID, nRageCount);
                    }
                }
                // With the eRagebombRemainRage relic the amount removed is scaled, e.g. 10 rage
                // and a relic value of 0.6 remove 6 and leave 4; without it the whole stack is
                // spent.
                if (GC.CheckRelic(CALMENO.RelicKey.eRagebombRemainRage))
                    nRageCount = Mathf.RoundToInt(nRageCount * GC.GetRelicValue01(CALMENO.RelicKey.eRagebombRemainRage));

                // The eEmmaRagebombArmor rebirth that follows grants armor equal to this removed
                // amount times its value, rounded, and only when the amount is above zero.
                MWUnit.ReduceBuff(CALMENO.BuffKey.eRage, nRageCount);

                //핏빛불 기반 ATK% 방어력 부활지식
                if (GC.CheckMWRebirth(CALMENO.MWRebirthKey.eEmmaRagebombArmor) && nRageCount > 0)
                    MWUnit.AddBuff(CALMENO.BuffKey.eArmor, Mathf.RoundToInt(nRageCount * GC.GetMWRebirthValue(CALMENO.MWRebirthKey.eEmmaRagebombArmor)));

                Debug.Log("<color='red'>[" + data.eID + "] 마왕</color> : " + MWUnit.GetBuffStack(CALMENO.BuffKey.eRage));
                break;
            case CALMENO.PowerKey.eShout:
                // Each battle hero goes through OnActivePowerToUnit, so MWUnit gains rage, and
                // healing with the eShoutHealMW relic, once for every hero hit.
                List<Unit> unitListUnit_SH = listUnitBattle;
                for (i = 0; i < unitListUnit_SH.Count; i++)
                {
                    if (unitListUnit_SH[i] != null)
                    {
                        if (!unitListUnit_SH[i].isDead)
                            OnActivePowerToUnit(unitListUnit_SH[i], data.eID);
                    }
                }
                break;
            case CALMENO.PowerKey.eSplit:
                if (unit == null)
                    unit = unitCloseMW;

                if (unit == null)
                    return;

                if (unit.isDead)
                    return;

                // Because the hit comes first, a vulnerability added by the eEmmaSplitVulnerable
                // rebirth inside OnActivePowerToUnit already counts for the eSplitVulAddRage check
                // below.
                OnActivePowerToUnit(unit, data.eID);

                // Rage is fValue01 plus fValue02 per level, multiplied by each relic held: 2 + 3 ×
                // 1 = 5, times 1.2 gives 6, times 1.5 on a vulnerable target gives 9.
                float fRageData = data.fValue01 + (MWUnit.nLevel * data.fValue02);

                if (GC.CheckRelic(CALMENO.RelicKey.eSplitAddRage))
                    fRageData *= 1 + GC.GetRelicValue01(CALMENO.RelicKey.eSplitAddRage);

                if (GC.CheckRelic(CALMENO.RelicKey.eSplitVulAddRage) && unit.CheckBuff(CALMENO.BuffKey.eVulnerable))
                    fRageData *= 1 + GC.GetRelicValue01(CALMENO.RelicKey.eSplitVulAddRage);

                MWUnit.AddBuff(CALMENO.BuffKey.eRage, Mathf.RoundToInt(fRageData));

                //방열로 추가 Rage 부활지식
                if (GC.CheckMWRebirth(CALMENO.MWRebirthKey.eEmmaSplitRage))
                {
                    // With eEmmaSplitRage, one randomly chosen live non-hero unit gets the base
                    // rage amount, truncated and without the relic multipliers.
                    unitListMonster = listAllMonster;
                    int nRandom = GC.GetRandom(0, unitListMonster.Count);
                    unitListMonster[nRandom].AddBuff(CALMENO.BuffKey.eRage, (int)(data.fValue01 + (MWUnit.nLevel * data.fValue02)));
                }
                break;
            case CALMENO.PowerKey.eBite:
                if (unit == null)
                    unit = unitCloseMW;

                if (unit == null)
                    return;

                if (unit.isDead)
                    return;

                // After the hit, the eElizabethBiteWeak rebirth weakens the target, and MWUnit
                // then gains 1 eVamp plus the eBiteNoHeal relic value as an int.
                OnActivePowerToUnit(unit, data.eID);

                //깨물기로 약화 부여 부활지식
                if (GC.CheckMWRebirth(CALMENO.MWRebirthKey.eElizabethBiteWeak))
                    unit.AddBuff(CALMENO.BuffKey.eWeak, GC.GetMWRebirthValueToInt(CALMENO.MWRebirthKey.eElizabethBiteWeak));

                //깨물기 흡혈량 1증가 - 치유불가 유물
                MWUnit.AddBuff(CALMENO.BuffKey.eVamp, 1 + GC.GetRelicValue01ToInt(CALMENO.RelicKey.eBiteNoHeal));
                // With eBiteVampAffect and at least one vamp stack, MWUnit heals by its vamp stack
                // through CalcTakeHeal, applied as negative damage.
                if (GC.CheckRelic(CALMENO.RelicKey.eBiteVampAffect) && MWUnit.GetBuffStack(CALMENO.BuffKey.eVamp) > 0)
                {
                    MWUnit.SetDamage(-MWUnit.CalcTakeHeal(MWUnit.GetBuffStack(CALMENO.BuffKey.eVamp), CALMENO.SkillKey.eNone), false);
                }
                //깨물기 처치 해방 유물
                if ((unit != null) && unit.isDead && GC.CheckRelic(CALMENO.RelicKey.eBiteKillBonus))
                {
                    // A bite that killed its target grants eAttack equal to the eBiteKillBonus
                    // value, rounded.
                    MWUnit.AddBuff(CALMENO.BuffKey.eAttack, Mathf.RoundToInt(GC.GetRelicValue01(CALMENO.RelicKey.eBiteKillBonus)));
                }
                break;
            case CALMENO.PowerKey.eWhip:
                if (unit == null)
                    unit = unitCloseMW;

                if (unit == null)
                    return;

                if (unit.isDead)
                    return;

                OnActivePowerToUnit(unit, data.eID);
                //채찍질 부활지식 이화 둘타격
                if (GC.CheckMWRebirth(CALMENO.MWRebirthKey.eLilithWhipTwo))
                {
                    // listAllHero returns a new list, so removing the first target only changes
                    // this copy; the second target is a random other live hero and replaces unit.
                    unitListHero = listAllHero;
                    unitListHero.Remove(unit);
                    if (unitListHero.Count > 0)
                    {
                        unit = unitListHero[GC.GetRandom(0, unitListHero.Count)];
                        if (!unit.isDead)
                            OnActivePowerToUnit(unit, data.eID);
                    }
                }
                // unit may now be the second whip target, so the refund checks whichever hero was
                // hit last. The refund is half the cost, e.g. a cost of 4 returns 2, and the full
                // cost is still taken at the end, for a net spend of 2.
                if (unit != null && unit.isDead && GC.CheckRelic(CALMENO.RelicKey.eWhipKillReturnMana))
                    GC.fMana += GC.GetPowerCost(data.eID) * 0.5f;

                //채찍질 부활지식 선제타격
                if (GC.CheckMWRebirth(CALMENO.MWRebirthKey.eLilithWhipHaste))
                {
                    // The eLilithWhipHaste rebirth gives one random live monster eHaste; unit is
                    // reassigned again but is not read after this.
                    unitListMonster = listAllMonster;
                    if (unitListMonster.Count > 0)
                    {
                        unit = unitListMonster[GC.GetRandom(0, unitListMonster.Count)];
                        unit.AddBuff(CALMENO.BuffKey.eHaste, Mathf.RoundToInt(GC.GetMWRebirthValue(CALMENO.MWRebirthKey.eLilithWhipHaste)));
                    }
                }
                break;
            case CALMENO.PowerKey.eCharm:
                List<Unit> unitListUnit_CM = listUnitBattle;
                // Charm skips OnActivePowerToUnit: battle heroes get the power's own buff through
                // AddBuff(eID) and, with eObeyCostReduce, one eVulnerable stack, but no effect or
                // damage.
                bool bRelicCost = GC.CheckRelic(CALMENO.RelicKey.eObeyCostReduce);
                for (i = 0; i < unitListUnit_CM.Count; i++)
                {
                    unitListUnit_CM[i].AddBuff(data.eID);
                    if (bRelicCost)
                        unitListUnit_CM[i].AddBuff(CALMENO.BuffKey.eVulnerable, 1);
                }
                break;
            case CALMENO.PowerKey.eBatswarm:
                // Each battle hero hit adds one eVamp to MWUnit inside OnActivePowerToUnit.
                List<Unit> unitListUnit_BW = listUnitBattle;
                for (i = 0; i < unitListUnit_BW.Count; i++)
                {
                    OnActivePowerToUnit(unitListUnit_BW[i], data.eID);
                }
                break;
            case CALMENO.PowerKey.eLove:
                // Every live hero is hit, then MWUnit heals once for fValue01.
                List<Unit> unitListHero_LV = listAllHero;
                for (i = 0; i < unitListHero_LV.Count; i++)
                {
                    OnActivePowerToUnit(unitListHero_LV[i], data.eID);
                }
                OnUnitHeal(MWUnit, data.fValue01, null, CALMENO.SkillKey.eNone);
                break;
            case CALMENO.PowerKey.eBloodlord:
                // The value is a share of MWUnit's max HP, e.g. 200 × 0.1 = 20: MWUnit takes 20
                // damage and gains 20 eArmor and 20 eRage, plus 10 eVamp with the rebirth. Every
                // live hero takes 20 through fDmgPlus, and with eBloodMoonCostReduce every other
                // live monster heals 20.
                float fValue = MWUnit.fFixMaxHP * data.fValue01;

                MWUnit.SetDamage(fValue, false);
                MWUnit.AddBuff(CALMENO.BuffKey.eArmor, Mathf.RoundToInt(fValue));
                MWUnit.AddBuff(CALMENO.BuffKey.eRage, Mathf.RoundToInt(fValue));

                //블러드로드 시전자 흡혈 부활지식
                if (GC.CheckMWRebirth(CALMENO.MWRebirthKey.eElizabethBloodlordVamp))
                    MWUnit.AddBuff(CALMENO.BuffKey.eVamp, Mathf.RoundToInt(fValue * 0.5f));

                List<Unit> unitListHero_BL = listAllHero;
                for (i = 0; i < unitListHero_BL.Count; i++)
                {
                    OnActivePowerToUnit(unitListHero_BL[i], data.eID, fValue);
                }

                //블러드로드 주변 몬스터 회복 유물
                if (GC.CheckRelic(CALMENO.RelicKey.eBloodMoonCostReduce))
                {
                    unitListMonster = listAllMonster;
                    // Removing MWUnit from this fresh list keeps it out of the relic heal.
                    unitListMonster.Remove(MWUnit);

                    for (i = 0; i < unitListMonster.Count; i++)
                    {
                        OnUnitHeal(unitListMonster[i], fValue, null, CALMENO.SkillKey.eNone);
                    }
                }
                break;
        }

        // This shared tail runs for every case that did not return: optional cast sound, attack
        // motion, then the mana spend.
        if (!string.IsNullOrEmpty(data.strSound))
            PlaySoundOneShot(data.strSound);

        MWUnit.SetAttackMotion(true);
        GC.fMana -= GC.GetPowerCost(data.eID);

        // Only the first button whose eID matches the cast power is highlighted.
        for (i = 0; i < listPower.Count; i++)
        {
            if (listPower[i].eID == eID)
            {
                listPower[i].SetHighlight(true);
                break;
            }
        }
    }
    #endregion### 파워 실행
    #region 유닛찾기
    /// <summary>
    /// Picks the live hero with the smallest signed x offset from MWUnit, not the smallest
    /// distance. With MWUnit at 0, heroes at 3 and 5 give 3, but a hero at -2 beats both. A hero
    /// whose offset is 9999 or more is never picked, and null means no live hero qualified.
    /// </summary>
    private Unit unitCloseMW
    {
        get
        {
            Unit unitTarget = null;
            float fMin = 9999f;
            float fTemp = 0f;

            for (int i = 0; i < listAllUnit.Count; i++)
            {
                if (listAllUnit[i].isDead)
                    continue;

                if (!listAllUnit[i].isHero)
                    continue;

                fTemp = listAllUnit[i].transform.position.x - MWUnit.transform.position.x;

                if (fTemp < fMin)
                {
                    fMin = fTemp;
                    unitTarget = listAllUnit[i];
                }
            }
            return unitTarget;
        }
    }
    /// <summary>
    /// Each of these properties scans listAllUnit on every access and returns a new list, so
    /// callers may edit the result without changing listAllUnit. This one keeps live heroes whose
    /// isBattle is set.
    /// </summary>
    private List<Unit> listUnitBattle
    {
        get
        {
            List<Unit> listUnit = new List<Unit>();

            for (int i = 0; i < listAllUnit.Count; i++)
            {
                if (listAllUnit[i].isDead)
                    continue;

                if (!listAllUnit[i].isHero)
                    continue;

                if (!listAllUnit[i].isBattle)
                    continue;

                listUnit.Add(listAllUnit[i]);
            }
            return listUnit;
        }
    }
    /// <summary>
    /// Live heroes whose isMoving is set; a hero can be in this list and in listUnitBattle at the
    /// same time.
    /// </summary>
    private List<Unit> listUnitMoving
    {
        get
        {
            List<Unit> listUnit = new List<Unit>();

            for (int i = 0; i < listAllUnit.Count; i++)
            {
                if (listAllUnit[i].isDead)
                    continue;

                if (!listAllUnit[i].isHero)
                    continue;

                if (!listAllUnit[i].isMoving)
                    continue;

                listUnit.Add(listAllUnit[i]);
            }
            return listUnit;
        }
    }
    /// <summary>
    /// Every live hero, whatever its battle or moving state.
    /// </summary>
    public List<Unit> listAllHero
    {
        get
        {
            List<Unit> listUnit = new List<Unit>();

            for (int i = 0; i < listAllUnit.Count; i++)
            {
                if (listAllUnit[i].isDead)
                    continue;

                if (!listAllUnit[i].isHero)
                    continue;

                listUnit.Add(listAllUnit[i]);
            }
            return listUnit;
        }
    }
    /// <summary>
    /// Every live unit that is not a hero; nothing in this filter excludes MWUnit itself.
    /// </summary>
    public List<Unit> listAllMonster
    {
        get
        {
            List<Unit> listUnit = new List<Unit>();

            for (int i = 0; i < listAllUnit.Count; i++)
            {
                if (listAllUnit[i].isDead)
                    continue;

                if (listAllUnit[i].isHero)
                    continue;

                listUnit.Add(listAllUnit[i]);
            }
            return listUnit;
        }
    }
    #endregion### 유닛찾기
    #region ### Private

    #region ### Buff Format
    /// <summary>
    /// Applies one power hit to unit: effect, hit sound, per-power extras, damage, the power's own
    /// buff and the Ignite kill chain. A non-zero fDmgPlus overrides the computed damage, including
    /// any doubling done in the switch.
    /// </summary>
    public void OnActivePowerToUnit(Unit unit, CALMENO.PowerKey eID, float fDmgPlus = 0f)
    {
        // When the power names an effect, it is spawned at the target's position at 1.5 scale.
        if (!string.IsNullOrEmpty(BData.GetPower(eID).strEffect))
            ParticleMgr.Play(BData.GetPower(eID).strEffect, unit.transform.position, Vector3.one * 1.5f);

        CALMENO.PowerData data = BData.GetPower(eID);

        // Effects whose name contains HitLine also play one of four hit sounds at random; the
        // default branch covers any other roll.
        if (data.strEffect.Contains("HitLine"))
        {
            switch (GC.GetRandom(0, 4))
            {
                case 0:
                    UIMgr.PlaySoundOneShot("010_01");
                    break;

                case 1:
                    UIMgr.PlaySoundOneShot("010_02");
                    break;

                case 2:
                    UIMgr.PlaySoundOneShot("011_01");
                    break;

                case 3:
                    UIMgr.PlaySoundOneShot("011_02");
                    break;

                default:
                    UIMgr.PlaySoundOneShot("010_01");
                    break;
            }
        }

        // Base damage comes from GC.GetPowerDmg with MWUnit's fFixAtk; the cases below may scale
        // it, add to it or zero it.
        float fDmg = GC.GetPowerDmg(eID, MWUnit.fFixAtk);
        switch (eID)
        {
            // Split damage doubles on a stunned target with eEmmaSplitDmg2, and
            // eEmmaSplitVulnerable adds vulnerability on every hit.
            case CALMENO.PowerKey.eSplit:
                //방해상태의 적에게 2배 피해 부활지식
                if (GC.CheckMWRebirth(CALMENO.MWRebirthKey.eEmmaSplitDmg2) && unit.CheckBuff(CALMENO.BuffKey.eStun))
                    fDmg *= 2;

                //갈림의 적중시 취약 부여 부활지식
                if (GC.CheckMWRebirth(CALMENO.MWRebirthKey.eEmmaSplitVulnerable))
                    unit.AddBuff(CALMENO.BuffKey.eVulnerable, GC.GetMWRebirthValueToInt(CALMENO.MWRebirthKey.eEmmaSplitVulnerable));
                break;
            case CALMENO.PowerKey.eTidalwave:
                // Tidal wave deals no damage; slow and daze both use fValue02, truncated.
                fDmg = 0f;
                unit.AddBuff(CALMENO.BuffKey.eSlow, (int)(data.fValue02));
                unit.AddBuff(CALMENO.BuffKey.eDaze, (int)(data.fValue02));
                break;
            case CALMENO.PowerKey.eFrostbolt:
                // Frostbolt slows from arrBuffValue[0]; with eMaryelleFrostBoltHaste it also
                // removes the rebirth value in haste stacks from a hasted target.
                unit.AddBuff(CALMENO.BuffKey.eSlow, data.arrBuffValue[0]);

                //얼음포 시전시 대상의 공격력 증가 버프 제거 부활지식
                if (GC.CheckMWRebirth(CALMENO.MWRebirthKey.eMaryelleFrostBoltHaste) && unit.CheckBuff(CALMENO.BuffKey.eHaste))
                    unit.ReduceBuff(CALMENO.BuffKey.eHaste, GC.GetMWRebirthValueToInt(CALMENO.MWRebirthKey.eMaryelleFrostBoltHaste));

                Debug.Log("<color='red'>[" + data.eID + "] 용사</color> : " + unit.GetBuffStack(CALMENO.BuffKey.eSlow));
                break;
            case CALMENO.PowerKey.eIgnite:
                // Burn is fValue01 plus fValue02 per level, truncated, e.g. 3 + 1 × 2 = 5; with
                // eTaniaHasteDmg2 and a hasted MWUnit it doubles to 10 and MWUnit spends one haste
                // stack.
                int nBurn = (int)(data.fValue01 + (data.fValue02 * MWUnit.nLevel));

                //불태우기 스킬 시전 시 시전자의 공격력 증가 상태일 경우 추가 피해, 상태 감소 부활지식
                if (GC.CheckMWRebirth(CALMENO.MWRebirthKey.eTaniaHasteDmg2) && MWUnit.CheckBuff(CALMENO.BuffKey.eHaste))
                {
                    nBurn *= 2;
                    MWUnit.ReduceBuff(CALMENO.BuffKey.eHaste, 1);
                }

                // Burn is added before damage, so the kill chain at the end reads a stack that
                // already includes this cast.
                unit.AddBuff(CALMENO.BuffKey.eBurn, nBurn);
                Debug.Log("<color='red'>[" + data.eID + "] 용사</color> : " + unit.GetBuffStack(CALMENO.BuffKey.eBurn));
                break;
            case CALMENO.PowerKey.eLifedeath:
                // Life-death deals no damage here and adds corpse-bomb stacks from the truncated
                // level formula.
                fDmg = 0f;
                unit.AddBuff(CALMENO.BuffKey.eCorpsebomb, (int)(data.fValue01 + (data.fValue02 * MWUnit.nLevel)));
                Debug.Log("<color='red'>[" + data.eID + "] 용사</color> : " + unit.GetBuffStack(CALMENO.BuffKey.eCorpsebomb));
                break;
            case CALMENO.PowerKey.eScream:
                unit.AddBuff(CALMENO.BuffKey.eFear, data.arrBuffValue[0]);

                //원기외치기의 적중 용사는 취약 상태 부활지식
                if (GC.CheckMWRebirth(CALMENO.MWRebirthKey.eRebeccaScrVulnerable))
                    unit.AddBuff(CALMENO.BuffKey.eVulnerable, GC.GetMWRebirthValueToInt(CALMENO.MWRebirthKey.eRebeccaScrVulnerable));
                break;
            case CALMENO.PowerKey.eDarkbolt:
                // Corpse-bomb stacks double on a feared target with eRebeccaFearCorpsebomb; the
                // rebirth vulnerability is added only to a target not already vulnerable.
                int nCorpsebomb = (int)(data.fValue01 + (data.fValue02 * MWUnit.nLevel));
                if (GC.CheckMWRebirth(CALMENO.MWRebirthKey.eRebeccaFearCorpsebomb) && unit.CheckBuff(CALMENO.BuffKey.eFear))
                    nCorpsebomb *= 2;

                unit.AddBuff(CALMENO.BuffKey.eCorpsebomb, nCorpsebomb);

                //다크볼트의 적중 용사는 취약 상태 부활지식
                if (GC.CheckMWRebirth(CALMENO.MWRebirthKey.eRebeccaDkbtVulnerable) && !unit.CheckBuff(CALMENO.BuffKey.eVulnerable))
                    unit.AddBuff(CALMENO.BuffKey.eVulnerable, GC.GetMWRebirthValueToInt(CALMENO.MWRebirthKey.eRebeccaDkbtVulnerable));
                break;
            case CALMENO.PowerKey.eRagebomb:
                // Rage bomb stuns from arrBuffValue[0]; its damage arrives from OnActivePower as
                // fDmgPlus.
                unit.AddBuff(CALMENO.BuffKey.eStun, data.arrBuffValue[0]);
                Debug.Log("<color='red'>[" + data.eID + "] 용사</color> : " + unit.GetBuffStack(CALMENO.BuffKey.eStun));
                break;
            case CALMENO.PowerKey.eShout:
                // Shout stuns each target, then gives MWUnit truncated rage of fValue01 plus
                // fValue02 per level for that target.
                unit.AddBuff(CALMENO.BuffKey.eStun, data.arrBuffValue[0]);
                Debug.Log("<color='red'>[" + data.eID + "] 용사</color> : " + unit.GetBuffStack(CALMENO.BuffKey.eStun));
                //신음소리
                MWUnit.AddBuff(CALMENO.BuffKey.eRage, (int)(data.fValue01 + (data.fValue02 * MWUnit.nLevel)));
                Debug.Log("<color='red'>[" + data.eID + "] 마왕</color> : " + MWUnit.GetBuffStack(CALMENO.BuffKey.eRage));
                //Rage 스킬 회복 유물
                if (GC.CheckRelic(CALMENO.RelicKey.eShoutHealMW))
                    OnUnitHeal(MWUnit, GC.GetRelicValue01(CALMENO.RelicKey.eShoutHealMW), null, CALMENO.SkillKey.eNone);
                break;
            // The whip extras apply only to a charmed target: double damage with eLilithWhipCharm,
            // and a heal for MWUnit with eLilithCharmHeal.
            case CALMENO.PowerKey.eWhip:
                //리릿의 고혹상태 적에게 2배 피해 부활지식
                if (unit.CheckBuff(CALMENO.BuffKey.eCharm))
                {
                    if (GC.CheckMWRebirth(CALMENO.MWRebirthKey.eLilithWhipCharm))
                        fDmg *= 2;

                    //채찍질의 고혹 적 타격 시 리릿 회복 부활지식
                    if (GC.CheckMWRebirth(CALMENO.MWRebirthKey.eLilithCharmHeal))
                        OnUnitHeal(MWUnit, GC.GetMWRebirthValue(CALMENO.MWRebirthKey.eLilithCharmHeal), null, CALMENO.SkillKey.eNone);
                }
                break;
            // With eElizabethBiteVampDmg, MWUnit's current vamp stack is added to the damage, e.g.
            // 10 base and 3 vamp give 13.
            case CALMENO.PowerKey.eBite:
                //엘리자벳의 흡혈수치를 깨물기 공격력에 부가 부활지식
                if (GC.CheckMWRebirth(CALMENO.MWRebirthKey.eElizabethBiteVampDmg))
                    fDmg += MWUnit.GetBuffStack(CALMENO.BuffKey.eVamp);
                break;
            case CALMENO.PowerKey.eBatswarm:
                //박쥐떼의 적중시 엘리자벳 흡혈 1 증가
                MWUnit.AddBuff(CALMENO.BuffKey.eVamp, 1);
                break;

        }
        // Any non-zero fDmgPlus replaces fDmg; zero keeps the value computed above.
        if (fDmgPlus != 0)
            fDmg = fDmgPlus;

        // Only positive damage is applied, after the target's CalcTakeDamage adjusts it.
        if (fDmg > 0f)
            unit.SetDamage(unit.CalcTakeDamage(fDmg, CALMENO.SkillKey.eNone), false);

        //박쥐떼 유물
        if (eID.Equals(CALMENO.PowerKey.eBatswarm) && GC.CheckRelic(CALMENO.RelicKey.eBatSwarmPlusVamp))
            unit.AddBuff(CALMENO.BuffKey.eWeak, GC.GetRelicValue01ToInt(CALMENO.RelicKey.eBatSwarmPlusVamp));


        // Every hit also applies the buff keyed by the power itself.
        unit.AddBuff(eID);

        //타니아의 불태우기에 의해 처치 되었을 때 수치만큼 다른 용사 추가 피해 부활지식
        if (unit.isDead && eID == CALMENO.PowerKey.eIgnite && GC.CheckMWRebirth(CALMENO.MWRebirthKey.eTaniaIgniteBurn))
        {
            // When an Ignite hit leaves the target dead and eTaniaIgniteBurn is held, the target's
            // burn stack is dealt to each other live hero in the same nowArea.
            List<Unit> targetUnit = listAllHero;
            int nValue = unit.GetBuffStack(CALMENO.BuffKey.eBurn);
            for (int i = 0; i < targetUnit.Count; i++)
            {
                if (targetUnit[i] == null || targetUnit[i].isDead || targetUnit[i].nowArea != unit.nowArea || unit == targetUnit[i])
                    continue;

                targetUnit[i].SetDamage(targetUnit[i].CalcTakeDamage(nValue, CALMENO.SkillKey.eNone), false);
            }
        }
    }
    #endregion

    #endregion### Private
    #region ### Callback Data

    #region ### Click Unit
    /// <summary>
    /// Clicks cast only while the dungeon UI is in eBattle mode and the clicked unit is a hero, and
    /// they use the selected power.
    /// </summary>
    public void OnUnitClick(Unit _unit)
    {
        //--- 방어전 체크
        if (GC.eDungeonUIType.Equals(CALMENO.UIActionType.eBattle))
        {
            if (_unit.isHero)
                OnActivePower(eSelectedPower, _unit);
        }
    }
    #endregion### Click Unit

    /// <summary>
    /// Slides rtBotPanel vertically: bEnable true moves y from -42 to 0, false moves it from 0 to
    /// -42.
    /// </summary>
    private IEnumerator ShowBotPanel(bool bEnable)
    {
        float fCurrent;
        float fMove;
        if (bEnable)
        {
            fCurrent = -42;
            fMove = 42;
        }
        else
        {
            fCurrent = 0;
            fMove = -42;
        }

        float fTime = 0f;

        // Nothing runs when the panel already sits exactly at the target y; otherwise the slide
        // starts from the fixed start value, not from the current position.
        if (rtBotPanel.anchoredPosition.y == (fCurrent + fMove))
            yield break;

        Vector2 vMove = new Vector2(0f, fCurrent);

        while (true)
        {
            // fTime advances at twice real time, so the slide lasts about half a second, shaped by
            // Easing.Exponential.Out.
            fTime += Time.deltaTime * 2f;
            vMove.y = (fCurrent + (fMove * Easing.Exponential.Out(fTime)));
            rtBotPanel.anchoredPosition = vMove;

            if (fTime >= 1f)
                break;

            yield return null;
        }

        // The last frame may push fTime past 1, so y is pinned exactly to the target here.
        vMove.y = (fCurrent + fMove);
        rtBotPanel.anchoredPosition = vMove;
    }
    #endregion ### Callback Data
}
