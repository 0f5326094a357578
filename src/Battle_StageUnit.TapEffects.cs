/*
 * Runs a battle unit's tap skills, one method per skill, each switched by _flg between a readiness
 * check and the actual effect. With _flg false, a method only tests its trigger: a unit inside an
 * area, an allied unit inside an area, or HP below 0.8 of maximum, and returns true when it should
 * fire. With _flg true, it performs the skill by spawning a skill object through CreateSkill,
 * playing one-shot effects, starting timed buffs through the Set*Time helpers, or switching the
 * unit into a dash state. In this mode only TapAttackRush returns true, so the return value
 * matters only for the check.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleSync;



// 
// 味方.敵ユニットのクラス.
// 
public partial class Battle_StageUnit : SimpleSyncObject
{
	// 
	// 特殊スキル:ダッシュ.
	// 基本はフィールドの敵に近付くが敵がいない場合は前方一マス動く.
	// 
	private bool TapDashMove( bool _flg )
	{
		// The unit's own position is only a default; both branches below replace it.
		Vector3	endPos = GetPosition();

		if( m_TargetUnit != null ){
			// With a locked target, the dash ends at the point GetTapTargetPosition supplies
			// rather than at a fixed distance.
			endPos = GetTapTargetPosition();
		}else{
			// With no target, the dash heads straight ahead along the facing angle, in degrees,
			// taken from the animation component.
			float	unitRot = m_StageUnitAnimI.GetRotate();
			Vector3	vecRot = new Vector3( 0.0f, 1.0f, 0.0f );
			// On a reversed field the facing is turned 180 degrees and kept inside 0 to 360; for
			// example 270 becomes 450 and then wraps to 90.
			if( m_SceneBattleInstance.GetReverseFlg() ){
				unitRot += 180.0f;
				if( unitRot >= 360.0f ){
					unitRot -= 360.0f;
				}
			}
			// Rotating the up vector (0,1,0) by -unitRot about z makes 0 degrees point along +y
			// and 90 degrees point along +x, so angles grow clockwise on screen.
			vecRot = Quaternion.Euler( 0, 0, -unitRot ) * vecRot;
			// The distance is m_AttackSearchRange counted in grid cells, scaled by OneGridSize;
			// with 3 cells of 0.5 units the dash covers 1.5 units.
			endPos = GetPosition() + vecRot * ( m_CurrentUnitParam.m_AttackSearchRange * m_AppManagerInstance.OneGridSize );
		}

		if( _flg == true ){
			// The one-shot effect is placed at the body position, while the aura skill is placed
			// at the view position.
			CreateEffectOneShot( null, "tap_sara_mazuru_skill", GetViewPosBody() );
			// TapSkill発動時の効果エフェクト.
			m_DashAura = CreateSkill( SkillType.EF_DASH_AURA, this, null, GetViewPosition(), m_CurrentUnitParam.m_AttackDamageRange, m_CurrentUnitParam.m_AttackThrowSpeed );

			// The start, end and countdown fields describe the dash for the DASHMOVE state set
			// last; the countdown begins full at the tap reaction time.
			m_DashStartPos = GetPosition();
			m_DashEndPos = endPos;
			m_DashTimeMax = m_CurrentUnitParam.m_TapSkillReactionTime;
			m_DashTime = m_DashTimeMax;
			m_State = eState.DASHMOVE;
		}else{
			// The check fires only with a target and a unit inside m_AttackSearchRange of the end
			// point, so the forward fallback is used only when the skill is executed directly.
			if( m_TargetUnit != null && CheckAreaUnit( endPos, m_CurrentUnitParam.m_AttackSearchRange ) == true ){
				return true;
			}	
		}
		// Execute mode also ends here, so a dash that has started still returns false.
		return false;
	}
	// 
	// 特殊スキル:次元斬.
	// 
	private bool TapSkewer( bool _flg )
	{
		// This skill works in view positions, unlike the dash, which uses GetPosition.
		Vector3	endPos = GetViewPosition();

		if( m_TargetUnit != null ){
			Vector3	targetPos = m_TargetUnit.GetViewPosition();
			Vector3	myPos = GetViewPosition();
			// Depth is zeroed on both points so the direction lies in the x-y plane and a depth
			// gap cannot shorten it.
			targetPos.z = 0;
			myPos.z = 0;
			// If both points coincide, Unity's normalized returns the zero vector, and the end
			// point collapses onto the unit itself.
			Vector3	vecRot = ( targetPos - myPos ).normalized;
			// The slash always reaches m_TapSkillAttackThrowRange cells along the direction to the
			// target, so it can stop short of the target or pass beyond it.
			endPos	= GetViewPosition() + vecRot * ( m_CurrentUnitParam.m_TapSkillAttackThrowRange * m_AppManagerInstance.OneGridSize );
		}else{
			// Unlike the dash, this fallback applies no reverse-field turn to the facing angle.
			float	unitRot = m_StageUnitAnimI.GetRotate();
			Vector3	vecRot = new Vector3( 0.0f, 1.0f, 0.0f );
			vecRot = Quaternion.Euler( 0, 0, -unitRot ) * vecRot;
			endPos = GetViewPosition() + vecRot * ( m_CurrentUnitParam.m_TapSkillAttackThrowRange * m_AppManagerInstance.OneGridSize );
		}

		if( _flg == true ){
			// The skill object is spawned directly at the computed end point, using the tap damage
			// range and the tap throw speed.
			CreateSkill( SkillType.EF_TAP_SKILL_SKEWER, this, null, endPos, m_CurrentUnitParam.m_TapSkillAttackDamageRange, m_CurrentUnitParam.m_TapSkillAttackThrowSpeed );
		}else{
			// The readiness test uses m_AttackSearchRange around the end point, not the tap damage
			// range used when the skill is spawned.
			if( m_TargetUnit != null && CheckAreaUnit( endPos, m_CurrentUnitParam.m_AttackSearchRange ) == true ){
				return true;
			}	
		}
		return false;
	}
	// 
	// 特殊スキル:超あたっく.
	// 
	private bool TapDashMoveAttackRush( bool _flg )
	{
		// The end point is chosen exactly as in TapDashMove; only the aura skill and the resulting
		// state differ.
		Vector3	endPos = GetPosition();

		if( m_TargetUnit != null ){
			endPos = GetTapTargetPosition();
		}else{
			float	unitRot = m_StageUnitAnimI.GetRotate();
			Vector3	vecRot = new Vector3( 0.0f, 1.0f, 0.0f );
			if( m_SceneBattleInstance.GetReverseFlg() ){
				unitRot += 180.0f;
				if( unitRot >= 360.0f ){
					unitRot -= 360.0f;
				}
			}
			vecRot = Quaternion.Euler( 0, 0, -unitRot ) * vecRot;
			endPos = GetPosition() + vecRot * ( m_CurrentUnitParam.m_AttackSearchRange * m_AppManagerInstance.OneGridSize );
		}

		if( _flg == true ){
			// TapSkill発動時の効果エフェクト.
			m_TapSkillRushAura = CreateSkill( SkillType.EF_TAPSKILL_RUSH_AURA, this, null, GetViewPosition(), m_CurrentUnitParam.m_AttackDamageRange, m_CurrentUnitParam.m_AttackThrowSpeed );

			// These dash fields are the same ones TapDashMove fills, so the two dashes share their
			// movement data and differ only in the state value.
			m_DashStartPos = GetPosition();
			m_DashEndPos = endPos;
			m_DashTimeMax = m_CurrentUnitParam.m_TapSkillReactionTime;
			m_DashTime = m_DashTimeMax;
			// DASHMOVE_ATTACKRUSH rather than DASHMOVE marks this as the attacking variant of the
			// dash.
			m_State = eState.DASHMOVE_ATTACKRUSH;
		}else{
			if( m_TargetUnit != null && CheckAreaUnit( endPos, m_CurrentUnitParam.m_AttackSearchRange ) == true ){
				return true;
			}	
		}
		return false;
	}
	// 
	// 特殊スキル:ノーモーションあたっく★.
	// 
	private bool TapAttackRush( bool _flg )
	{
		// Execute mode only stores 4 in m_FastAttack; no effect or skill object is created.
		if( _flg == true ){
			m_FastAttack = 4;
		}
		// Both modes return true, so the readiness check always reports this skill as ready.
		return true;
	}
	// 
	// 特殊スキル:突き落とし（物理攻撃ダウン）.
	// 
	private bool TapNockBackAttackPowerDownExec( bool _flg )
	{
		if( _flg == true ){
			// Spawned on the unit itself with throw speed 0.
			CreateSkill( SkillType.EF_TAP_SKILL_NOCKBACK_ATTACK_POWER_DOWN, this, null, GetViewPosition(), m_CurrentUnitParam.m_TapSkillAttackDamageRange, 0.0f );
		}else{
			// The check is centred on the unit, uses the same tap damage range as the spawn, and
			// needs no locked target.
			if( CheckAreaUnit( GetViewPosition(), m_CurrentUnitParam.m_TapSkillAttackDamageRange ) == true ){
				return true;
			}
		}
		return false;
	}
	// 
	// 特殊スキル:突き落とし（移動速度ダウン）.
	// 
	private bool TapNockBackMoveSpeedDownExec( bool _flg )
	{
		if( _flg == true ){
			// Same pattern as the attack-power knockback; only the SkillType differs.
			CreateSkill( SkillType.EF_TAP_SKILL_NOCKBACK_MOVE_SPEED_DOWN, this, null, GetViewPosition(), m_CurrentUnitParam.m_TapSkillAttackDamageRange, 0.0f );
		}else{
			if( CheckAreaUnit( GetViewPosition(), m_CurrentUnitParam.m_TapSkillAttackDamageRange ) == true ){
				return true;
			}	
		}
		return false;
	}
	// 
	// 特殊スキル:突き落とし（攻撃速度ダウン）.
	// 
	private bool TapNockBackAttackSpeedDownExec( bool _flg )
	{
		// Unlike the dashes, this uses the target's view position itself, with no offset.
		Vector3	endPos = GetViewPosition();

		if( m_TargetUnit != null ){
			endPos = m_TargetUnit.GetViewPosition();
		}else{
			float	unitRot = m_StageUnitAnimI.GetRotate();
			Vector3	vecRot = new Vector3( 0.0f, 1.0f, 0.0f );
			vecRot = Quaternion.Euler( 0, 0, -unitRot ) * vecRot;
			// Without a target, the point lies m_AttackSearchRange cells ahead, with no
			// reverse-field turn.
			endPos = GetViewPosition() + vecRot * ( m_CurrentUnitParam.m_AttackSearchRange * m_AppManagerInstance.OneGridSize );
		}

		if( _flg == true ){
			CreateSkill( SkillType.EF_TAP_SKILL_NOCKBACK_ATTACK_SPEED_DOWN, this, null, endPos, m_CurrentUnitParam.m_TapSkillAttackDamageRange, m_CurrentUnitParam.m_TapSkillAttackThrowSpeed );
		}else{
			// A target is required for the check, and the area tested is the tap damage range
			// around the target.
			if( m_TargetUnit != null && CheckAreaUnit( endPos, m_CurrentUnitParam.m_TapSkillAttackDamageRange ) == true ){
				return true;
			}	
		}
		return false;
	}
	// 
	// 特殊スキル:ファイブアローズ.
	// 
	private bool TapFiveDragonAttack( bool _flg )
	{
		Vector3	endPos = GetViewPosition();

		if( m_TargetUnit != null ){
			endPos = m_TargetUnit.GetViewPosition();
		}else{
			float	unitRot = m_StageUnitAnimI.GetRotate();
			Vector3	vecRot = new Vector3( 0.0f, 1.0f, 0.0f );
			vecRot = Quaternion.Euler( 0, 0, -unitRot ) * vecRot;
			endPos = GetViewPosition() + vecRot * ( m_CurrentUnitParam.m_AttackSearchRange * m_AppManagerInstance.OneGridSize );
		}

		if( _flg == true ){
			// TapSkill発動時の効果エフェクト.
			CreateEffectOneShot( null, "tap_tiamat_bress_skill", GetViewPosBody() );
			CreateSkill( SkillType.EF_TAP_SKILL_FIVE_DRAGON_ATTACK, this, null, endPos, m_CurrentUnitParam.m_TapSkillAttackDamageRange, m_CurrentUnitParam.m_TapSkillAttackThrowSpeed );
		}else{
			// Same readiness rule as TapNockBackAttackSpeedDownExec: there must be a target, and a
			// unit near it.
			if( m_TargetUnit != null && CheckAreaUnit( endPos, m_CurrentUnitParam.m_TapSkillAttackDamageRange ) == true ){
				return true;
			}	
		}
		return false;
	}
	// 
	// 特殊スキル:戦意高揚（物理攻撃アップ）.
	// 
	private bool TapAttackPowerUpAreaExec( bool _flg )
	{
		if( _flg == true ){
			// The power-up area is centred on the unit with throw speed 0; the same range is used
			// for the check.
			CreateSkill( SkillType.EF_TAP_SKILL_ATTACK_POWERUP_AREA, this, null, GetViewPosition(), m_CurrentUnitParam.m_TapSkillAttackDamageRange, 0.0f );
		}else{
			if( CheckAreaUnit( GetViewPosition(), m_CurrentUnitParam.m_TapSkillAttackDamageRange ) == true ){
				return true;
			}	
		}
		return false;
	}
	// 
	// 特殊スキル:錬気扇動（魔法属性攻撃アップ）.
	// 
	private bool TapMagicAttrPowerUpExec( bool _flg )
	{
		if( _flg == true ){
			// The unit first gets its own magic power-up timer from the tap reaction time and
			// value; the area skill is spawned after that.
			SetMagicPowerUpTime( m_CurrentUnitParam.m_TapSkillReactionTime, m_CurrentUnitParam.m_TapSkillReactionValue );
			CreateSkill( SkillType.EF_TAP_SKILL_MAGIC_ATTR_POWERUP, this, null, GetViewPosition(), m_CurrentUnitParam.m_TapSkillAttackDamageRange, 0.0f );
		}else{
			if( CheckAreaUnit( GetViewPosition(), m_CurrentUnitParam.m_TapSkillAttackDamageRange ) == true ){
				return true;
			}	
		}
		return false;
	}
	// 
	// 特殊スキル:ＳＵＭＯＴＯＲ－ＭＸ発動（移動速度上昇）.
	// 
	private bool TapMoveSpeedUpExec( bool _flg )
	{
		if( _flg == true ){
			// The sound comes from GetSkillSE(1, 0); the heal skills below use GetSkillSE(1, 1).
			PlaySE( GetSkillSE( 1, 0 ) );
			CreateEffectOneShot( null, "tap_samasa01a", GetViewPosBody() );
			// The speed-up touches only this unit; no skill object is created.
			SetSpeedUpTime( m_CurrentUnitParam.m_TapSkillReactionTime, m_CurrentUnitParam.m_TapSkillReactionValue );
		}else{
			// This and the other self-buffs below check m_AttackSearchRange instead of the tap
			// damage range.
			if( CheckAreaUnit( GetViewPosition(), m_CurrentUnitParam.m_AttackSearchRange ) == true ){
				return true;
			}	
		}
		return false;
	}
	// 
	// 特殊スキル:デフコンＫ発動（攻撃力アップ）.
	// 
	private bool TapAttackPowerUpExec( bool _flg )
	{
		if( _flg == true ){
			CreateEffectOneShot( null, "attack_up01a", GetViewPosBody() );
			// Same shape as the speed buff, but it starts the attack power-up timer.
			SetAttackPowerUpTime( m_CurrentUnitParam.m_TapSkillReactionTime, m_CurrentUnitParam.m_TapSkillReactionValue );
		}else{
			if( CheckAreaUnit( GetViewPosition(), m_CurrentUnitParam.m_AttackSearchRange ) == true ){
				return true;
			}	
		}
		return false;
	}
	// 
	// 特殊スキル:早食い７つのウソ発動（無敵化）.
	// 
	private bool TapInvincibleExec( bool _flg )
	{
		if( _flg == true ){
			// Execute mode only copies the reaction value into m_AttackInvinciblePower; no timer
			// is started here.
			m_AttackInvinciblePower = m_CurrentUnitParam.m_TapSkillReactionValue;
			CreateEffectOneShot( null, "muteki01a", GetViewPosBody() );
		}else{
			if( CheckAreaUnit( GetViewPosition(), m_CurrentUnitParam.m_AttackSearchRange ) == true ){
				return true;
			}	
		}
		return false;
	}
	// 
	// 特殊スキル:偽装転生発動（HP減ると自動発動）.
	// 
	private bool TapSubsitutionExec( bool _flg )
	{
		if( _flg == true ){
			// The substitution timer takes only a duration, and the area skill is spawned after it
			// is set.
			SetSubstitutionTime( m_CurrentUnitParam.m_TapSkillReactionTime );
			CreateSkill( SkillType.EF_TAP_SKILL_SUBSTITUTION, this, null, GetViewPosition(), m_CurrentUnitParam.m_TapSkillAttackDamageRange, 0.0f );
		}else{
			if( CheckAreaUnit( GetViewPosition(), m_CurrentUnitParam.m_AttackSearchRange ) == true ){
				return true;
			}	
		}
		return false;
	}
	// 
	// 特殊スキル:Soがーど発動（防御力アップ）.
	// 
	private bool TapDefensePowerUpExec( bool _flg )
	{
		if( _flg == true ){
			// Only the guard-defence timer is started, with false as its third argument; no visual
			// effect is created here.
			SetGuardDefenceUpTime( m_CurrentUnitParam.m_TapSkillReactionTime, m_CurrentUnitParam.m_TapSkillReactionValue, false );
		}else{
			if( CheckAreaUnit( GetViewPosition(), m_CurrentUnitParam.m_AttackSearchRange ) == true ){
				return true;
			}	
		}
		return false;
	}
	// 
	// 特殊スキル:逃げ足ＭＡＸ（HP減ると自動発動）.
	// 
	private bool TapAvoidanceExec( bool _flg )
	{
		if( _flg == true ){
			// Only a duration is passed; SetAvoidanceTime takes no strength value.
			SetAvoidanceTime( m_CurrentUnitParam.m_TapSkillReactionTime );
		}else{
			// The trigger depends only on health, firing once current HP is below 0.8 of maximum
			// HP; no area check is made.
			if( m_HpNow / m_HpMax < 0.8f ){
				return true;
			}	
		}
		return false;
	}
	// 
	// 特殊スキル:防御無視（HP減ると自動発動）.
	// 
	private bool TapItemDamageDownExec( bool _flg )
	{
		if( _flg == true ){
			// Uses the same HP rule as TapAvoidanceExec but starts the item-attack-down timer with
			// both time and value.
			SetItemAttackDownTime( m_CurrentUnitParam.m_TapSkillReactionTime, m_CurrentUnitParam.m_TapSkillReactionValue );
		}else{
			if( m_HpNow / m_HpMax < 0.8f ){
				return true;
			}	
		}
		return false;
	}
	// 
	// 特殊スキル:種族特効（HP減ると攻撃力アップ）.
	// 
	private bool TapManDamageExec( bool _flg )
	{
		if( _flg == true ){
			// This method and each of the race variants that follow have identical bodies: an
			// attack power-up timer that triggers below 0.8 of maximum HP.
			SetAttackPowerUpTime( m_CurrentUnitParam.m_TapSkillReactionTime, m_CurrentUnitParam.m_TapSkillReactionValue );
		}else{
			if( m_HpNow / m_HpMax < 0.8f ){
				return true;
			}	
		}
		return false;
	}
	/// <summary>
	/// Identical to TapManDamageExec.
	/// </summary>
	private bool TapWomanDamageExec( bool _flg )
	{
		if( _flg == true ){
			SetAttackPowerUpTime( m_CurrentUnitParam.m_TapSkillReactionTime, m_CurrentUnitParam.m_TapSkillReactionValue );
		}else{
			if( m_HpNow / m_HpMax < 0.8f ){
				return true;
			}	
		}
		return false;
	}
	/// <summary>
	/// Identical to TapManDamageExec.
	/// </summary>
	private bool TapHumanDamageExec( bool _flg )
	{
		if( _flg == true ){
			SetAttackPowerUpTime( m_CurrentUnitParam.m_TapSkillReactionTime, m_CurrentUnitParam.m_TapSkillReactionValue );
		}else{
			if( m_HpNow / m_HpMax < 0.8f ){
				return true;
			}	
		}
		return false;
	}
	/// <summary>
	/// Identical to TapManDamageExec.
	/// </summary>
	private bool TapDragonDamageExec( bool _flg )
	{
		if( _flg == true ){
			SetAttackPowerUpTime( m_CurrentUnitParam.m_TapSkillReactionTime, m_CurrentUnitParam.m_TapSkillReactionValue );
		}else{
			if( m_HpNow / m_HpMax < 0.8f ){
				return true;
			}	
		}
		return false;
	}
	/// <summary>
	/// Identical to TapManDamageExec.
	/// </summary>
	private bool TapFurryDamageExec( bool _flg )
	{
		if( _flg == true ){
			SetAttackPowerUpTime( m_CurrentUnitParam.m_TapSkillReactionTime, m_CurrentUnitParam.m_TapSkillReactionValue );
		}else{
			if( m_HpNow / m_HpMax < 0.8f ){
				return true;
			}	
		}
		return false;
	}
	/// <summary>
	/// Identical to TapManDamageExec.
	/// </summary>
	private bool TapBeastDamageExec( bool _flg )
	{
		if( _flg == true ){
			SetAttackPowerUpTime( m_CurrentUnitParam.m_TapSkillReactionTime, m_CurrentUnitParam.m_TapSkillReactionValue );
		}else{
			if( m_HpNow / m_HpMax < 0.8f ){
				return true;
			}	
		}
		return false;
	}
	/// <summary>
	/// Identical to TapManDamageExec.
	/// </summary>
	private bool TapRockDamageExec( bool _flg )
	{
		if( _flg == true ){
			SetAttackPowerUpTime( m_CurrentUnitParam.m_TapSkillReactionTime, m_CurrentUnitParam.m_TapSkillReactionValue );
		}else{
			if( m_HpNow / m_HpMax < 0.8f ){
				return true;
			}	
		}
		return false;
	}
	/// <summary>
	/// Identical to TapManDamageExec.
	/// </summary>
	private bool TapLizardDamageExec( bool _flg )
	{
		if( _flg == true ){
			SetAttackPowerUpTime( m_CurrentUnitParam.m_TapSkillReactionTime, m_CurrentUnitParam.m_TapSkillReactionValue );
		}else{
			if( m_HpNow / m_HpMax < 0.8f ){
				return true;
			}	
		}
		return false;
	}
	/// <summary>
	/// Identical to TapManDamageExec.
	/// </summary>
	private bool TapAlienDamageExec( bool _flg )
	{
		if( _flg == true ){
			SetAttackPowerUpTime( m_CurrentUnitParam.m_TapSkillReactionTime, m_CurrentUnitParam.m_TapSkillReactionValue );
		}else{
			if( m_HpNow / m_HpMax < 0.8f ){
				return true;
			}	
		}
		return false;
	}
	// 
	// 特殊スキル:アタフォワール発動（攻撃速度アップ）.
	// 
	private bool TapAttackSpeedUpExec( bool _flg )
	{
		if( _flg == true ){
			CreateEffectOneShot( null, "tap_atackspeed_up_skill", GetViewPosBody() );
			// This version speeds up only this unit; the range version below spawns an area skill
			// instead.
			SetAttackSpeedUpTime( m_CurrentUnitParam.m_TapSkillReactionTime, m_CurrentUnitParam.m_TapSkillReactionValue );
		}else{
			if( CheckAreaUnit( GetViewPosition(), m_CurrentUnitParam.m_AttackSearchRange ) == true ){
				return true;
			}	
		}
		return false;
	}
	// 
	// 特殊スキル:アタフォワール発動（範囲攻撃速度アップ）.
	// 
	private bool TapAttackSpeedUpRangeExec( bool _flg )
	{
		if( _flg == true ){
			CreateEffectOneShot( null, "tap_atackspeed_up_skill", GetViewPosBody() );
			// The effect plays on the caster's body, and the area skill is spawned at its view
			// position with the tap damage range.
			CreateSkill( SkillType.EF_TAP_SKILL_ATTACK_SPEEDUP_RANGE, this, null, GetViewPosition(), m_CurrentUnitParam.m_TapSkillAttackDamageRange, 0.0f );
		}else{
			if( CheckAreaUnit( GetViewPosition(), m_CurrentUnitParam.m_AttackSearchRange ) == true ){
				return true;
			}	
		}
		return false;
	}
	// 
	// 特殊スキル:早くしろ発動（攻撃速度アップ）.
	// 
	private bool TapAttackSpeedUpFarExec( bool _flg )
	{
		// The search starts with this unit as the result and 0 as the best distance, so a team
		// member replaces it only with a positive adjusted distance.
		Battle_StageUnit firstUnitPtr = this;
		float			farDistance = 0.0f;

		// The list is the caster's whole team, so it may include the caster itself.
		List<Battle_StageUnit>	myBattleUnitList = m_Player.GetMyTeam().GetBattleUnitList();
		Vector2	pos = GetViewPosition();

		for( int i = 0; i < myBattleUnitList.Count; i++ )
		{
			Battle_StageUnit unitPtr = myBattleUnitList[ i ];
			
			// Kings, guards, healers and tower units are skipped and can never receive the buff.
			if( unitPtr.IsKing() == true || unitPtr.IsGuard() == true || unitPtr.IsHealer() == true || unitPtr.IsTowerUnit() == true )
				continue;

			Vector2 targetPos = unitPtr.GetViewPosition();
			// The distance is measured to the edge of the collision, not the centre; a unit 5
			// units away with collision size 0.5 scores 4.5 and beats one 4 units away with size
			// 0.
			float	len = ( pos - targetPos ).magnitude - unitPtr.m_CurrentUnitParam.m_HitCollisionSize;

			// The comparison is strict, so on a tie the unit found first in the list is kept.
			if( farDistance < len )
			{
				farDistance = len;
				firstUnitPtr = unitPtr;
			}
		}

		if( _flg == true ){
			CreateEffectOneShot( null, "tap_samasa01a", firstUnitPtr.GetViewPosBody() );
			// The buff goes to the chosen unit but uses this unit's tap reaction time and value;
			// if no one qualified, it falls back to the caster itself.
			firstUnitPtr.SetAttackSpeedUpTime( m_CurrentUnitParam.m_TapSkillReactionTime, m_CurrentUnitParam.m_TapSkillReactionValue );
		}else{
			// The check tests the chosen unit, which starts out as this unit, and no area or HP
			// condition is involved.
			if( firstUnitPtr )
				return true;
		}
		return false;
	}
	// 
	// 特殊スキル:ゆっくりなのー発動（移動速度アップ）.
	// 
	private bool TapMoveSpeedUpRangeExec( bool _flg )
	{
		if( _flg == true ){
			CreateEffectOneShot( null, "tap_samasa01a", GetViewPosBody() );
			CreateSkill( SkillType.EF_TAP_SKILL_MOVE_SPEEDUP_RANGE, this, null, GetViewPosition(), m_CurrentUnitParam.m_TapSkillAttackDamageRange, 0.0f );
		}else{
			// The check uses CheckAreaMyUnit rather than CheckAreaUnit, around the caster and
			// within the tap damage range.
			if( CheckAreaMyUnit( GetViewPosition(), m_CurrentUnitParam.m_TapSkillAttackDamageRange ) == true ){
				return true;
			}	
		}
		return false;
	}
	// 
	// 特殊スキル:マヒ投射（敵単体マヒ誘発）.
	// 
	private bool TapParalysisExec( bool _flg )
	{
		if( _flg == true ){
			// The single-target status skills from here to TapStoneExec share one pattern: spawn
			// at the caster with the tap damage range, and check the same area with CheckAreaUnit.
			CreateSkill( SkillType.EF_TAP_SKILL_PARALYSIS, this, null, GetViewPosition(), m_CurrentUnitParam.m_TapSkillAttackDamageRange, 0.0f );
		}else{
			if( CheckAreaUnit( GetViewPosition(), m_CurrentUnitParam.m_TapSkillAttackDamageRange ) == true ){
				return true;
			}	
		}
		return false;
	}
	// 
	// 特殊スキル:ポイズンジェット（敵単体毒誘発）.
	// 
	private bool TapPoisonExec( bool _flg )
	{
		if( _flg == true ){
			// Same pattern as TapParalysisExec, with the poison SkillType.
			CreateSkill( SkillType.EF_TAP_SKILL_POISON, this, null, GetViewPosition(), m_CurrentUnitParam.m_TapSkillAttackDamageRange, 0.0f );
		}else{
			if( CheckAreaUnit( GetViewPosition(), m_CurrentUnitParam.m_TapSkillAttackDamageRange ) == true ){
				return true;
			}	
		}
		return false;
	}
	//
	// 特殊スキル:デトックス粉（敵単体眠り誘発）.
	// 
	private bool TapSleepExec( bool _flg )
	{
		if( _flg == true ){
			// Same pattern as TapParalysisExec, with the sleep SkillType.
			CreateSkill( SkillType.EF_TAP_SKILL_SLEEP, this, null, GetViewPosition(), m_CurrentUnitParam.m_TapSkillAttackDamageRange, 0.0f );
		}else{
			if( CheckAreaUnit( GetViewPosition(), m_CurrentUnitParam.m_TapSkillAttackDamageRange ) == true ){
				return true;
			}	
		}
		return false;
	}
	//
	// 特殊スキル:目玉光線（敵単体魅了誘発）.
	// 
	private bool TapConfusionExec( bool _flg )
	{
		if( _flg == true ){
			// Same pattern as TapParalysisExec, with the confusion SkillType.
			CreateSkill( SkillType.EF_TAP_SKILL_CONFUSION, this, null, GetViewPosition(), m_CurrentUnitParam.m_TapSkillAttackDamageRange, 0.0f );
		}else{
			if( CheckAreaUnit( GetViewPosition(), m_CurrentUnitParam.m_TapSkillAttackDamageRange ) == true ){
				return true;
			}	
		}
		return false;
	}
	//
	// 特殊スキル:魅了攻撃.
	// 魅了効果時間のリセットとビームサーベル付き.
	// 
	private bool TapConfusionAttackExec( bool _flg )
	{
		if( _flg == true ){
			// Both timers here use m_SkillReactionTime instead of m_TapSkillReactionTime, which
			// the other tap skills use.
			SetSpecialTapSkillAttackTime ( m_CurrentUnitParam.m_SkillReactionTime, TapSkillType.TAP_SKILL_CONFUSION_ATTACK ); 
			SetPowerUpAuraTime( m_CurrentUnitParam.m_SkillReactionTime );
		}else{
			if( CheckAreaUnit( GetViewPosition(), m_CurrentUnitParam.m_TapSkillAttackDamageRange ) == true ){
				return true;
			}	
		}
		return false;
	}
	// 
	// 特殊スキル:スノージェット（敵移動速度ダウン誘発）.
	// 
	private bool TapMoveSpeedDownExec( bool _flg )
	{
		if( _flg == true ){
			// The effect plays on the caster's body before the area skill is spawned at its view
			// position.
			CreateEffectOneShot( null, "tap_movespeed_down_skill", GetViewPosBody() );
			CreateSkill( SkillType.EF_TAP_SKILL_MOVE_SPEEDDOWN, this, null, GetViewPosition(), m_CurrentUnitParam.m_TapSkillAttackDamageRange, 0.0f );
		}else{
			if( CheckAreaUnit( GetViewPosition(), m_CurrentUnitParam.m_TapSkillAttackDamageRange ) == true ){
				return true;
			}	
		}
		return false;
	}
	//
	// 特殊スキル:魔石の助け（敵単体足止め誘発）.
	// 
	private bool TapStoneExec( bool _flg )
	{
		if( _flg == true ){
			// Same pattern as TapParalysisExec, with the stone SkillType.
			CreateSkill( SkillType.EF_TAP_SKILL_STONE, this, null, GetViewPosition(), m_CurrentUnitParam.m_TapSkillAttackDamageRange, 0.0f );
		}else{
			if( CheckAreaUnit( GetViewPosition(), m_CurrentUnitParam.m_TapSkillAttackDamageRange ) == true ){
				return true;
			}	
		}
		return false;
	}
	// 
	// 特殊スキル:ロックオンジュース（敵単体回復）.
	// 
	private bool TapHealExec( bool _flg )
	{
		if( _flg == true ){
			CreateEffectOneShot( null, "tap_recovery01a", GetViewPosBody() );
			// Spawns EF_TAP_SKILL_COST at the caster; the readiness check uses CheckAreaMyUnit.
			CreateSkill( SkillType.EF_TAP_SKILL_COST, this, null, GetViewPosition(), m_CurrentUnitParam.m_TapSkillAttackDamageRange, 0.0f );
		}else{
			if( CheckAreaMyUnit( GetViewPosition(), m_CurrentUnitParam.m_TapSkillAttackDamageRange ) == true ){
				return true;
			}	
		}
		return false;
	}
	// 
	// 特殊スキル:微量噴射（敵単体最大氣消費）.
	// 
	private bool TapCostExec( bool _flg )
	{
		if( _flg == true ){
			CreateEffectOneShot( null, "tap_recovery01a", GetViewPosBody() );
			// Only a duration is passed to the cost timer; the effect name matches the one used by
			// TapHealExec.
			SetCostTime( m_CurrentUnitParam.m_TapSkillReactionTime );
		}else{
			if( CheckAreaMyUnit( GetViewPosition(), m_CurrentUnitParam.m_TapSkillAttackDamageRange ) == true ){
				return true;
			}
		}
		return false;
	}
	// 敵ユニットの回復魔法用.
	// 特殊スキル:47D回復魔術（自分回復）.
	// 
	private bool TapMyHealExec( bool _flg )
	{
		if( _flg == true ){
			CreateEffectOneShot( null, "siga_heal_receive01a", GetViewPosBody() );
			PlaySE( GetSkillSE( 1, 1 ) );
			// The heal amount is the tap reaction value, applied to this unit alone.
			SetHeal( m_CurrentUnitParam.m_TapSkillReactionValue );
		}else{
			// The check uses CheckAreaMyUnit around the caster rather than looking at the caster's
			// own HP.
			if( CheckAreaMyUnit( GetViewPosition(), m_CurrentUnitParam.m_TapSkillAttackDamageRange ) == true ){
				return true;
			}	
		}
		return false;
	}
	// 
	// 特殊スキル:ラブヒール（自分体力回復＋最も遠い味方回復）.
	// 
	private bool TapMyAndFarHeal( bool _flg )
	{
		if( _flg == true ){
			PlaySE( GetSkillSE( 1, 1 ) );
			CreateEffectOneShot( null, "siga_heal_receive01a", GetViewPosBody() );
			// The caster heals itself first, and then the same farthest-unit search as
			// TapAttackSpeedUpFarExec picks a second recipient.
			SetHeal( m_CurrentUnitParam.m_TapSkillReactionValue );

			Battle_StageUnit firstUnitPtr = this;
			float			farDistance = 0.0f;

			List<Battle_StageUnit>	myBattleUnitList = m_Player.GetMyTeam().GetBattleUnitList();
			Vector2	pos = GetViewPosition();

			for( int i = 0; i < myBattleUnitList.Count; i++ )
			{
				Battle_StageUnit unitPtr = myBattleUnitList[ i ];
				
				// The same roles are excluded here as in TapAttackSpeedUpFarExec.
				if( unitPtr.IsKing() == true || unitPtr.IsGuard() == true || unitPtr.IsHealer() == true || unitPtr.IsTowerUnit() == true )
					continue;

				Vector2 targetPos = unitPtr.GetViewPosition();
				float	len = ( pos - targetPos ).magnitude - unitPtr.m_CurrentUnitParam.m_HitCollisionSize;

				if( farDistance < len )
				{
					farDistance = len;
					firstUnitPtr = unitPtr;
				}
			}

			// The healer skill is sent only when the search found a unit other than the caster, so
			// the caster is never healed twice.
			if( firstUnitPtr != null && this != firstUnitPtr )
			{
				// The healer skill flies from the caster to the chosen unit with a hit radius of
				// one grid cell and the tap throw speed.
				CreateSkill( SkillType.HEALER, this, firstUnitPtr, firstUnitPtr.GetViewPosition(), 1.0f * m_AppManagerInstance.OneGridSize, ( m_CurrentUnitParam.m_TapSkillAttackThrowSpeed ) );
			}
		}else{
			if( CheckAreaMyUnit( GetViewPosition(), m_CurrentUnitParam.m_TapSkillAttackDamageRange ) == true ){
				return true;
			}	
		}
		return false;
	}
	// 
	// 特殊スキル:頓馬の願い（範囲回復）.
	// 
	private bool TapMyAndRangeHeal( bool _flg )
	{
		if( _flg == true ){
			// The caster is healed directly, and the area heal skill is spawned with the tap
			// damage range.
			SetHeal( m_CurrentUnitParam.m_TapSkillReactionValue );
			CreateSkill( SkillType.EF_TAP_SKILL_HEAL, this, null, GetViewPosition(), m_CurrentUnitParam.m_TapSkillAttackDamageRange, 0.0f );
		}else{
			if( CheckAreaMyUnit( GetViewPosition(), m_CurrentUnitParam.m_TapSkillAttackDamageRange ) == true ){
				return true;
			}	
		}
		return false;
	}
	// 
	// 特殊スキル:敵全員マヒ誘発.
	// 
	private bool TapParalysis2( bool _flg )
	{
		// The area status skills from here to TapConfusion2 share one end point: the target's view
		// position, or a point m_AttackSearchRange cells ahead when there is no target.
		Vector3	endPos = GetViewPosition();

		if( m_TargetUnit != null ){
			endPos = m_TargetUnit.GetViewPosition();
		}else{
			float	unitRot = m_StageUnitAnimI.GetRotate();
			Vector3	vecRot = new Vector3( 0.0f, 1.0f, 0.0f );
			vecRot = Quaternion.Euler( 0, 0, -unitRot ) * vecRot;
			endPos = GetViewPosition() + vecRot * ( m_CurrentUnitParam.m_AttackSearchRange * m_AppManagerInstance.OneGridSize );
		}

		if( _flg == true ){
			CreateSkill( SkillType.EF_TAP_SKILL_PARALYSIS2, this, null, endPos, m_CurrentUnitParam.m_TapSkillAttackDamageRange, m_CurrentUnitParam.m_TapSkillAttackThrowSpeed );
		}else{
			// Unlike the single-target versions, this check does not require a target, so it can
			// fire toward the point ahead.
			if( CheckAreaUnit( endPos, m_CurrentUnitParam.m_TapSkillAttackDamageRange ) == true ){
				return true;
			}	
		}
		return false;
	}
	// 
	// 特殊スキル:ポイズンジェット２（敵全員毒誘発）.
	// 
	private bool TapPoison2( bool _flg )
	{
		Vector3	endPos = GetViewPosition();

		if( m_TargetUnit != null ){
			endPos = m_TargetUnit.GetViewPosition();
		}else{
			float	unitRot = m_StageUnitAnimI.GetRotate();
			Vector3	vecRot = new Vector3( 0.0f, 1.0f, 0.0f );
			vecRot = Quaternion.Euler( 0, 0, -unitRot ) * vecRot;
			endPos = GetViewPosition() + vecRot * ( m_CurrentUnitParam.m_AttackSearchRange * m_AppManagerInstance.OneGridSize );
		}

		if( _flg == true ){
			CreateSkill( SkillType.EF_TAP_SKILL_POISON2, this, null, endPos, m_CurrentUnitParam.m_TapSkillAttackDamageRange, m_CurrentUnitParam.m_TapSkillAttackThrowSpeed );
		}else{
			// Same rule as TapParalysis2: any unit within the tap damage range of the end point
			// triggers the skill.
			if( CheckAreaUnit( endPos, m_CurrentUnitParam.m_TapSkillAttackDamageRange ) == true ){
				return true;
			}	
		}
		return false;
	}
	//
	// 特殊スキル:デトックス粉（敵全体眠り誘発）.
	// 
	private bool TapSleep2( bool _flg )
	{
		Vector3	endPos = GetViewPosition();

		if( m_TargetUnit != null ){
			endPos = m_TargetUnit.GetViewPosition();
		}else{
			float	unitRot = m_StageUnitAnimI.GetRotate();
			Vector3	vecRot = new Vector3( 0.0f, 1.0f, 0.0f );
			vecRot = Quaternion.Euler( 0, 0, -unitRot ) * vecRot;
			endPos = GetViewPosition() + vecRot * ( m_CurrentUnitParam.m_AttackSearchRange * m_AppManagerInstance.OneGridSize );
		}

		if( _flg == true ){
			CreateSkill( SkillType.EF_TAP_SKILL_SLEEP2, this, null, endPos, m_CurrentUnitParam.m_TapSkillAttackDamageRange, m_CurrentUnitParam.m_TapSkillAttackThrowSpeed );
		}else{
			// Same rule as TapParalysis2, with the sleep SkillType.
			if( CheckAreaUnit( endPos, m_CurrentUnitParam.m_TapSkillAttackDamageRange ) == true ){
				return true;
			}	
		}
		return false;
	}
	//
	// 特殊スキル:目玉光線（敵全体魅了誘発）.
	// 
	private bool TapConfusion2( bool _flg )
	{
		Vector3	endPos = GetViewPosition();

		if( m_TargetUnit != null ){
			endPos = m_TargetUnit.GetViewPosition();
		}else{
			float	unitRot = m_StageUnitAnimI.GetRotate();
			Vector3	vecRot = new Vector3( 0.0f, 1.0f, 0.0f );
			vecRot = Quaternion.Euler( 0, 0, -unitRot ) * vecRot;
			endPos = GetViewPosition() + vecRot * ( m_CurrentUnitParam.m_AttackSearchRange * m_AppManagerInstance.OneGridSize );
		}

		if( _flg == true ){
			CreateSkill( SkillType.EF_TAP_SKILL_CONFUSION2, this, null, endPos, m_CurrentUnitParam.m_TapSkillAttackDamageRange, m_CurrentUnitParam.m_TapSkillAttackThrowSpeed );
		}else{
			// Same rule as TapParalysis2, with the confusion SkillType.
			if( CheckAreaUnit( endPos, m_CurrentUnitParam.m_TapSkillAttackDamageRange ) == true ){
				return true;
			}	
		}
		return false;
	}
	//
	// 特殊スキル:ソメ粉（敵全体鈍足状態誘発）.
	// 
	private bool TapSleep3( bool _flg )
	{
		Vector3	endPos = GetViewPosition();

		// The direction here ignores both the facing and the target: it is +y, turned to -y when
		// this player's field side is BACK.
		Vector3	unitRot = new Vector3( 0.0f, 1.0f, 0.0f );
		if( m_Player.GetFieldSide() == eFieldSide.BACK ){
			unitRot.x *= -1.0f;
			unitRot.y *= -1.0f;
		}

		// The skill lands m_TapSkillAttackThrowRange cells along that fixed direction; with 4
		// cells of 0.5 units it lands 2 units straight ahead.
		endPos = GetViewPosition() + unitRot * ( m_CurrentUnitParam.m_TapSkillAttackThrowRange * m_AppManagerInstance.OneGridSize );

		if( _flg == true ){
			CreateSkill( SkillType.EF_TAP_SKILL_SLEEP3, this, null, endPos, m_CurrentUnitParam.m_TapSkillAttackDamageRange, m_CurrentUnitParam.m_TapSkillAttackThrowSpeed );
		}else{
			if( CheckAreaUnit( endPos, m_CurrentUnitParam.m_TapSkillAttackDamageRange ) == true ){
				return true;
			}	
		}
		return false;
	}
	// 
	// 特殊スキル:17FR魔術（狐属性火付与）.
	// 
	private bool TapFlameGrantExec( bool _flg )
	{
		if( _flg == true ){
			// The element-grant skills use m_TapSkillRange for both the spawn radius and the
			// check, not the tap damage range.
			CreateSkill( SkillType.EF_TAP_SKILL_FLAME_GRANT, this, null, GetViewPosition(), m_CurrentUnitParam.m_TapSkillRange, 0.0f );
		}else{
			if( CheckAreaUnit( GetViewPosition(), m_CurrentUnitParam.m_TapSkillRange ) == true ){
				return true;
			}	
		}
		return false;
	}
	// 
	// 特殊スキル:3RI魔術（狐属性氷付与）.
	// 
	private bool TapIceGrantExec( bool _flg )
	{
		if( _flg == true ){
			// Same as TapFlameGrantExec, with the ice SkillType.
			CreateSkill( SkillType.EF_TAP_SKILL_ICE_GRANT, this, null, GetViewPosition(), m_CurrentUnitParam.m_TapSkillRange, 0.0f );
		}else{
			if( CheckAreaUnit( GetViewPosition(), m_CurrentUnitParam.m_TapSkillRange ) == true ){
				return true;
			}	
		}
		return false;
	}
	// 
	// 特殊スキル:9RK魔術（狐属性闇付与）.
	// 
	private bool TapDarknessGrantExec( bool _flg )
	{
		if( _flg == true ){
			// Same as TapFlameGrantExec, with the darkness SkillType.
			CreateSkill( SkillType.EF_TAP_SKILL_DARKNESS_GRANT, this, null, GetViewPosition(), m_CurrentUnitParam.m_TapSkillRange, 0.0f );
		}else{
			if( CheckAreaUnit( GetViewPosition(), m_CurrentUnitParam.m_TapSkillRange ) == true ){
				return true;
			}	
		}
		return false;
	}
	// 
	// 特殊スキル:13SD魔術（狐属性雷付与）.
	// 
	private bool TapThunderGrantExec( bool _flg )
	{
		if( _flg == true ){
			// Same as TapFlameGrantExec, with the thunder SkillType.
			CreateSkill( SkillType.EF_TAP_SKILL_THUNDER_GRANT, this, null, GetViewPosition(), m_CurrentUnitParam.m_TapSkillRange, 0.0f );
		}else{
			if( CheckAreaUnit( GetViewPosition(), m_CurrentUnitParam.m_TapSkillRange ) == true ){
				return true;
			}	
		}
		return false;
	}

}
