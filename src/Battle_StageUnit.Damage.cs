/*
 * Applies damage and healing to a battle unit, plays its hit feedback, handles its death and its
 * sub-skill and death-skill reactions, and runs the freeze, stone and ghost timers. SetDamage
 * screens out a hit (stone, ghost, invincibility charges, substitution) and records the attacker.
 * For a unit this client drives, it sends the hit through the player's SyncForceDamage and never
 * touches HP itself. SetDamageSub is the method here that lowers m_HpNow, refreshes the HP bar and
 * level label, and removes a dead unit through the player. Healing is split the same way: SetHeal
 * and SetSigaHeal only send sync calls, and SetHealSub raises and clamps HP. The timers are
 * counted down by FixedDeltaTime in the Update methods, and IsFreeze, IsStone and the other checks
 * read them.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ステージユニット.
/// </summary>
public partial class Battle_StageUnit : SimpleSync.SimpleSyncObject {

	/// <summary>
	/// ダメージ設定.
	/// </summary>
	/// <param name="damage_org">ダメージ値.</param>
	public void SetDamageSub(float damage_org, bool _message_view_flag, bool suicide_flg, bool _up_flag, bool _flush_flag, bool _wake_flag,bool _force_flg) {
		// ダメージ前のHPと取得
		int old_hp = (int)Mathf.Ceil(m_HpNow);
		// Damage is rounded up before it is applied, so 2.1 takes 3 HP; m_HpNow stays a float and
		// may keep a fraction from other changes.
		int damage = (int)Mathf.Ceil(damage_org);
		m_HpNow -= damage;
		// The flash is requested only for a flashing hit; king, guard and healer units use
		// DAMAGE_KING, which sets "damage_king" on the scale animator instead of "damage".
		if (_flush_flag) {
			if (IsKing() || IsGuard() || IsHealer()) {
			SetColorAnim(ColorAnim.DAMAGE_KING);
			} else {
				SetColorAnim(ColorAnim.DAMAGE);
			}
		}
		// A waking hit ends any sleep at once by clearing its timer.
		if (_wake_flag) {
			SetSleepTimeClear();
		}
        // 最初のヒットで頭上HPを表示しレベルを表示しない
        if (m_Level.GetActive() && _flush_flag) {
			if (IsKing() && m_Player.GetPlayerNo() == m_SceneBattleInstance.GetPlayerNo()) {
				if ( m_SceneBattleInstance.m_TagMatchBattle || AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.FREE_MULTI || AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.FRIEND_MULTI) {
					Vector3 pos = new Vector3(0,0.2f,0);
					m_Level.transform.localPosition = pos;
					m_Level.transform.Find("level_num").gameObject.SetActive(false);
				}
				else {
					m_Level.SetActive(false);
				}
			}
			else {
				m_Level.SetActive(false);
			}
		}
        // The HP bar is switched on by the first damage; the numeric HP readout is turned on only
        // for king, healer and guard units.
        if (!m_StatusHp.GetActive()) {
			m_StatusHp.SetActive(true);
			StatusTap_Update();
			if (IsKing() || IsHealer() || IsGuard()) {
				m_HpNum.SetActive(true);
			}
        }
        // ダメージバー更新
        if (_flush_flag) {
            // The flash animator sits on the second child (index 1) of hp_bg/hp_mask. It is
            // enabled if needed, then replayed from normalized time 0 so that repeated hits
            // restart the flash.
            GameObject gg = m_StatusHp.transform.Find("hp_bg").gameObject.transform.Find("hp_mask").gameObject.transform.GetChild(1).gameObject;
            Animator anim = gg.GetComponent<Animator>();
            if (!anim.enabled) {
                anim.enabled = true;
            }
            anim.Play("hp_bar_flash01a", -1, 0);
        }

        // The shown amount is the drop in rounded-up HP. HP 10.4 (shown 11) hit for 3 becomes 7.4
        // (shown 8), so 3 is reported. It is taken before the heal-target floor below, so a hit
        // clamped to 1 HP still reports its full size.
        int damageVal = old_hp - (int)Mathf.Ceil(m_HpNow);
		// ダメージ:メッセージ表示
		if (_message_view_flag) {
			m_Player.PushMessage_Damage(m_Player.GetStageLocalPos(m_HpNum.transform.position), m_HpNum.transform.lossyScale, damageVal);
		}

		// ダメージアップ
		if (_up_flag) {
			CreateEffectOneShot(null,"state_damageup01a",GetViewPosBody());
		}

		// Operator precedence makes this (not king) or (king with m_KingBarrierCount 0): guards
		// and healers always get the effect, and a king gets it only when it has no barrier count
		// left.
		if (IsKing() || IsGuard() || IsHealer()) {
			if ( !IsKing() || IsKing() && m_KingBarrierCount == 0 ) {
			CreateEffectOneShot(null,"damage_king01a",GetViewPosBody());
			}
		}

		// 回復中のみ最小値を１に設定
		if (m_HealTargetFlg && m_HpNow <= 0) {
			m_HpNow = 1;
		}

		// 体力 0.
		if ((int)Mathf.Ceil(m_HpNow) <= 0 && !m_DebugInvincible) {
			m_HpNow = 0;

			// キングだった場合は終了チェック.
			if (IsKing()) {
				// This unit's HP is already 0 at this point, so the scan can only find another
				// living king on the same team; if none is found, the Photon acceptance mode is
				// set to CLOSE.
				List<Battle_StageUnit> uList = m_Player.GetMyTeam().GetBattleUnitList();
				bool checkFlg = false;
				for (int i = 0; i < uList.Count; i++) {
					Battle_StageUnit unit = uList[i];
					if (unit.IsKing() && unit.m_HpNow > 0) {
						checkFlg = true;
						break;
					}
				}
				// 生存しているキングが見つからなかった場合対戦受付を閉じる
				if( checkFlg == false ) {
					m_AppManagerInstance.GetConnectManager().SetAcceptanceMode(PhotonConnectManager.eAcceptance.CLOSE);
				}
			}

			// 回復だった場合キング側に回復状態を引き継がせない
			if (IsHealer()) {
				// A dying healer clears m_HealTargetFlg on every unit of its team, itself
				// included, so no unit keeps the 1 HP floor from it.
				List<Battle_StageUnit> uList = m_Player.GetMyTeam().GetBattleUnitList();
				for (int i = 0; i < uList.Count; i++) {
					Battle_StageUnit unit = uList[i];
					unit.m_HealTargetFlg = false;
				}
			}

			// Both removal paths return at once, so the damage colour and escape checks below
			// never run for a unit that has just died.
			if (_force_flg) {
				m_Player.CmdDelStageUnit(m_UniqNo, suicide_flg);
				return;
			}
			else {
				m_Player.SyncDelStageUnit(m_UniqNo, suicide_flg);
				return;
			}
		}
		// 死にかけ状態のパワーアップスキル発動判定.
		else {
			// The dying power-up fires at most once per unit, because m_SubSkillPowerUPFlag
			// latches. With max HP 1000 and threshold 0.3, a hit that leaves 250 HP gives 0.25 and
			// triggers it.
			if (m_CurrentUnitParam.m_SubSkillType == SubSkillType.EF_DYINGATTACK_POWERUP && !m_SubSkillPowerUPFlag) {
				if( (m_HpNow/m_HpMax) <= m_CurrentUnitParam.m_SubSkillThreshold ) {
					SetAttackPowerUpTime(m_CurrentUnitParam.m_SubSkillReactionTime, m_CurrentUnitParam.m_SubSkillReactionValue);
					SetAttackPowerUpCorrectValue(m_CurrentUnitParam.m_SubSkillReactionValue);
					m_SubSkillPowerUPFlag = true;
				}
			}
		}

		// カラーアニメ.
		if (damageVal > 0) {
			if (_up_flag) { 
				if ( _flush_flag ) {
				SetColorAnim(ColorAnim.DAMAGEUP);
				}
			} else {
				if ( _flush_flag ) {
				SetColorAnim(ColorAnim.DAMAGE);
				}
			}
		}

        // 撤退スキル.
        if(m_EscapeFlg && (m_HpNow/m_HpMax) <= m_EscapeLimit ) {
            AttackAnimCancel();
            m_TargetUnit = null;
            SetState(Battle_StageUnit.eState.ESCAPE);
        }
    }

	/// <summary>
	/// ユニットカラー点滅アニメ.
	/// </summary>
	public void SetColorAnim(ColorAnim anim) {
		// Two animators are driven here: the one on m_SprChara takes the colour and state
		// booleans, and the one on m_SprCharaScaleAnim takes the scale pulses.
		Animator animKey = m_SprChara.GetComponent<Animator>();
		Animator animScale = m_SprCharaScaleAnim.GetComponent<Animator>();

        switch (anim) {
			case ColorAnim.NONE:				break;
			case ColorAnim.DAMAGE:				
                // The friend or enemy colour variant depends on whether this unit's player is on
                // the FRONT side.
                if (m_Player.GetFieldSide() == eFieldSide.FRONT) {
                    animKey.SetBool("damage_friend", true);
                }
                else {
                    animKey.SetBool("damage_enemy", true);
                }
                animScale.SetBool("damage", true);	
				break;
			case ColorAnim.DAMAGE_KING:		
                if(m_Player.GetFieldSide() == eFieldSide.FRONT) {
                    animKey.SetBool("damage_friend", true);
                }
                else {
                    animKey.SetBool("damage_enemy", true);
                }
                animScale.SetBool("damage_king", true);
				break;
			// The target, heal-target and guard-target cases only forward to their mark set and
			// clear methods.
			case ColorAnim.TARGET_ON:			SetTargetMark();								break;
			case ColorAnim.TARGET_OFF:			TargetMarkClear();								break;
			case ColorAnim.HEAL_TARGET_ON:		SetHealTargetMark();							break;
			case ColorAnim.HEAL_TARGET_OFF:		HealTargetMarkClear();							break;
			case ColorAnim.GUARD_TARGET_ON:		SetGuardTargetMark();							break;
			case ColorAnim.GUARD_TARGET_OFF:	GuardTargetMarkClear();							break;
			// The tap highlight and the status tap toggle apply only to units that IsMyUnit
			// accepts; for other units the request is ignored.
			case ColorAnim.TAP_ON:				if(IsMyUnit(this)) { animKey.SetBool("tap",true); StatusTap_Enable(true);}					break;
			case ColorAnim.TAP_OFF:				if(IsMyUnit(this)) { animKey.SetBool("tap",false); StatusTap_Enable(false);}					break;
			case ColorAnim.TAP_EXECUTE_ON:		animScale.SetBool("tap_execute",true);	animKey.SetBool("tap_execute",true);										break;
			case ColorAnim.TAP_EXECUTE_OFF:		animScale.SetBool("tap_execute",false);	animKey.SetBool("tap_execute",false);										break;
			case ColorAnim.TAP_KING_EXECUTE_ON:	animScale.SetBool("tap_king",true);											break;
			case ColorAnim.TAP_KING_EXECUTE_OFF:animScale.SetBool("tap_king",false);										break;
			// TAP_START pulses the scale animator and also plays the skill-generate sound effect.
			case ColorAnim.TAP_START:			animScale.SetBool("tap_click",true); PlayBTSE(eBTSEID.SE_BT_skill_generate_flash);		break;
			case ColorAnim.SLOW_ON:				break;
			case ColorAnim.SLOW_OFF:			break;
			// The appear animation speed is the reciprocal of the move wait scaled by game speed:
			// a 2 second wait at speed 1.5 gives 0.75.
			case ColorAnim.MOVE_WAIT_ON:		animKey.SetFloat("speed_appear",(1.0f / m_MoveWaitTime) * SimpleSync.SimpleSyncManager.Instance.GetGameSpeed());	break;
			case ColorAnim.MOVE_WAIT_OFF:		break;
			case ColorAnim.STONE_ON:			break;
			case ColorAnim.STONE_OFF:			break;
			case ColorAnim.GHOST_ON:			animKey.SetBool("ghost",true);				break;
			case ColorAnim.GHOST_OFF:			animKey.SetBool("ghost",false);				break;
			// The death animation chooses only between friend and enemy by field side, then also
			// sets "dead" on the scale animator.
			case ColorAnim.DEAD:
                if (m_Player.GetFieldSide() == eFieldSide.FRONT) {
                    if (IsKing() || IsHealer() || IsGuard()) {
                        animKey.SetBool("dead_friend", true);
                    }
                    else {
                        animKey.SetBool("dead_friend", true);
                    }
                }
                else {
                    if (IsKing() || IsHealer() || IsGuard()) {
                        animKey.SetBool("dead_enemy", true);
                    }
                    else {
                        animKey.SetBool("dead_enemy", true);
                    }
                }
                animScale.SetBool("dead", true);
				break;
			// Each dying stage sets its own flag and clears its partner, so only one stage of the
			// pair is ever on.
			case ColorAnim.DYING_KING1: animKey.SetBool("dying_king1", true); animKey.SetBool("dying_king2", false); break;
			case ColorAnim.DYING_KING2: animKey.SetBool("dying_king1", false); animKey.SetBool("dying_king2", true); break;
			case ColorAnim.DYING_GUARD1: animKey.SetBool("dying_guard1", true); animKey.SetBool("dying_guard2", false); break;
			case ColorAnim.DYING_GUARD2: animKey.SetBool("dying_guard1", false); animKey.SetBool("dying_guard2", true); break;
            default: break;
        }
	}

	/// <summary>
	/// ダメージ設定.
	/// </summary>
	/// <param name="damage">ダメージ値.</param>
	public void SetForceDamage(float damage, bool _message_view_flag, bool _suicide_flag, bool _up_flag, bool _flush_flag, bool _wake_flag, Battle_StageUnit _attack_unit,bool _force_flg) {
		// This bypasses every check in SetDamage (stone, ghost, invincibility, substitution, end
		// of match) and goes straight to SetDamageSub; _attack_unit is not used.
		SetDamageSub(damage, _message_view_flag, _suicide_flag, _up_flag, _flush_flag, _wake_flag, _force_flg);
	}
	
	/// <summary>
	/// ダメージ設定.
	/// </summary>
	/// <param name="damage">ダメージ値.</param>
	public void SetDamage(float damage, bool _message_view_flag, bool _suicide_flag, bool _up_flag, bool _flush_flag, bool _wake_flag, Battle_StageUnit _attack_unit, int _attack_unit_id) {
		// Each of these early returns drops the hit entirely, with no HP change, attacker record
		// or sync.
		if (m_DebugInvincible) {
			return;
		}
		if (m_SceneBattleInstance.EndOfTheMatch) {
			return;
		}
		if (IsStone()) {
			return;
		}
		// ゴーストは地上戦闘ダメージ無効.
		if (IsGhost()) {
			return;
		}
		// お見送りスキルで透明化中は、地上戦闘ダメージ無効.
		if(m_CurrentUnitParam.m_SubSkillType == SubSkillType.EF_SUBATTACK_INVINCIBLE && m_InvincibleCount < m_CurrentUnitParam.m_SubSkillThreshold) {
			m_InvincibleCount++;
			return;
		}
		// お見送りスキルの無効バフが残存していた場合は削除.
		if(m_CurrentUnitParam.m_SubSkillType == SubSkillType.EF_SUBATTACK_INVINCIBLE && m_StateInvincibleSkill != null) {
			CreateEffectOneShot(null,"state_barrier02a",GetViewPosBody());
			m_StateInvincibleSkill.DelLoopEffect();
		}
		// 身代わり状態の場合は身代わりに変化.
		if(CheckSubstitution(damage, _message_view_flag, _suicide_flag, _up_flag, _flush_flag, _wake_flag) == true) {
			return;
		}
		// 最新の攻撃したユニットを保存.
		m_LastAttackUnit = _attack_unit;
		// Only the last five decimal digits of the ID are kept: 1200345 becomes 345.
		m_LastAttackUnitID = _attack_unit_id % 100000;
		if (_attack_unit != null) {
			// The attacker is credited with the rounded-up damage, before any later clamping of
			// this unit's HP.
			_attack_unit.InfoAddDamage((int)Mathf.Ceil(damage));
			InfoSetAttackUnit(_attack_unit);
		}

		// ヒットしたユニットがヒーラー、またはガードだった場合は割合ダメージ計算
		if(IsHealer() || IsGuard()) {
			// Hits on a healer or guard also notify the player with this unit's ID.
			m_Player.HealerGuardAttack(m_CurrentUnitParam.m_UnitID);
		}



		// 自分のユニットはコマンドを経由しない(すぐ自分に反映させたい).
		if(IsMyUnit(this) || m_Player.GetPlayerType() == eGameMode.CPU || m_AppManagerInstance.isUnitDebugMode || SimpleSync.SimpleSyncManager.Instance.IsOpponentTimeOut()) {
			if ( m_HpNow > 0 ) {
				// m_DeadNotice is raised ahead of the synced damage when the hit is expected to
				// kill; SetHealSub clears it again. The damage is truncated here, so 4.9 is sent
				// as 4, while the attacker was credited with 5.
				if ( m_HpNow - (int)damage <= 0 ) {
					m_DeadNotice = true;
				}
				m_Player.SyncForceDamage(m_Player.GetPlayerNo(),m_UniqNo,(int)damage,_message_view_flag, _suicide_flag, _up_flag, _flush_flag, _wake_flag, m_Player.GetPlayerNo(),m_UniqNo);
			}
		}
	}

	/// <summary>
	/// _unit is the attacker: its sub-skill decides which status this unit receives, and this
	/// unit's own sub-skill decides whether it counterattacks.
	/// </summary>
	public void SetSubSkill(Battle_StageUnit _unit) {
		if (_unit == null) {
			return;
		}
		switch(_unit.m_CurrentUnitParam.m_SubSkillType) {
			case SubSkillType.EF_SUBATTACK_SPEEDDOWN:	SetSpeedDownTime(_unit.m_CurrentUnitParam.m_SubSkillReactionTime, _unit.m_CurrentUnitParam.m_SubSkillReactionValue);	break;
			case SubSkillType.EF_SUBATTACK_CONFUSION:	SetConfusionTime(_unit.m_CurrentUnitParam.m_SubSkillReactionTime);	break;
			case SubSkillType.EF_SUBATTACK_PARALYSIS:	SetParalysisTime(_unit.m_CurrentUnitParam.m_SubSkillReactionTime);	break;
			case SubSkillType.EF_SUBATTACK_SLEEP:		SetSleepTime(_unit.m_CurrentUnitParam.m_SubSkillReactionTime);		break;
			case SubSkillType.EF_SUBATTACK_POISON:		SetPoisonTime(_unit.m_CurrentUnitParam.m_SubSkillReactionTime, _unit.m_CurrentUnitParam.m_SubSkillDamageTiming, _unit.m_CurrentUnitParam.m_SubSkillDamageValue, this);break;
		}
		
		// 反撃スキル
		if(m_CurrentUnitParam.m_SubSkillType == SubSkillType.EF_SUBATTACK_COUNTER) {
            // Attack range is stored in grid cells and scaled to world units; the attacker's hit
            // collision size is subtracted from the distance, so an attacker whose edge is inside
            // the range counts.
            float attack_range = m_CurrentUnitParam.m_AttackRange * m_AppManagerInstance.OneGridSize;

            // 攻撃の有効距離
            if (Util.CalcVec2Length(GetPosition(), _unit.GetPosition()) - _unit.m_CurrentUnitParam.m_HitCollisionSize < attack_range) {
                Vector2 dir = _unit.GetPosition() - GetPosition();
                Vector2 normal = dir.normalized;
                // Atan2(x, y) gives the angle from the +y axis toward +x, so a target straight to
                // the right gives 90 degrees.
                float deg = Mathf.Atan2(normal.x, normal.y) * 180 / Mathf.PI;
                m_StageUnitAnimI.SetRotateFix(deg);
				// The counter skill is delayed by this unit's attack timing, so it lands in step
				// with the attack animation.
				CreateSkillDelay(m_StageUnitAnimI.GetAttackTimmingTime(),m_CurrentUnitParam.m_SkillType, this, _unit, _unit.GetViewPosition(), m_CurrentUnitParam.m_AttackDamageRange, m_CurrentUnitParam.m_AttackThrowSpeed, false);
            }
        }
		// 相手が混乱攻撃を持っていた場合は混乱する.
		if(_unit.IsConfusionAttack()) {
			// Confusion from a confusion attack uses the attacker's tap-skill reaction time, not
			// its sub-skill time.
			SetConfusionTime(_unit.m_CurrentUnitParam.m_TapSkillReactionTime);
		}
	}

    /// <summary>
    /// 死亡時のスキル
    /// </summary>
    public void DeadSubSkill() {
        // Each area case measures from this unit's view position to every opponent unit, subtracts
        // the target's collision size, and compares the result with m_DeadSkillRange grid cells.
        // For example, range 2 with a grid size of 0.5 gives 1.0, and a target 1.2 away with
        // collision 0.3 gives 0.9, so it is hit.
        switch (m_CurrentUnitParam.m_DeadSkillType) {
            case DeadSkillType.DEADATTACK_FREEZE: {
                    List<Battle_StageUnit> uList = GetPlayer().GetOpponentTeam().GetBattleUnitList();
                    Vector2 dstPos = GetViewPosition();

                    for (int i = 0; i < uList.Count; i++) {
                        Battle_StageUnit targetUnit = uList[i];
                        Vector2 targetPos = targetUnit.GetViewPosition();
                        Vector2 temp = targetPos - dstPos;
                        if ((temp.magnitude - targetUnit.m_CurrentUnitParam.m_HitCollisionSize) <= (m_CurrentUnitParam.m_DeadSkillRange * m_AppManagerInstance.OneGridSize)) {
                            targetUnit.SetFreezeTime(m_CurrentUnitParam.m_DeadSkillReactionTime, m_CurrentUnitParam.m_DeadSkillReactionValue);
                        }
                    }
                    // The two trailing CreateSkill calls add the area visuals; they get the range
                    // in grid cells, not in world units.
                    CreateSkill(SkillType.EF_STATE_RANGE_BASE_DOWN, this, this, GetViewPosition(), m_CurrentUnitParam.m_DeadSkillRange, 0);
                    CreateSkill(SkillType.EF_STATE_RANGE_SLOW, this, this, GetViewPosition(), m_CurrentUnitParam.m_DeadSkillRange, 0);
                }
            break;

            case DeadSkillType.DEADATTACK_POISON: {
                    List<Battle_StageUnit> uList = GetPlayer().GetOpponentTeam().GetBattleUnitList();
                    Vector2 dstPos = GetViewPosition();

                    for (int i = 0; i < uList.Count; i++) {
                        Battle_StageUnit targetUnit = uList[i];
                        Vector2 targetPos = targetUnit.GetViewPosition();
                        Vector2 temp = targetPos - dstPos;
                        if ((temp.magnitude - targetUnit.m_CurrentUnitParam.m_HitCollisionSize) <= (m_CurrentUnitParam.m_DeadSkillRange * m_AppManagerInstance.OneGridSize)) {
                            targetUnit.SetPoisonTime(m_CurrentUnitParam.m_DeadSkillReactionTime, m_CurrentUnitParam.m_DeadSkillDamageTiming, m_CurrentUnitParam.m_DeadSkillDamageValue, this);
                        }
                    }
                    CreateSkill(SkillType.EF_STATE_RANGE_BASE_DOWN, this, this, GetViewPosition(), m_CurrentUnitParam.m_DeadSkillRange, 0);
                    CreateSkill(SkillType.EF_STATE_RANGE_POISON, this, this, GetViewPosition(), m_CurrentUnitParam.m_DeadSkillRange, 0);
                }
            break;

            case DeadSkillType.DEADATTACK_STONE: {
                    List<Battle_StageUnit> uList = GetPlayer().GetOpponentTeam().GetBattleUnitList();
                    Vector2 dstPos = GetViewPosition();

                    for (int i = 0; i < uList.Count; i++) {
                        Battle_StageUnit targetUnit = uList[i];
                        // Stone affects only units that are not flying; flying units are skipped
                        // before any distance test.
                        if (!targetUnit.IsFlyUnit()) {
                            Vector2 targetPos = targetUnit.GetViewPosition();
                            Vector2 temp = targetPos - dstPos;
                            if ((temp.magnitude - targetUnit.m_CurrentUnitParam.m_HitCollisionSize) <= (m_CurrentUnitParam.m_DeadSkillRange * m_AppManagerInstance.OneGridSize)) {
                                targetUnit.SetStoneTime(m_CurrentUnitParam.m_DeadSkillReactionTime);
                            }
                        }
                    }
                    CreateSkill(SkillType.EF_STATE_RANGE_BASE_DOWN, this, this, GetViewPosition(), m_CurrentUnitParam.m_DeadSkillRange, 0);
                    CreateSkill(SkillType.EF_STATE_RANGE_STONE, this, this, GetViewPosition(), m_CurrentUnitParam.m_DeadSkillRange, 0);
                }
            break;

            case DeadSkillType.DEADATTACK_DAMAGE: {
                        List<Battle_StageUnit> uList = GetPlayer().GetOpponentTeam().GetBattleUnitList();
                        Vector2 dstPos = GetViewPosition();
                        float dstDmg = m_CurrentUnitParam.m_DeadSkillDamageValue;
                        // All targets are gathered first, so the distance scan is complete before
                        // the first SetDamage call runs.
                        List<Battle_StageUnit> AttackUnit = new List<Battle_StageUnit>();
                        for (int i = 0; i < uList.Count; i++) {
                            Battle_StageUnit targetUnit = uList[i];
                            Vector2 targetPos = targetUnit.GetViewPosition();
                            Vector2 temp = targetPos - dstPos;
                            float targetRange = m_CurrentUnitParam.m_DeadSkillRange * m_AppManagerInstance.OneGridSize; 
                            if ((temp.magnitude - targetUnit.m_CurrentUnitParam.m_HitCollisionSize) <= targetRange) {
                                AttackUnit.Add(targetUnit);
                            }
                        }

                        for (int i = 0; i < AttackUnit.Count; i++ ) {
                            // Each target takes a full SetDamage with a message, flash and wake,
                            // so all of its checks (stone, ghost, invincibility, substitution)
                            // still apply, with this unit recorded as the attacker.
                            AttackUnit[i].SetDamage(dstDmg, true, false, false, true, true, this, m_CurrentUnitParam.m_UnitID);
                        }

                        CreateSkill(SkillType.EF_STATE_RANGE_DAMAGE, this, this, GetViewPosition(), m_CurrentUnitParam.m_DeadSkillRange, 0);
                }
            break;

            case DeadSkillType.DEADATTACK_DAMAGE2: {
                    CreateSkill(SkillType.SPECIAL_DEAD_DAMAGE, this, this, GetViewPosition(), m_CurrentUnitParam.m_DeadSkillRange, 0);
                }
                break;

            case DeadSkillType.DEADATTACK_SUBUNIT_HISO: {
                    // Sub units are placed in a grid border cells wide, where border is the
                    // rounded-up square root of the count. With 5 units, border is 3 and x = 5 % 3
                    // = 2, so the first row holds 2 units and later rows hold 3.
                    int border = Mathf.CeilToInt(Mathf.Sqrt(m_CurrentUnitParam.m_DeadSkillSubUnitCount));

                    Vector3 zeroPos = GetViewPosition(); //ズレのない左下を軸とした配置.
                    Vector3 pos = zeroPos;

                    // One sub-unit info is built and levelled from this unit's class, level and
                    // skill, then reused for every spawn.
                    UNIT_INFO unitInfo = GetUnitInfo().CreateSubUnitInfo("m_DeadSkillSubUnitID");
                    unitInfo.BattleCalcSetupLevel(GetUnitInfo().Data.m_ClassID, GetUnitInfo().Data.m_Level, GetUnitInfo().Data.m_Skill);
                    unitInfo.UnitParamCalc();

                    float objSize = m_CurrentUnitParam.m_DeadSkillReactionValue;
                    // A reaction value of 0 counts as scale 1, so the spacing never collapses to
                    // zero.
                    if (objSize == 0) {
                        objSize = 1;
                    }

                    // The spacing is the sub unit's collision size times the scale, and its sign
                    // is flipped when the view is reversed.
                    float landSize = unitInfo.ParamCalc.m_CollisionSize * objSize * GetReverseOffesetX();
                    float fromX = -(border * landSize) + landSize;
                    float toX = (border * landSize) - landSize;
                    int x = m_CurrentUnitParam.m_DeadSkillSubUnitCount % border;
                    int addSub = 0;
                    int count = 0;
                    float halfShift = (border * landSize) - (x * landSize);
                    float flipSize = 1;
                    // On the BACK side the row and column offsets and the step direction are all
                    // negated, which mirrors the grid.
                    if (m_Player.GetFieldSide() == eFieldSide.BACK) {
                        halfShift *= -1;
                        fromX *= -1;
                        toX *= -1;
                        flipSize *= -1;
                    }

                    // In the reversed view the anchor is mirrored through the origin and its z is
                    // recomputed from the new y; each spawn still sets z to 0.
                    if (m_SceneBattleInstance.GetReverseFlg()) {
                        zeroPos.x *= -1;
                        zeroPos.y *= -1;
                        zeroPos = new Vector3(zeroPos.x, zeroPos.y, m_Player.CalcPriorityZ(zeroPos.y));
                    }

					// Every spawned sub unit gets the dying unit's current HP ratio.
					float nowHp = m_HpNow/m_HpMax;	
                    for (int i = 0; i < m_CurrentUnitParam.m_DeadSkillSubUnitCount; i++) {
                        // With border 3, fromX is -2 spacings and toX is +2, so the grid starts
                        // one spacing left of the anchor and one spacing above it, then steps by
                        // count and addSub.
                        pos.x = zeroPos.x + (fromX * 0.5f) + (landSize * count) * flipSize;
                        pos.y = zeroPos.y + (toX * 0.5f) - (landSize * addSub) * flipSize;
						pos.z = 0;
						
                        // When the count fills rows exactly, x is 0: the first row is full and not
                        // shifted, and the count == x reset never matches, so rows fill by border.
                        if (addSub == 0 && x != 0) {
                            // The shorter first row is moved by half the width it lacks: with
                            // border 3 and x 2, the shift is (3 - 2) / 2 = 0.5 spacing, which
                            // centres it over the full rows.
                            float left = zeroPos.x + (fromX * 0.5f) + (landSize * (x - 1)) * flipSize;
                            float right = zeroPos.x + (fromX * 0.5f) + (landSize * (border - 1)) * flipSize;
                            float half = (right - left) * 0.5f;
							pos.x += half;
                        }

                        count++;

                        // A row ends at x units for the first row and at border units after that;
                        // count restarts and addSub moves to the next row.
                        if (addSub == 0 && count == x) {
                            count = 0;
                            addSub++;
                        }
                        else if (count == border) {
                            count = 0;
                            addSub++;
                        }
						// Only the first spawn (i == 0) passes true in the fourth argument.
						m_Player.SyncAddStageUnit(unitInfo, pos, true, (i == 0 ? true : false),nowHp, 0, true);
                    }
                }
            break;

            case DeadSkillType.DEADATTACK_SUBUNIT_ORBLING: {
                        // Lays out the sub units exactly as the previous case, with the same grid,
                        // first-row centring, side mirroring and HP ratio.
                        int border = Mathf.CeilToInt(Mathf.Sqrt(m_CurrentUnitParam.m_DeadSkillSubUnitCount));

                        Vector3 zeroPos = GetViewPosition(); //ズレのない左下を軸とした配置.
                        Vector3 pos = zeroPos;

                        UNIT_INFO unitInfo = GetUnitInfo().CreateSubUnitInfo("m_DeadSkillSubUnitID");
                        unitInfo.BattleCalcSetupLevel(GetUnitInfo().Data.m_ClassID, GetUnitInfo().Data.m_Level, GetUnitInfo().Data.m_Skill);
                        unitInfo.UnitParamCalc();

                        float objSize = m_CurrentUnitParam.m_DeadSkillReactionValue;
                        if (objSize == 0)
                        {
                            objSize = 1;
                        }

                        float landSize = unitInfo.ParamCalc.m_CollisionSize * objSize * GetReverseOffesetX();
                        float fromX = -(border * landSize) + landSize;
                        float toX = (border * landSize) - landSize;
                        int x = m_CurrentUnitParam.m_DeadSkillSubUnitCount % border;
                        int addSub = 0;
                        int count = 0;
                        float halfShift = (border * landSize) - (x * landSize);
                        float flipSize = 1;
                        if (m_Player.GetFieldSide() == eFieldSide.BACK)
                        {
                            halfShift *= -1;
                            fromX *= -1;
                            toX *= -1;
                            flipSize *= -1;
                        }

                        if (m_SceneBattleInstance.GetReverseFlg())
                        {
                            zeroPos.x *= -1;
                            zeroPos.y *= -1;
                            zeroPos = new Vector3(zeroPos.x, zeroPos.y, m_Player.CalcPriorityZ(zeroPos.y));
                        }

						float nowHp = m_HpNow/m_HpMax;	
                        for (int i = 0; i < m_CurrentUnitParam.m_DeadSkillSubUnitCount; i++) {
                            pos.x = zeroPos.x + (fromX * 0.5f) + (landSize * count) * flipSize;
                            pos.y = zeroPos.y + (toX * 0.5f) - (landSize * addSub) * flipSize;
                            pos.z = 0;

                            if (addSub == 0 && x != 0) {
                                float left = zeroPos.x + (fromX * 0.5f) + (landSize * (x - 1)) * flipSize;
                                float right = zeroPos.x + (fromX * 0.5f) + (landSize * (border - 1)) * flipSize;
                                float half = (right - left) * 0.5f;
                                pos.x += half;
                            }

                            count++;

                            if (addSub == 0 && count == x) {
                                count = 0;
                                addSub++;
                            }
                            else if (count == border) {
                                count = 0;
                                addSub++;
                            }
                            m_Player.SyncAddStageUnit(unitInfo, pos, true, (i == 0 ? true : false), nowHp, 0, true);
                        }
                    }
                    break;
        }
	}

    /// <summary>
    /// 回復設定.
    /// </summary>
    /// <param name="heal">回復値.</param>
    public void SetHealSub(float heal)
    {
        // Healing is measured in rounded-up HP and capped at m_HpMax: 7.4 HP (shown 8) healed by 2
        // becomes 9.4 (shown 10), a gain of 2.
        int old_hp = (int)Mathf.Ceil(m_HpNow);
        m_HpNow += heal;
        if(m_HpNow > m_HpMax) {
            m_HpNow = m_HpMax;
        }
        int val = (int)Mathf.Ceil(m_HpNow) - old_hp;
        // A heal that raises no shown HP, such as one at full HP, shows no message and leaves
        // m_HealTargetFlg and m_DeadNotice as they were.
        if (val > 0) {
            m_Player.PushMessage_Heal(m_Player.GetStageLocalPos(m_HpNum.transform.position), m_HpNum.transform.lossyScale, val);
            m_HealTargetFlg = false;
            if (m_DeadNotice) {
                m_DeadNotice = false;
                Debug.Log("m_DeadNotice Clear!!!!!!!!");
			}
        }
    }

    /// <summary>
    /// 回復設定.
    /// </summary>
    /// <param name="heal">回復値.</param>
    public void SetHeal(float heal) {
        // Only the owner or a CPU player sends the heal; the amount is truncated, so 2.9 is sent
        // as 2.
        if (IsMyUnit(this) || m_Player.GetPlayerType() == eGameMode.CPU) {
            m_Player.SyncForceHeal(m_Player.GetPlayerNo(), m_UniqNo, (int)heal);
        }
    }

    /// <summary>
    /// 回復設定.
    /// </summary>
    /// <param name="heal">回復値.</param>
    public void SetSigaHeal(float heal) {
		// Same gate as SetHeal, but the heal goes through the player's SyncForceSigaHeal call.
		if (IsMyUnit(this) || m_Player.GetPlayerType() == eGameMode.CPU) {
			m_Player.SyncForceSigaHeal(m_Player.GetPlayerNo(), m_UniqNo, (int)heal);
		}
    }

    /// <summary>
    /// HPを割合で取得.
    /// </summary>
    private float GetHPPer() {
        return m_HpNow / m_HpMax;
    }
	public bool IsBoss() {
		return m_CurrentUnitParam.m_BossUnit != 0;
	}
    public bool IsKing() {
        return m_CurrentUnitParam.m_KingUnit != 0;
    }
    public bool IsHealer() {
		// Healers are recognised by unit ID 3 or 4 alone.
		return (m_CurrentUnitParam.m_UnitID == 3 || m_CurrentUnitParam.m_UnitID == 4);
    }
	public bool IsGuard() {
		// Guards are recognised by unit ID 5 or 6 alone.
		return (m_CurrentUnitParam.m_UnitID == 5 || m_CurrentUnitParam.m_UnitID == 6);
	}
    public bool IsMissile() {
        // A unit in the MOVE_TARGET state is counted as a missile.
        return (m_State == Battle_StageUnit.eState.MOVE_TARGET);
    } 
    /// <summary>
    /// 歩き状態かどうか.
    /// </summary>
    private bool IsMoveStatus() {
        return (m_State == Battle_StageUnit.eState.MOVE || m_State == Battle_StageUnit.eState.MOVE_WAIT);
    }

    /// <summary>
    /// 攻撃状態かどうか.
    /// </summary>
    private bool IsAttackStatus() {
        return (m_State == Battle_StageUnit.eState.ATTACK);
    }

    /// <summary>
    /// 通常の行動状態かどうか.
    /// </summary>
    private bool IsNormalStatus() {
		// Five states count as normal behaviour: waiting to move, moving, attacking, moving to a
		// target, and waiting for a rocket.
		return (m_State == Battle_StageUnit.eState.MOVE_WAIT||
				m_State == Battle_StageUnit.eState.MOVE ||
				m_State == Battle_StageUnit.eState.ATTACK ||
				m_State == Battle_StageUnit.eState.MOVE_TARGET ||
                m_State == Battle_StageUnit.eState.ROCKET_WAIT);
    }
    /// <summary>
    /// 通常のキャラかどうか.
    /// </summary>
    public bool IsNormalUnit() {
        return (m_CurrentUnitParam.m_UnitType == UnitType.UNIT);
    }

    /// <summary>
    /// スキルユニットかどうか.
    /// </summary>
    public bool IsSkillUnit() {
        return (m_CurrentUnitParam.m_UnitType == UnitType.SKILL);
    }

    /// <summary>
    /// タワーユニットかどうか.
    /// </summary>
    public bool IsTowerUnit() {
        return (m_CurrentUnitParam.m_TowerUnit == 1);
    }

    /// <summary>
    /// 地上ユニットかどうか.
    /// </summary>
    public bool IsGroundUnit() {
        return (m_CurrentUnitParam.m_MoveType == MoveType.GROUND);
    }

    /// <summary>
    /// 空中ユニットかどうか.
    /// </summary>
    public bool IsFlyUnit() {
        return (m_CurrentUnitParam.m_MoveType == MoveType.SKY);
    }

    /// <summary>
    /// ダメージUPエフェクト付加中かどうか.
    /// </summary>
    public bool IsDamageUP() {
		// The damage-up flag needs either the ADDDAMAGE sub-skill or an active add-damage state,
		// and also at least one earlier attack recorded in m_OldAttackCount.
		if(m_CurrentUnitParam.m_SubSkillType == SubSkillType.EF_SUBATTACK_ADDDAMAGE || IsAddDamage() == true) {
			if (m_OldAttackCount > 0) {
				return true;
			}
		}
        return false;
    }

    /// <summary>
    /// 攻撃タイプを取得.
    /// </summary>
    /// <returns>攻撃タイプ.</returns>
    public AttackType GetAttackType() {
        return (m_CurrentUnitParam.m_AttackType);
    }

    // AttackTypeの別名
    public static class ATTACK_TYPE {
        /// <summary>
        /// LAND is just another name for AttackType.GROUND.
        /// </summary>
        public const AttackType LAND = AttackType.GROUND;   //地上のみ
    }

    /// <summary>
    /// 反転表示のときは配置のずらし方向も反転する（-1）.
    /// </summary>
    public float GetReverseOffesetX() {
        // The sub-unit layout multiplies its spacing by this value to mirror it in the reversed
        // view.
        return m_SceneBattleInstance.GetReverseFlg() ? -1.0f : 1.0f;
    }

	public void SetFreezeTime(float _time, float _value) {
		// Freeze is refused on stoned or ghost units and while a freeze is already running, so a
		// new freeze never extends or stacks on the old one.
		if(IsStone()) {
			return;
		}
		// ゴーストは凍結無効.
		if(IsGhost()) {
			return;
		}
		if (m_FreezeTime > 0 ) {
			return;
		}
        // エフェクト
        if (m_StateFreezeSkill == null) {
            // The freeze effect is created only when none is held, so one effect serves repeated
            // freezes.
            m_StateFreezeSkill = CreateSkill(SkillType.EF_STATE_FREEZE,this, null, GetViewPosition(), m_CurrentUnitParam.m_AttackDamageRange, m_CurrentUnitParam.m_AttackThrowSpeed);
        }

        m_FreezeTime = _time;
		m_FreezeValue = _value;
	}

	public void FreezeUpdate() {
		if(m_FreezeTime > 0) {
			// The timer counts down by the fixed step, and the freeze is cleared on the step that
			// reaches zero or below.
			m_FreezeTime -= m_AppManagerInstance.FixedDeltaTime;
			if(m_FreezeTime <= 0) {
				FreezeClear();
			}
		}
	}

	public void FreezeClear() {
		m_FreezeTime = 0;
        // Clearing the freeze zeroes the timer and removes the effect's loop effect when an effect
        // is held.
        if (m_StateFreezeSkill) {
            m_StateFreezeSkill.DelLoopEffect();
        }
    }

	public bool IsFreeze() {
		return m_FreezeTime > 0;
	}

	public void SetStoneTime(float _time) {
		if(IsGhost()) {
			return;
		}
		// A duration of zero or less does nothing. Otherwise the unit is removed as a target and
		// nearly every status is cleared. StoneClear runs among them and resets m_StoneTime, so
		// the new time must be set last; a second stoning simply restarts the time.
		if (_time > 0) {
			m_Player.ClearTargetUnit(this);
			SetColorAnim(ColorAnim.STONE_ON);
			FreezeClear();
			LightningClear();
			PoisonClear();
			HealClear();
			ParalysisClear();
			StunClear();
			SleepClear();
			ConfusionClear();
			FlareClear();
			MagicPowerUpClear();
			ReflectionClear();
			DefenceUpClear();
			SpeedUpClear();
			SpeedDownClear();
			AttackPowerUpClear();
			AttackPowerDownClear();
			AttackSpeedUpClear();
			AttackSpeedDownClear();
			PowerUpAuraClear();
			StoneClear();
			SubstitutionClear();
			GuardDefenceClear();
			AvoidanceClear();
			ItemAttackDownClear();
			ConfusionAttackClear();
			ContinuationDamageClear();
			SpecialTapSkillAttackClear();
			ProvocationClear();
			ProvocationAuraClear();
			m_StoneTime = _time;
		}
	}

	public void StoneUpdate() {
		if(m_StoneTime > 0) {
			// The stone timer counts down by the fixed step, and the stone ends on the step that
			// reaches zero or below.
			m_StoneTime -= m_AppManagerInstance.FixedDeltaTime;
			if(m_StoneTime <= 0) {
				StoneClear();
			}
		}
	}

	public void StoneClear() {
		SetColorAnim(ColorAnim.STONE_OFF);
        m_StoneTime = 0;
	}
	public bool IsStone() {
		return m_StoneTime > 0;
	}
    public void SetGhostTime(float _time) {
        // A ghost time of zero or less does nothing. Otherwise the unit is removed as a target,
        // the ghost colour is turned on, and the loop sound handle is kept in m_GhostSE.
        if (_time > 0) {
            m_Player.ClearTargetUnit(this);
            m_GhostTime = _time;
			SetColorAnim(ColorAnim.GHOST_ON);
			m_GhostSE = PlayLoopSE(GetSkillLoopSE(1, 1));
		}
    }
	public void GhostUpdate() {
        // The ghost timer counts down by the fixed step and calls GhostClear on the step that
        // reaches zero or below.
        if (m_GhostTime > 0) {
            m_GhostTime -= m_AppManagerInstance.FixedDeltaTime;
            if (m_GhostTime <= 0) {
                GhostClear();
            }
        }
    }
}
