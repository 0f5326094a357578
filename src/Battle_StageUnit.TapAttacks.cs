/*
 * Moves a battle unit one dash step and runs its tap skills. Every Tap method takes a flag. When
 * the flag is true, it launches the skill through CreateSkill or CreateSkillDelay (bow types set
 * aura and special-attack timers instead) and returns false. When the flag is false, it only
 * reports whether launching now is worthwhile, usually by asking CheckAreaUnit whether any
 * opponent lies inside the skill's area. Aim points come from m_TargetUnit when one is set;
 * otherwise they come from the facing angle in m_StageUnitAnimI, scaled by OneGridSize, with all
 * ranges, speeds and counts read from m_CurrentUnitParam.
 */
using UnityEngine;
using SimpleSync;

public partial class Battle_StageUnit : SimpleSyncObject
{
	/// <summary>
	/// Places the unit at _sp plus _vec times speed; the incoming _ep value is replaced. speed is
	/// the distance for this single call with no time scaling, so _sp (1,2), _vec (0,1) and speed
	/// 0.5 put the unit at (1,2.5).
	/// </summary>
	void UnitDashCalc(Vector2 _sp,Vector2 _ep,Vector2 _vec,float speed,bool _rot_flg)
	{
		float add_length = 0;
		_ep = _sp + _vec * speed;
		// Depth is derived from the new y through the player's CalcPriorityZ, so draw order
		// follows vertical position rather than any stored z.
		Vector3 ep_pos = new Vector3(_ep.x,_ep.y,m_Player.CalcPriorityZ(_ep.y));
		m_Pos = ep_pos;
		if(_rot_flg)
		{
			// Atan2(x,y) measures degrees from +y toward +x: _vec (1,0) gives 90, (0,-1) gives
			// 180. This is the inverse of the Quaternion.Euler(0,0,-rot) turn of (0,1,0) used by
			// the tap skills, so both share one angle convention.
			float rot = Mathf.Atan2(_vec.x,_vec.y) * (180.0f) / Mathf.PI ;
			m_Rot = m_StageUnitAnimI.SetRotateChange(rot);
		}
		// Move time grows by one fixed step per call, so it counts dash frames, not distance.
		m_BattleInfoUnit.m_MoveTime += m_AppManagerInstance.FixedDeltaTime;
		m_BattleInfoUnit.m_MoveLength += add_length;
	}

	/**
	@fn	味方を怯ませる系のチェック
	エリア判定で特殊効果を持ったスキルの起動処理をさせない為のチェック
	@param	Vector3 _pos	エリア座標
	@param	float _range	エリアレンジ
	@return	ユニットが存在するならば
	*/
	bool CheckAreaMyUnit(Vector3 _pos,float _range)
	{
		// Scans the caller's own team and skips kings, guards and healers, so only the remaining
		// roles can block an area skill. It returns true on the first unit found; an empty team
		// list gives false.
		foreach(Battle_StageUnit _unit in m_Player.GetMyTeam().GetBattleUnitList())
		{
			if(!_unit.IsKing() && !_unit.IsGuard() && !_unit.IsHealer())
			{
				Vector2 _dis = _unit.GetViewPosition() - _pos;
				// The Vector2 conversion drops z, so the distance is planar. Subtracting the
				// unit's collision size makes its body edge count: range 2 with OneGridSize 1
				// gives a limit of 2, and a unit 2.3 away with size 0.5 yields 1.8, so it is
				// inside.
				if(_dis.magnitude - _unit.m_CurrentUnitParam.m_HitCollisionSize < (_range * m_AppManagerInstance.OneGridSize))
				{
					return true;
				}
			}
		}
		return false;
	}

	/**
	@fn	エリア内の敵ユニットチェック
	@param	Vector3 _pos	エリア座標
	@param	float _range	エリアレンジ
	@return	ユニットが存在するならば
	*/
	bool CheckAreaUnit(Vector3 _pos,float _range)
	{
		// Same edge-inclusive planar test as CheckAreaMyUnit, but over the opponent team with no
		// role filter. It stops at the first opponent inside; no opponents means false.
		foreach(Battle_StageUnit _unit in m_Player.GetOpponentTeam().GetBattleUnitList())
		{
			Vector2 _dis =  _unit.GetViewPosition() - _pos;
			if(_dis.magnitude - _unit.m_CurrentUnitParam.m_HitCollisionSize < (_range * m_AppManagerInstance.OneGridSize))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Area centred on the unit itself; launch and check both use TapSkillAttackDamageRange, so the
	/// check tests the same circle the skill is created with.
	/// </summary>
	bool TapFlameDamageExec(bool _flg)
	{
		if(_flg)
		{
			//攻撃
			CreateSkill(SkillType.EF_TAP_SKILL_FLAME_DAMAGE,this,null,GetViewPosition(),m_CurrentUnitParam.m_TapSkillAttackDamageRange);
		}
		else
		{
			//攻撃チェック
			if(CheckAreaUnit(GetViewPosition(),m_CurrentUnitParam.m_TapSkillAttackDamageRange))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Identical shape to the flame version; only the SkillType passed to CreateSkill differs, as
	/// in the darkness, thunder, achro, flare and die-dar-wave variants below.
	/// </summary>
	bool TapIceDamageExec(bool _flg)
	{
		if(_flg)
		{
			//攻撃
			CreateSkill(SkillType.EF_TAP_SKILL_ICE_DAMAGE,this,null,GetViewPosition(),m_CurrentUnitParam.m_TapSkillAttackDamageRange);
		}
		else
		{
			//攻撃チェック
			if(CheckAreaUnit(GetViewPosition(),m_CurrentUnitParam.m_TapSkillAttackDamageRange))
			{
				return true;
			}
		}
		return false;
	}

	bool TapDarknessDamageExec(bool _flg)
	{
		if(_flg)
		{
			//攻撃
			CreateSkill(SkillType.EF_TAP_SKILL_DARKNESS_DAMAGE,this,null,GetViewPosition(),m_CurrentUnitParam.m_TapSkillAttackDamageRange);
		}
		else
		{
			//攻撃チェック
			if(CheckAreaUnit(GetViewPosition(),m_CurrentUnitParam.m_TapSkillAttackDamageRange))
			{
				return true;
			}
		}
		return false;
	}
	bool TapThunderDamageExec(bool _flg)
	{
		if(_flg)
		{
			//攻撃
			CreateSkill(SkillType.EF_TAP_SKILL_THUNDER_DAMAGE,this,null,GetViewPosition(),m_CurrentUnitParam.m_TapSkillAttackDamageRange);
		}
		else
		{
			//攻撃チェック
			if(CheckAreaUnit(GetViewPosition(),m_CurrentUnitParam.m_TapSkillAttackDamageRange))
			{
				return true;
			}
		}
		return false;
	}
	bool TapAchroDamageExec(bool _flg)
	{
		if(_flg)
		{
			//攻撃
			CreateSkill(SkillType.EF_TAP_SKILL_ACHRO_DAMAGE,this,null,GetViewPosition(),m_CurrentUnitParam.m_TapSkillAttackDamageRange);
		}
		else
		{
			//攻撃チェック
			if(CheckAreaUnit(GetViewPosition(),m_CurrentUnitParam.m_TapSkillAttackDamageRange))
			{
				return true;
			}
		}
		return false;
	}
	bool TapAchroDamage2Exec(bool _flg)
	{

		Vector3 exec_pos = GetViewPosition();
		// Unlike most variants, the current target is handed to CreateSkill as the skill's target
		// unit; it is captured before branching and may be null.
		Battle_StageUnit my_target_unit = m_TargetUnit;
		if(m_TargetUnit != null)
		{
			exec_pos = m_TargetUnit.GetViewPosition();
		}
		else
		{
			// With no target the aim point lies AttackSearchRange grids ahead along the facing
			// angle: rot 90 turns (0,1,0) into (1,0,0), so range 3 and grid size 0.5 put it 1.5 to
			// the right of the unit.
			float rot = m_StageUnitAnimI.GetRotate();
			Vector3 vec = new Vector3(0,1.0f,0);
			vec = Quaternion.Euler (0f, 0.0f, 0f-rot) * vec;
			exec_pos = GetViewPosition() + vec * (m_CurrentUnitParam.m_AttackSearchRange * m_AppManagerInstance.OneGridSize);
		}

		if(_flg)
		{
			//攻撃
			CreateSkill(SkillType.EF_TAP_SKILL_ACHRO_DAMAGE2,this,my_target_unit,exec_pos,m_CurrentUnitParam.m_TapSkillAttackDamageRange,m_CurrentUnitParam.m_TapSkillAttackThrowSpeed);
		}
		else
		{
			//攻撃チェック
			if(CheckAreaUnit(exec_pos,m_CurrentUnitParam.m_TapSkillAttackDamageRange))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Self-centred like the flame variant, differing only in skill type.
	/// </summary>
	bool TapFlareExec(bool _flg)
	{
		if(_flg)
		{
			//攻撃
			CreateSkill(SkillType.EF_TAP_SKILL_FLARE,this,null,GetViewPosition(),m_CurrentUnitParam.m_TapSkillAttackDamageRange);
		}
		else
		{
			//攻撃チェック
			if(CheckAreaUnit(GetViewPosition(),m_CurrentUnitParam.m_TapSkillAttackDamageRange))
			{
				return true;
			}
		}
		return false;
	}
	bool TapDieDarWaveExec(bool _flg)
	{
		if(_flg)
		{
			//攻撃
			CreateSkill(SkillType.EF_TAP_SKILL_DIE_DAR_WAVE,this,null,GetViewPosition(),m_CurrentUnitParam.m_TapSkillAttackDamageRange);
		}
		else
		{
			//攻撃チェック
			if(CheckAreaUnit(GetViewPosition(),m_CurrentUnitParam.m_TapSkillAttackDamageRange))
			{
				return true;
			}
		}
		return false;
	}
	bool TapDieDarWave2Exec(bool _flg)
	{
		Vector3 exec_pos = GetViewPosition();
		if(m_TargetUnit != null)
		{
			// The aim point is a fixed distance toward the target, not the target itself. z is
			// zeroed so the direction is planar. A target at the same spot normalizes to a zero
			// vector, which leaves exec_pos on the unit.
			Vector3 _target_vec = (m_TargetUnit.GetViewPosition() - GetViewPosition());
			_target_vec.z=0;
			Vector3 vec = _target_vec.normalized;
			exec_pos = GetViewPosition() + vec * (m_CurrentUnitParam.m_AttackSearchRange * m_AppManagerInstance.OneGridSize);
		}
		else
		{
			float rot = m_StageUnitAnimI.GetRotate();
			Vector3 vec = new Vector3(0,1.0f,0);
			vec = Quaternion.Euler (0f, 0.0f, 0f-rot) * vec;
			exec_pos = GetViewPosition() + vec * (m_CurrentUnitParam.m_AttackSearchRange * m_AppManagerInstance.OneGridSize);
		}

		if(_flg)
		{
			// The launch effect is created at the body position with the current rotation before
			// any damage skills exist.
			CreateEffectOneShotRot(null,"tap_tidalwave_shot",GetViewPosBody(),m_StageUnitAnimI.GetRotate());

			//攻撃
			CreateSkill(SkillType.EF_TAP_SKILL_DIE_DAR_WAVE2_MASTER,this,null,exec_pos,m_CurrentUnitParam.m_TapSkillAttackDamageRange,
				m_CurrentUnitParam.m_TapSkillAttackThrowSpeed);
			// Four subs are delayed 0.2, 0.4, 0.6 and 0.8 seconds, so the wave spans 0.8 seconds
			// after the master.
			for(int i=0;i<4;i++)
			{
				CreateSkillDelay((i+1) * 0.2f,SkillType.EF_TAP_SKILL_DIE_DAR_WAVE2_SUB,this,null,exec_pos,m_CurrentUnitParam.m_TapSkillAttackDamageRange,
					m_CurrentUnitParam.m_TapSkillAttackThrowSpeed,false);
			}
		}
		else
		{
			//攻撃チェック
			if(CheckAreaUnit(exec_pos,m_CurrentUnitParam.m_TapSkillAttackDamageRange))
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Self-centred area skill; launch and check share TapSkillAttackDamageRange.
	/// </summary>
	bool TapZantetsuKenExec(bool _flg)
	{
		if(_flg)
		{
			//攻撃
			CreateSkill(SkillType.EF_TAP_SKILL_ZANTETSU_KEN,this,null,GetViewPosition(),m_CurrentUnitParam.m_TapSkillAttackDamageRange);
		}
		else
		{
			//攻撃チェック
			if(CheckAreaUnit(GetViewPosition(),m_CurrentUnitParam.m_TapSkillAttackDamageRange))
			{
				return true;
			}
		}
		return false;
	}
	bool TapBombExec(bool _flg)
	{
		if(_flg)
		{
			//攻撃
			int TapSkillBombCount = m_CurrentUnitParam.m_TapSkillBombCount;
			float TapSkillBombAreaAng = m_CurrentUnitParam.m_TapSkillBombAreaAng;
			float TapSkillBombLength = m_CurrentUnitParam.m_TapSkillBombLength;
			// Cleared on every launch, before this launch's bombs are created.
			m_BombExecCount = 0;
			float rot = m_StageUnitAnimI.GetRotate();
			CreateEffectOneShot(null,"tap_zafitte_skill",GetViewPosBody());
			// Bomb positions use TapSkillBombLength directly, without the OneGridSize scaling
			// applied to the other ranges in this class.
			Vector3 _vec = new Vector3(0,1.0f,0);
			// A single bomb goes straight ahead along the facing angle. Handling count 1 here
			// keeps the spread formula below from dividing by zero.
			if(TapSkillBombCount == 1)
			{
				_vec = Quaternion.Euler (0f, 0f, 0f-rot) * _vec;
				Vector3 pos = GetViewPosition() + _vec * TapSkillBombLength;
				CreateSkill(SkillType.EF_TAP_SKILL_BOMB,this,null,pos,
					m_CurrentUnitParam.m_TapSkillBombRange,m_CurrentUnitParam.m_TapSkillBombThrowSpeed);
			}
			else
			{
				// The bombs fan evenly across TapSkillBombAreaAng centred on the facing direction.
				// Count 3 with angle 60 gives half 30 and step 30, so the turns are -rot-30, -rot
				// and -rot+30. Count 0 gives a negative step, but the loop runs zero times and no
				// bomb is made.
				float ang = (TapSkillBombAreaAng * 0.5f);
				float ang_break = TapSkillBombAreaAng / (TapSkillBombCount - 1);

				for(int i=0;i<TapSkillBombCount;i++)
				{
					float _rot = (0-rot) + (0-(ang)) + (ang_break * i);
					Vector3 vec = Quaternion.Euler (0f, 0f, _rot) * _vec;
					Vector3 pos = GetViewPosition() + vec * TapSkillBombLength;
					CreateSkill(SkillType.EF_TAP_SKILL_BOMB,this,null,pos,
						m_CurrentUnitParam.m_TapSkillBombRange,m_CurrentUnitParam.m_TapSkillBombThrowSpeed);
				}
			}
		}
		else
		{
			//攻撃チェック
			if( (m_HpNow/m_HpMax) < 0.4f)
			{
				return true;
			}
		}
		return false;
	}
	/**
	@fn	カマイタチ
	@param	bool _flg
	@return	bool
	*/
	bool TapKamaitachiExec(bool _flg)
	{
		// Self-centred area skill using the shared damage range for both branches.
		if(_flg)
		{
			//攻撃
			CreateSkill(SkillType.EF_TAP_SKILL_KAMAITACHI,this,null,GetViewPosition(),m_CurrentUnitParam.m_TapSkillAttackDamageRange);
		}
		else
		{
			//攻撃チェック
			if(CheckAreaUnit(GetViewPosition(),m_CurrentUnitParam.m_TapSkillAttackDamageRange))
			{
				return true;
			}
		}
		return false;
	}

	bool TapFlameVerticalDamageExec(bool _flg)
	{
		Vector3 _pos = GetViewPosition();
		// The area is shifted vertically by ThrowRange grids: upward when the field side is 0,
		// downward otherwise. ThrowRange 3 with grid 0.5 moves it by +1.5 or -1.5.
		_pos.y += m_CurrentUnitParam.m_TapSkillAttackThrowRange * m_AppManagerInstance.OneGridSize * (m_Player.GetFieldSide() == 0 ? 1 : -1);
		if(_flg)
		{
			//攻撃
			CreateSkill(SkillType.EF_TAP_SKILL_FLAME_VERTICAL_DAMAGE,this,null,_pos,m_CurrentUnitParam.m_TapSkillAttackDamageRange,
				m_CurrentUnitParam.m_TapSkillAttackThrowSpeed);
		}
		else
		{
			//攻撃チェック
			if(CheckAreaUnit(_pos,m_CurrentUnitParam.m_TapSkillAttackDamageRange))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Same vertical offset and branches as the flame vertical skill; only the skill type differs,
	/// as in the darkness, thunder and achro versions.
	/// </summary>
	bool TapIceVerticalDamageExec(bool _flg)
	{
		Vector3 _pos = GetViewPosition();
		_pos.y += m_CurrentUnitParam.m_TapSkillAttackThrowRange * m_AppManagerInstance.OneGridSize * (m_Player.GetFieldSide() == 0 ? 1 : -1);
		if(_flg)
		{
			//攻撃
			CreateSkill(SkillType.EF_TAP_SKILL_ICE_VERTICAL_DAMAGE,this,null,_pos,m_CurrentUnitParam.m_TapSkillAttackDamageRange,
				m_CurrentUnitParam.m_TapSkillAttackThrowSpeed);
		}
		else
		{
			//攻撃チェック
			if(CheckAreaUnit(_pos,m_CurrentUnitParam.m_TapSkillAttackDamageRange))
			{
				return true;
			}
		}
		return false;
	}
	bool TapDarknessVerticalDamageExec(bool _flg)
	{
		Vector3 _pos = GetViewPosition();
		_pos.y += m_CurrentUnitParam.m_TapSkillAttackThrowRange * m_AppManagerInstance.OneGridSize * (m_Player.GetFieldSide() == 0 ? 1 : -1);
		if(_flg)
		{
			//攻撃
			CreateSkill(SkillType.EF_TAP_SKILL_DARKNESS_VERTICAL_DAMAGE,this,null,_pos,m_CurrentUnitParam.m_TapSkillAttackDamageRange,
				m_CurrentUnitParam.m_TapSkillAttackThrowSpeed);
		}
		else
		{
			//攻撃チェック
			if(CheckAreaUnit(_pos,m_CurrentUnitParam.m_TapSkillAttackDamageRange))
			{
				return true;
			}
		}
		return false;
	}
	bool TapThunderVerticalDamageExec(bool _flg)
	{
		Vector3 _pos = GetViewPosition();
		_pos.y += m_CurrentUnitParam.m_TapSkillAttackThrowRange * m_AppManagerInstance.OneGridSize * (m_Player.GetFieldSide() == 0 ? 1 : -1);
		if(_flg)
		{
			//攻撃
			CreateSkill(SkillType.EF_TAP_SKILL_THUNDER_VERTICAL_DAMAGE,this,null,_pos,m_CurrentUnitParam.m_TapSkillAttackDamageRange,
				m_CurrentUnitParam.m_TapSkillAttackThrowSpeed);
		}
		else
		{
			//攻撃チェック
			if(CheckAreaUnit(_pos,m_CurrentUnitParam.m_TapSkillAttackDamageRange))
			{
				return true;
			}
		}
		return false;
	}
	bool TapAchroVerticalDamageExec(bool _flg)
	{
		Vector3 _pos = GetViewPosition();
		_pos.y += m_CurrentUnitParam.m_TapSkillAttackThrowRange * m_AppManagerInstance.OneGridSize * (m_Player.GetFieldSide() == 0 ? 1 : -1);
		if(_flg)
		{
			//攻撃
			CreateSkill(SkillType.EF_TAP_SKILL_ACHRO_VERTICAL_DAMAGE,this,null,_pos,m_CurrentUnitParam.m_TapSkillAttackDamageRange,
				m_CurrentUnitParam.m_TapSkillAttackThrowSpeed);
		}
		else
		{
			//攻撃チェック
			if(CheckAreaUnit(_pos,m_CurrentUnitParam.m_TapSkillAttackDamageRange))
			{
				return true;
			}
		}
		return false;
	}
	bool TapFireballExec(bool _flg)
	{
		// Aims at the target itself when present, otherwise AttackSearchRange grids ahead along
		// the facing angle.
		Vector3 exec_pos = GetViewPosition();
		if(m_TargetUnit != null)
		{
			exec_pos = m_TargetUnit.GetViewPosition();
		}
		else
		{
			float rot = m_StageUnitAnimI.GetRotate();
			Vector3 vec = new Vector3(0,1.0f,0);
			vec = Quaternion.Euler (0f, 0.0f, 0f-rot) * vec;
			exec_pos = GetViewPosition() + vec * (m_CurrentUnitParam.m_AttackSearchRange * m_AppManagerInstance.OneGridSize);
		}

		if(_flg)
		{
			//攻撃
			CreateSkillDelay(0,SkillType.EF_TAP_SKILL_FIREBALL,this,null,exec_pos,m_CurrentUnitParam.m_TapSkillAttackDamageRange,m_CurrentUnitParam.m_TapSkillAttackThrowSpeed,false);
		}
		else
		{
			//攻撃チェック
			if(CheckAreaUnit(exec_pos,m_CurrentUnitParam.m_TapSkillAttackDamageRange))
			{
				return true;
			}
		}
		return false;
	}
	bool TapBowAndSpeedDownExec(bool _flg)
	{
		// No skill is created here; both the aura and the special tap attack run for
		// SkillReactionTime, tagged with this tap skill type.
		if(_flg)
		{
			//攻撃
			SetPowerUpAuraTime(m_CurrentUnitParam.m_SkillReactionTime);
			SetSpecialTapSkillAttackTime(m_CurrentUnitParam.m_SkillReactionTime,TapSkillType.TAP_SKILL_BOW_AND_SPEEDDOWN);
		}
		else
		{
			//攻撃チェック
			if(CheckAreaUnit(GetViewPosition(),m_CurrentUnitParam.m_AttackSearchRange))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Same timer-based launch and search-range check as the bow speed-down skill, with its own
	/// TapSkillType; the two bow variants below follow this pattern too.
	/// </summary>
	bool TapBoomerangExec(bool _flg)
	{
		if(_flg)
		{
			//攻撃
			SetPowerUpAuraTime(m_CurrentUnitParam.m_SkillReactionTime);
			SetSpecialTapSkillAttackTime(m_CurrentUnitParam.m_SkillReactionTime,TapSkillType.TAP_SKILL_BOOMERANG);
		}
		else
		{
			//攻撃チェック
			if(CheckAreaUnit(GetViewPosition(),m_CurrentUnitParam.m_AttackSearchRange))
			{
				return true;
			}
		}
		return false;
	}
	bool TapBowThroughExec(bool _flg)
	{
		if(_flg)
		{
			//攻撃
			SetPowerUpAuraTime(m_CurrentUnitParam.m_SkillReactionTime);
			SetSpecialTapSkillAttackTime(m_CurrentUnitParam.m_SkillReactionTime,TapSkillType.TAP_SKILL_BOW_THROUGH);
		}
		else
		{
			//攻撃チェック
			if(CheckAreaUnit(GetViewPosition(),m_CurrentUnitParam.m_AttackSearchRange))
			{
				return true;
			}
		}
		return false;
	}
	bool TapBowShotgunExec(bool _flg)
	{
		if(_flg)
		{
			//攻撃
			SetPowerUpAuraTime(m_CurrentUnitParam.m_SkillReactionTime);
			SetSpecialTapSkillAttackTime(m_CurrentUnitParam.m_SkillReactionTime,TapSkillType.TAP_SKILL_BOW_SHOTGUN);
		}
		else
		{
			//攻撃チェック
			if(CheckAreaUnit(GetViewPosition(),m_CurrentUnitParam.m_AttackSearchRange))
			{
				return true;
			}
		}
		return false;
	}
	bool TapBowThrough2Exec(bool _flg)
	{

		Vector3 exec_pos = GetViewPosition();
		if(m_TargetUnit != null)
		{
			// Like the die-dar wave, it aims a fixed distance toward the target, but the distance
			// is ThrowRange rather than AttackSearchRange.
			Vector3 _target_vec = (m_TargetUnit.GetViewPosition() - GetViewPosition());
			_target_vec.z=0;
			Vector3 vec = _target_vec.normalized;
			exec_pos = GetViewPosition() + vec * (m_CurrentUnitParam.m_TapSkillAttackThrowRange * m_AppManagerInstance.OneGridSize);
		}
		else
		{
			float rot = m_StageUnitAnimI.GetRotate();
			Vector3 vec = new Vector3(0,1.0f,0);
			vec = Quaternion.Euler (0f, 0.0f, 0f-rot) * vec;
			exec_pos = GetViewPosition() + vec * (m_CurrentUnitParam.m_TapSkillAttackThrowRange * m_AppManagerInstance.OneGridSize);
		}

		if(_flg)
		{
			//攻撃
			CreateSkill(SkillType.EF_TAP_SKILL_BOW_THROUGH2,this,null,exec_pos,m_CurrentUnitParam.m_TapSkillAttackDamageRange,m_CurrentUnitParam.m_TapSkillAttackThrowSpeed);
		}
		else
		{
			//攻撃チェック
			if(CheckAreaUnit(exec_pos,m_CurrentUnitParam.m_TapSkillAttackDamageRange))
			{
				return true;
			}
		}
		return false;
	}

	bool TapNeedleDamage(bool _flg)
	{
		Vector3 exec_pos = GetViewPosition();
		if(m_TargetUnit != null)
		{
			exec_pos = m_TargetUnit.GetViewPosition();
		}
		else
		{
			float rot = m_StageUnitAnimI.GetRotate();
			Vector3 vec = new Vector3(0,1.0f,0);
			vec = Quaternion.Euler (0f, 0.0f, 0f-rot) * vec;
			exec_pos = GetViewPosition() + vec * (m_CurrentUnitParam.m_AttackSearchRange * m_AppManagerInstance.OneGridSize);
		}

		if(_flg)
		{
			//攻撃
			CreateEffectOneShot(null,"tap_metal_attack_skill",GetViewPosBody());
			CreateSkill(SkillType.EF_TAP_SKILL_NEEDLE_DAMAGE,this,null,exec_pos,m_CurrentUnitParam.m_TapSkillAttackDamageRange,m_CurrentUnitParam.m_TapSkillAttackThrowSpeed);
			// Two dummy skills follow at 0.2 and 0.4 seconds at the same point.
			for(int i=0;i<2;i++)//ダミーのエフェクト作成
			{
				CreateSkillDelay((i+1) * 0.2f,SkillType.EF_TAP_SKILL_NEEDLE_DAMAGE_DUMMY,this,null,exec_pos,m_CurrentUnitParam.m_TapSkillAttackDamageRange,
					m_CurrentUnitParam.m_TapSkillAttackThrowSpeed,false);
			}
		}
		else
		{
			//攻撃チェック
			if(CheckAreaUnit(exec_pos,m_CurrentUnitParam.m_TapSkillAttackDamageRange))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Aims ThrowRange grids toward the target or along the facing angle.
	/// </summary>
	bool TapBowThroughCBT1Exec(bool _flg)
	{

		Vector3 exec_pos = GetViewPosition();
		if(m_TargetUnit != null)
		{
			Vector3 _target_vec = (m_TargetUnit.GetViewPosition() - GetViewPosition());
			_target_vec.z=0;
			Vector3 vec = _target_vec.normalized;
			exec_pos = GetViewPosition() + vec * (m_CurrentUnitParam.m_TapSkillAttackThrowRange * m_AppManagerInstance.OneGridSize);
		}
		else
		{
			float rot = m_StageUnitAnimI.GetRotate();
			Vector3 vec = new Vector3(0,1.0f,0);
			vec = Quaternion.Euler (0f, 0.0f, 0f-rot) * vec;
			exec_pos = GetViewPosition() + vec * (m_CurrentUnitParam.m_TapSkillAttackThrowRange * m_AppManagerInstance.OneGridSize);
		}

		if(_flg)
		{
			//攻撃
			CreateSkill(SkillType.EF_TAP_SKILL_BOW_THROUGH_CBT1,this,null,exec_pos,m_CurrentUnitParam.m_TapSkillAttackDamageRange,m_CurrentUnitParam.m_TapSkillAttackThrowSpeed);
		}
		else
		{
			//攻撃チェック
			if(m_TargetUnit != null && CheckAreaUnit(exec_pos,m_CurrentUnitParam.m_TapSkillAttackThrowRange))
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Same aiming and target-required check as the first variant; only the skill type differs.
	/// </summary>
	bool TapBowThroughCBT2Exec(bool _flg)
	{

		Vector3 exec_pos = GetViewPosition();
		if(m_TargetUnit != null)
		{
			Vector3 _target_vec = (m_TargetUnit.GetViewPosition() - GetViewPosition());
			_target_vec.z=0;
			Vector3 vec = _target_vec.normalized;
			exec_pos = GetViewPosition() + vec * (m_CurrentUnitParam.m_TapSkillAttackThrowRange * m_AppManagerInstance.OneGridSize);
		}
		else
		{
			float rot = m_StageUnitAnimI.GetRotate();
			Vector3 vec = new Vector3(0,1.0f,0);
			vec = Quaternion.Euler (0f, 0.0f, 0f-rot) * vec;
			exec_pos = GetViewPosition() + vec * (m_CurrentUnitParam.m_TapSkillAttackThrowRange * m_AppManagerInstance.OneGridSize);
		}

		if(_flg)
		{
			//攻撃
			CreateSkill(SkillType.EF_TAP_SKILL_BOW_THROUGH_CBT2,this,null,exec_pos,m_CurrentUnitParam.m_TapSkillAttackDamageRange,m_CurrentUnitParam.m_TapSkillAttackThrowSpeed);
		}
		else
		{
			//攻撃チェック
			if(m_TargetUnit != null && CheckAreaUnit(exec_pos,m_CurrentUnitParam.m_TapSkillAttackThrowRange))
			{
				return true;
			}
		}
		return false;
	}
	bool TapBowThroughCBT3Exec(bool _flg)
	{

		// Ignores both target and facing: the shot goes straight up ThrowRange grids, or straight
		// down when the player's field side is BACK.
		Vector3 exec_pos = GetViewPosition();
		Vector3 vec = new Vector3(0,1.0f,0);
		if(m_Player.GetFieldSide() == eFieldSide.BACK)
		{
			vec.x *= -1;
			vec.y *= -1;
		}
		exec_pos = GetViewPosition() + vec * (m_CurrentUnitParam.m_TapSkillAttackThrowRange * m_AppManagerInstance.OneGridSize);

		if(_flg)
		{
			//攻撃
			CreateSkill(SkillType.EF_TAP_SKILL_BOW_THROUGH_CBT3,this,null,exec_pos,m_CurrentUnitParam.m_TapSkillAttackDamageRange,m_CurrentUnitParam.m_TapSkillAttackThrowSpeed);
		}
		else
		{
			//攻撃チェック
			if(m_TargetUnit != null && CheckAreaUnit(exec_pos,m_CurrentUnitParam.m_TapSkillAttackThrowRange))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Same fixed vertical aim and target-required check as the third variant, with a different
	/// skill type.
	/// </summary>
	bool TapBowThroughCBT4Exec(bool _flg)
	{

		Vector3 exec_pos = GetViewPosition();
		Vector3 vec = new Vector3(0,1.0f,0);
		if(m_Player.GetFieldSide() == eFieldSide.BACK)
		{
			vec.x *= -1;
			vec.y *= -1;
		}
		exec_pos = GetViewPosition() + vec * (m_CurrentUnitParam.m_TapSkillAttackThrowRange * m_AppManagerInstance.OneGridSize);

		if(_flg)
		{
			//攻撃
			CreateSkill(SkillType.EF_TAP_SKILL_BOW_THROUGH_CBT4,this,null,exec_pos,m_CurrentUnitParam.m_TapSkillAttackDamageRange,m_CurrentUnitParam.m_TapSkillAttackThrowSpeed);
		}
		else
		{
			//攻撃チェック
			if(m_TargetUnit != null && CheckAreaUnit(exec_pos,m_CurrentUnitParam.m_TapSkillAttackThrowRange))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Aims at the target or along the facing angle at search range.
	/// </summary>
	bool TapCircleAttack1(bool _flg)
	{

		Vector3 exec_pos = GetViewPosition();
		if(m_TargetUnit != null)
		{
			exec_pos = m_TargetUnit.GetViewPosition();
		}
		else
		{
			float rot = m_StageUnitAnimI.GetRotate();
			Vector3 vec = new Vector3(0,1.0f,0);
			vec = Quaternion.Euler (0f, 0.0f, 0f-rot) * vec;
			exec_pos = GetViewPosition() + vec * (m_CurrentUnitParam.m_AttackSearchRange * m_AppManagerInstance.OneGridSize);
		}

		if(_flg)
		{
			//攻撃
			CreateSkill(SkillType.EF_TAP_SKILL_CIRCLE_ATTACK1,this,null,exec_pos,m_CurrentUnitParam.m_TapSkillAttackDamageRange,m_CurrentUnitParam.m_TapSkillAttackThrowSpeed);
		}
		else
		{
			//攻撃チェック
			if(m_TargetUnit != null && CheckAreaUnit(exec_pos,m_CurrentUnitParam.m_TapSkillAttackDamageRange))
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Same aiming and target-required check as the first circle attack, with its own skill type.
	/// </summary>
	bool TapCircleAttack2(bool _flg)
	{

		Vector3 exec_pos = GetViewPosition();
		if(m_TargetUnit != null)
		{
			exec_pos = m_TargetUnit.GetViewPosition();
		}
		else
		{
			float rot = m_StageUnitAnimI.GetRotate();
			Vector3 vec = new Vector3(0,1.0f,0);
			vec = Quaternion.Euler (0f, 0.0f, 0f-rot) * vec;
			exec_pos = GetViewPosition() + vec * (m_CurrentUnitParam.m_AttackSearchRange * m_AppManagerInstance.OneGridSize);
		}

		if(_flg)
		{
			//攻撃
			CreateSkill(SkillType.EF_TAP_SKILL_CIRCLE_ATTACK2,this,null,exec_pos,m_CurrentUnitParam.m_TapSkillAttackDamageRange,m_CurrentUnitParam.m_TapSkillAttackThrowSpeed);
		}
		else
		{
			//攻撃チェック
			if(m_TargetUnit != null && CheckAreaUnit(exec_pos,m_CurrentUnitParam.m_TapSkillAttackDamageRange))
			{
				return true;
			}
		}
		return false;
	}

	bool TapDistantAttck(bool _flg)
	{

		Vector3 exec_pos = GetViewPosition();
		if(m_TargetUnit != null)
		{
			exec_pos = m_TargetUnit.GetViewPosition();
		}
		else
		{
			float rot = m_StageUnitAnimI.GetRotate();
			Vector3 vec = new Vector3(0,1.0f,0);
			vec = Quaternion.Euler (0f, 0.0f, 0f-rot) * vec;
			exec_pos = GetViewPosition() + vec * (m_CurrentUnitParam.m_AttackSearchRange * m_AppManagerInstance.OneGridSize);
		}

		if(_flg)
		{
			//攻撃
			CreateEffectOneShot(null,"tap_metal_attack_skill",GetViewPosBody());
			CreateSkill(SkillType.EF_TAP_SKILL_DISTANT_ATTACK,this,null,exec_pos,m_CurrentUnitParam.m_TapSkillAttackDamageRange,m_CurrentUnitParam.m_TapSkillAttackThrowSpeed);
			// Unlike the needle skill, the two follow-ups at 0.2 and 0.4 seconds are real copies
			// of the same skill type, giving three hits on the same point.
			for(int i=0;i<2;i++)
			{
				CreateSkillDelay((i+1) * 0.2f,SkillType.EF_TAP_SKILL_DISTANT_ATTACK,this,null,exec_pos,m_CurrentUnitParam.m_TapSkillAttackDamageRange,
					m_CurrentUnitParam.m_TapSkillAttackThrowSpeed,false);
			}
		}
		else
		{
			//攻撃チェック
			if(m_TargetUnit != null && CheckAreaUnit(exec_pos,m_CurrentUnitParam.m_TapSkillAttackDamageRange))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Centred on the unit with the shared damage range; no target is needed for the check.
	/// </summary>
	bool TapSelfAroundAttack(bool _flg)
	{

		if(_flg)
		{
			//攻撃
			CreateSkill(SkillType.EF_TAP_SKILL_SELFAROUND_ATTACK,this,null,GetViewPosition(),m_CurrentUnitParam.m_TapSkillAttackDamageRange);
		}
		else
		{
			//攻撃チェック
			if(CheckAreaUnit(GetViewPosition(),m_CurrentUnitParam.m_TapSkillAttackDamageRange))
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Same aiming and target-required check as the other circle attacks.
	/// </summary>
	bool TapCircleAttack3(bool _flg)
	{

		Vector3 exec_pos = GetViewPosition();
		if(m_TargetUnit != null)
		{
			exec_pos = m_TargetUnit.GetViewPosition();
		}
		else
		{
			float rot = m_StageUnitAnimI.GetRotate();
			Vector3 vec = new Vector3(0,1.0f,0);
			vec = Quaternion.Euler (0f, 0.0f, 0f-rot) * vec;
			exec_pos = GetViewPosition() + vec * (m_CurrentUnitParam.m_AttackSearchRange * m_AppManagerInstance.OneGridSize);
		}

		if(_flg)
		{
			//攻撃
			CreateSkill(SkillType.EF_TAP_SKILL_CIRCLE_ATTACK3,this,null,exec_pos,m_CurrentUnitParam.m_TapSkillAttackDamageRange,m_CurrentUnitParam.m_TapSkillAttackThrowSpeed);
		}
		else
		{
			//攻撃チェック
			if(m_TargetUnit != null && CheckAreaUnit(exec_pos,m_CurrentUnitParam.m_TapSkillAttackDamageRange))
			{
				return true;
			}
		}
		return false;
	}

	bool TapAttackAndNockBack(bool _flg)
	{
		if(_flg)
		{
			// The aura skill is created only while the field is null, so repeated launches reuse
			// the stored instance. Its range 2.0 is passed as is, without scaling by the grid size
			// or reading from unit parameters.
			if(m_TapAttackAndNockBackAura == null)
			{
				m_TapAttackAndNockBackAura = CreateSkill(SkillType.EF_TAP_SKILL_ATTACK_AND_NOCKBACK,this,null,GetViewPosition(),2.0f);
			}
			// The flag is set on every launch, including when the aura already existed.
			m_TapAttackAndNockBackFlg = true;
		}
		else
		{
			//攻撃チェック
			if( (m_HpNow/m_HpMax) < (0.8f))
			{
				return true;
			}
		}
		return false;
	}

}
