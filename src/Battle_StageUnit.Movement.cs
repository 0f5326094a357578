/*
 * Advances one fixed step of a battle unit's movement in several modes: a boss that periodically
 * splits into copies, normal walking with target search and attack hand-off, a forced move toward
 * a set point that ends in self-destruction, an upward escape, a jump and a dash. The *Exec
 * methods share the unit's state: m_Pos, m_TargetUnit, the status speed modifiers and the
 * hide-and-SetDamage self-kill used when a move ends. Each one first decides a destination, then
 * derives a speed from the unit's parameters and status effects, then passes both to UnitMoveCalc,
 * UnitJumpCalc or UnitDashCalc. SetAttackState and SetMoveState switch m_State between these
 * phases.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleSync;

public partial class Battle_StageUnit : SimpleSyncObject
{
	/// <summary>
	/// Every FixedDeltaTime tick this counts down. When the timer goes below zero it resets to
	/// BossDivisionTimeMax and spawns copyCount copies in a small grid around the boss.
	/// </summary>
	public void BossDivision()
	{
		// Each call subtracts one fixed step, so the countdown is only correct if the method runs
		// exactly once per fixed step.
		this.BossDivisionTime -= this.m_AppManagerInstance.FixedDeltaTime;
		if (this.BossDivisionTime < 0f)
		{
			// The timer is reset to the full interval instead of adding the interval to the
			// negative remainder, so any overshoot below zero is dropped.
			this.BossDivisionTime = this.BossDivisionTimeMax;
			this.CreateEffectOneShot(null, "division_smoke01a", this.GetViewPosBody());
			int copyCount = 3;
			// columns is the column count. For 3 copies: ceil(sqrt(3)) = 2 columns and 2 rows.
			int columns = Mathf.CeilToInt(Mathf.Sqrt(copyCount));
			Vector3 viewPosition = this.GetViewPosition();
			Vector3 pos = viewPosition;
			// The copies are built from a fresh UNIT_INFO whose only set field is the reduced unit
			// ID, with its level fixed to the boss's current level. They are not clones of the
			// boss's runtime state.
			T_UNIT_DATA effectUnitData = new T_UNIT_DATA();
			effectUnitData.m_UnitID = this.m_CurrentUnitParam.m_UnitID % 20000;
			UNIT_INFO unitInfo = new UNIT_INFO();
			unitInfo.SetDataParam(effectUnitData, null);
			unitInfo.BattleCalcSetupLevelFix(this.GetUnitInfo().Level);
			// A reaction value of 0 is treated as 1 so the spacing never collapses to zero.
			float spacingRate = this.m_CurrentUnitParam.m_TapSkillReactionValue;
			if (spacingRate == 0f)
			{
				spacingRate = 1f;
			}
			// Example: a collision size of 1 and a reaction value of 1 give a spacing of 0.2
			// between grid cells.
			float spacing = unitInfo.ParamCalc.m_CollisionSize * spacingRate * 0.2f;
			// extentX and extentY are the grid extents. With 2 columns, extentX = -2*spacing +
			// spacing = -spacing and extentY = spacing, so extentX*0.5 and extentY*0.5 put the
			// first cell half a cell left of and above the centre.
			float extentX = -(columns * spacing) + spacing;
			float extentY = columns * spacing - spacing;
			// firstRowCount is how many units go in the first row. For 3 copies with 2 columns,
			// 3 % 2 = 1. When it is 0, the first row is full.
			int firstRowCount = copyCount % columns;
			int column = 0;
			int row = 0;
			float firstRowGap = columns * spacing - firstRowCount * spacing;
			float sideSign = 1f;
			// On the BACK side, negating the extents and sideSign mirrors the whole grid, so
			// columns advance the opposite way in x and rows the opposite way in y.
			if (this.m_Player.GetFieldSide() == eFieldSide.BACK)
			{
				firstRowGap *= -1f;
				extentX *= -1f;
				extentY *= -1f;
				sideSign *= -1f;
			}
			// When the scene is reversed, the grid centre is mirrored through the origin. In the
			// loop only its x and y are used, because pos.z is set to 0.
			if (this.m_SceneBattleInstance.GetReverseFlg())
			{
				viewPosition.x *= -1f;
				viewPosition.y *= -1f;
				viewPosition = new Vector3(viewPosition.x, viewPosition.y, this.m_Player.CalcPriorityZ(viewPosition.y));
			}
			float hpRate = 1f;
			for (int i = 0; i < copyCount; i++)
			{
				// Trace for 3 copies with 2 columns on the FRONT side around centre (cx, cy). Copy
				// 0 goes to (cx - s/2 + s/2, cy + s/2) = (cx, cy + s/2), and the first row then
				// ends. Copy 1 goes to (cx - s/2, cy - s/2) and copy 2 to (cx + s/2, cy - s/2).
				pos.x = viewPosition.x + extentX * 0.5f + spacing * column * sideSign;
				pos.y = viewPosition.y + extentY * 0.5f - spacing * row * sideSign;
				pos.z = 0f;
				// A short first row is centred. With firstRowCount = 1 and columns = 2, the row's
				// first x is centre - spacing/2 and a full row would end at centre + spacing/2. Half
				// the gap, spacing/2, moves the single unit to the centre.
				if (row == 0 && firstRowCount != columns)
				{
					float firstRowStartX = viewPosition.x + extentX * 0.5f + spacing * (firstRowCount - 1) * sideSign;
					float halfGap = (viewPosition.x + extentX * 0.5f + spacing * (columns - 1) * sideSign - firstRowStartX) * 0.5f;
					pos.x += halfGap;
				}
				column++;
				// The first row ends after firstRowCount units and later rows after columns. If
				// firstRowCount is 0, column never equals it after the increment, so the first row
				// fills all columns like the others.
				if (row == 0 && column == firstRowCount)
				{
					column = 0;
					row++;
				}
				else if (column == columns)
				{
					column = 0;
					row++;
				}
				// Only the first copy passes true for the i == 0 argument, and each copy gets the
				// same rate of 1.
				this.m_Player.SyncAddStageUnit(unitInfo, pos, true, i == 0, hpRate, 0, true, null);
			}
		}
	}

		/// <summary>
		/// Returns a looping destination around the fixed point (1.5, 2.5). x swings by 1 at twice
		/// the angular rate of y, which swings by 0.7. Each call advances the counter by
		/// m_BossTabeleMoveCounterSpeed, so calling it twice in a step doubles the speed. Example:
		/// with the counter at 45, x = 1.5 + sin 90° = 2.5 and y = 2.5 + cos 45° × 0.7 ≈ 2.99.
		/// </summary>
		public Vector3 GetTableBossMove()
	{
		Vector3 result = new Vector3(1.5f, 2.5f, 0f);
		float d = 1f;
		result.x += Mathf.Sin(Mathf.Deg2Rad * this.m_BossTabeleMoveCounter * 2f) * d;
		result.y += Mathf.Cos(Mathf.Deg2Rad * this.m_BossTabeleMoveCounter) * d * 0.7f;
		this.m_BossTabeleMoveCounter += this.m_BossTabeleMoveCounterSpeed;
		return result;
	}

		/// <summary>
		/// Unlike SetMoveState, this sets ATTACK without any guard, even when the unit is in a
		/// death or blackhole state.
		/// </summary>
		public void SetAttackState()
	{
		this.m_State = Battle_StageUnit.eState.ATTACK;
	}

		/// <summary>
		/// The blackhole and the three death states cannot be left through this method. In any
		/// other state, the unit goes to MOVE and its running attack animation is cancelled.
		/// </summary>
		public void SetMoveState()
	{
		if (this.m_State == Battle_StageUnit.eState.BLACKHOLE || this.m_State == Battle_StageUnit.eState.DEATH || this.m_State == Battle_StageUnit.eState.DEATH_ANIM || this.m_State == Battle_StageUnit.eState.DEATH_ANIM_SERIF)
		{
			return;
		}
		this.m_State = Battle_StageUnit.eState.MOVE;
		this.AttackAnimCancel();
	}

		/// <summary>
		/// Runs one step of normal movement. moveMode 0 is for units that stay put unless commanded
		/// (kings, healers, guards, and bosses in a tag match), 1 is for skill units that attack at
		/// once, and 2 is for the walking AI. The skill-unit check comes after the role check, so
		/// it wins over it. An EVENT_SARA king boss is put back to 2. Ranges are given in grid
		/// cells and converted to world units through OneGridSize.
		/// </summary>
		private void UnitMoveExec()
	{
		Vector3 pos = this.m_Pos;
		float attackRange = this.m_CurrentUnitParam.m_AttackRange * this.m_AppManagerInstance.OneGridSize;
		float searchRange = this.m_CurrentUnitParam.m_AttackSearchRange * this.m_AppManagerInstance.OneGridSize;
		// Density is reset to 1 before the stop check, so it is reset even on steps when the unit
		// does not move.
		this.SetDensity(1f);
		if (this.m_Player.m_MoveStop)
		{
			return;
		}
		int moveMode = 2;
		if (this.IsKing() || this.IsHealer() || this.IsGuard())
		{
			moveMode = 0;
		}
		if (this.IsSkillUnit())
		{
			moveMode = 1;
		}
		if (this.IsBoss())
		{
			if (this.m_SceneBattleInstance.m_TagMatchBattle)
			{
				moveMode = 0;
			}
			if (this.IsKing() && this.IsBoss() && AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.EVENT_SARA)
			{
				moveMode = 2;
			}
		}
		if (moveMode == 0)
		{
			// While a commanded move is running, the destination is m_TargetPos. Arrival is tested
			// against the position at the start of the step, and on arrival the command is cleared
			// and its marker deleted.
			if (this.m_MoveControlExecFlag)
			{
				pos = this.m_TargetPos;
				if (Util.feq(this.m_Pos.x, this.m_TargetPos.x) && Util.feq(this.m_Pos.y, this.m_TargetPos.y))
				{
					this.m_TargetPos = this.m_Pos;
					this.m_MoveControlExecFlag = false;
					this.m_FirstMoveEndFlag = true;
					this.DeleteTargetPosMark();
				}
			}
			if (!this.m_MoveControlExecFlag)
			{
				if (this.m_DebugAttack)
				{
					this.SetAttackState();
					this.m_AttackPos = this.m_Pos;
				}
			}
			else if (AppGlobalParam.m_UserMoveAttackFlag)
			{
				// While a commanded move is still running and the global flag is set, the unit
				// picks the nearest valid unit within attackRange, not searchRange. Distance is
				// measured centre to centre minus the target's hit size. Healers get a further
				// reduction clamped at 0, so at equal range a healer wins. A confused unit
				// searches its own team. m_TargetUnit is not cleared beforehand, so an earlier
				// target stays if nothing is in range.
				float nearestDistance = 9.999999E+06f;
				List<Battle_StageUnit> list;
				if (this.IsConfusion())
				{
					list = this.m_Player.GetMyTeam().GetBattleUnitList();
				}
				else
				{
					list = this.m_Player.GetOpponentTeam().GetBattleUnitListPlusConfusion();
				}
				for (int i = 0; i < list.Count; i++)
				{
					Battle_StageUnit battle_StageUnit = list[i];
					if (!(battle_StageUnit == this))
					{
						if (!battle_StageUnit.IsSkillUnit())
						{
							if (battle_StageUnit.IsNormalStatus())
							{
								if (!battle_StageUnit.IsStone() && !battle_StageUnit.IsGhost())
								{
									float distance = Util.CalcVec2Length(GetPosition(), battle_StageUnit.GetPosition()) - battle_StageUnit.m_CurrentUnitParam.m_HitCollisionSize;
									bool flag = true;
									if (battle_StageUnit.IsHealer())
									{
										distance -= AppGlobalParam.m_HealerAdjustLength;
										if (distance < 0f)
										{
											distance = 0f;
										}
									}
									if (distance < attackRange && distance < nearestDistance && flag)
									{
										this.m_TargetUnit = battle_StageUnit;
										nearestDistance = distance;
									}
								}
							}
						}
					}
				}
				if (this.m_TargetUnit)
				{
					// If the attack wait has not run out, the unit only turns to face the target.
					// Atan2(x, y) measures the angle from +y: a target straight to the right, (1,
					// 0), gives 90°.
					if (this.m_AttackWaitTime <= 0f)
					{
						this.SetAttackState();
						this.m_AttackPos = this.m_Pos;
						if (this.m_FirstAttackUnit == null)
						{
							this.m_FirstAttackUnit = this.m_TargetUnit;
						}
					}
					else
					{
						Vector2 a = this.m_TargetUnit.GetPosition() - this.GetPosition();
						Vector2 normalized = a.normalized;
						float rotate = Mathf.Atan2(normalized.x, normalized.y) * 180f / Mathf.PI;
						this.m_StageUnitAnimI.SetRotateFix(rotate);
					}
				}
			}
		}
		else if (moveMode == 1)
		{
			// Skill units switch straight to attacking with no wait, at their current position.
			this.SetAttackState();
			this.m_AttackWaitTime = 0f;
			this.m_AttackPos = this.m_Pos;
		}
		else
		{
			if (this.m_CurrentUnitParam.m_SecondAttackType == SecondAttackType.SECOND_ATTACK_RUSH && this.m_RushTimming > 0f)
			{
				// When the rush countdown crosses zero, it is clamped to exactly 0. The speed
				// multiplier below tests for exactly 0, and the rush aura is created only on that
				// one crossing.
				this.m_RushTimming -= this.m_AppManagerInstance.FixedDeltaTime;
				if (this.m_RushTimming <= 0f)
				{
					this.m_RushTimming = 0f;
					this.m_RushAttackFlag = true;
					this.m_RushAura = this.CreateSkill(SkillType.EF_RUSH_AURA, this, null, this.GetViewPosition(), this.m_CurrentUnitParam.m_AttackDamageRange, this.m_CurrentUnitParam.m_AttackThrowSpeed, false);
				}
			}
			Battle_StageUnit targetUnit = this.GetTargetUnit();
			// With no target, a silence balloon is shown and the method returns, so no
			// destination, speed or movement is computed this step. The stored reference keeps a
			// second balloon from being created on later steps.
			if (targetUnit == null)
			{
				if (this.m_DontMoveFukidashi == null)
				{
					Vector3 pos2 = new Vector3(0f, 0f, 0f);
					this.m_DontMoveFukidashi = this.CreateEffectOneShot(this.m_StatusHp.gameObject.transform.parent, "state_silence01a", pos2);
				}
				return;
			}
			// Once a target exists again, the balloon is told to play its end animation and the
			// reference is dropped, so it can be created again later.
			if (this.m_DontMoveFukidashi)
			{
				this.m_DontMoveFukidashi.GetComponent<Animator>().SetBool("end", true);
				this.m_DontMoveFukidashi = null;
			}
			// Priority for the chase target: a heal unit comes first, then the stored
			// m_TargetUnit, then the unit returned by GetTargetUnit.
			if (this.m_TargetHealUnit != null)
			{
				this.m_TargetUnit = this.m_TargetHealUnit;
			}
			if (this.m_TargetUnit != null && this.m_TargetUnit != targetUnit)
			{
				targetUnit = this.m_TargetUnit;
			}
			// The unit heads straight for the target when it flies or when the ground check
			// between the two positions returns false. Otherwise it follows waypoints from
			// GetNextPointPostion.
			if (this.IsFlyUnit() || !this.m_Player.GetScene().CheckGroundCollisionSize(this.GetPosition().x, this.GetPosition().y, targetUnit.GetPosition().x, targetUnit.GetPosition().y, this.m_CurrentUnitParam.m_CollisionSize))
			{
				if (this.IsFlyUnit())
				{
					pos = targetUnit.GetPosition();
				}
				else
				{
					// A ground unit first lines up on the target's y at its own x. Example: self
					// at (0, 0), target at (2, 4) with hit size 0.5. The distance to (0, 4) is 4 -
					// 0.5 = 3.5, which is more than 1.5, so the unit heads to (0, 4) before
					// closing in x.
					Vector2 myPos = this.GetPosition();
					Vector2 levelPoint = targetUnit.GetPosition();
					levelPoint.x = myPos.x;
					Vector2 toLevel = myPos - levelPoint;
					if (toLevel.magnitude - targetUnit.m_CurrentUnitParam.m_HitCollisionSize > 1.5f)
					{
						pos = levelPoint;
					}
					else
					{
						pos = targetUnit.GetPosition();
					}
				}
				// If the unit barely moved since the last step, the destination is rotated 5°
				// about the world origin: -5° for odd unit IDs and +5° for even ones. This lets
				// units that block each other slide apart.
				if (Mathf.Abs(this.m_OldPos.x - this.m_Pos.x) < 0.001f && Mathf.Abs(this.m_OldPos.y - this.m_Pos.y) < 0.001f && this.m_CurrentUnitParam.m_MoveSpeed >= 0f)
				{
					pos = Quaternion.Euler(0f, 0f, 5f * ((this.m_CurrentUnitParam.m_UnitID % 2 != 0) ? -1f : 1f)) * pos;
				}
				this.m_OldPos = this.m_Pos;
			}
			else
			{
				Vector3 position = targetUnit.GetPosition();
				float groundCollisionHeightMax = this.m_SceneBattleInstance.GetGroundCollisionHeightMax();
				// If the target lies beyond the ground collision height band, the waypoint search
				// aims at x = 0 instead of the target's x.
				if (position.y >= groundCollisionHeightMax || position.y <= -groundCollisionHeightMax)
				{
					position.x = 0f;
				}
				// The waypoint is recomputed only when the counter reaches 0. It is then set to 10
				// and decremented once per step, so a path search runs on every 11th step and the
				// cached waypoint is used in between.
				if (this.m_NextPositionCounter <= 0)
				{
					this.m_NextPosition = this.m_Player.GetScene().GetNextPointPostion(this.GetPosition(), position, this.m_CurrentUnitParam.m_CollisionSize);
					pos = this.m_NextPosition;
					this.m_NextPositionCounter = 10;
				}
				else
				{
					pos = this.m_NextPosition;
					int nextPositionCounter = this.m_NextPositionCounter;
					this.m_NextPositionCounter = nextPositionCounter - 1;
				}
			}
			if (this.IsBoss())
			{
				// Boss move type 1 replaces every destination chosen above with the table path.
				// Other types keep the chase destination.
				int bossMoveType = this.m_BossMoveType;
				if (bossMoveType != 0 && bossMoveType == 1)
				{
					pos = this.GetTableBossMove();
				}
			}
			if (this.m_AppManagerInstance.isUnitDebugMode)
			{
				int debugMode = this.m_DebugMode;
				// Debug modes: 1 holds position, 2 walks to a debug point and jumps back to the
				// start on arrival, and 3 resets to the start once the unit passes the target's y.
				// The direction of that test depends on the field side.
				if (debugMode != 0)
				{
					if (debugMode == 1)
					{
						pos.x = this.GetPosition().x;
						pos.y = this.GetPosition().y;
					}
					else if (debugMode == 2)
					{
						pos = this.m_DebugTargetPos;
						if (Mathf.Abs(this.m_Pos.x - this.m_DebugTargetPos.x) < 0.01f && Mathf.Abs(this.m_Pos.y - this.m_DebugTargetPos.y) < 0.01f)
						{
							this.m_Pos.x = this.m_DebugStartPos.x;
							this.m_Pos.y = this.m_DebugStartPos.y;
						}
					}
					else if (debugMode == 3)
					{
						bool flag2 = false;
						if (this.m_Player.GetFieldSide() == eFieldSide.UP)
						{
							if (this.GetPosition().y > this.m_DebugTargetPos.y)
							{
								flag2 = true;
							}
						}
						else if (this.GetPosition().y < this.m_DebugTargetPos.y)
						{
							flag2 = true;
						}
						if (flag2)
						{
							this.m_Pos.x = this.m_DebugStartPos.x;
							this.m_Pos.y = this.m_DebugStartPos.y;
						}
					}
				}
			}
			// A new target is taken from units inside the search range (searchRange), not the attack
			// range.
			if (this.m_TargetUnit == null)
			{
				// Filters applied before distance is compared: self, skill units, units not in
				// normal status, flying units for OPPONENT_ONLY attackers, anything other than
				// king, healer, guard or tower for KING attackers, kings for heal units, and stone
				// or ghost units. The healer reduction is applied only after the range test, so it
				// never widens the search range.
				float nearestDistance = 9.999999E+06f;
				List<Battle_StageUnit> list2;
				if (this.IsConfusion())
				{
					list2 = this.m_Player.GetMyTeam().GetBattleUnitList();
				}
				else
				{
					list2 = this.m_Player.GetOpponentTeam().GetBattleUnitListPlusConfusion();
				}
				Battle_StageUnit battle_StageUnit2 = null;
				for (int j = 0; j < list2.Count; j++)
				{
					Battle_StageUnit battle_StageUnit3 = list2[j];
					if (!(battle_StageUnit3 == this))
					{
						if (!battle_StageUnit3.IsSkillUnit())
						{
							if (battle_StageUnit3.IsNormalStatus())
							{
								if (this.GetAttackType() != AttackType.OPPONENT_ONLY || !battle_StageUnit3.IsFlyUnit())
								{
									if (this.GetAttackType() != AttackType.KING || battle_StageUnit3.IsKing() || battle_StageUnit3.IsHealer() || battle_StageUnit3.IsGuard() || battle_StageUnit3.IsTowerUnit())
									{
										if (!this.IsHealUnit() || !battle_StageUnit3.IsKing())
										{
											if (!battle_StageUnit3.IsStone() && !battle_StageUnit3.IsGhost())
											{
												float distance = Util.CalcVec2Length(GetPosition(), battle_StageUnit3.GetPosition()) - battle_StageUnit3.m_CurrentUnitParam.m_HitCollisionSize;
												bool flag3 = true;
												if (distance < searchRange)
												{
													if (battle_StageUnit3.IsHealer())
													{
														distance -= AppGlobalParam.m_HealerAdjustLength;
														if (distance < 0f)
														{
															distance = 0f;
														}
													}
													if (distance < nearestDistance && flag3)
													{
														// During a confusion tap attack, a confused enemy is
														// kept only as a fallback. nearestDistance is still lowered, so
														// only units closer than that one can become the
														// main target.
														if (battle_StageUnit3.IsConfusion() && this.m_SpecialTapSkillAttackTime > 0f && this.m_SpecialTapSkillAttackType == TapSkillType.TAP_SKILL_CONFUSION_ATTACK)
														{
															battle_StageUnit2 = battle_StageUnit3;
														}
														else
														{
															this.m_TargetUnit = battle_StageUnit3;
														}
														nearestDistance = distance;
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
				// The confused fallback is used only when no other unit became the main target.
				if (this.m_TargetUnit == null && battle_StageUnit2 != null)
				{
					this.m_TargetUnit = battle_StageUnit2;
				}
			}
			else if (this.m_TargetUnit == this.m_TargetHealUnit)
			{
				// When heading back to a heal unit, healing starts once the unit is within that
				// unit's second-attack range. With m_TapFlag set, the heal timers are set again on
				// every step while in range. Once HP is full, the timers are cleared and the
				// target, the heal unit and the tap flag are all dropped.
				float targetDistance = Util.CalcVec2Length(this.GetPosition(), this.m_TargetUnit.GetPosition()) - this.m_TargetUnit.m_CurrentUnitParam.m_HitCollisionSize;
				float secondAttackRange = this.m_TargetUnit.m_CurrentUnitParam.m_SecondAttackRange * this.m_AppManagerInstance.OneGridSize;
				if (targetDistance < secondAttackRange)
				{
					if (this.m_TapFlag && this.m_TargetUnit.m_CurrentUnitParam.m_SecondAttackType == SecondAttackType.EF_SECOND_ATTACK_RETURN_HEAL_ATTACKPOWERUP)
					{
						this.SetDyingAttackPowerUpTime(this.m_TargetUnit.m_CurrentUnitParam.m_SecondAttackReturnHealTime, this.m_TargetUnit.m_CurrentUnitParam.m_SecondAttackReturnHealTiming, this.m_TargetUnit.m_CurrentUnitParam.m_SecondAttackReturnHealValue, this.m_TargetUnit.m_CurrentUnitParam.m_SecondAttackReturnPowerupValue, this.m_TargetUnit.m_CurrentUnitParam.m_SecondAttackReturnPowerupValue);
						this.SetHealTime(this.m_TargetUnit.m_CurrentUnitParam.m_SecondAttackReturnHealTime, this.m_TargetUnit.m_CurrentUnitParam.m_SecondAttackReturnHealTiming, this.m_TargetUnit.m_CurrentUnitParam.m_SecondAttackReturnHealValue);
					}
					if (this.m_TapFlag && this.m_TargetUnit.m_CurrentUnitParam.m_SecondAttackType == SecondAttackType.EF_SECOND_ATTACK_RETURN_HEAL)
					{
						this.SetHealTime(this.m_TargetUnit.m_CurrentUnitParam.m_SecondAttackReturnHealTime, this.m_TargetUnit.m_CurrentUnitParam.m_SecondAttackReturnHealTiming, this.m_TargetUnit.m_CurrentUnitParam.m_SecondAttackReturnHealValue);
					}
					if (this.m_HpNow == this.m_HpMax)
					{
						if (this.m_TargetUnit.m_CurrentUnitParam.m_SecondAttackType == SecondAttackType.EF_SECOND_ATTACK_RETURN_HEAL_ATTACKPOWERUP)
						{
							this.DyingAttackPowerUpTimeClear();
						}
						if (this.m_TargetUnit.m_CurrentUnitParam.m_SecondAttackType == SecondAttackType.EF_SECOND_ATTACK_RETURN_HEAL)
						{
							this.HealClear();
						}
						this.m_TargetUnit = null;
						this.m_TargetHealUnit = null;
						this.m_TapFlag = false;
					}
				}
			}
			else
			{
				// With an existing ordinary target, the unit switches to attack only when the
				// target is in attack range and m_DebugAttack is set.
				float targetDistance = Util.CalcVec2Length(this.GetPosition(), this.m_TargetUnit.GetPosition()) - this.m_TargetUnit.m_CurrentUnitParam.m_HitCollisionSize;
				if (targetDistance < attackRange && this.m_DebugAttack)
				{
					this.SetAttackState();
					this.m_AttackPos = this.m_Pos;
					if (this.m_FirstAttackUnit == null)
					{
						this.m_FirstAttackUnit = this.m_TargetUnit;
					}
				}
			}
		}
		// Speed starts as move speed × grid size × global adjust. The rush multiplier applies only
		// after the rush has fired (timer exactly 0). Poison takes the place of the first
		// speed-down factor, but the second speed-down check applies in any case. Example: with
		// speed-down 0.5, the factor is 0.25 without poison and 0.6 × 0.5 = 0.3 with poison.
		float d = this.m_CurrentUnitParam.m_MoveSpeed * this.m_AppManagerInstance.OneGridSize * this.m_AppManagerInstance.m_MoveSpeedAdjust;
		if (this.m_CurrentUnitParam.m_SecondAttackType == SecondAttackType.SECOND_ATTACK_RUSH && this.m_RushTimming == 0f)
		{
			d *= this.m_CurrentUnitParam.m_SecondAttackSpeedValue;
		}
		if (this.IsPoison())
		{
			d *= 0.6f;
		}
		else if (this.IsSpeedDown())
		{
			d *= this.m_SpeedDownValue;
		}
		if (this.IsFreeze())
		{
			d *= this.m_FreezeValue;
		}
		if (this.IsSpeedUp())
		{
			d *= this.m_SpeedUpValue;
		}
		if (this.IsSpeedDown())
		{
			d *= this.m_SpeedDownValue;
		}
		if (this.m_CollisionScale < 1f)
		{
			// A unit with a collision scale below 1 has its destination rotated about the origin
			// by an angle that swings between -4.5° and +4.5° once per second of Time.time.
			float angle = Mathf.Sin(6.2831855f * Time.time * 1f) * 4.5f;
			pos = Quaternion.Euler(0f, 0f, angle) * pos;
		}
		// Movement needs a positive speed and a unit that is not a tower (a king tower may move).
		// Otherwise the unit only faces forward: 0° on the UP side and 180° on the other side,
		// swapped when the scene is reversed.
		if (d > 0f && (!this.IsTowerUnit() || this.IsKing()))
		{
			this.UnitMoveCalc(this.m_Pos, pos, d, true);
		}
		else
		{
			bool reverseFlg = this.m_SceneBattleInstance.GetReverseFlg();
			int rotate2 = (!reverseFlg) ? 0 : 180;
			int rotate3 = (!reverseFlg) ? 180 : 0;
			this.m_StageUnitAnimI.SetRotateChange((this.m_Player.GetFieldSide() == eFieldSide.UP) ? rotate2 : rotate3);
		}
	}

		/// <summary>
		/// Moves the unit in a straight line from m_StartPos to m_TargetPos. The ground-track
		/// position is kept in m_MoveTargetNowPos, and an arc offset is added to the displayed
		/// m_Pos. num5 comes from the fraction of the distance covered (num4 / num3) through
		/// Util.SinEx of 180 times that fraction.
		/// </summary>
		private void UnitMoveTargetExec()
	{
		// The scale animation object is activated for every unit except kings, guards and healers.
		if (!this.IsKing() && !this.IsGuard() && !this.IsHealer())
		{
			this.m_SprCharaScaleAnim.SetActive(true);
		}
		Vector3 pos = this.m_Pos;
		this.SetDensity(1f);
		Vector2 a = this.m_StartPos;
		Vector2 a2 = this.m_TargetPos;
		Vector2 v = this.m_MoveTargetNowPos;
		float num3 = (a2 - a).magnitude;
		float num4 = (v - a).magnitude;
		float num5 = Util.SinEx(180f * (num4 / num3));
		// The arc value is computed before the stop check, but when movement is stopped nothing
		// uses it.
		if (this.m_Player.m_MoveStop)
		{
			return;
		}
		pos = this.m_TargetPos;
		// On reaching the target point, a missile damage skill is created for the two listed unit
		// IDs, and the unit hides and kills itself with damage of HpMax + 1. m_HideFlg ensures
		// this runs only once.
		if (Util.feq(this.m_MoveTargetNowPos.x, this.m_TargetPos.x) && Util.feq(this.m_MoveTargetNowPos.y, this.m_TargetPos.y))
		{
			this.m_TargetPos = this.m_Pos;
			this.m_MoveTargetNowPos = this.m_Pos;
			if (!this.m_HideFlg)
			{
				SkillType skillType = SkillType.NONE;
				int unitID = this.m_CurrentUnitParam.m_UnitID;
				if (unitID != 110001)
				{
					if (unitID == 110002)
					{
						skillType = SkillType.EF_PIZFER_MISSILE_DAMAGE;
					}
				}
				else
				{
					skillType = SkillType.EF_ROOT_MISSILE_DAMAGE;
				}
				if (skillType != SkillType.NONE)
				{
					this.CreateSkill(skillType, this, null, this.GetViewPosition(), this.m_CurrentUnitParam.m_AttackDamageRange, this.m_CurrentUnitParam.m_AttackThrowSpeed, false);
				}
				this.m_HideFlg = true;
				this.m_HideTimer = 0.15f;
				this.m_DeadAuraExec = false;
				this.SetDamage(this.GetUnitInfo().HpMax + 1f, true, true, false, true, true, this, this.m_CurrentUnitParam.m_UnitID);
			}
		}
		float d = this.m_CurrentUnitParam.m_MoveSpeed * this.m_AppManagerInstance.OneGridSize * this.m_AppManagerInstance.m_MoveSpeedAdjust;
		if (this.IsPoison())
		{
			d *= 0.6f;
		}
		else if (this.IsSpeedDown())
		{
			d *= this.m_SpeedDownValue;
		}
		if (this.IsFreeze())
		{
			d *= this.m_FreezeValue;
		}
		if (this.IsSpeedUp())
		{
			d *= this.m_SpeedUpValue;
		}
		if (this.IsSpeedDown())
		{
			d *= this.m_SpeedDownValue;
		}
		if (this.m_CollisionScale < 1f)
		{
			float angle = Mathf.Sin(6.2831855f * Time.time * 1f) * 4.5f;
			pos = Quaternion.Euler(0f, 0f, angle) * pos;
		}
		// m_Pos is replaced by the ground track before moving, so the previous step's arc offset
		// does not build up. After moving, the track is saved and the new offset is added.
		// Example: num5 = 1 raises the body by 0.5 and lowers the shadow to 0.023 - 0.5 = -0.477,
		// which keeps it on the ground.
		this.m_Pos = this.m_MoveTargetNowPos;
		this.UnitMoveCalc(this.m_Pos, pos, d, true);
		this.m_MoveTargetNowPos = this.m_Pos;
		this.m_Pos.y = this.m_Pos.y + num5 * 0.5f;
		Vector3 localPosition = this.m_SprShadow.transform.localPosition;
		localPosition.y = 0.023f - num5 * 0.5f;
		this.m_SprShadow.transform.localPosition = localPosition;
	}

		/// <summary>
		/// Moves the unit straight up toward y = 10. Physics is deleted from y = 5, and the unit is
		/// killed from y = 6.4. Both checks run before the stop check, so they apply even while
		/// movement is stopped.
		/// </summary>
		private void UnitEscapeExec()
	{
		Vector3 pos = this.m_Pos;
		pos.y = 10f;
		if (this.m_Pos.y >= 5f)
		{
			this.DeletePhysics();
		}
		if (this.m_Pos.y >= 6.4f)
		{
			this.m_DeadAuraExec = false;
			this.SetDamage(this.GetUnitInfo().HpMax + 1f, true, true, false, true, true, this, this.m_CurrentUnitParam.m_UnitID);
		}
		if (this.m_Player.m_MoveStop)
		{
			return;
		}
		// The speed uses the same modifier chain as normal movement, scaled by m_EscapeSpeed.
		float d = this.m_CurrentUnitParam.m_MoveSpeed * this.m_AppManagerInstance.OneGridSize * this.m_AppManagerInstance.m_MoveSpeedAdjust * this.m_EscapeSpeed;
		if (this.m_CurrentUnitParam.m_SecondAttackType == SecondAttackType.SECOND_ATTACK_RUSH && this.m_RushTimming == 0f)
		{
			d *= this.m_CurrentUnitParam.m_SecondAttackSpeedValue;
		}
		if (this.IsPoison())
		{
			d *= 0.6f;
		}
		else if (this.IsSpeedDown())
		{
			d *= this.m_SpeedDownValue;
		}
		if (this.IsFreeze())
		{
			d *= this.m_FreezeValue;
		}
		if (this.IsSpeedUp())
		{
			d *= this.m_SpeedUpValue;
		}
		if (this.IsSpeedDown())
		{
			d *= this.m_SpeedDownValue;
		}
		if (this.m_CollisionScale < 1f)
		{
			float angle = Mathf.Sin(6.2831855f * Time.time * 1f) * 4.5f;
			pos = Quaternion.Euler(0f, 0f, angle) * pos;
		}
		if (d > 0f && (!this.IsTowerUnit() || this.IsKing()))
		{
			this.UnitMoveCalc(this.m_Pos, pos, d, true);
		}
	}

		private void JumpDivision()
	{
		this.CreateEffectOneShot(null, "tap_jump_skill01a", this.GetViewPosition());
		int unitID = this.m_CurrentUnitParam.m_UnitID;
		// The unit's entry info is looked up among entry units first and then sub units. It is
		// used only to get the division layout, because each spawned unit uses the layout's
		// m_SubInfo.
		UNIT_INFO unit_INFO = this.m_Player.GetEntryUnit(unitID);
		if (unit_INFO == null)
		{
			unit_INFO = this.m_Player.GetEntrySubUnit(unitID);
		}
		PutPositionInfo putPositionDivInfo = this.m_Player.GetPutPositionDivInfo(Vector3.zero, unit_INFO);
		for (int i = 0; i < putPositionDivInfo.m_Pos.Count; i++)
		{
			Vector3 pos = putPositionDivInfo.m_Pos[i].m_Pos;
			unit_INFO = putPositionDivInfo.m_SubInfo;
			if (this.m_SceneBattleInstance.GetReverseFlg())
			{
				pos.x *= -1f;
				pos.y *= -1f;
			}
			if (this.m_Player.GetFieldSide() == eFieldSide.BACK)
			{
				pos.x *= -1f;
				pos.y *= -1f;
			}
			pos += this.GetViewPosition();
			this.m_Player.SyncAddStageUnit(unit_INFO, pos, true, i == 0, 1f, 0, true, null);
		}
		// After spawning, the original unit hides and kills itself.
		this.m_HideFlg = true;
		this.m_HideTimer = 0.15f;
		this.CreateEffectOneShot(null, "tap_division_skill01a", this.GetViewPosBody());
		this.m_DeadAuraExec = false;
		this.SetDamage(this.GetUnitInfo().HpMax + 1f, true, true, false, true, true, this, this.m_CurrentUnitParam.m_UnitID);
	}

		private void UnitJumpExec()
	{
		Vector3 v = this.m_JumpEndPos;
		Vector2 jump = this.m_JumpEndPos - this.m_JumpStartPos;
		Vector2 direction = jump.normalized;
		float jumpLength = jump.magnitude;
		// A zero-length jump gets a length of 1 to avoid dividing by zero. Its direction stays the
		// zero vector, and remaining is 0, so the jump ends on the first step.
		if (jumpLength == 0f)
		{
			jumpLength = 1f;
		}
		// Distance per call is the length divided by the jump time and split into 30 parts.
		// Example: length 3 and JumpTimeMax 0.5 give 3 / 0.5 / 30 = 0.2.
		float speed = jumpLength / this.m_JumpTimeMax / 30f;
		if (speed > 0f)
		{
			this.UnitJumpCalc(this.m_Pos, v, direction, speed, true);
		}
		this.m_JumpTime -= this.m_AppManagerInstance.FixedDeltaTime;
		Vector2 pos = this.m_Pos;
		Vector2 toEnd = this.m_JumpEndPos - pos;
		float remaining = toEnd.magnitude;
		// progress is the fraction of the jump done.
		float progress = 1f - remaining / jumpLength;
		float exponent = 1.5f;
		// Height example: at progress = 0.5, sin = 1, so (1 - 0^1.5) * JumpHeight * 0.5 = JumpHeight *
		// 0.5. At 0 and 1 the height is 0.
		float height = (1f - Mathf.Pow(1f - Mathf.Sin(Mathf.PI * progress), exponent)) * (this.m_JumpHeight * progress);
		this.m_StageUnitAnimI.SetJumpHeight(height);
		if (this.m_DashJumpAura != null)
		{
			Vector3 viewPosBody = this.GetViewPosBody();
			viewPosBody.y -= this.m_StageUnitAnimI.GetAdjY();
			this.m_DashJumpAura.transform.localPosition = viewPosBody;
		}
		// The jump ends on arrival or when its timer runs out. The unit returns to MOVE and ground
		// physics, and keeps its target only under provocation. m_JumpNextSkill picks the landing
		// action; values outside 0 to 3 do nothing.
		if (remaining < 0.0001f || this.m_JumpTime <= 0f)
		{
			this.SetMoveState();
			this.m_StageUnitAnimI.SetJumpHeight(0f);
			if (!this.IsProvocation())
			{
				this.m_TargetUnit = null;
			}
			this.SetPhysicsObject(this.m_CurrentUnitParam, false, MoveType.GROUND, true);
			switch (this.m_JumpNextSkill)
			{
			case 0:
				this.CreateEffectOneShot(null, "tap_jump_skill01a", this.GetViewPosition());
				break;
			case 1:
				this.CreateSkill(SkillType.EF_TAP_SKILL_JUMP_ATTACK, this, null, this.GetViewPosition(), this.m_CurrentUnitParam.m_TapSkillAttackDamageRange, 0f, false);
				break;
			case 2:
				this.JumpDivision();
				break;
			case 3:
				this.CreateSkill(SkillType.EF_TAP_SKILL_JUMP_ATTACK2, this, null, this.GetViewPosition(), this.m_CurrentUnitParam.m_TapSkillAttackDamageRange, 0f, false);
				break;
			}
			if (this.m_DashJumpAura != null)
			{
				this.m_DashJumpAura.GetComponent<Animator>().SetBool("end", true);
			}
		}
	}

		private void UnitDashExec()
	{
		Vector3 v = this.m_DashEndPos;
		Vector2 vector = this.m_DashEndPos - this.m_DashStartPos;
		Vector2 normalized = vector.normalized;
		float magnitude = vector.magnitude;
		if (magnitude == 0f)
		{
			magnitude = 1f;
		}
		// Uses the same per-call distance formula as the jump, with the same zero-length guard.
		float num = magnitude / this.m_DashTimeMax / 30f;
		if (num > 0f)
		{
			this.UnitDashCalc(this.m_Pos, v, normalized, num, true);
		}
		this.m_DashTime -= this.m_AppManagerInstance.FixedDeltaTime;
		Vector2 vector2 = this.m_Pos;
		Vector2 vector3 = this.m_DashEndPos - vector2;
		float magnitude2 = vector3.magnitude;
		bool flag = false;
		// The dash stops early as soon as any opponent that is not a skill, flying or ghost unit
		// comes within the unit's own attack range.
		List<Battle_StageUnit> battleUnitList = this.m_Player.GetOpponentTeam().GetBattleUnitList();
		for (int i = 0; i < battleUnitList.Count; i++)
		{
			Battle_StageUnit battle_StageUnit = battleUnitList[i];
			if (!battle_StageUnit.IsSkillUnit())
			{
				if (!battle_StageUnit.IsFlyUnit())
				{
					if (!battle_StageUnit.IsGhost())
					{
						if (Util.CalcVec2Length(this.GetPosition(), battle_StageUnit.GetPosition()) - battle_StageUnit.m_CurrentUnitParam.m_HitCollisionSize < this.m_CurrentUnitParam.m_AttackRange * this.m_AppManagerInstance.OneGridSize)
						{
							flag = true;
							break;
						}
					}
				}
			}
		}
		// However the dash ends (arrival, timeout or contact), the unit returns to MOVE, its
		// looping aura is stopped, and the dash attack skill is created.
		if (magnitude2 < 0.0001f || this.m_DashTime <= 0f || flag)
		{
			this.SetMoveState();
			if (this.m_DashAura)
			{
				this.m_DashAura.DelLoopEffect();
			}
			this.CreateSkill(SkillType.EF_TAP_SKILL_DASH_ATTACK, this, null, this.GetViewPosition(), this.m_CurrentUnitParam.m_TapSkillAttackDamageRange, 0f, false);
		}
	}
}
