/*
 * Implements a battle unit's tap skills. Most handlers take a flag. With false, they only test
 * whether the skill's trigger holds right now: an HP ratio threshold, a status on an ally, or
 * units inside a range via CheckAreaUnit. They return true if it does. With true, they perform the
 * effect and return false. Tuning values come from m_CurrentUnitParam. The division, tower and
 * doppelganger skills share one grid layout for spawned sub units. The jump skills share
 * JumpCommonSetup and differ only in m_JumpNextSkill.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleSync;


/// <summary>
/// キャラインスタンスクラス
/// </summary>
public partial class Battle_StageUnit : SimpleSyncObject
{
	/// <summary>
	/// Clears poison from every poisoned unit on this unit's own team. Each cleared unit gets a
	/// light effect and is healed by m_TapSkillReactionValue. In check mode it returns true as soon
	/// as one poisoned ally is found. With no poisoned ally, execution does nothing.
	/// </summary>
	bool TapPoisonClearExec( bool _flg )
	{
		if ( _flg )
		{
			List<Battle_StageUnit> spreadPossibilityList = m_Player.GetMyTeam().GetBattleUnitList();
			for ( int i = 0; i < spreadPossibilityList.Count; i++ )
			{
				Battle_StageUnit target = spreadPossibilityList[i];
				if ( target.IsPoison() )
				{
					CreateEffectOneShot(null, "release_light01a", target.GetViewPosBody());
					target.PoisonClear();

					target.SetHeal( m_CurrentUnitParam.m_TapSkillReactionValue );
				}
			}
		}
		else
		{
			List<Battle_StageUnit> spreadPossibilityList = m_Player.GetMyTeam().GetBattleUnitList();
			for ( int i = 0; i < spreadPossibilityList.Count; i++ )
			{
				if ( spreadPossibilityList[i].IsPoison() ) return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Same pattern as the poison handler, but for confusion. Each confused ally is cleared and
	/// healed by m_TapSkillReactionValue, and check mode reports whether any ally is confused.
	/// </summary>
	bool TapConfusionClearExec( bool _flg )
	{
		if ( _flg )
		{
			List<Battle_StageUnit> spreadPossibilityList = m_Player.GetMyTeam().GetBattleUnitList();
			for ( int i = 0; i < spreadPossibilityList.Count; i++ )
			{
				Battle_StageUnit target = spreadPossibilityList[i];
				if ( target.IsConfusion() )
				{
					CreateEffectOneShot(null, "release_light01a", target.GetViewPosBody());
					target.ConfusionClear();

					target.SetHeal( m_CurrentUnitParam.m_TapSkillReactionValue );
				}
			}
		}
		else
		{
			List<Battle_StageUnit> spreadPossibilityList = m_Player.GetMyTeam().GetBattleUnitList();
			for ( int i = 0; i < spreadPossibilityList.Count; i++ )
			{
				if ( spreadPossibilityList[i].IsConfusion() ) return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Same pattern as the poison handler, applied to sleep.
	/// </summary>
	bool TapSleepClearExec( bool _flg )
	{
		if ( _flg )
		{
			List<Battle_StageUnit> spreadPossibilityList = m_Player.GetMyTeam().GetBattleUnitList();
			for ( int i = 0; i < spreadPossibilityList.Count; i++ )
			{
				Battle_StageUnit target = spreadPossibilityList[i];
				if ( target.IsSleep() )
				{
					CreateEffectOneShot(null, "release_light01a", target.GetViewPosBody());
					target.SleepClear();

					target.SetHeal( m_CurrentUnitParam.m_TapSkillReactionValue );
				}
			}
		}
		else
		{
			List<Battle_StageUnit> spreadPossibilityList = m_Player.GetMyTeam().GetBattleUnitList();
			for ( int i = 0; i < spreadPossibilityList.Count; i++ )
			{
				if ( spreadPossibilityList[i].IsSleep() ) return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Same pattern as the poison handler, applied to paralysis.
	/// </summary>
	bool TapParalysisClearExec( bool _flg )
	{
		if ( _flg )
		{
			List<Battle_StageUnit> spreadPossibilityList = m_Player.GetMyTeam().GetBattleUnitList();
			for ( int i = 0; i < spreadPossibilityList.Count; i++ )
			{
				Battle_StageUnit target = spreadPossibilityList[i];
				if ( target.IsParalysis() )
				{
					CreateEffectOneShot(null, "release_light01a", target.GetViewPosBody());
					target.ParalysisClear();

					target.SetHeal( m_CurrentUnitParam.m_TapSkillReactionValue );
				}
			}
		}
		else
		{
			List<Battle_StageUnit> spreadPossibilityList = m_Player.GetMyTeam().GetBattleUnitList();
			for ( int i = 0; i < spreadPossibilityList.Count; i++ )
			{
				if ( spreadPossibilityList[i].IsParalysis() ) return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Replaces this unit with m_TapSkillSubUnitCount copies of the tap sub unit, laid out in a
	/// grid around its position, then removes itself. Check mode fires once HP is below 80 percent:
	/// 79/100 triggers, 80/100 does not.
	/// </summary>
	bool TapDivisionExec( bool _flg )
	{
		if ( _flg )
		{
			CreateEffectOneShot(null, "division_smoke01a", GetViewPosBody());

			// The grid is ceil(sqrt(count)) wide. For example, 5 sub units give a width of 3.
			int putBaseXCount = Mathf.CeilToInt(Mathf.Sqrt( m_CurrentUnitParam.m_TapSkillSubUnitCount ));
			Vector3 pos = GetViewPosition();
			Vector3 appPos = pos;

			// Builds the sub unit info from this unit's info and sets it to this unit's class,
			// level and skill, so the copies match their source.
			UNIT_INFO subUnitInfo = GetUnitInfo().CreateSubUnitInfo( "m_TapSkillSubUnitID" );
			subUnitInfo.BattleCalcSetupLevel( GetUnitInfo().Data.m_ClassID, GetUnitInfo().Data.m_Level, GetUnitInfo().Data.m_Skill );
			subUnitInfo.UnitParamCalc();

			// A reaction value of zero is treated as 1 so the spacing never collapses to zero.
			float sizeRatio = m_CurrentUnitParam.m_TapSkillReactionValue;
			if ( sizeRatio == 0 ) sizeRatio = 1;

			// The spacing between grid cells is a fifth of the sub unit's collision size times the
			// size ratio.
			float oneTipCenterSize = subUnitInfo.ParamCalc.m_CollisionSize * sizeRatio * 0.2f;
			// The start offsets put the first cell (putBaseXCount - 1) cells left of and above the
			// centre. The loop then halves them. With width 3 and spacing s, xStartPos is -2s and
			// yStartPos is 2s.
			float xStartPos = -( putBaseXCount * oneTipCenterSize ) + oneTipCenterSize;
			float yStartPos = ( putBaseXCount * oneTipCenterSize ) - oneTipCenterSize;
			// The remainder becomes the first, partial row. With 5 units and width 3 it is 2. A
			// perfect square gives 0, so every row is full.
			int bottomSpawnCount = m_CurrentUnitParam.m_TapSkillSubUnitCount % putBaseXCount;

			int xCount = 0;
			int yCount = 0;
			float xOffset = putBaseXCount * oneTipCenterSize - bottomSpawnCount * oneTipCenterSize;

			float workRatio = 1;

			// On the BACK side the grid is mirrored: the start offsets and the step direction
			// flip, so rows grow the other way.
			if ( m_Player.GetFieldSide() == eFieldSide.BACK )
			{
				xOffset *= -1;
				xStartPos *= -1;
				yStartPos *= -1;
				workRatio *= -1;
			}

			// When the scene is reversed, the centre is mirrored through the origin, and its z is
			// recomputed from the mirrored y by CalcPriorityZ.
			if ( m_SceneBattleInstance.GetReverseFlg() )
			{
				pos.x *= -1;
				pos.y *= -1;

				pos = new Vector3( pos.x, pos.y, m_Player.CalcPriorityZ(pos.y) );
			}

			// Every spawned copy starts at full HP.
			float FirstHpRatio = 1;

			// Cells fill row by row. With 5 units, width 3 and spacing s on the front side, the
			// first row holds 2 units at x offsets -0.5s and +0.5s and y offset +s. The second row
			// holds 3 units at -s, 0 and +s, with y offset 0.
			for ( int i = 0; i < m_CurrentUnitParam.m_TapSkillSubUnitCount; i++ )
			{
				appPos.x = pos.x + ( xStartPos * 0.5f) + ( oneTipCenterSize * xCount * workRatio );
				appPos.y = pos.y + ( yStartPos * 0.5f) - ( oneTipCenterSize * yCount * workRatio );
				appPos.z = 0;

				// A partial first row is shifted right by half the width it lacks, so it is
				// centred over the full rows. With width 3 and 2 units the shift is 0.5s.
				if ( ( yCount == 0 ) && ( bottomSpawnCount != 0 ) )
				{
					float fixXPos = pos.x + ( xStartPos * 0.5f) + ( oneTipCenterSize * ( bottomSpawnCount - 1 ) * workRatio );
					float centeringX = ( ( ( pos.x + ( xStartPos * 0.5f) + ( oneTipCenterSize * ( putBaseXCount - 1 ) * workRatio ) ) - fixXPos ) * 0.5f);
					appPos.x += centeringX;
				}

				++xCount;
				// The first row wraps after bottomSpawnCount units. Every later row wraps after
				// putBaseXCount units.
				if ( ( yCount == 0 ) && ( xCount == bottomSpawnCount ) )
				{
					xCount = 0;
					++yCount;
				}
				else if ( xCount == putBaseXCount )
				{
					xCount = 0;
					++yCount;
				}

				// Only the first spawn (i == 0) passes true in the fourth argument.
				m_Player.SyncAddStageUnit( subUnitInfo, appPos, true, i == 0, FirstHpRatio );
			}

			// Hides this unit for a short time while it is removed.
			m_HideFlg = true;
			m_HideTimer = 0.15f;

			// Cleared before the lethal SetDamage below, so that call sees it off.
			m_DeadAuraExec = false;

			//==========================================================
			// 自身を消滅させる
			SetDamage( GetUnitInfo().HpMax + 1.0f, true, true, false, true, true, this, m_CurrentUnitParam.m_UnitID );

			//==========================================================
			CreateSkill( SkillType.EF_TAP_SKILL_NOCKBACK_ATTACK
			, this
			, null
			, GetViewPosition()
			, m_CurrentUnitParam.m_TapSkillAttackDamageRange
			, 0
			);
		}
		else
		{
			// The HP ratio is read before any damage from this skill is applied.
			if ( (m_HpNow / m_HpMax) < 0.8f ) return true;
		}

		return false;
	}

	/// <summary>
	/// Has no effect in either mode and never triggers.
	/// </summary>
	bool TapCounterAttackExec( bool _flg )
	{
		return false;
	}

	/// <summary>
	/// Plays a drain effect and creates the drain skill around this unit with
	/// m_TapSkillAttackDamageRange. Check mode fires when CheckAreaUnit finds units within that
	/// same range.
	/// </summary>
	bool TapDrainExec( bool _flg )
	{
		if ( _flg )
		{
			CreateEffectOneShot(null, "tap_drain01a", GetViewPosition());

			CreateSkill( SkillType.EF_TAP_SKILL_DRAIN
			, this
			, null
			, GetViewPosition()
			, m_CurrentUnitParam.m_TapSkillAttackDamageRange
			, 0
			);
		}
		else
		{
			if ( CheckAreaUnit( GetViewPosition(), m_CurrentUnitParam.m_TapSkillAttackDamageRange ) ) return true;
		}

		return false;
	}

	/// <summary>
	/// Starts an add-damage period lasting m_TapSkillReactionTime. Unlike the drain skill, check
	/// mode tests m_AttackSearchRange rather than the damage range.
	/// </summary>
	bool TapAddDamageExec( bool _flg )
	{
		if ( _flg )
		{
			//==========================================================
			SetAddDamageTime( m_CurrentUnitParam.m_TapSkillReactionTime );
		}
		else
		{
			if ( CheckAreaUnit( GetViewPosition(), m_CurrentUnitParam.m_AttackSearchRange ) ) return true;
		}

		return false;
	}

	/// <summary>
	/// Creates the suicide skill with this unit as owner, then removes the unit from the stage by
	/// its unique number. The skill is created first, while the unit still exists. Check mode fires
	/// when units are within the damage range.
	/// </summary>
	bool TapSuicodeExec( bool _flg )
	{
		if ( _flg )
		{
			CreateSkill( SkillType.EF_TAP_SKILL_SUICIDE
			, this
			, null
			, GetViewPosition()
			, m_CurrentUnitParam.m_TapSkillAttackDamageRange
			, 0
			);
			// Removal goes through the player's synced deletion, keyed by m_UniqNo.
			m_Player.SyncDelStageUnit( m_UniqNo, true );
		}
		else
		{
			if ( CheckAreaUnit( GetViewPosition(), m_CurrentUnitParam.m_TapSkillAttackDamageRange ) ) return true;
		}

		return false;
	}

	/// <summary>
	/// Has no effect in either mode and never triggers; the same holds for the other counter and
	/// attribute handlers below.
	/// </summary>
	bool TapFlameCounterExec( bool _flg )
	{
		return false;
	}

	bool TapIceCounterExec( bool _flg )
	{
		return false;
	}

	bool TapDarknessCounterExec( bool _flg )
	{
		return false;
	}

	bool TapThunderCounterExec( bool _flg )
	{
		return false;
	}

	bool TapAchroCounterExec( bool _flg )
	{
		return false;
	}

	bool TapMagicAttrNoneExec( bool _flg )
	{
		return false;
	}

	/// <summary>
	/// The dive destination is computed before the mode branch, so the check and the execution use
	/// the same point. Check mode fires only when there is a target unit and units lie within the
	/// damage range around it.
	/// </summary>
	bool TapDiveExec( bool _flg )
	{
		Vector3 targetPos = GetViewPosition();

		if ( m_TargetUnit != null )
		{
			targetPos = m_TargetUnit.GetViewPosition();
		}
		else
		{
			// Without a target, the unit dives straight ahead. The up vector (0,1,0) is rotated by
			// the negated animation angle, so a rotation of 90 gives (1,0,0). The dive distance is
			// m_TapSkillAttackThrowRange grid cells.
			float rot = m_StageUnitAnimI.GetRotate();
			Vector3 dir = new Vector3( 0, 1, 0 );
			dir = Quaternion.Euler( 0, 0, -rot ) * dir;

			float val = m_CurrentUnitParam.m_TapSkillAttackThrowRange * m_AppManagerInstance.OneGridSize;
			targetPos = GetViewPosition() + dir * val;
		}

		if ( _flg )
		{
			float speed = m_CurrentUnitParam.m_TapSkillAttackThrowSpeed;

			CreateEffectOneShot(null, "warp_in01a", GetViewPosition());

			// The dive skill carries the unit forward at m_TapSkillAttackThrowSpeed while the unit
			// itself hides and is destroyed.
			Battle_StageSkill tapSkill = CreateSkill( SkillType.EF_TAP_SKILL_DIVE
			, this
			, null
			, targetPos
			, m_CurrentUnitParam.m_TapSkillAttackDamageRange
			, speed
			);
			m_HideFlg = true;
			m_HideTimer = 0.15f;
			// Passes the HP ratio and tap count to the skill. They are read here, before the
			// lethal SetDamage below changes this unit's HP.
			tapSkill.SetAdvanceInfo( m_HpNow / m_HpMax, m_TapCount );

			m_DeadAuraExec = false;

			//==========================================================
			// 自身を消滅させる
			SetDamage( GetUnitInfo().HpMax + 1.0f, true, true, false, true, true, this, m_CurrentUnitParam.m_UnitID );
		}
		else
		{
			if ( m_TargetUnit != null )
			{
				if ( CheckAreaUnit( targetPos, m_CurrentUnitParam.m_TapSkillAttackDamageRange ) ) return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Same grid spawning as the division skill, with a different effect. The spawned units carry
	/// this unit's current HP ratio instead of full HP. After the self-kill, DeletePhysics removes
	/// this unit's physics. Check mode also fires below 80 percent HP.
	/// </summary>
	bool TapTowerTransformExec( bool _flg )
	{
		if ( _flg )
		{
			CreateEffectOneShot(null, "tap_transform_skill01a", GetViewPosition());

			int putBaseXCount = Mathf.CeilToInt(Mathf.Sqrt( m_CurrentUnitParam.m_TapSkillSubUnitCount ));
			Vector3 pos = GetViewPosition();
			Vector3 appPos = pos;

			UNIT_INFO subUnitInfo = GetUnitInfo().CreateSubUnitInfo( "m_TapSkillSubUnitID" );
			subUnitInfo.BattleCalcSetupLevel( GetUnitInfo().Data.m_ClassID, GetUnitInfo().Data.m_Level, GetUnitInfo().Data.m_Skill );
			subUnitInfo.UnitParamCalc();

			float sizeRatio = m_CurrentUnitParam.m_TapSkillReactionValue;
			if ( sizeRatio == 0 ) sizeRatio = 1;

			float oneTipCenterSize = subUnitInfo.ParamCalc.m_CollisionSize * sizeRatio * 0.2f;
			float xStartPos = -( putBaseXCount * oneTipCenterSize ) + oneTipCenterSize;
			float yStartPos = ( putBaseXCount * oneTipCenterSize ) - oneTipCenterSize;
			int bottomSpawnCount = m_CurrentUnitParam.m_TapSkillSubUnitCount % putBaseXCount;

			int xCount = 0;
			int yCount = 0;
			float xOffset = putBaseXCount * oneTipCenterSize - bottomSpawnCount * oneTipCenterSize;

			float workRatio = 1;

			if ( m_Player.GetFieldSide() == eFieldSide.BACK )
			{
				xOffset *= -1;
				xStartPos *= -1;
				yStartPos *= -1;
				workRatio *= -1;
			}

			if ( m_SceneBattleInstance.GetReverseFlg() )
			{
				pos.x *= -1;
				pos.y *= -1;

				pos = new Vector3( pos.x, pos.y, m_Player.CalcPriorityZ(pos.y) );
			}

			// For example, 30/60 HP makes every spawned tower start at half HP.
			float FirstHpRatio = m_HpNow / m_HpMax;

			for ( int i = 0; i < m_CurrentUnitParam.m_TapSkillSubUnitCount; i++ )
			{
				appPos.x = pos.x + ( xStartPos * 0.5f) + ( oneTipCenterSize * xCount * workRatio );
				appPos.y = pos.y + ( yStartPos * 0.5f) - ( oneTipCenterSize * yCount * workRatio );
				appPos.z = 0;

				if ( ( yCount == 0 ) && ( bottomSpawnCount != 0 ) )
				{
					float fixXPos = pos.x + ( xStartPos * 0.5f) + ( oneTipCenterSize * ( bottomSpawnCount - 1 ) * workRatio );
					float centeringX = ( ( ( pos.x + ( xStartPos * 0.5f) + ( oneTipCenterSize * ( putBaseXCount - 1 ) * workRatio ) ) - fixXPos ) * 0.5f);
					appPos.x += centeringX;
				}

				++xCount;
				if ( ( yCount == 0 ) && ( xCount == bottomSpawnCount ) )
				{
					xCount = 0;
					++yCount;
				}
				else if ( xCount == putBaseXCount )
				{
					xCount = 0;
					++yCount;
				}

				m_Player.SyncAddStageUnit( subUnitInfo, appPos, true, i == 0, FirstHpRatio );
			}

			m_DeadAuraExec = false;

			//==========================================================
			// 自身を消滅させる
			SetDamage( GetUnitInfo().HpMax + 1.0f, true, true, false, true, true, this, m_CurrentUnitParam.m_UnitID );

			DeletePhysics();
		}
		else
		{
			if ( (m_HpNow / m_HpMax) < 0.8f ) return true;
		}

		return false;
	}

	/// <summary>
	/// Has no check mode; it only starts a reflection period of m_TapSkillReactionTime.
	/// </summary>
	void TapMirrorExec()
	{
		//==========================================================
		SetReflectionTime( m_CurrentUnitParam.m_TapSkillReactionTime );
	}

	/// <summary>
	/// Creates the defense power-up skill around this unit, then raises its own defense for
	/// m_TapSkillReactionTime by m_TapSkillReactionValue. Check mode fires when units are within
	/// the damage range.
	/// </summary>
	bool TapDefencePowerUpExec( bool _flg )
	{
		if ( _flg )
		{
			CreateSkill( SkillType.EF_TAP_SKILL_DEFENSE_POWERUP
			, this
			, null
			, GetViewPosition()
			, m_CurrentUnitParam.m_TapSkillAttackDamageRange
			, 0
			);

			SetDefenceUpTime( m_CurrentUnitParam.m_TapSkillReactionTime, m_CurrentUnitParam.m_TapSkillReactionValue );
		}
		else
		{
			if ( CheckAreaUnit( GetViewPosition(), m_CurrentUnitParam.m_TapSkillAttackDamageRange ) ) return true;
		}

		return false;
	}

	/// <summary>
	/// Warps this unit just behind the allied king and attacks there. Check mode fires below 30
	/// percent HP.
	/// </summary>
	bool TapKingFollowAttackExec( bool _flg )
	{
		if ( _flg )
		{
			//==========================================================
			// 味方王ユニットを取得して、王ユニットの後ろに瞬間移動する
			{
				List<Battle_StageUnit> team = m_Player.GetBattleUnitList();
				Battle_StageUnit kingUnit = null;
				// There is no break, so if several units report IsKing, the last one in the list
				// is used. If none is found, execution does nothing.
				for ( int i = 0; i < team.Count; i++ )
				{
					Battle_StageUnit target = team[i];
					if ( target.IsKing() )
					{
						kingUnit = target;
					}
				}

				if ( kingUnit != null )
				{
					// The offset is one unit length along +y, scaled by m_Size. It points the
					// other way on the BACK side, and the final point is mirrored again when the
					// scene is reversed.
					Vector3 destShift = new Vector3( 0, 1, 0 );
					if ( m_Player.GetFieldSide() == eFieldSide.BACK )
					{
						destShift.x *= -1;
						destShift.y *= -1;
					}

					// Adding the Vector3 and assigning to a Vector2 drops z; only x and y are
					// passed on.
					Vector2 shift = kingUnit.GetViewPosition() + ( destShift * m_CurrentUnitParam.m_Size );
					if ( m_SceneBattleInstance.GetReverseFlg() )
					{
						shift.x *= -1;
						shift.y *= -1;
					}

					// The unit returns to moving with no target, so it picks a new one after the
					// warp.
					SetMoveState();
					m_TargetUnit = null;

					// The warp-in effect plays at the old position and the warp-out effect at the
					// new one, because the position changes between the two calls.
					CreateEffectOneShot(null, "warp_in01a", GetViewPosition());

					OutPosChangeDirect( shift.x, shift.y );

					CreateEffectOneShot(null, "warp_out01a", GetViewPosition());

					CreateSkill( SkillType.EF_TAP_SKILL_KING_FOLLOW_ATTACK
					, this
					, null
					, GetViewPosition()
					, m_CurrentUnitParam.m_TapSkillAttackDamageRange
					, 0
					);
				}
			}
		}
		else
		{
			if ( (m_HpNow / m_HpMax) < 0.3f ) return true;
		}

		return false;
	}

	/// <summary>
	/// Provokes eligible enemies in range into targeting this unit, shows a provocation aura, and
	/// stops this unit. Check mode fires when units are within the damage range.
	/// </summary>
	bool TapProvocation( bool _flg )
	{
		if ( _flg )
		{
			//==========================================================
			// 範囲内の敌を取得して挑発状態にする
			{
				List<Battle_StageUnit> enemyTeam = m_Player.GetOpponentTeam().GetBattleUnitList();
				for ( int i = 0; i < enemyTeam.Count; i++ )
				{
					Battle_StageUnit target = enemyTeam[i];

					//==========================================================
					// キング、ガード、ヒーラー、ミサイルは挑発に引っかからない
					if ( ( target.IsKing() == true )
					|| ( target.IsGuard() == true )
					|| ( target.IsHealer() == true )
					|| ( target.IsMissile() == true )
					)
					{
						continue;
					}

					// The distance is measured from the enemy's collision edge, not its centre.
					// For example, centres 3.0 apart with a hit collision size of 0.5 give 2.5.
					// That counts as in range when the damage range times OneGridSize exceeds 2.5.
					float length = ( (Vector2)( target.GetViewPosition() - GetViewPosition() ) ).magnitude - target.m_CurrentUnitParam.m_HitCollisionSize;
					if ( ( length ) < m_CurrentUnitParam.m_TapSkillAttackDamageRange * m_AppManagerInstance.OneGridSize )
					{
						// Each provoked enemy is retargeted to this unit, switched to moving, and
						// given a provocation time and value.
						target.m_TargetUnit = this;
						target.SetMoveState();
						target.SetProvocationTime( m_CurrentUnitParam.m_TapSkillReactionTime, m_CurrentUnitParam.m_TapSkillReactionValue );
					}
				}
			}
			
			//==========================================================
			// 演出 
			SetProvocationAuraTime( 3.0f );
			CreateSkill( SkillType.EF_STATE_RANGE_PROVOCATION
			, this
			, this
			, GetViewPosition()
			, m_CurrentUnitParam.m_TapSkillAttackDamageRange
			, 0
			);

			//==========================================================
			// 念のため、止まるフラグを立てる
			m_State = eState.STOP;
		}
		else
		{
			if ( CheckAreaUnit( GetViewPosition(), m_CurrentUnitParam.m_TapSkillAttackDamageRange ) ) return true;
		}

		return false;
	}


	/// <summary>
	/// Speeds up this unit and the allies placed with it, then makes each of those allies jump
	/// outward. Allies are chosen by unique number: those strictly between m_UniqNo and m_UniqNo +
	/// m_PutCount. For example, number 10 with a put count of 3 picks 11 and 12, and never this
	/// unit itself. Check mode fires below 80 percent HP.
	/// </summary>
	bool TapSpread( bool _flg )
	{
		if ( _flg )
		{
			CreateEffectOneShot(null, "tap_samasa01a", GetViewPosBody());

			int index = m_UniqNo;

			SetSpeedUpTime( m_CurrentUnitParam.m_TapSkillReactionTime, m_CurrentUnitParam.m_TapSkillReactionValue );

			List<Battle_StageUnit> spreadPossibilityList = m_Player.GetBattleUnitList();
			for ( int i = 0; i < spreadPossibilityList.Count; i++ )
			{
				var target = spreadPossibilityList[i];
				var targetIndex = target.m_UniqNo;
				if ( ( index < targetIndex ) && ( ( index + m_CurrentUnitParam.m_PutCount ) > targetIndex ) )
				{
					target.SetSpeedUpTime( m_CurrentUnitParam.m_TapSkillReactionTime, m_CurrentUnitParam.m_TapSkillReactionValue );

					Vector3 targetPosition = GetPosition();
					// Each ally is pushed away from this unit, along the line from this unit to
					// it, by the damage range in grid cells.
					Vector3 dir = ( target.GetPosition() - GetPosition() ).normalized;
					targetPosition = target.GetPosition() + ( dir * ( m_CurrentUnitParam.m_TapSkillAttackDamageRange * m_AppManagerInstance.OneGridSize ) );
					target.m_JumpStartPos = target.GetPosition();
					target.m_JumpEndPos = targetPosition;
					target.m_JumpHeight = 0.3f;
					target.m_JumpTimeMax = m_CurrentUnitParam.m_TapSkillContinuationTime;

					// The jump time starts from m_TapSkillContinuationTime and is scaled by the
					// target's status. Poison multiplies it by 600/360. A speed value divides it,
					// with zero treated as 1. For example, a speed-up value of 2 turns 1.0 into
					// 0.5.
					float freezeRatio = 1;
					if ( target.IsPoison() )
					{
						target.m_JumpTimeMax *= 600.0f / 360.0f;
					}
					else if ( target.IsSpeedDown() )
					{
						freezeRatio = ( target.m_SpeedDownValue == 0 ) ? 1 : target.m_SpeedDownValue;
						target.m_JumpTimeMax *= ( 1.0f / freezeRatio );
					}

					if ( target.IsFreeze() )
					{
						freezeRatio = ( target.m_FreezeValue == 0 ) ? 1 : target.m_FreezeValue;
						target.m_JumpTimeMax *= ( 1.0f / freezeRatio );
					}

					if ( target.IsSpeedUp() )
					{
						freezeRatio = ( target.m_SpeedUpValue == 0 ) ? 1 : target.m_SpeedUpValue;
						target.m_JumpTimeMax *= ( 1.0f / freezeRatio );
					}

					if ( target.IsSpeedDown() )
					{
						freezeRatio = ( target.m_SpeedDownValue == 0 ) ? 1 : target.m_SpeedDownValue;
						target.m_JumpTimeMax *= ( 1.0f / freezeRatio );
					}

					// The jump timer starts at its maximum. m_JumpNextSkill is set to 0 before the
					// state switches to JUMP.
					target.m_JumpTime = target.m_JumpTimeMax;
					target.m_JumpNextSkill = 0;
					target.m_State = eState.JUMP;
				}
			}
		}
		else
		{
			if ( (m_HpNow / m_HpMax) < 0.8f ) return true;
		}

		return false;
	}

	/// <summary>
	/// Spawns a grid of full-HP copies at a point ahead of this unit, m_TapSkillAttackThrowRange
	/// grid cells along its facing. The grid is the same as for the division skill. Unlike
	/// division, this unit stays on the stage. Check mode fires below 80 percent HP.
	/// </summary>
	bool TapDoppelgangerExec( bool _flg )
	{
		
		if ( _flg )
		{
			PlaySE("SE_BT_skill_728");

			int putBaseXCount = Mathf.CeilToInt(Mathf.Sqrt( m_CurrentUnitParam.m_TapSkillSubUnitCount ));

			float rot = m_StageUnitAnimI.GetRotate();
			Vector3 dir = new Vector3( 0, 1, 0 );
			dir = Quaternion.Euler( 0, 0, -rot ) * dir;

			Vector3 pos = GetViewPosition() + ( dir * ( m_CurrentUnitParam.m_TapSkillAttackThrowRange * m_AppManagerInstance.OneGridSize ) );
			CreateEffectOneShot(null, "division_smoke01a", pos);

			Vector3 appPos = pos;

			UNIT_INFO subUnitInfo = GetUnitInfo().CreateSubUnitInfo( "m_TapSkillSubUnitID" );
			subUnitInfo.BattleCalcSetupLevel( GetUnitInfo().Data.m_ClassID, GetUnitInfo().Data.m_Level, GetUnitInfo().Data.m_Skill );
			subUnitInfo.UnitParamCalc();

			float sizeRatio = m_CurrentUnitParam.m_TapSkillReactionValue;
			if ( sizeRatio == 0 ) sizeRatio = 1;

			float oneTipCenterSize = subUnitInfo.ParamCalc.m_CollisionSize * sizeRatio * 0.2f;
			float xStartPos = -( putBaseXCount * oneTipCenterSize ) + oneTipCenterSize;
			float yStartPos = ( putBaseXCount * oneTipCenterSize ) - oneTipCenterSize;
			int bottomSpawnCount = m_CurrentUnitParam.m_TapSkillSubUnitCount % putBaseXCount;

			int xCount = 0;
			int yCount = 0;
			float xOffset = putBaseXCount * oneTipCenterSize - bottomSpawnCount * oneTipCenterSize;

			float workRatio = 1;

			if ( m_Player.GetFieldSide() == eFieldSide.BACK )
			{
				xOffset *= -1;
				xStartPos *= -1;
				yStartPos *= -1;
				workRatio *= -1;
			}

			if ( m_SceneBattleInstance.GetReverseFlg() )
			{
				pos.x *= -1;
				pos.y *= -1;

				pos = new Vector3( pos.x, pos.y, m_Player.CalcPriorityZ(pos.y) );
			}

			float FirstHpRatio = 1;

			for ( int i = 0; i < m_CurrentUnitParam.m_TapSkillSubUnitCount; i++ )
			{
				appPos.x = pos.x + ( xStartPos * 0.5f) + ( oneTipCenterSize * xCount * workRatio );
				appPos.y = pos.y + ( yStartPos * 0.5f) - ( oneTipCenterSize * yCount * workRatio );
				appPos.z = 0;

				if ( ( yCount == 0 ) && ( bottomSpawnCount != 0 ) )
				{
					float fixXPos = pos.x + ( xStartPos * 0.5f) + ( oneTipCenterSize * ( bottomSpawnCount - 1 ) * workRatio );
					float centeringX = ( ( ( pos.x + ( xStartPos * 0.5f) + ( oneTipCenterSize * ( putBaseXCount - 1 ) * workRatio ) ) - fixXPos ) * 0.5f);
					appPos.x += centeringX;
				}

				++xCount;
				if ( ( yCount == 0 ) && ( xCount == bottomSpawnCount ) )
				{
					xCount = 0;
					++yCount;
				}
				else if ( xCount == putBaseXCount )
				{
					xCount = 0;
					++yCount;
				}

				m_Player.SyncAddStageUnit( subUnitInfo, appPos, true, i == 0, FirstHpRatio );
			}
		}
		else
		{
			if ( (m_HpNow / m_HpMax) < 0.8f ) return true;
		}

		return false;
	}

	/// <summary>
	/// Same as the first defense power-up, but it creates the area version of the skill.
	/// </summary>
	bool TapDefencePowerUp2Exec( bool _flg )
	{
		if ( _flg )
		{
			CreateSkill( SkillType.EF_TAP_SKILL_DEFENCE_POWERUP_AREA
			, this
			, null
			, GetViewPosition()
			, m_CurrentUnitParam.m_TapSkillAttackDamageRange
			, 0
			);

			SetDefenceUpTime( m_CurrentUnitParam.m_TapSkillReactionTime, m_CurrentUnitParam.m_TapSkillReactionValue );
		}
		else
		{
			if ( CheckAreaUnit( GetViewPosition(), m_CurrentUnitParam.m_TapSkillAttackDamageRange ) ) return true;
		}

		return false;
	}

	/// <summary>
	/// Queues the slash-rush skill against the current target. The delay is the animation's attack
	/// timing scaled by m_FastAttackSpeedAdj. m_TargetUnit must be set, because its body position
	/// is read immediately.
	/// </summary>
	void TapSkillSlashRush()
	{
		CreateSkillDelay(m_StageUnitAnimI.GetAttackTimmingTime() * m_FastAttackSpeedAdj
		, SkillType.EF_TAP_SKILL_SLASH_RUSH
		, this
		, m_TargetUnit
		, m_TargetUnit.GetViewPosBody()
		, m_CurrentUnitParam.m_AttackDamageRange
		, m_CurrentUnitParam.m_AttackThrowSpeed
		, false
		);
	}

	/// <summary>
	/// Swaps this unit for a single sub unit at the same position. The sub unit keeps this unit's
	/// HP ratio, state, target unit and target position. This unit then hides and destroys itself.
	/// Check mode fires below 80 percent HP.
	/// </summary>
	bool TapUnitTransformExec( bool _flg )
	{
		if ( _flg )
		{
			CreateEffectOneShot(null, "division_smoke01a", GetViewPosition());

			int putBaseXCount = Mathf.CeilToInt(Mathf.Sqrt( m_CurrentUnitParam.m_TapSkillSubUnitCount ));
			Vector3 pos = GetViewPosition();
			Vector3 appPos = pos;

			if ( m_SceneBattleInstance.GetReverseFlg() )
			{
				pos.x *= -1;
				pos.y *= -1;
			}

			UNIT_INFO subUnitInfo = GetUnitInfo().CreateSubUnitInfo( "m_TapSkillSubUnitID" );
			subUnitInfo.BattleCalcSetupLevel( GetUnitInfo().Data.m_ClassID, GetUnitInfo().Data.m_Level, GetUnitInfo().Data.m_Skill );
			subUnitInfo.UnitParamCalc();

			float hpRatio = m_HpNow / m_HpMax;

			// CmdAddStageUnit returns the new unit, so its fields can be copied over right away.
			Battle_StageUnit subUnit = m_Player.CmdAddStageUnit( subUnitInfo, pos, true, false, hpRatio );
			subUnit.m_State = m_State;
			subUnit.m_TargetUnit = m_TargetUnit;
			subUnit.m_TargetPos = m_TargetPos;
			// The new unit's m_ShinenFlyTime comes from its own second-attack reaction time, not
			// from this unit's.
			subUnit.m_ShinenFlyTime = subUnit.m_CurrentUnitParam.m_SecondAttackReactionTime;
			subUnit.SetAlpha( 1.0f );

			m_HideFlg = true;
			m_HideTimer = 0.15f;

			m_DeadAuraExec = false;

			//==========================================================
			// 自身を消滅させる
			SetDamage( GetUnitInfo().HpMax + 1.0f, true, true, false, true, true, this, m_CurrentUnitParam.m_UnitID );

			CreateSkill( SkillType.EF_TAP_SKILL_UNIT_TRANSFORM
			, this
			, null
			, GetViewPosition()
			, m_CurrentUnitParam.m_TapSkillAttackDamageRange
			, 0
			);
		}
		else
		{
			if ( (m_HpNow / m_HpMax) < 0.8f ) return true;
		}

		return false;
	}

	/// <summary>
	/// Spawns a full-HP sub unit at this unit's position in MOVE_TARGET state and sends it toward
	/// the nearest enemy king, guard, healer or tower. This unit is not removed here. Check mode
	/// fires below 80 percent HP.
	/// </summary>
	bool TapUnitTransform2Exec( bool _flg )
	{
		if ( _flg )
		{
			int putBaseXCount = Mathf.CeilToInt(Mathf.Sqrt( m_CurrentUnitParam.m_TapSkillSubUnitCount ));
			Vector3 pos;
			Vector3 appPos ;
			eFieldSide fieldSide = m_Player.GetFieldSide();
			bool reveseFlag = m_SceneBattleInstance.GetReverseFlg();

			CreateEffectOneShot(null, "division_smoke01a", GetViewPosition());

			pos = GetPosition();

			UNIT_INFO subUnitInfo = GetUnitInfo().CreateSubUnitInfo( "m_TapSkillSubUnitID" );
			subUnitInfo.BattleCalcSetupLevel( GetUnitInfo().Data.m_ClassID, GetUnitInfo().Data.m_Level, GetUnitInfo().Data.m_Skill );
			subUnitInfo.UnitParamCalc();

			float hpRatio = 1;

			Battle_StageUnit subUnit = m_Player.CmdAddStageUnit( subUnitInfo, pos, true, false, hpRatio );
			subUnit.m_State = eState.MOVE_TARGET;

			//==========================================================
			// ターゲット探し
			{
				List<Battle_StageUnit> team = GetPlayer().GetOpponentTeam().GetBattleUnitList();
				// The search starts from a large sentinel distance. Each closer candidate replaces
				// the current best, using plain 2D distance between positions.
				float range = 99999.0f;

				Vector2 selfVector = GetPosition();
				Battle_StageUnit targetUnit = null;

				foreach ( var target in team )
				{
					if ( ( target.IsKing() == true )
					|| ( target.IsGuard() == true )
					|| ( target.IsHealer() == true )
					|| ( target.IsTowerUnit() == true )
					)
					{
						Vector2 targetVector = target.GetPosition();

						float r = ( selfVector - targetVector ).magnitude;
						if ( r < range )
						{
							range = r;
							targetUnit = target;
						}
					}
				}

				// The movement fields, missile aura and transform skill are set only when a
				// candidate was found. Without one, the sub unit keeps MOVE_TARGET and no target
				// position is assigned here.
				if ( targetUnit )
				{
					subUnit.m_StartPos = GetPosition();
					subUnit.m_TargetPos = targetUnit.GetPosition();
					subUnit.m_MoveTargetNowPos = subUnit.m_StartPos;
					subUnit.m_MissileAura = CreateSkill( SkillType.EF_ROOT_MISSILE_AURA
					, subUnit
					, null
					, targetUnit.GetViewPosition()
					, m_CurrentUnitParam.m_AttackDamageRange
					, m_CurrentUnitParam.m_AttackThrowSpeed
					);

					subUnit.SetAlpha( 1.0f );

					CreateSkill( SkillType.EF_TAP_SKILL_UNIT_TRANSFORM
					, this
					, null
					, GetViewPosition()
					, m_CurrentUnitParam.m_TapSkillAttackDamageRange
					, 0
					);
				}
			}
		}
		else
		{
			if ( (m_HpNow / m_HpMax) < 0.8f ) return true;
		}

		return false;
	}

	/// <summary>
	/// Puts this unit into ROCKET_WAIT for m_TapSkillReactionTime and shows a flare for the same
	/// time. Check mode fires below 80 percent HP.
	/// </summary>
	bool TapUnitTransform3Exec( bool _flg )
	{
		if ( _flg )
		{
			CreateEffectOneShot(null, "division_smoke01a", GetViewPosition());

			m_State = eState.ROCKET_WAIT;

			m_RocketWiatTime = m_CurrentUnitParam.m_TapSkillReactionTime;
			SetFlare( m_RocketWiatTime );
		}
		else
		{
			if ( (m_HpNow / m_HpMax) < 0.8f ) return true;
		}

		return false;
	}

	/// <summary>
	/// Prepares the jump fields shared by every jump tap skill: start and end points, a height of
	/// 0.3, and a duration. The unit then switches to sky movement physics. Callers set
	/// m_JumpNextSkill and the JUMP state afterward.
	/// </summary>
	void JumpCommonSetup()
	{
		Vector3 targetPosition = GetPosition();

		if ( m_TargetUnit != null )
		{
			targetPosition = GetTapTargetPosition();
		}
		else
		{
			// Without a target, the unit jumps along its facing for m_AttackSearchRange grid
			// cells. When the scene is reversed, the angle is turned 180 degrees and wrapped into
			// 0 to 360, so 270 becomes 90.
			float tapAngle = m_StageUnitAnimI.GetRotate();
			if ( m_SceneBattleInstance.GetReverseFlg() )
			{
				tapAngle += 180;
				if ( tapAngle >= 360 ) tapAngle -= 360;
			}

			Vector3 dir = new Vector3( 0, 1, 0 );
			dir = Quaternion.Euler( 0, 0, -tapAngle ) * dir;
			targetPosition = GetPosition() + ( dir * ( m_CurrentUnitParam.m_AttackSearchRange * m_AppManagerInstance.OneGridSize ) );
		}

		m_JumpStartPos = GetPosition();
		m_JumpEndPos = targetPosition;
		m_JumpHeight = 0.3f;
		// The duration is m_TapSkillReactionTime. A zero value falls back to 1 second.
		m_JumpTimeMax = m_CurrentUnitParam.m_TapSkillReactionTime;
		if ( m_JumpTimeMax == 0 ) m_JumpTimeMax = 1.0f;

		// Status scaling works the same way as in the spread skill. Poison lengthens the jump by
		// 600/360. Each active speed modifier divides the duration by its value, with zero treated
		// as 1.
		float freezeRatio = 1;
		if ( IsPoison() )
		{
			m_JumpTimeMax *= 600.0f/360.0f;
		}
		else if ( IsSpeedDown() )
		{
			freezeRatio = ( m_SpeedDownValue == 0 ) ? 1 : m_SpeedDownValue;
			m_JumpTimeMax *= ( 1.0f / freezeRatio );
		}

		if ( IsFreeze() )
		{
			freezeRatio = ( m_FreezeValue == 0 ) ? 1 : m_FreezeValue;
			m_JumpTimeMax *= ( 1.0f / freezeRatio );
		}

		if ( IsSpeedUp() )
		{
			freezeRatio = ( m_SpeedUpValue == 0 ) ? 1 : m_SpeedUpValue;
			m_JumpTimeMax *= ( 1.0f / freezeRatio );
		}

		if ( IsSpeedDown() )
		{
			freezeRatio = ( m_SpeedDownValue == 0 ) ? 1 : m_SpeedDownValue;
			m_JumpTimeMax *= ( 1.0f / freezeRatio );
		}

		m_JumpTime = m_JumpTimeMax;

		SetPhysicsObject( m_CurrentUnitParam, true, MoveType.SKY, true );
	}

	/// <summary>
	/// Jump with follow-up 0. Check mode fires when units are within m_AttackSearchRange, the same
	/// range the jump covers when there is no target.
	/// </summary>
	bool TapJumpExec( bool _flg )
	{
		if ( _flg )
		{
			CreateEffectOneShot(null, "tap_jump_skill01a", GetViewPosition());

			JumpCommonSetup();

			m_JumpNextSkill = 0;

			m_State = eState.JUMP;
		}
		else
		{
			if ( CheckAreaUnit( GetViewPosition(), m_CurrentUnitParam.m_AttackSearchRange ) ) return true;
		}

		return false;
	}

	/// <summary>
	/// Jump with follow-up 1. The dash aura is created only if none exists yet, so repeated taps
	/// reuse one aura.
	/// </summary>
	bool TapJumpAttackExec( bool _flg )
	{
		if ( _flg )
		{
			CreateEffectOneShot(null, "tap_jump_skill01a", GetViewPosition());

			if ( m_DashJumpAura == null )
			{
				m_DashJumpAura = CreateEffectOneShot(null, "tap_dash01a", GetViewPosBody());
			}

			JumpCommonSetup();

			m_JumpNextSkill = 1;

			m_State = eState.JUMP;
		}
		else
		{
			if ( CheckAreaUnit( GetViewPosition(), m_CurrentUnitParam.m_AttackSearchRange ) ) return true;
		}

		return false;
	}

	/// <summary>
	/// Jump with follow-up 2.
	/// </summary>
	bool TapJumpDivisionExec( bool _flg )
	{
		if ( _flg )
		{
			CreateEffectOneShot(null, "tap_jump_skill01a", GetViewPosition());

			JumpCommonSetup();

			m_JumpNextSkill = 2;

			m_State = eState.JUMP;
		}
		else
		{
			if ( CheckAreaUnit( GetViewPosition(), m_CurrentUnitParam.m_AttackSearchRange ) ) return true;
		}

		return false;
	}

	/// <summary>
	/// Jump with follow-up 3, with no take-off effect.
	/// </summary>
	bool TapJumpAttack2Exec( bool _flg )
	{
		if ( _flg )
		{
			JumpCommonSetup();

			m_JumpNextSkill = 3;

			m_State = eState.JUMP;
		}
		else
		{
			if ( CheckAreaUnit( GetViewPosition(), m_CurrentUnitParam.m_AttackSearchRange ) ) return true;
		}

		return false;
	}
}
