/*
 * Tears down a battle unit when its GameObject is destroyed, and holds helpers for its physics
 * body, effects, positions and unit data. OnDestroy returns early if the AppManager singleton is
 * gone or the unit has no player. Otherwise it records death info, clears loop effects and
 * animated markers, shakes the scene for king, guard and healer units, removes the unit from its
 * player and calls Delete, then checks the team's remaining kings and bosses to decide the result.
 * Delete releases physics through DeletePhysics and destroys the status root. The effect helpers
 * all go through CreateEffect, which parents a loaded effect and plays its particles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using obroBex;
using obroBex.Dynamics;
using SimpleSync;

public partial class Battle_StageUnit : SimpleSyncObject
{
	private void OnDestroy()
	{
		if (!SingletonMonoBehaviour<AppManager>.IsInstance())
		{
			return;
		}
		if (!m_Player)
		{
			return;
		}
		// Death info is recorded before the GameObject and scene checks below, so it is kept even
		// when those checks end the method early.
		UpdateDeadTimeInfo();
		if (IsKing())
		{
			m_Player.SetInfoDeadKing();
		}
		// Effects, collision changes and the result check below run only while the player's
		// GameObject and scene still exist.
		if (!m_Player.gameObject)
		{
			return;
		}
		if (!m_Player.GetScene())
		{
			return;
		}
		if ((bool)m_MirrorAura)
		{
			m_MirrorAura.DelLoopEffect();
		}
		if ((bool)m_BossAura)
		{
			m_BossAura.DelLoopEffect();
		}
		if ((bool)m_MissileAura)
		{
			m_MissileAura.DelLoopEffect();
		}
		if ((bool)m_MissileTarget)
		{
			m_MissileTarget.DelLoopEffect();
		}
		if ((bool)m_FlareAura)
		{
			m_FlareAura.DelLoopEffect();
		}
		if ((bool)m_StateConfusionSkill)
		{
			m_StateConfusionSkill.DelLoopEffect();
		}
		if ((bool)m_StateParalysisSkill)
		{
			m_StateParalysisSkill.DelLoopEffect();
		}
		if ((bool)m_StateStunSkill)
		{
			m_StateStunSkill.DelLoopEffect();
		}
		if ((bool)m_StatePoisonSkill)
		{
			m_StatePoisonSkill.DelLoopEffect();
		}
		if ((bool)m_StateSleepSkill)
		{
			m_StateSleepSkill.DelLoopEffect();
		}
		if ((bool)m_StateFreezeSkill)
		{
			m_StateFreezeSkill.DelLoopEffect();
		}
		if ((bool)m_StateInvincibleSkill)
		{
			m_StateInvincibleSkill.DelLoopEffect();
		}
		if ((bool)m_StateDyingPowerUpAura)
		{
			m_StateDyingPowerUpAura.DelLoopEffect();
		}
		if ((bool)m_StateSpeedUpAura)
		{
			m_StateSpeedUpAura.DelLoopEffect();
		}
		if ((bool)m_StateSpeedDownAura)
		{
			m_StateSpeedDownAura.DelLoopEffect();
		}
		if ((bool)m_StateAttackSpeedUpAura)
		{
			m_StateAttackSpeedUpAura.DelLoopEffect();
		}
		if ((bool)m_StateAttackSpeedDownAura)
		{
			m_StateAttackSpeedDownAura.DelLoopEffect();
		}
		if ((bool)m_StateAttackPowerUpAura)
		{
			m_StateAttackPowerUpAura.DelLoopEffect();
		}
		if ((bool)m_StateAttackPowerDownAura)
		{
			m_StateAttackPowerDownAura.DelLoopEffect();
		}
		if ((bool)m_StateContinuationSpeedUpAura)
		{
			m_StateContinuationSpeedUpAura.DelLoopEffect();
		}
		if ((bool)m_StateContinuationSpeedDownAura)
		{
			m_StateContinuationSpeedDownAura.DelLoopEffect();
		}
		if ((bool)m_StateContinuationAttackSpeedUpAura)
		{
			m_StateContinuationAttackSpeedUpAura.DelLoopEffect();
		}
		if ((bool)m_StateContinuationAttackSpeedDownAura)
		{
			m_StateContinuationAttackSpeedDownAura.DelLoopEffect();
		}
		if ((bool)m_StateContinuationAttackPowerUpAura)
		{
			m_StateContinuationAttackPowerUpAura.DelLoopEffect();
		}
		if ((bool)m_StateContinuationAttackPowerDownAura)
		{
			m_StateContinuationAttackPowerDownAura.DelLoopEffect();
		}
		if ((bool)m_StateContinuationPoisonAura)
		{
			m_StateContinuationPoisonAura.DelLoopEffect();
		}
		if ((bool)m_StateReflectionAura)
		{
			m_StateReflectionAura.DelLoopEffect();
		}
		if ((bool)m_StateDefenceUpAura)
		{
			m_StateDefenceUpAura.DelLoopEffect();
		}
		if ((bool)m_CostAura)
		{
			m_CostAura.DelLoopEffect();
		}
		if ((bool)m_TargetMark)
		{
			m_TargetMark.DelLoopEffect();
		}
		if ((bool)m_HealTargetMark)
		{
			m_HealTargetMark.DelLoopEffect();
		}
		if ((bool)m_GuardTargetMark)
		{
			m_GuardTargetMark.DelLoopEffect();
		}
		if ((bool)m_RushAura)
		{
			m_RushAura.DelLoopEffect();
		}
		if ((bool)m_DashAura)
		{
			m_DashAura.DelLoopEffect();
		}
		if ((bool)m_TapSkillRushAura)
		{
			// Unlike the other loop effects, this one goes through the delayed removal call with
			// an argument of 3f.
			m_TapSkillRushAura.DelLoopEffectDelay(3f);
		}
		if ((bool)m_TapAttackAndNockBackAura)
		{
			m_TapAttackAndNockBackAura.DelLoopEffect();
		}
		if ((bool)m_HateLine)
		{
			m_HateLine.DelLoopEffect();
		}
		LoopSEStop();
		if ((bool)m_GuardAura)
		{
			// These markers are not destroyed here; setting the animator's "end" flag lets them
			// play out, and clearing the reference keeps this unit from touching them again.
			m_GuardAura.GetComponent<Animator>().SetBool("end", value: true);
			m_GuardAura = null;
			if ((bool)m_GuardLoopSE)
			{
				m_GuardLoopSE.Stop();
			}
		}
		if ((bool)m_ProvocationAura)
		{
			m_ProvocationAura.GetComponent<Animator>().SetBool("end", value: true);
			m_ProvocationAura = null;
		}
		if ((bool)m_KingTargetPosMark)
		{
			m_KingTargetPosMark.GetComponent<Animator>().SetBool("end", value: true);
			m_KingTargetPosMark = null;
		}
		if ((bool)m_DontMoveFukidashi)
		{
			m_DontMoveFukidashi.GetComponent<Animator>().SetBool("end", value: true);
			m_DontMoveFukidashi = null;
		}
		DeadSubSkill();
		// Only king, guard and healer units shake the scene; the king uses its own tremor value,
		// and guard and healer share one.
		if (IsKing() || IsGuard() || IsHealer())
		{
			if (IsKing())
			{
				m_Player.GetScene().SetTremor(AppGlobalParam.m_KingTremorValue);
			}
			else
			{
				m_Player.GetScene().SetTremor(AppGlobalParam.m_GuardHealTremorValue);
			}
		}
		if (IsGuard() || IsHealer())
		{
			Vector3 viewPosition = GetViewPosition();
			// The base-break effect is placed at z 8, with variant "a" for the local player's unit
			// and "b" for an opponent's.
			viewPosition.z = 8f;
			if (m_Player.IsMy())
			{
				CreateEffectOneShot(null, "unit_daiza_koware01a", viewPosition);
			}
			else
			{
				CreateEffectOneShot(null, "unit_daiza_koware01b", viewPosition);
			}
		}
		if (IsGuard())
		{
			// The edge collision index depends on role and side: a guard uses 1 for the local
			// player's unit and 3 otherwise, and a healer uses 0 and 2.
			m_SceneBattleInstance.DeleteEdgeCollision((!IsMyUnit(this)) ? 3 : 1);
		}
		if (IsHealer())
		{
			m_SceneBattleInstance.DeleteEdgeCollision((!IsMyUnit(this)) ? 2 : 0);
		}
		// Target and drag references to this unit are cleared before it leaves the player's unit
		// list and its physics and status root are deleted.
		m_Player.ClearTargetUnit(this);
		if (m_Player.m_Player_DragKing == this)
		{
			m_Player.DragKingEnd();
		}
		m_Player.GetBattleUnitList().Remove(this);
		Delete();
		// Scans the whole team, not just this player's units, for any remaining king or boss.
		List<Battle_StageUnit> myTeamUnitList = m_Player.GetMyTeam().GetBattleUnitList();
		bool hasKing = false;
		bool hasBoss = false;
		for (int k = 0; k < myTeamUnitList.Count; k++)
		{
			Battle_StageUnit teamUnit = myTeamUnitList[k];
			if (teamUnit.IsKing())
			{
				hasKing = true;
			}
			if (teamUnit.IsBoss())
			{
				hasBoss = true;
			}
		}
		// In STORY and EVENT_SARA battles, a team with neither king nor boss loses. A team with a
		// boss but no king has every guard and healer forced to take HpMax + 1 damage, so a tower
		// with HpMax 500 takes 501. In other battle types, the team loses as soon as no king
		// remains.
		if (AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.STORY || AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.EVENT_SARA)
		{
			if (!hasKing && !hasBoss)
			{
				m_Player.GetScene().SetResultWinner(m_Player.GetOpponentTeam().GetFieldSide());
			}
			else if (!hasKing && hasBoss)
			{
				List<Battle_StageUnit> towerUnitList = new List<Battle_StageUnit>();
				for (int l = 0; l < myTeamUnitList.Count; l++)
				{
					Battle_StageUnit teamUnit = myTeamUnitList[l];
					if (teamUnit.IsGuard())
					{
						// A unit that is both guard and healer is added twice and takes the forced
						// damage twice.
						towerUnitList.Add(teamUnit);
					}
					if (teamUnit.IsHealer())
					{
						towerUnitList.Add(teamUnit);
					}
				}
				for (int m = 0; m < towerUnitList.Count; m++)
				{
					towerUnitList[m].SetForceDamage(towerUnitList[m].GetUnitInfo().HpMax + 1, true, false, false, true, true, towerUnitList[m], false);
				}
			}
		}
		else if (!hasKing)
		{
			m_Player.GetScene().SetResultWinner(m_Player.GetOpponentTeam().GetFieldSide());
		}
	}

	/// <summary>
	/// The fixture is destroyed before its body, and all three references are then nulled, so a
	/// second call does nothing.
	/// </summary>
	public void DeletePhysics()
	{
		if (m_PhysicsObject != null)
		{
			m_PhysicsObject.DestroyFixture(m_PhysicsCircle);
			m_PhysicsWorld.DestroyBody(m_PhysicsObject);
			m_PhysicsCircle = null;
			m_PhysicsObject = null;
			m_PhysicsWorld = null;
		}
		if (m_PhysicsTowerObject != null)
		{
			m_PhysicsTowerObject.DestroyFixture(m_PhysicsTowerCircle);
			m_PhysicsTowerWorld.DestroyBody(m_PhysicsTowerObject);
			m_PhysicsTowerCircle = null;
			m_PhysicsTowerObject = null;
			m_PhysicsTowerWorld = null;
		}
	}

	public void SetHpGaugeActive(bool flg)
	{
		m_StatusRoot.SetActive(flg);
	}

	public GameObject GetStatusRoot()
	{
		return m_StatusRoot;
	}

	public void SetState(eState state)
	{
		// A MOVE request is ignored while the unit is in MOVE_TARGET; every other state change is
		// applied.
		if (m_State != eState.MOVE_TARGET || state != eState.MOVE)
		{
			m_State = state;
		}
	}

	public eState GetState()
	{
		return m_State;
	}

	public void Delete()
	{
		DeletePhysics();
		UnityEngine.Object.Destroy(m_StatusRoot);
	}

	/// <summary>
	/// The player creates the skill from the position and range alone; the target unit and speed
	/// are applied afterwards through SetTarget.
	/// </summary>
	public Battle_StageSkill CreateSkill(SkillType _type, Battle_StageUnit _unit, Battle_StageUnit _target_unit, Vector3 _target_pos, float _range, float _speed = 0f, bool _se_flg = true)
	{
		Battle_StageSkill battle_StageSkill = m_Player.CreateSkill(_type, _unit, _target_pos, _range, _se_flg);
		battle_StageSkill.SetTarget(_target_unit, _target_pos, _speed);
		return battle_StageSkill;
	}

	public Battle_Player GetPlayer()
	{
		return m_Player;
	}

	/// <summary>
	/// A null parent falls back to the scene's stage effect node; only the first ParticleSystem
	/// found in the effect's children is played.
	/// </summary>
	private GameObject CreateEffect(Transform parent, string effectName)
	{
		if (parent == null)
		{
			parent = m_Player.GetScene().GetNode_StageEffect().transform;
		}
		GameObject effect = AppManager.Resource.Scene_Effect(effectName);
		Util.SetParentAndLayer(effect, parent.gameObject);
		effect.transform.localPosition = Vector3.zero;
		effect.GetComponentInChildren<ParticleSystem>().Play();
		return effect;
	}

	public GameObject CreateEffectOneShot(Transform parent, string effectName, Vector3 pos)
	{
		GameObject effect = CreateEffect(parent, effectName);
		effect.transform.localPosition = pos;
		effect.AddComponent<Effect_Script>();
		return effect;
	}

	public GameObject CreateEffectOneShotRot(Transform parent, string effectName, Vector3 pos, float _rotate)
	{
		GameObject effect = CreateEffect(parent, effectName);
		effect.transform.localPosition = pos;
		// Sets world rotation about z to the negated angle, so a _rotate of 90 gives Euler (0, 0,
		// -90).
		effect.transform.rotation = Quaternion.Euler(0f, 0f, 0f - _rotate);
		effect.AddComponent<Effect_Script>();
		return effect;
	}

	private GameObject CreateEffectOneShotScale(Transform parent, string effectName, Vector3 pos, float scl)
	{
		// A scale of 0 is treated as 1, so a caller passing 0 gets the effect at normal size.
		if (scl == 0f)
		{
			scl = 1f;
		}
		GameObject effect = CreateEffect(parent, effectName);
		effect.transform.localPosition = pos;
		effect.transform.localScale = new Vector3(scl, scl, scl);
		effect.AddComponent<Effect_Script>();
		return effect;
	}

	private GameObject CreateLine(Transform parent, string lineName)
	{
		GameObject line = AppManager.Resource.Scene_Prefab(lineName);
		Util.SetParentAndLayer(line, parent.gameObject);
		line.transform.localPosition = Vector3.zero;
		return line;
	}

	/// <summary>
	/// If the player has a character change for this unit, the name comes from the changed unit's
	/// parameters. Units with ID 1 or 2 instead take the player's name in free multi, friend multi
	/// or tag-match battles, unless unit debug mode is on.
	/// </summary>
	private string GetUnitName()
	{
		M_UNIT_PARAM paramCalc = m_UnitInfo.ParamCalc;
		if (m_Player.IsUnitCharChange(m_UnitInfo))
		{
			int unitCharChange = m_Player.GetUnitCharChange(m_UnitInfo.ID);
			paramCalc = M_UNIT_PARAM_DICT.Instance.Find(unitCharChange);
		}
		if (m_UnitInfo.ID == 1 || m_UnitInfo.ID == 2)
		{
			if (!m_AppManagerInstance.isUnitDebugMode && (AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.FREE_MULTI || AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.FRIEND_MULTI || m_SceneBattleInstance.m_TagMatchBattle))
			{
				return m_Player.GetName();
			}
		}
		return paramCalc.GetName();
	}

	public void SetUnitInfo(Battle_Player player, UNIT_INFO unitInfo, int _uniqNo, bool _tap_exec_flg)
	{
		m_Player = player;
		m_UnitInfo = unitInfo;
		m_UniqNo = _uniqNo;
		m_CurrentUnitParam = GetUnitParamCalc();
		// Parameters and name are set before SetupUnitInfo runs.
		base.name = GetUnitName();
		SetupUnitInfo(m_UnitInfo, _tap_exec_flg);
	}

	public UNIT_INFO GetUnitInfo()
	{
		return m_UnitInfo;
	}

	public M_UNIT_PARAM GetUnitParamCalc()
	{
		UNIT_INFO unitInfo = GetUnitInfo();
		return unitInfo.ParamCalc;
	}

	/// <summary>
	/// Only direct children are toggled; the unit's own active state is not changed.
	/// </summary>
	public void SetActive_ChildAll(bool active)
	{
		IEnumerator enumerator = base.transform.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				object obj = enumerator.Current;
				((Transform)obj).gameObject.SetActive(active);
			}
		}
		finally
		{
			(enumerator as IDisposable)?.Dispose();
		}
	}

	public void SetInitPosition(Vector3 pos)
	{
		// The stored z comes from CalcPriorityZ of the y value, while the target and put positions
		// keep the caller's z unchanged.
		m_Pos = new Vector3(pos.x, pos.y, m_Player.CalcPriorityZ(pos.y));
		m_TargetPos = pos;
		m_PutPos = pos;
		base.transform.localPosition = GetViewPosition();
		if (m_PhysicsObject != null)
		{
			m_PhysicsObject.SetTransform(m_Pos);
		}
		if (m_PhysicsTowerObject != null)
		{
			m_PhysicsTowerObject.SetTransform(m_Pos);
		}
	}

	private void UpdateSynchronizePos()
	{
		Vector3 viewPosHead = GetViewPosHead();
		if (IsKing())
		{
			// For a king, the status root is moved to the end of its parent's child order.
			int childCount = m_StatusRoot.transform.parent.transform.childCount;
			m_StatusRoot.transform.SetSiblingIndex(childCount);
		}
		m_StatusRoot.transform.localPosition = viewPosHead;
	}

	public Vector3 GetPosBody()
	{
		Vector3 result = base.transform.localPosition;
		result.y += m_StageUnitAnimI.m_Ofs_Body;
		return result;
	}

	public float GetPosBodyOfs()
	{
		return m_StageUnitAnimI.m_Ofs_Body;
	}

	public Vector3 GetPosHead()
	{
		Vector3 result = base.transform.localPosition;
		result.y += m_StageUnitAnimI.m_Ofs_Head;
		return result;
	}

	public float GetPosHeadOfs()
	{
		return m_StageUnitAnimI.m_Ofs_Head;
	}

	public Vector3 GetViewPosBody()
	{
		Vector3 viewPosition = GetViewPosition();
		viewPosition.y += m_StageUnitAnimI.m_Ofs_Body;
		return viewPosition;
	}

	public Vector3 GetViewPosHead()
	{
		Vector3 viewPosition = GetViewPosition();
		viewPosition.y += m_StageUnitAnimI.m_Ofs_Head;
		return viewPosition;
	}

	public float GetRotate()
	{
		return m_StageUnitAnimI.GetRotate();
	}

	/// <summary>
	/// A base factor of 0.86 is applied: an m_Size of 2 gives 1.72, and the half size is 0.86.
	/// </summary>
	public float GetUnitSize()
	{
		return 0.86f * m_CurrentUnitParam.m_Size;
	}

	public float GetUnitHalfSize()
	{
		return GetUnitSize() * 0.5f;
	}

	// 省略時はタップスキルの1つ目（mode 1, no 0）
	public string GetSkillSE(int _mode = 1, int _no = 0)
	{
		return m_StageUnitAnimI.GetSkillSE(_mode, _no);
	}

	public string GetSkillLoopSE(int _mode, int _no)
	{
		return m_StageUnitAnimI.GetSkillLoopSE(_mode, _no);
	}

	/// <summary>
	/// Skill-type units get no body at all. When _flg is false, the unit's own move type replaces
	/// _type. Move type 0 uses the ground world, and any other value uses the sky world. The circle
	/// radius is the collision size times m_CollisionScale, and weight serves as both density and
	/// mass. SetMass gets true as its second argument only for non-king tower units.
	/// </summary>
	public void SetPhysicsObject(M_UNIT_PARAM unitParam, bool _flg, MoveType _type, bool _fix_flg)
	{
		// DeletePhysics already nulls these fields when a body existed; the explicit resets also
		// cover the case where none did.
		DeletePhysics();
		m_PhysicsWorld = null;
		m_PhysicsObject = null;
		m_PhysicsTowerWorld = null;
		m_PhysicsTowerObject = null;
		if (unitParam.m_UnitType == UnitType.SKILL)
		{
			return;
		}
		if (!_flg)
		{
			_type = unitParam.m_MoveType;
		}
		braroToObjectDefine objectDefine = default(braroToObjectDefine);
		braroToCircleDef circleDef = new braroToCircleDef();
		circleDef.m_LocalPos.Set(0f, 0f);
		circleDef.m_Radius = unitParam.m_CollisionSize * m_CollisionScale;
		circleDef.m_Density = unitParam.m_Weight;
		m_PhysicsWorld = ((_type != 0) ? m_Player.GetScene().GetSkyWorld() : m_Player.GetScene().GetGroundWorld());
		m_PhysicsObject = m_PhysicsWorld.CreateObject(objectDefine);
		m_PhysicsCircle = m_PhysicsObject.CreateFixture(circleDef);
		m_PhysicsObject.SetMass(unitParam.m_Weight, !IsKing() && IsTowerUnit());
		m_PhysicsObject.SetTransform(m_Pos);
	}

	public void SetSelect(bool _flg)
	{
		m_TapReactionFlg = _flg;
	}

	/// <summary>
	/// Returns true if any player on this unit's team has player number 0.
	/// </summary>
	public bool IsFrontTeam()
	{
		List<Battle_Player> playerList = m_Player.GetMyTeam().GetPlayerList();
		foreach (Battle_Player item in playerList)
		{
			if (item.GetPlayerNo() == 0)
			{
				return true;
			}
		}
		return false;
	}

	public GameObject GetSprTapChara()
	{
		return m_SprTapChara;
	}
}
