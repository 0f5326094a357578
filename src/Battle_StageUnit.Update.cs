/*
 * Runs one battle unit for each fixed step. UpdateObject first applies the one-step status flags
 * that other code raised since the last call. It then ticks the death countdown, hide, tap and
 * attack-wait timers, and only while a battle is running goes on to the death sequence, AI,
 * physics and the state switch that hands off to move, attack, rocket, black-hole and other
 * handlers. Status effects work as a handshake: callers set the m_StateContinuation*Flag fields,
 * UpdateStateContinuation copies them into Exec flags, applies timed heal or damage and shows or
 * removes looping auras, then clears the source flags. The other helpers draw death digits, place
 * tap circles and lines, mark heal and guard targets, and copy sprite bounds into shader controls.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleSync;

public partial class Battle_StageUnit : SimpleSyncObject
{
    //状態異常の継続実行関連の反映
    public void UpdateStateContinuation()
    {
        //フラグ反映
        m_StateContinuationSpeedUpExecFlag = m_StateContinuationSpeedUpFlag;
        // The rest of this method reads only these Exec copies. Because the source flags are
        // cleared at the end, an effect raised before call N acts in call N and turns off in call
        // N+1 unless something raises it again.
        m_StateContinuationSpeedDownExecFlag = m_StateContinuationSpeedDownFlag;
        m_StateContinuationAttackSpeedUpExecFlag = m_StateContinuationAttackSpeedUpFlag;
        m_StateContinuationAttackSpeedDownExecFlag = m_StateContinuationAttackSpeedDownFlag;
        m_StateContinuationAttackPowerUpExecFlag = m_StateContinuationAttackPowerUpFlag;
        m_StateContinuationAttackPowerDownExecFlag = m_StateContinuationAttackPowerDownFlag;
        m_StateContinuationHealExecFlag = m_StateContinuationHealFlag;
        m_StateContinuationPoisonExecFlag = m_StateContinuationPoisonFlag;
        m_StateContinuationDamageExecFlag = m_StateContinuationDamageFlag;

        //回復 or 持続ダメージ
        if (m_StateContinuationHealExecFlag)
        {
            // On the first step of a heal run the heal lands at once and the interval counter is
            // primed. Later steps subtract FixedDeltaTime and heal again once the counter reaches
            // zero. For example, with m_StateContinuationHealTiming 1.0 and FixedDeltaTime 0.02, a
            // heal lands on the first step and then roughly every 50 steps.
            if (m_StateContinuationHealFirstFlag)
            {
                CreateEffectOneShot(null, "siga_heal_receive01a", GetViewPosition());
                SetHeal(m_StateContinuationHealValue);
                m_StateContinuationHealTimingCount = m_StateContinuationHealTiming;
                m_StateContinuationHealFirstFlag = false;
            }
            else
            {
                m_StateContinuationHealTimingCount -= m_AppManagerInstance.FixedDeltaTime;
                if (m_StateContinuationHealTimingCount <= 0.0f)
                {
                    CreateEffectOneShot(null, "siga_heal_receive01a", GetViewPosition());
                    SetHeal(m_StateContinuationHealValue);
                    m_StateContinuationHealTimingCount = m_StateContinuationHealTiming;
                    m_StateContinuationHealFirstFlag = false;
                }
            }
        }
        else
        {
            // Re-arming the first flag while heal is off makes the next heal run tick at once
            // instead of waiting out a leftover interval.
            m_StateContinuationHealFirstFlag = true;
        }

        //毒
        if (m_StateContinuationPoisonExecFlag)
        {
            // Poison follows the same immediate-then-interval pattern as heal. It passes the
            // stored source unit and ID to SetDamage with fixed flag arguments.
            if (m_StateContinuationPoisonFirstFlag)
            {
                SetDamage(m_StateContinuationPoisonValue, true, false, false, true, true, m_StateContinuationPoisonUnit, m_StateContinuationPoisonID);
                m_StateContinuationPoisonTimingCount = m_StateContinuationPoisonTiming;
                m_StateContinuationPoisonFirstFlag = false;

                // The looping poison aura is built only while the field is null, so repeated first
                // ticks do not stack auras.
                if (m_StateContinuationPoisonAura == null)
                {
                    m_StateContinuationPoisonAura = CreateSkill(SkillType.EF_STATE_POISON, this, null, GetViewPosition(), 2.0f, m_CurrentUnitParam.m_AttackThrowSpeed);
                }
            }
            else
            {
                m_StateContinuationPoisonTimingCount -= m_AppManagerInstance.FixedDeltaTime;
                if (m_StateContinuationPoisonTimingCount <= 0.0f)
                {
                    SetDamage(m_StateContinuationPoisonValue, true, false, false, true, true, m_StateContinuationPoisonUnit, m_StateContinuationPoisonID);
                    m_StateContinuationPoisonTimingCount = m_StateContinuationPoisonTiming;
                    m_StateContinuationPoisonFirstFlag = false;
                }
            }
        }
        else
        {
            m_StateContinuationPoisonFirstFlag = true;
            // DelLoopEffect runs only when the aura's implicit bool test passes, so a missing aura
            // is skipped.
            if (m_StateContinuationPoisonAura)
            {
                m_StateContinuationPoisonAura.DelLoopEffect();
            }
        }

        //継続ダメージ
        if (m_StateContinuationDamageExecFlag)
        {
            // Continuous damage uses its own value, timing, source unit and ID, but the same
            // first-tick and countdown rule as poison, with no aura.
            if (m_StateContinuationDamageFirstFlag)
            {
                SetDamage(m_StateContinuationDamageValue, true, false, false, true, true, m_StateContinuationDamageUnit, m_StateContinuationDamageID);
                m_StateContinuationDamageTimingCount = m_StateContinuationDamageTiming;
                m_StateContinuationDamageFirstFlag = false;
            }
            else
            {
                m_StateContinuationDamageTimingCount -= m_AppManagerInstance.FixedDeltaTime;
                if (m_StateContinuationDamageTimingCount <= 0.0f)
                {
                    SetDamage(m_StateContinuationDamageValue, true, false, false, true, true, m_StateContinuationDamageUnit, m_StateContinuationDamageID);
                    m_StateContinuationDamageTimingCount = m_StateContinuationDamageTiming;
                    m_StateContinuationDamageFirstFlag = false;
                }
            }
        }
        else
        {
            m_StateContinuationDamageFirstFlag = true;
        }

        //エフェクト
        if (m_StateContinuationSpeedUpExecFlag)
        {
            // The speed-up aura variant follows StatePosType: A by default, B for BOTTOM, C for
            // BOTTOM_BIG. It is created only while the field is null, so it is built once per run
            // of the effect.
            if (m_StateContinuationSpeedUpAura == null) 
            {
                SkillType type = SkillType.EF_STATE_SPEEDUP_A;
                if (m_CurrentUnitParam.m_StatePosType == StatePosType.BOTTOM) type = SkillType.EF_STATE_SPEEDUP_B;
                if (m_CurrentUnitParam.m_StatePosType == StatePosType.BOTTOM_BIG) type = SkillType.EF_STATE_SPEEDUP_C;
                m_StateContinuationSpeedUpAura = CreateSkill(type, this, null, GetViewPosition(), 2.0f, m_CurrentUnitParam.m_AttackThrowSpeed);
            }
        }
        else if (m_StateContinuationSpeedUpAura)
        {
            m_StateContinuationSpeedUpAura.DelLoopEffect();
        }

        // Speed-down uses one aura type whatever the StatePosType; attack-speed-down and
        // attack-power-down below do the same.
        if (m_StateContinuationSpeedDownExecFlag)
        {
            if (m_StateContinuationSpeedDownAura == null)
            { 
                m_StateContinuationSpeedDownAura = CreateSkill(SkillType.EF_STATE_SPEEDDOWN, this, null, GetViewPosition(), 2.0f, m_CurrentUnitParam.m_AttackThrowSpeed);
            }
        }
        else if (m_StateContinuationSpeedDownAura)
        {
            m_StateContinuationSpeedDownAura.DelLoopEffect();
        }

        // Attack-speed-up picks its A, B or C aura by StatePosType, the same way as speed-up.
        if (m_StateContinuationAttackSpeedUpExecFlag)
        {
            if (m_StateContinuationAttackSpeedUpAura == null)
            {
                SkillType type = SkillType.EF_STATE_ATTACK_SPEEDUP_A;
                if (m_CurrentUnitParam.m_StatePosType == StatePosType.BOTTOM) type = SkillType.EF_STATE_ATTACK_SPEEDUP_B;
                if (m_CurrentUnitParam.m_StatePosType == StatePosType.BOTTOM_BIG) type = SkillType.EF_STATE_ATTACK_SPEEDUP_C;
                m_StateContinuationAttackSpeedUpAura = CreateSkill(type, this, null, GetViewPosition(), 2.0f, m_CurrentUnitParam.m_AttackThrowSpeed);
            }
        }
        else if (m_StateContinuationAttackSpeedUpAura)
        {
            m_StateContinuationAttackSpeedUpAura.DelLoopEffect();
        }

        if (m_StateContinuationAttackSpeedDownExecFlag)
        {
            if (m_StateContinuationAttackSpeedDownAura == null)
            {
                m_StateContinuationAttackSpeedDownAura = CreateSkill(SkillType.EF_STATE_ATTACK_SPEEDDOWN, this, null, GetViewPosition(), 2.0f, m_CurrentUnitParam.m_AttackThrowSpeed);
            }
        }
        else if (m_StateContinuationAttackSpeedDownAura)
        {
            m_StateContinuationAttackSpeedDownAura.DelLoopEffect();
        }

        // Attack-power-up uses the same A, B or C selection by StatePosType.
        if (m_StateContinuationAttackPowerUpExecFlag)
        {
            if (m_StateContinuationAttackPowerUpAura == null)
            {
                SkillType type = SkillType.EF_STATE_ATTACK_POWERUP_A;
                if (m_CurrentUnitParam.m_StatePosType == StatePosType.BOTTOM) type = SkillType.EF_STATE_ATTACK_POWERUP_B;
                if (m_CurrentUnitParam.m_StatePosType == StatePosType.BOTTOM_BIG) type = SkillType.EF_STATE_ATTACK_POWERUP_C;
                m_StateContinuationAttackPowerUpAura = CreateSkill(type, this, null, GetViewPosition(), 2.0f, m_CurrentUnitParam.m_AttackThrowSpeed);
            }
        }
        else if (m_StateContinuationAttackPowerUpAura)
        {
            m_StateContinuationAttackPowerUpAura.DelLoopEffect();
        }

        if (m_StateContinuationAttackPowerDownExecFlag)
        {
            if (m_StateContinuationAttackPowerDownAura == null)
            {
                m_StateContinuationAttackPowerDownAura = CreateSkill(SkillType.EF_STATE_ATTACK_POWERDOWN, this, null, GetViewPosition(), 2.0f, m_CurrentUnitParam.m_AttackThrowSpeed);
            }
        }
        else if (m_StateContinuationAttackPowerDownAura)
        {
            m_StateContinuationAttackPowerDownAura.DelLoopEffect();
        }


        //１フレーム限定のフラグ初期化
        m_StateContinuationSpeedUpFlag = false;
        // Each buff flag is cleared and its paired value returns to 1.0 after the copy at the top.
        // An effect therefore stays on only while its flag is raised again before every call.
        m_StateContinuationSpeedUpValue = 1.0f;
        m_StateContinuationSpeedDownFlag = false;
        m_StateContinuationSpeedDownValue = 1.0f;
        m_StateContinuationAttackSpeedUpFlag = false;
        m_StateContinuationAttackSpeedUpValue = 1.0f;
        m_StateContinuationAttackSpeedDownFlag = false;
        m_StateContinuationAttackSpeedDownValue = 1.0f;
        m_StateContinuationAttackPowerUpFlag = false;
        m_StateContinuationAttackPowerUpValue = 1.0f;
        m_StateContinuationAttackPowerDownFlag = false;
        m_StateContinuationAttackPowerDownValue = 1.0f;

        // Heal, poison and damage flags are cleared too, but their values, timers and source units
        // stay as they are. The first-tick flags decide whether the next run starts with an
        // immediate tick.
        m_StateContinuationHealFlag = false;
        m_StateContinuationPoisonFlag = false;
        m_StateContinuationDamageFlag = false;
    }

    public void DebugConfusion()
    {
        // The request is handled once: a 10-second confusion is applied and DebugConfFlg is
        // cleared, so the next call does nothing until the flag is set again.
        if (DebugConfFlg)
        {
            int uniqueNo = -1;
            
            if(uniqueNo != -1)
            {
                // Every unit in the player's list whose m_UniqNo matches gets the same confusion
                // time.
                List<Battle_StageUnit> list = m_Player.GetBattleUnitList();
                for (int i = 0; i < list.Count; i++)
                {
                    Battle_StageUnit unit = list[i];
                    if(unit.m_UniqNo == uniqueNo)
                    {
                        unit.SetConfusionTime(10.0f);
                    }
                }
            }
            else
            {
                SetConfusionTime(10.0f);
            }
           
            DebugConfFlg = false;
        }

    }
    //切り替え箇所
    public void NameLevelControl(bool _flg)
    {
        // UpdateSpecialUnitOpening reads this flag. When it is true, the end of the opening no
        // longer switches other players' units from level to HP display.
        m_NameLevelControl = _flg;
    }
    //切り替え箇所
    public void NameLevelSwitch(bool _flg)
    {
        // True shows the HP bar and number and hides the level label; false does the reverse, so
        // the two displays never show together through this method.
        if (_flg)
        {
            m_Level.SetActive(false);
            m_StatusHp.SetActive(true);
            m_HpNum.SetActive(true);
            return;
        }
        m_Level.SetActive(true);
        m_StatusHp.SetActive(false);
        m_HpNum.SetActive(false);
    }

	/////////////////////////////////////////////////////////////////////////////////
    ///UpdateObject専用の関数を切り分け
    /////////////////////////////////////////////////////////////////////////////////
	
    //攻撃までのタイマー更新
    private void UpdateAttackWaitTime()
    {
        // The timer counts down only while positive. Freeze scales the decrement by m_FreezeValue:
        // with FixedDeltaTime 0.02 and m_FreezeValue 0.5, the timer drops 0.01 per step.
        if (m_AttackWaitTime > 0.0f)
        {
            float decTime = 1.0f;
            if (IsFreeze())
            {
                decTime = m_FreezeValue;
            }
            m_AttackWaitTime -= m_AppManagerInstance.FixedDeltaTime * decTime;
        }
    }

    private void UpdateSpecialUnitOpening()
    {
        // This runs only after INIT and while opening time remains. Unlike the other timers here,
        // it scales the step by the sync manager's game speed.
        if (m_SpecialUnitOpeningTime > 0.0f && m_State > eState.INIT)
        {
            m_SpecialUnitOpeningTime -= m_AppManagerInstance.FixedDeltaTime * SimpleSyncManager.Instance.GetGameSpeed();

            if (m_SpecialUnitOpeningTime <= 0.0f)
            {
                // When the opening ends, another player's unit switches from level to HP display,
                // unless NameLevelControl has taken over that display.
                if (m_Player.IsMy()==false)
                {
                    if (m_NameLevelControl == false)
                    {
                        m_Level.SetActive(false);
                        m_StatusHp.SetActive(true);
                        m_HpNum.SetActive(true);
                    }
                }else
                {
                    // For the local player's units, the level label stays visible in tag-match
                    // rooms and in FREE_MULTI or FRIEND_MULTI rooms; in any other room it is
                    // hidden.
                    if (m_SceneBattleInstance.m_TagMatchBattle || AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.FREE_MULTI || AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.FRIEND_MULTI) {}
                    else
                    {
                        m_Level.SetActive(false);
                    }

                    // Healer and guard gauges are switched on here only if they are not already
                    // active.
                    if ( IsHealer() && !m_StatusHealerGuage.GetActive()){ m_StatusHealerGuage.SetActive(true); }
                    if ( IsGuard()  && !m_StatusGuardGuage.GetActive() ){ m_StatusGuardGuage.SetActive(true); }
                }

            }
        }
    }

    public void SetupDeathAnim()
    {
        // The DEAD color animation always starts. The sound and aura below appear only for
        // non-skill units with m_DeadAuraExec set, and BlackHoleExec clears that flag to suppress
        // them.
        SetColorAnim(ColorAnim.DEAD);

        //スキルユニットかoutEffectスキルユニットどちらかでないなら死亡演出を出す
        if (IsSkillUnit() == false && m_DeadAuraExec == true)
        {
            PlayBTSE(eBTSEID.SE_BT_death_unit);

            // The effect name depends on field side and role. King, healer and guard get the 04
            // variant; other units get the 02 variant, with a separate one for SMALL size. The
            // FRONT side and the other side use different letter suffixes.
            if (m_Player.GetFieldSide() == eFieldSide.FRONT)
            {
                if (IsKing() || IsHealer() || IsGuard())
                {
                    CreateEffectOneShot(null, "dead_aura04a", GetViewPosition());
                }
                else
                {
                    if (m_CurrentUnitParam.m_SizeType == SizeType.SMALL)
                    {
                        CreateEffectOneShot(null, "dead_aura02c", GetViewPosition());
                    }
                    else
                    {
                        CreateEffectOneShot(null, "dead_aura02a", GetViewPosition());
                    }
                }
            }
            else
            {
                if (IsKing() || IsHealer() || IsGuard())
                {
                    CreateEffectOneShot(null, "dead_aura04b", GetViewPosition());
                }
                else
                {
                    if (m_CurrentUnitParam.m_SizeType == SizeType.SMALL)
                    {
                        CreateEffectOneShot(null, "dead_aura02d", GetViewPosition());
                    }
                    else
                    {
                        CreateEffectOneShot(null, "dead_aura02b", GetViewPosition());
                    }
                }
            }
        }
    }

    public bool UpdateDeathAnim()
    {
        // Returns true while the unit is in a death display state, so UpdateObject stops before
        // movement and attack; otherwise it returns false.
        if (m_State == eState.DEATH_ANIM_INIT)
        {
            //死亡セリフがある場合はセリフアニメに移行して抜ける
            if (m_DeathSerif == true)
            {
                // A pending death line moves the unit to DEATH_ANIM_SERIF. Nothing in this method
                // leaves that state.
                m_State = eState.DEATH_ANIM_SERIF;
            }
            else
            {
                bool bossDeadAnimFlg = false;

                //ボスがおらず、その場にいるのが1体であるならボスキル演出を発動
                if (IsBoss() && m_BossDeadStep == 0 && !m_SceneBattleInstance.m_TagMatchBattle)
                {
                    int bossCount = 0;
                    foreach (Battle_StageUnit unit in m_Player.GetBattleUnitList())
                    {
                        if (unit.IsBoss())
                        {
                            bossCount++;
                        }
                    }

                    if (bossCount == 1)
                    {
                        bossDeadAnimFlg = true;
                    }
                }

                if (bossDeadAnimFlg)
                {
                    // The sequence is handed to the scene: flag, unit, step 0, and an ID from the
                    // last five digits of the unit ID (12345678 % 100000 = 45678). Sync is paused
                    // if it is running. The state stays DEATH_ANIM_INIT with m_BossDeadStep now 1,
                    // so this call returns false and the next one takes the normal death path.
                    m_BossDeadStep++;
                    m_SceneBattleInstance.BossDeadAnimFlg = true;
                    m_SceneBattleInstance.BossDeadUnit = this;
                    m_SceneBattleInstance.BossDeadID = (int)(m_CurrentUnitParam.m_UnitID % 100000);
                    m_SceneBattleInstance.BossDeadStep = 0;

                    if (SimpleSyncManager.IsInstance() && SimpleSyncManager.Instance.IsPaused() == false)
                        SimpleSyncManager.Instance.PauseSync();
                }
                else
                {
                    // On the normal path the death effects start and the state moves to
                    // DEATH_ANIM, which is handled further down in this same call.
                    SetupDeathAnim();
                    m_State = eState.DEATH_ANIM;


                    //エムタを倒した場合
                    if (m_CurrentUnitParam.m_UnitID == 10010008)
                    {
                        var unit = m_Player.GetUnit(10010021);
                        if(unit != null)
                        {
                            unit.m_BossDeadPos = GetViewPosition();
                            unit.m_DeathSerif = false;
                        }
                    }

                    //エムコを倒した場合
                    if (m_CurrentUnitParam.m_UnitID == 10010021)
                    {
                        var unit = m_Player.GetUnit(10010008);
                        if (unit != null)
                        {
                            unit.m_BossDeadPos = GetViewPosition();
                            unit.m_DeathSerif = false;
                        }
                    }
                }
            }
        }
        

        //セリフ中
        if (m_State == eState.DEATH_ANIM_SERIF)
        {
            // Returning true while waiting in the line state keeps the rest of UpdateObject from
            // running.
            return true;
        }

        //死亡演出
        if (m_State == eState.DEATH_ANIM)
        {
            //死亡演出の最後でまとめて閉じアニメが入っているならDELETEにする
            if (m_SprChara.GetComponent<UnityEngine.Animator>().GetBool("dead_close"))
            {
                SimpleSyncManager.Instance.SyncedDestroy(this);
            }
            return true;
        }

        return false;
    }

    public void DeathCountUpdate()
    {
        if(m_DeathPronouncement != null)
        {
            // Whole seconds of m_DeathPronouncementTime are drawn as up to three sprite digits
            // under the offset child. The child names do not match their digit: 001 holds the
            // ones, 010 the tens and 100 the hundreds.
            GameObject offset = m_DeathPronouncement.transform.Find("offset").gameObject;
            GameObject numObj_Unit100 = offset.transform.Find("001").gameObject;
            GameObject numObj_Unit010 = offset.transform.Find("010").gameObject;
            GameObject numObj_Unit001 = offset.transform.Find("100").gameObject;

            // The cast truncates, so 12.7 seconds shows as 12.
            int num = (int)m_DeathPronouncementTime;
            Vector3 pos;
            float fix = 0;
            // For 345 the ones show 5, tens 4, hundreds 3, with x shift 0.26. For 45: 5 and 4, x
            // 0.13. For 7: just 7, x 0. Values of 1000 or more show only their last three digits.
            if(num >= 100)
            {
                AppManager.Resource.SetResAtlasSpr(numObj_Unit100, eAtlas.NUMBER_M, num % 10);
                num /= 10;
                AppManager.Resource.SetResAtlasSpr(numObj_Unit010, eAtlas.NUMBER_M, num % 10);
                num /= 10;
                AppManager.Resource.SetResAtlasSpr(numObj_Unit001, eAtlas.NUMBER_M, num % 10);

                fix = 0.26f;

                numObj_Unit010.SetActive(true);
                numObj_Unit001.SetActive(true);
            }
            else if(num >= 10)
            {
                AppManager.Resource.SetResAtlasSpr(numObj_Unit100, eAtlas.NUMBER_M, num % 10);
                num /= 10;
                AppManager.Resource.SetResAtlasSpr(numObj_Unit010, eAtlas.NUMBER_M, num % 10);

                fix = 0.13f;

                numObj_Unit010.SetActive(true);
                numObj_Unit001.SetActive(false);
            }
            else
            {
                AppManager.Resource.SetResAtlasSpr(numObj_Unit100, eAtlas.NUMBER_M, num % 10);

                fix = 0.0f;

                numObj_Unit010.SetActive(false);
                numObj_Unit001.SetActive(false);
            }

            // Only x of the offset's local position is replaced by the width shift; y and z keep
            // their values.
            pos = offset.transform.localPosition;
            pos.x = fix;
            offset.transform.localPosition = pos;
        }
    }

    public void RocketWaitExec()
    {
        // The rocket wait counts down with FixedDeltaTime, and the bomb fires only once the timer
        // drops strictly below zero.
        if (m_RocketWiatTime > 0.0f)
        {
            m_RocketWiatTime -= m_AppManagerInstance.FixedDeltaTime;
            if (m_RocketWiatTime < 0.0f)
            {
                // The flare bomb skill is sized by m_TapSkillAttackDamageRange and placed at the
                // unit's view position.
                CreateSkill(SkillType.EF_FLARE_BOMB, this, null, GetViewPosition(), m_CurrentUnitParam.m_TapSkillAttackDamageRange, 0.0f);

                FlareClear();

                // Zeroing the timer closes the outer positive check, so the bomb cannot fire
                // twice.
                m_RocketWiatTime = 0.0f; //演出が終わったらボムと他で処理してないのしに関して初期化

                //タイムオーバーなら移動モードに戻る
                SetMoveState();
                // The target is dropped after SetMoveState, so the unit goes back to moving with
                // no unit selected.
                m_TargetUnit = null;
            }
        }
    }

    public void SetStateBlackHole()
    {
        // UpdateObject's state switch sends BLACKHOLE to BlackHoleExec on every step; the sound
        // plays once, here.
        m_State = eState.BLACKHOLE;
        PlayBTSE(eBTSEID.SE_GMK_floor_blackhole_dmg);
    }


    public void BlackHoleExec()
    {
        // m_AnimScale shrinks by FixedDeltaTime each step. rate = m_AnimScale / m_AnimScaleMax
        // drives both size and position, so an m_AnimScaleMax of 1.0 makes the pull last one
        // second of fixed time.
        m_AnimScale -= m_AppManagerInstance.FixedDeltaTime;
        if (m_AnimScale < 0.0f)
        {
            // At the end the unit hides after 0.15 s, the death aura is suppressed, and the unit
            // deals itself damage of HpMax + 1, more than its maximum HP.
            m_AnimScale = 0.0f;

            m_HideFlg = true;
            m_HideTimer = 0.15f;//演出終わり次第処理を落とす
            m_DeadAuraExec = false;//オーラ演出が出ないようにする

            //演出が終わったらデス
            SetDamage(GetUnitInfo().HpMax + 1.0f, true, true, false, true, true, this, m_CurrentUnitParam.m_UnitID);
        }

        float rate = m_AnimScale / m_AnimScaleMax;

        SetScale(m_CurrentUnitParam.m_Size * rate);

        // Position moves along the line from m_StartPos (rate 1) to m_TargetPos (rate 0). With
        // start (4,0), target (0,0) and rate 0.25, the unit sits at (1,0). Equal points give a
        // zero vector and leave it at the target.
        Vector2 vec = m_StartPos - m_TargetPos;
        Vector2 pos = (Vector2)m_TargetPos + vec.normalized * (vec.magnitude * rate);

        OutPosChangeDirect(pos.x, pos.y);
    }


    public override void UpdateObject(float timestep)
    {
        // timestep is not read; every timer below steps by m_AppManagerInstance.FixedDeltaTime
        // instead.
        Scene_Battle.Instance.StepLog(" Unit Log [ " + m_UniqNo.ToString() + " ]");

        // Status flags are consumed before any early return, so heal and damage ticks happen even
        // outside battle and while dying or stunned.
        UpdateStateContinuation();
        
        if (m_DeathPronouncementTime > 0.0f)
        {
            // The death countdown runs only while the opposing team's list holds a boss. Without
            // one, the countdown freezes and the marker's Animator gets end set to true.
            bool isBossUnits = false;
            foreach (var unit in m_Player.GetOpponentTeam().GetBattleUnitList())
            {
                if (unit.IsBoss())
                {
                    isBossUnits = true;
                }
            }


            //タイムリミットを過ぎたら相手側のボス（=自分の死亡演出を行った相手）が生存していれば自分を死亡させる
            if (isBossUnits)
            {
                m_DeathPronouncementTime -= m_AppManagerInstance.FixedDeltaTime;
                if (m_DeathPronouncementTime < 0.0f)
                {
                    // Forced damage of HpMax + 1 goes through the player's sync call, naming this
                    // unit as both target and source.
                    m_Player.SyncForceDamage(m_Player.GetPlayerNo(), m_UniqNo, GetUnitInfo().HpMax + 1, 
                        true, false, false, true, true, m_Player.GetPlayerNo(), m_UniqNo);
                    m_DeathPronouncementTime = 0.0f;
                }

                DeathCountUpdate();
            }
            else
            {
                m_DeathPronouncement.GetComponent<UnityEngine.Animator>().SetBool("end", true);
            }
        }

        //消える機能
        if (m_HideTimer > 0.0f)
        {
            // Hiding deactivates the GameObject and its status UI once the timer passes zero;
            // BlackHoleExec sets the timer to 0.15 s.
            m_HideTimer -= m_AppManagerInstance.FixedDeltaTime;
            if (m_HideTimer < 0.0f)
            {
                m_HideTimer = 0.0f;

                gameObject.SetActive(false);
                m_Status.SetActive(false);
            }
        }

        //バトル中以外はここまで
        if (m_AppManagerInstance.isUnitDebugMode == false && m_SceneBattleInstance.IsBattle() == false)
        {
            // Outside battle, unless unit debug mode is on, only the guard and healer gauges
            // refresh before returning.
            UpdateGaurdGauge();
            UpdateHealerGauge();
            return;
        }

        //自分が司令塔の場合
        if (IsKing())
        {
            //司令塔の死亡カウンターの更新
            float hpRate = m_HpNow / m_HpMax;

            //HPが25%を下回ったら「最終決戦開始」
            if (hpRate < 0.25f && m_KingDamageCostPlusFlg == true && m_SceneBattleInstance.m_isTutorialOn == false)
            {
                // The cost bonus of 10 is pushed once: HP 240 of 1000 gives 0.24, which is under
                // 0.25, and the flag then blocks repeats. Tutorials skip it.
                m_Player.PushMessage_PlusCost(GetViewPosition(), 10);

                //１レイド1回
                m_KingDamageCostPlusFlg = false;
            }

            //HPが20%を下回ったら「司令塔攻撃発動有効エリアを小さく」する
            if (hpRate < 0.2f && m_KingDamageAreaSizeChangeFlg == true)
            {
                //１レイド1回
                m_Player.m_KingAreaRangeScale *= AppGlobalParam.m_KingAreaScale;
                // The king area scale is multiplied by AppGlobalParam.m_KingAreaScale once below
                // 20% HP. Clearing the flag keeps the multiplier from compounding on every step.
                m_KingDamageAreaSizeChangeFlg = false;
            }

        }

        //自ユニットの強化時間の更新
        if (m_AttackInvinciblePower != 1.0f) {
            // Any attack-invincible power other than exactly 1.0 refreshes the power-up aura time
            // on every step.
            SetPowerUpAuraTime(m_CurrentUnitParam.m_TapSkillReactionTime);
        }

        //回復ユニットの対象タップ円表示
        //☆要求があったため、味方の司令塔と同じ処理へ切り替え、敵にはかからないようにする☆
        if (IsHealer())
        {
            // Heal targets are marked only for the local player's healer while tap entry is
            // active; otherwise all allies' heal marks are switched off on every step.
            if (m_Player.IsMy() && m_TapEntryFlg)
            {
                HealTargetCircle(true);
            }
            else
            {
                HealTargetCircle(false);
            }
        }

        //ガードユニットの対象タップ円表示
        if (IsGuard())
        {
            // The guard works the same way, but it marks or clears units of the opposing team.
            if (m_Player.IsMy() && m_TapEntryFlg)
            {
                GuardTargetCircle(true);
            }
            else
            {
                GuardTargetCircle(false);
            }
        }

        //タップ実行エフェクトの停止判定
        if (m_TapExecuteTime > 0.0f)
        {
            // The tap-execute color ends once, on the step the timer reaches zero.
            m_TapExecuteTime -= m_AppManagerInstance.FixedDeltaTime;
            if (m_TapExecuteTime <= 0.0f)
            {
                m_TapExecuteTime = 0.0f;
                SetColorAnim(ColorAnim.TAP_EXECUTE_OFF);
            }
        }

        //ターゲット対象状態にする為のタイマー初期化
        m_TapEntryTime -= m_AppManagerInstance.FixedDeltaTime;
        // Clamping at zero keeps m_TapEntryTime from drifting negative, since it is decremented on
        // every step.
        if (m_TapEntryTime < 0.0f)
        {
            m_TapEntryTime = 0.0f;
        }

        //死亡演出アップデート
        if (UpdateDeathAnim())
        {
            //死亡演出の間攻撃もされずに演出を伸ばせるように、下の処理はしない
            return;
        }

        //試合終了後は行動しない
        if (m_SceneBattleInstance.EndOfTheMatch)
        {
            // After the match ends, the unit stops here, before AI, physics and the state switch.
            return;
        }

        // These run only for live units in an ongoing match, because the death and match-end
        // returns come first.
        UpdateSpecialUnitOpening();
        UpdateBattleInfoUnit();

        UpdateAttackWaitTime();


        //自分のHPバーの処理
        UpdateHpStatus();


        //使用するのは1部AIだけなので、TAP系統の処理はここで実行
        AITapExec();
        //ボス行動
        AIBossExec();

        UpdateUnitCollisionSize();
        UpdatePhysicsToPosition();
        TapSkillDelayExec();

        // The debug node shows in unit debug mode when AppGlobalParam.m_DebugInfo is on, or in
        // normal play when the scene's bDebugUnitFlag is on.
        UpdateDebugNode(m_AppManagerInstance.isUnitDebugMode && AppGlobalParam.m_DebugInfo ||
                        !m_AppManagerInstance.isUnitDebugMode && m_SceneBattleInstance.bDebugUnitFlag);

        CalcImpact();

        // Animation plays at m_FreezeValue speed while frozen, matching the attack wait scaling.
        m_StageUnitAnimI.SetAnimSpeed(IsFreeze() ? m_FreezeValue : 1.0f);

        //データ同期
        UpdateSynchronizePos();
        
        //何もできない状態（ストップ、スタン、凍結、睡眠）、演出中は処理しない
        if (NockBackStopExec()) return;
        // Knockback stop, tap-skill delay, stone, sleep, paralysis and stun each return here. That
        // skips the state switch and everything after it, including gauges, the physics transform,
        // the stall check and the dead-frame counter.
        if (m_TapSkillDelayTime > 0.0f) return;
        if (IsStone()) return;
        if (IsSleep()) return;
        if (IsParalysis()) return;
        if (IsStun()) return;

        //定常処理
        SkillDelayUpdata();
        // States not listed here, such as the death states, do nothing in this switch.
        switch (m_State)
        {
            case eState.INIT: UnitInitExec(); break;
            case eState.MOVE_WAIT: UnitWaitExec(); break;
            case eState.MOVE: UnitMoveExec(); break;
            case eState.MOVE_TARGET: UnitMoveTargetExec(); break;
            case eState.ROCKET_WAIT: RocketWaitExec(); break;
            case eState.ESCAPE: UnitEscapeExec(); break;
            case eState.JUMP: UnitJumpExec(); break;
            case eState.DASHMOVE: UnitDashExec(); break;
            case eState.DASHMOVE_ATTACKRUSH: UnitDashAndRushExec(); break;
            case eState.ATTACK: AttackExec(); break;
            case eState.TAP_WAIT: TapWait(); break;
            case eState.BLACKHOLE: BlackHoleExec(); break;
            case eState.ATTACK_AFTER: AttackAfterExec(); break;
        }
        
        // The second attack runs after the switch whatever the state.
        SecondAttackExec();

        // The physics object follows m_Pos after the state handler has moved the unit.
        if (m_PhysicsObject != null)
        {
            m_PhysicsObject.SetTransform(m_Pos);

        }


        //タップ対象エフェクトの更新
        UpdateTapCircle();

        // Position sync runs again so that it reflects the movement done by the state handler.
        UpdateSynchronizePos();
        
        //ヒール使用ユニット専用のゲージ更新
        UpdateHealerGauge();
        UpdateGaurdGauge();

        if (m_MoveControlExecFlag)
        {
            // This is a stall check. While the flag is set, time adds up only while the view
            // position stays equal under Util.feq, and any move resets it. After more than 1.0 s
            // still (about 51 steps of 0.02), move control ends and the target becomes the current
            // spot.
            if (Util.feq(m_MoveControlOldPos.x, GetViewPosition().x) && Util.feq(m_MoveControlOldPos.y, GetViewPosition().y))
            {
                m_MoveControlExecTime += m_AppManagerInstance.FixedDeltaTime;
            }
            else
            {
                m_MoveControlOldPos = GetViewPosition();
                m_MoveControlExecTime = 0.0f;
            }

            if (m_MoveControlExecTime > 1.0f)
            {
                m_MoveControlExecTime = 0.0f;
                m_MoveControlExecFlag = false;
                m_FirstMoveEndFlag = true;

                DeleteTargetPosMark();

                m_TargetPos = GetViewPosition();
            }
        }


        // The transform is copied from the view position only on steps that reach this point.
        transform.localPosition = GetViewPosition();

        //HPが0になったD遅延ゲームオブジェクトを削除（同期削除防止）
        if (m_HpNow <= 0)
        {
            // With HP at 0 or below, the unit deletes itself on the 31st such step. Only steps
            // that get past the early returns above are counted.
            m_DeadFrameCounter++;
            if (m_DeadFrameCounter > 30)
            {
                SelfDelete();
            }
        }
    }


    /// <summary>
    /// シェーダー関連の数値の更新
    /// </summary>
    public void SetShader()
    {
        // The animation's center and bounds are written as the same six values into the effect
        // control, and into the tap effect control when it exists.
        Vector2 pivot = m_StageUnitAnimI.GetCenter();
        float ox = pivot.x;
        float oy = pivot.y;
        float xmin = m_StageUnitAnimI.GetXMin();
        float xmax = m_StageUnitAnimI.GetXMax();
        float ymin = m_StageUnitAnimI.GetYMin();
        float ymax = m_StageUnitAnimI.GetYMax();

        m_StageUnitEffectControl2DI._xCenter = ox;
        m_StageUnitEffectControl2DI._yCenter = oy;
        m_StageUnitEffectControl2DI._xMin = xmin;
        m_StageUnitEffectControl2DI._xMax = xmax;
        m_StageUnitEffectControl2DI._yMin = ymin;
        m_StageUnitEffectControl2DI._yMax = ymax;

        if (m_StageUnitTapEffectControl2DI)
        {
            m_StageUnitTapEffectControl2DI._xCenter = ox;
            m_StageUnitTapEffectControl2DI._yCenter = oy;
            m_StageUnitTapEffectControl2DI._xMin = xmin;
            m_StageUnitTapEffectControl2DI._xMax = xmax;
            m_StageUnitTapEffectControl2DI._yMin = ymin;
            m_StageUnitTapEffectControl2DI._yMax = ymax;
        }
    }

    public void KingMove()
    {
        //司令塔の移動処理
        var pos = AppManager.Input.GetPos_UI();
        // The UI input position becomes stage-local. The distance below is measured before the
        // point is clamped.
        Vector2 localpos = m_Player.GetStageLocalPos(pos);
        float movetimer = ((Vector2)GetViewPosition() - localpos).magnitude;

        //攻撃可能範囲になっているかをチェック
        if (AppGlobalParam.m_KingMoveAreaHalf == false)
        {
            // AppGlobalParam.m_KingMoveAreaHalf chooses between clamping into the full area and
            // clamping into this player's own field.
            m_SceneBattleInstance.OnStageLocalPosCalc(ref localpos, m_CurrentUnitParam.m_CollisionSize);
        }
        else
        {
            //攻撃可能範囲更に半分
            m_SceneBattleInstance.OnStageMyFieldLocalPosCalc(m_Player, ref localpos, m_CurrentUnitParam.m_CollisionSize);
        }


        //☆セットターゲット☆
        if (movetimer > m_CurrentUnitParam.m_Size * 0.2f)
        {
            // A new target is sent only when the raw distance exceeds 20% of m_Size; a size of 2.0
            // needs more than 0.4, so small offsets leave the target alone.
            m_Player.SyncSetTargetPos(this, localpos);
        }
    }


    private void HealTargetCircle(bool _flg)
    {
        if (_flg)
        {
            //HPが0ではない一番体力が低い味方のユニットにマークを付与する※司令塔は対象としない。
            List<Battle_StageUnit> list = m_Player.GetMyTeam().GetBattleUnitList();
            // Self, kings, healers and guards are skipped. Starting at 1.0 with a strict < test
            // means only allies below full HP qualify, and ties keep the earliest in the list.
            // Allies at 80/100 and 30/60 give 0.8 and 0.5, so the second is marked.
            float rate = 1.0f;

            int targetIdx = -1;

            for (int i = 0; i < list.Count; i++)
            {
                Battle_StageUnit unit = list[i];

                if (unit != this && !unit.IsKing() && !unit.IsHealer() && !unit.IsGuard())
                {
                    float val = unit.m_HpNow / unit.m_HpMax;
                    if (val < rate)
                    {
                        targetIdx = i;
                        rate = val;
                    }
                }
            }

            //リストに１人もいないケースあり（全員死亡中等）
            if (targetIdx != -1)
            {
                // Only the chosen unit is switched on; marks on other allies are not cleared in
                // this branch.
                list[targetIdx].SetColorAnim(ColorAnim.HEAL_TARGET_ON);
            }
        }
        else
        {
            List<Battle_StageUnit> list = m_Player.GetMyTeam().GetBattleUnitList();

            for (int i = 0; i < list.Count; i++)
            {
                list[i].SetColorAnim(ColorAnim.HEAL_TARGET_OFF);
            }
        }
    }

    private void GuardTargetCircle(bool _flg)
    {
        if (_flg)
        {
            //前線と後方で処理を分ける
            List<Battle_StageUnit> list = m_Player.GetOpponentTeam().GetBattleUnitList();

            for (int i = 0; i < list.Count; i++)
            {
                Battle_StageUnit unit = list[i];

                if (unit.IsKing() == false && unit.IsGuard() == false && unit.IsHealer() == false)
                {
                    float posY = unit.GetViewPosition().y;
                    // Opponents other than king, guard or healer are marked when a FRONT player
                    // sees them at y <= 0, or when any other player sees them at y >= 0. A unit at
                    // exactly y 0 qualifies for both.
                    bool posIsFront = m_Player.GetFieldSide() == eFieldSide.FRONT;

                    //同一フィールド
                    if (posIsFront == true && posY > 0) {
                        //不許可
                    } else if (posIsFront == false && posY < 0) {
                        //不許可
                    } else {
                        unit.SetColorAnim(ColorAnim.GUARD_TARGET_ON);
                    }
                }
            }
        }
        else
        {
            List<Battle_StageUnit> list = m_Player.GetOpponentTeam().GetBattleUnitList();

            for (int i = 0; i < list.Count; i++)
            {
                list[i].SetColorAnim(ColorAnim.GUARD_TARGET_OFF);
            }
        }
    }


    public void TapAreaCirclePos(int _type)
    {
        // Only _type 1 with tap entry active moves the circle.
        if ( m_TapEntryFlg && _type == 1)
        {
            var tap = GetViewPosition();

            if (m_TargetUnit != null)
            {
                tap = m_TargetUnit.GetViewPosition();
            }
            else
            {
                // With no target unit, the point lies m_AttackSearchRange grid cells ahead: the up
                // vector is rotated by -rotate degrees around z, so a rotate of 90 gives (1,0).
                float rotate = GetRotate();

                Vector3 vec = new Vector3(0.0f, 1.0f, 0.0f);
                vec = Quaternion.Euler(0.0f, 0.0f, -rotate) * vec;

                tap = GetViewPosition() + vec * (m_CurrentUnitParam.m_AttackSearchRange * m_AppManagerInstance.OneGridSize);
            }


            var pos = m_TapCircle.transform.position;
            // The stage point becomes world space; only x and y are taken, so the circle keeps its
            // own z.
            var mPos = m_SceneBattleInstance.GetStageLocalPosToWorld(tap);
            pos.x = mPos.x;
            pos.y = mPos.y;

            m_TapCircle.transform.position = pos;
        }
    }

    public void TapAreaLinePos(Vector2 _sp, Vector2 _ep)
    {
        m_TapLine.GetComponent<LineRenderer>().enabled = true;

        var pos = GetViewPosition();
        // The line's local position is set to the negated view position, so the line's origin sits
        // at minus the unit's position in the parent's space.
        pos.x *= -1;
        pos.y *= -1;
        pos.z *= -1;

        m_TapLine.transform.localPosition = pos;

        var line = m_TapLine.GetComponent<LineRenderer>();

        Vector2 startPosition = _sp;
        // The start point goes to index 1 and the end point to index 0.
        line.SetPosition(1, startPosition);

        Vector2 endPosition = _ep;
        line.SetPosition(0, endPosition);
    }
}
