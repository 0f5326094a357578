/*
 * Runs battle-scene housekeeping and the tutorial's command set. Each frame, ExecScene waits until
 * every player has finished setup, then starts the sync manager once and binds each player to its
 * sync player. After that it handles resending of setup data, the slow-network indicator and
 * disconnect errors. UpdateCollisionScale shrinks and regrows own-team unit collision radii. The
 * tutorial commands mostly flip flags on the first FRONT player and its units. They also fill the
 * four-entry m_MaskControl array, which TutorialMaskUpdate pushes to the TutorialMask2D component
 * along with a faded alpha.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using SimpleSync;

public partial class Scene_Battle : SingletonSceneBase<Scene_Battle>
{
	// ユニットが集まった時に自動で小さくして押し出す
	public void UpdateCollisionScale()
	{
		// When the global switch is off, no unit's scale changes, so shrunk units stay shrunk.
		if (!AppGlobalParam.m_EnableCollisionScale) return;

		// 自軍をチェック
		List<Battle_StageUnit> list = m_MyTeam.GetBattleUnitList();
		// Only m_MyTeam is scanned, and each unit is compared against every other unit in the same
		// list.
		for (int i = 0; i < list.Count; ++i)
		{
			Battle_StageUnit target = list[i];

			bool shrinkDo = false;
			// King units never shrink or regrow; their scale is left untouched.
			if(!target.IsKing())
			{
				Vector2 targetPos = target.GetViewPosition();
				// The effective radius is collision size × current scale × 1.2 margin; for
				// example, size 10 at scale 1 gives 12.
				float targetSize = target.GetUnitParamCalc().m_CollisionSize * target.m_CollisionScale*1.2f;
				// Only a moving unit can shrink; a unit in any other state always goes to the
				// regrow branch.
				if (target.m_State == Battle_StageUnit.eState.MOVE)
				{
					for (int j = 0; j < list.Count; ++j)
					{
						if(i!=j)
						{
							Battle_StageUnit other = list[j];
							// A moving neighbour counts as an obstacle only if it is a tower,
							// guard or healer, so two ordinary moving units never shrink each
							// other.
							if(other.m_State != Battle_StageUnit.eState.MOVE || other.IsTowerUnit() || other.IsGuard() || other.IsHealer())
							{
								Vector2 otherPos = other.GetViewPosition();
								float otherSize = other.GetUnitParamCalc().m_CollisionSize * other.m_CollisionScale*1.2f;

								float distance = (targetPos - otherPos).magnitude;
								// A negative or zero gap means the circles touch or overlap; for
								// example, radii 12 and 12 at distance 20 give 20 - 24 = -4, so
								// the unit shrinks.
								if (distance - targetSize - otherSize <= 0)
								{
									shrinkDo = true;
									// One overlap is enough, so the scan of other units stops
									// here.
									break;
								}
							}
						}

					}
				}

				if (shrinkDo)
				{
					// Shrinking is 10% per call; from 1.0, the scale is about 0.109 after 21 calls
					// and about 0.098 after 22, which triggers the snap below.
					target.m_CollisionScale *= 0.9f;

					if (target.m_CollisionScale < 0.1f)
					{
						// Snapping to zero removes the radius entirely; regrowth then restarts
						// from _m_scl_min.
						target.m_CollisionScale = 0f;
					}
				}
				else
				{
					if (target.m_CollisionScale < 1f)
					{
						// Zero multiplied by any factor stays zero, so the scale is reseeded
						// before multiplying.
						if (target.m_CollisionScale == 0)
						{
							target.m_CollisionScale = _m_scl_min;
						}
						// Regrowth is geometric by _m_scl_plus per call, clamped at 1 below; the
						// debug node is refreshed only on this regrow path.
						target.m_CollisionScale *= _m_scl_plus;
						target.RefrashDebugNode(bDebugUnitFlag);
						if (target.m_CollisionScale > 1f)
						{
							target.m_CollisionScale = 1f;
						}
					}

				}
			}

		}
	}

	/// <summary>
	/// Registered by ExecScene as the sync info callback; each call appends the current battle
	/// time, so the list holds one entry per call.
	/// </summary>
	public void SyncCallback()
	{
		// ここが１回でも呼ばれているなら、ネットワークバトル中ということなので
		// 今のバトル経過時間を記録しておく(リザルト等用)
		SingletonMonoBehaviour<AppManager>.Instance.GetBattleInfoStage().m_SyncError.Add(SingletonMonoBehaviour<AppManager>.Instance.GetBattleInfoStage().m_BattleTime);
	}

	/// <summary>
	/// Registered as the sync disconnect-info callback; it only raises the stage flag and takes no
	/// other action.
	/// </summary>
	public void SyncDisconnectCallback()
	{
		// ネットワークバトルかつ、通信断でデータが飛ぶ系のバトルの場合は
		SingletonMonoBehaviour<AppManager>.Instance.GetBattleInfoStage().m_SyncDisconnect = true;
	}

	// 通信タイムアウトした時
	public void SyncTimeOutCallback()
	{
		// 対戦相手が人間の場合はCPUに切り替える
		foreach (var player in m_PlayerFromNo)
		{
			// The local player is never converted, and only HUMAN players become CPU; CPU players
			// are left as they are.
			if (m_MyPlayer.GetPlayerNo() != player.GetPlayerNo() && player.GetPlayerType() == eGameMode.HUMAN)
			{
				player.SetPlayerType(eGameMode.CPU);
			}
		}
	}

	/// <summary>
	/// ExecScene calls this every frame while an error player exists; m_ErrorDisconnectMode makes
	/// the window open only once.
	/// </summary>
	public void DisconnectMessage()
	{
		if (!m_ErrorDisconnectMode)
		{
			// PRACTICE, STORY, EVENT_SARA and TUTORIAL open the pause window, and the other listed
			// types open the end window; an unlisted type opens nothing but still sets the flag
			// below.
			switch (AppManager.GameData.GetBattleRoom().m_BattleType)
			{
				case eBattleType.PRACTICE:
					ResumeWindowBattlePause();
					break;
				case eBattleType.STORY:
					ResumeWindowBattlePause();
					break;
				case eBattleType.ARENA:
					ResumeWindowBattleEnd();
					break;
				case eBattleType.FRIEND_SINGLE:
					ResumeWindowBattleEnd();
					break;
				case eBattleType.FRIEND_MULTI:
					ResumeWindowBattleEnd();
					break;
				case eBattleType.FREE_MULTI:
					ResumeWindowBattleEnd();
					break;
				case eBattleType.TOURNAMENT:
					ResumeWindowBattleEnd();
					break;
				case eBattleType.LIMITED_EVENT:
					ResumeWindowBattleEnd();
					break;
				case eBattleType.EVENT_SARA:
					ResumeWindowBattlePause();
					break;
				case eBattleType.TUTORIAL:
					ResumeWindowBattlePause();
					break;
			}

			m_ErrorDisconnectMode = true;
		}
	}

	/// <summary>
	/// Called each frame from ExecScene while setup is unfinished; _str is used only in the log
	/// line.
	/// </summary>
	public void MatchingTimeout(string _str)
	{
		if (!m_MatchingTimeoutFlag)
		{
			float limit = m_MatchingTimeoutLimit;
			if (AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.FREE_MULTI || AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.FRIEND_MULTI)
			{
				// Multi-player room types wait four times as long; for example, a limit of 30
				// becomes 120.
				limit *= 4.0f;
			}

			if (m_MatchingTimeoutTime >= limit)
			{
				Debug.Log("MatchingTimeout!:" + _str);
				m_MatchingTimeoutFlag = true;
				// The flag is set before End, so later frames skip this block and End is called
				// once.
				End();
			}
		}
	}

	protected override void ExecScene()
	{
		if (m_SyncStarted == false)
		{
			// Returning here keeps the sync start, resend, network indicator and error check from
			// running until all players have finished setup.
			if (CheckBattleSetupFinishAllPlayer() == false)
			{
				MatchingTimeout("CheckBattleSetupFinishAllPlayer");
				return;
			}

			if (AppGlobalParam.m_SinglePlay)
			{
				// In single play a random seed is set through SetSeed before SyncStart is handed
				// the room's m_Seed.
				int seed = UnityEngine.Random.Range(0, int.MaxValue);
				AppManager.GameData.SetSeed(seed);
			}

			SimpleSyncManager.Instance.SyncStart(AppManager.GameData.GetBattleRule().m_PlayerNum_Total,
				AppManager.GameData.GetBattleRoom().m_Seed, SingletonMonoBehaviour<AppManager>.Instance.GetConnectManager().IsWatching());

			// コールバックをセット
			SimpleSyncManager.Instance.SetInfoCallback(SyncCallback);
			// All three callbacks are set right after SyncStart, before any rejoin or watch resync
			// below.
			SimpleSyncManager.Instance.SetInfoDisconnectCallback(SyncDisconnectCallback);
			SimpleSyncManager.Instance.SetTimeOutCallback(SyncTimeOutCallback);

			// For a rejoin, the order is: force the tick to m_ReStartTick, flag the rejoin,
			// announce REJOIN with our player number, run sync, then mark the rejoin complete.
			if (SingletonMonoBehaviour<AppManager>.Instance.GetConnectManager().IsRejoin() == true)
			{
				SimpleSyncManager.Instance.ForceTickChange(m_ReStartTick);

				SimpleSyncManager.Instance.SetRejoinFlag();
				
				RaiseEvent((byte)SimpleSyncManager.EventCode.REJOIN, m_MyPlayer.GetPlayerNo());

				SimpleSyncManager.Instance.RunSync();

				SimpleSyncManager.Instance.RejoinCompleteFlag();

				m_RejoinSetupFlag = 0;
			}

			// Watching follows the same steps but sends WATCH_REJOIN with 0 and does not call
			// RejoinCompleteFlag; if both checks are true, both blocks run.
			if (SingletonMonoBehaviour<AppManager>.Instance.GetConnectManager().IsWatching() == true)
			{
				SimpleSyncManager.Instance.ForceTickChange(m_ReStartTick);

				SimpleSyncManager.Instance.SetRejoinFlag();

				RaiseEvent((byte)SimpleSyncManager.EventCode.WATCH_REJOIN, 0);

				SimpleSyncManager.Instance.RunSync();

				m_RejoinSetupFlag = 0;
			}

			// There are two side indices; in a tag match the BACK side is skipped here. Sync
			// player numbers are the game player number + 1.
			for(int i=0;i<2;++i)
			{
				if(m_TagMatchBattle&&i==(int)eFieldSide.BACK)
				{
					continue;
				}
				foreach (var player in m_TeamFromSide[i].GetPlayerList())
				{
					player.m_SyncPlayer = SimpleSyncManager.Instance.GetPlayer(player.GetPlayerNo() + 1);
					if(!player.IsHuman())
					{
						// A non-human player is marked CPU on its sync player as well as in the
						// game.
						player.m_SyncPlayer.m_PlayerType = (int)eGameMode.CPU;
					}
				}
			}

			// In single-play tag matches, side index 1 is bound here; in networked tag matches it
			// stays unbound by this method.
			if(AppGlobalParam.m_SinglePlay && m_TagMatchBattle)
			{
				int i = 1;
				foreach (var player in m_TeamFromSide[i].GetPlayerList())
				{
					player.m_SyncPlayer = SimpleSyncManager.Instance.GetPlayer(player.GetPlayerNo() + 1);
					if (!player.IsHuman())
					{
						player.m_SyncPlayer.m_PlayerType = (int)eGameMode.CPU;
					}
				}


			}

			// The flag is set only after all bindings, so the whole setup block runs once.
			m_SyncStarted = true;
		}

		if (m_State >= eState.INIT_2 && m_ReSendMode)
		{
			// SendSetupUserData is expected to set m_SendEnd; resend mode ends only once a send
			// reports completion, otherwise it retries next frame.
			m_SendEnd = false;
			if (IsPlayer() == true)
			{
				SendSetupUserData();
			}

			if (m_SendEnd)
			{
				m_ReSendMode = false;
			}
		}

		
		// 回線が遅いか
		bool slowNetwork = (SimpleSyncManager.IsInstance() && SimpleSyncManager.Instance.IsUnstable() && (m_State == eState.INTRO ||
			m_State == eState.INTRO_END || m_State == eState.START || m_State == eState.MAIN));

		SetWifiStatus(slowNetwork);

		// 通信エラー
		if (SimpleSyncManager.IsInstance() && SimpleSyncManager.Instance.IsErrorPlayer())
		{
			// This runs every frame while the error persists; DisconnectMessage guards against
			// repeats.
			DisconnectMessage();
		}
	}

	public void TutorialFadeUpdate()
	{
		// Alpha moves 3 × FixedDeltaTime per call; for example, at 0.02 per step it moves 0.06.
		// Both checks run in the same call, and the result is clamped to [0, 1].
		float _fadeSpeed = 3.0f;

		if(m_TutorialFadeAlpha < m_TutorialFadeAlphaTarget)
		{
			m_TutorialFadeAlpha += AppManager.Instance.FixedDeltaTime * _fadeSpeed;
		}
		if(m_TutorialFadeAlpha > m_TutorialFadeAlphaTarget)
		{
			m_TutorialFadeAlpha -= AppManager.Instance.FixedDeltaTime * _fadeSpeed;
		}

		if(m_TutorialFadeAlpha < 0.0f)
		{
			m_TutorialFadeAlpha = 0.0f;
		}
		if(m_TutorialFadeAlpha > 1.0f)
		{
			m_TutorialFadeAlpha = 1.0f;
		}

		// The alpha is written to the mask component on every call, whether or not it changed.
		GetTutorialMask().GetComponent<TutorialMask2D>()._Alpha = m_TutorialFadeAlpha;
	}

	public void TutorialFadeIn()
	{
		m_TutorialFadeAlphaTarget = 1.0f;
	}
	public void TutorialFadeOut()
	{
		m_TutorialFadeAlphaTarget = 0.0f;
	}

	/// <summary>
	/// -1 in _deck or _side disables that lookup. If both are given and a unit is found, the unit
	/// position wins because it is computed last. If neither matches, the result is (0,0).
	/// </summary>
	public Vector2 TutorialGetObjPos(
		int _deck,
		int _side,int _id,int _uniqNo,
		float _x,float _y)
	{
		Vector2 _ret_pos = new Vector2(0.0f,0.0f);

		if(_deck != -1)
		{
			// Deck objects come only from the first FRONT player.
			var _obj = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide(eFieldSide.FRONT).GetPlayerList()[0].GetDeckSwipeObject(_deck);
			var _parent = _obj.transform.position;
			Vector3 _pos = GetStageLocalPosToWorld(_parent);
			// The deck path adds the screen adjustment to y; the unit path below does not.
			_pos.y += GetScreenAdj().y;
			_ret_pos.x = _pos.x + _x;
			_ret_pos.y = _pos.y + _y;
		}

		if(_side != -1)
		{
			var _side_id = (eFieldSide)_side;
			var _list = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide(_side_id).GetBattleUnitList();
			Battle_StageUnit _unit = null;
			for(int i=0;i<_list.Count;++i)
			{
				var _target_unit = _list[i];
				// Either an ID match or a unique-number match selects the unit, and later list
				// entries overwrite earlier ones, so the last match wins.
				if(_target_unit.GetUnitParamCalc().m_UnitID == _id)
				{
					_unit = _target_unit;
				}
				if(_target_unit.m_UniqNo == _uniqNo)
				{
					_unit = _target_unit;
				}
			}
			// With no matching unit, the deck result (or zero) is returned unchanged.
			if(_unit != null)
			{
				Vector3 _pos = GetStageLocalPosToWorld(_unit.GetViewPosBody());
				_ret_pos.x = _pos.x + _x;
				_ret_pos.y = _pos.y + _y;
			}
		}

		return _ret_pos;
	}

	public void TutorialMaskUpdate()
	{
		// The fade is advanced first, so the mask alpha is updated on every mask update.
		TutorialFadeUpdate();

		var _tutorial_mask = GetTutorialMask().GetComponent<TutorialMask2D>();

		// Fixed indices 0–3 assume m_MaskControl has at least four entries; the offset switches
		// below also cover only those four.
		_tutorial_mask._Scale01 = m_MaskControl[0].m_Scale;
		_tutorial_mask._Scale02 = m_MaskControl[1].m_Scale;
		_tutorial_mask._Scale03 = m_MaskControl[2].m_Scale;
		_tutorial_mask._Scale04 = m_MaskControl[3].m_Scale;

		_tutorial_mask.SetTexture(0,m_MaskControl[0].m_MaskTex);
		_tutorial_mask.SetTexture(1,m_MaskControl[1].m_MaskTex);
		_tutorial_mask.SetTexture(2,m_MaskControl[2].m_MaskTex);
		_tutorial_mask.SetTexture(3,m_MaskControl[3].m_MaskTex);

		for(int i=0;i<m_MaskControl.Length;++i)
		{
			if(m_MaskControl[i].m_Deck != -1)
			{
				var _obj = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide(eFieldSide.FRONT).GetPlayerList()[0].GetDeckSwipeObject(m_MaskControl[i].m_Deck);
				var _parent = _obj.transform.position;
				Vector3 _pos = GetStageLocalPosToWorld(_parent);
				_pos.y += GetScreenAdj().y;
				// Positions become mask offsets by negating and dividing by 20.48; for example, x
				// = 204.8 gives -10. On this deck path m_Pos is added after scaling.
				Vector2 _ret_pos = new Vector2(-_pos.x/20.48f,-_pos.y/20.48f);
				_ret_pos.x += m_MaskControl[i].m_Pos.x;
				_ret_pos.y += m_MaskControl[i].m_Pos.y;
				switch(i)
				{
					case 0:
						_tutorial_mask._Offset01X = _ret_pos.x;
						_tutorial_mask._Offset01Y = _ret_pos.y;
						break;
					case 1:
						_tutorial_mask._Offset02X = _ret_pos.x;
						_tutorial_mask._Offset02Y = _ret_pos.y;
						break;
					case 2:
						_tutorial_mask._Offset03X = _ret_pos.x;
						_tutorial_mask._Offset03Y = _ret_pos.y;
						break;
					case 3:
						_tutorial_mask._Offset04X = _ret_pos.x;
						_tutorial_mask._Offset04Y = _ret_pos.y;
						break;
				}
			}

			// When a unit target is also found, its offset overwrites the deck offset set above.
			if(m_MaskControl[i].m_Side != -1)
			{
				var _side_id = (eFieldSide)m_MaskControl[i].m_Side;
				var _list = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide(_side_id).GetBattleUnitList();
				Battle_StageUnit _unit = null;
				for(int k=0;k<_list.Count;++k)
				{
					var _target_unit = _list[k];
					if(_target_unit.GetUnitParamCalc().m_UnitID == m_MaskControl[i].m_ID)
					{
						_unit = _target_unit;
					}
					if(_target_unit.m_UniqNo == m_MaskControl[i].m_UniqNo)
					{
						_unit = _target_unit;
					}
				}
				if(_unit != null)
				{
					Vector3 _pos = GetStageLocalPosToWorld(_unit.GetViewPosBody());
					// On the unit path m_Pos is added before scaling, so m_Pos.x = 20.48 shifts
					// the offset by -1.
					_pos.x += m_MaskControl[i].m_Pos.x;
					_pos.y += m_MaskControl[i].m_Pos.y;
					Vector2 _ret_pos = new Vector2(-_pos.x/20.48f,-_pos.y/20.48f);
					switch(i)
					{
						case 0:
							_tutorial_mask._Offset01X = _ret_pos.x;
							_tutorial_mask._Offset01Y = _ret_pos.y;
							break;
						case 1:
							_tutorial_mask._Offset02X = _ret_pos.x;
							_tutorial_mask._Offset02Y = _ret_pos.y;
							break;
						case 2:
							_tutorial_mask._Offset03X = _ret_pos.x;
							_tutorial_mask._Offset03Y = _ret_pos.y;
							break;
						case 3:
							_tutorial_mask._Offset04X = _ret_pos.x;
							_tutorial_mask._Offset04Y = _ret_pos.y;
							break;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// A new list is built on each call, holding FRONT players followed by BACK players.
	/// </summary>
	public List<Battle_Player> GetAllPlayer()
	{
		List<Battle_Player> _ret = new List<Battle_Player>();
		Battle_PlayerTeam _team = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide(eFieldSide.FRONT);
		_ret.AddRange(_team.GetPlayerList());
		_team = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide(eFieldSide.BACK);
		_ret.AddRange(_team.GetPlayerList());
		return _ret;
	}

	public void SetTapOn(int _uniqNo)
	{
		// Only the first FRONT player's units are searched; every unit with the matching unique
		// number is changed.
		var _unit_list = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide(eFieldSide.FRONT).GetPlayerList()[0].GetBattleUnitList();
		foreach(Battle_StageUnit _unit in _unit_list)
		{
			if(_unit.m_UniqNo == _uniqNo)
			{
				_unit.SetTapExecFlg(true);
			}
		}
	}
	public void SetTapOff(int _uniqNo)
	{
		var _unit_list = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide(eFieldSide.FRONT).GetPlayerList()[0].GetBattleUnitList();
		foreach(Battle_StageUnit _unit in _unit_list)
		{
			if(_unit.m_UniqNo == _uniqNo)
			{
				_unit.SetTapExecFlg(false);
			}
		}
	}
	public void SetTapAllOn()
	{
		var _unit_list = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide(eFieldSide.FRONT).GetPlayerList()[0].GetBattleUnitList();
		foreach(Battle_StageUnit _unit in _unit_list)
		{
			_unit.SetTapExecFlg(true);
		}
	}
	public void SetTapAllOff()
	{
		var _unit_list = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide(eFieldSide.FRONT).GetPlayerList()[0].GetBattleUnitList();
		foreach(Battle_StageUnit _unit in _unit_list)
		{
			_unit.SetTapExecFlg(false);
		}
	}

	/// <summary>
	/// These only set flags that other code reads; nothing is applied here.
	/// </summary>
	public void SetHealerOn()
	{
		m_TutorialHealExecFlg = true;
	}
	public void SetHealerOff()
	{
		m_TutorialHealExecFlg = false;
	}
	public void SetGuardOn()
	{
		m_TutorialGuardExecFlg = true;
	}
	public void SetGuardOff()
	{
		m_TutorialGuardExecFlg = false;
	}

	public void SetPlayerAutoAIStart()
	{
		// Only FRONT-side players are affected; SetAllPlayerAIStop covers both sides.
		var _list = GetAllPlayer();
		foreach(Battle_Player _p in _list)
		{
			if(_p.GetFieldSide() == eFieldSide.FRONT)
			{
				_p.SetAIStop(false);
			}
		}
	}

	public void SetPlayerAutoAIStop()
	{
		var _list = GetAllPlayer();
		foreach(Battle_Player _p in _list)
		{
			if(_p.GetFieldSide() == eFieldSide.FRONT)
			{
				_p.SetAIStop(true);
			}
		}
	}

	public void SetAllPlayerAIStop()
	{
		var _list = GetAllPlayer();
		foreach(Battle_Player _p in _list)
		{
			_p.SetAIStop(true);
		}
	}
	// 移動再開
	public void SetAllPlayerMoveStart()
	{
		var _list = GetAllPlayer();
		foreach(Battle_Player _p in _list)
		{
			_p.SetMoveStop(false);
		}
	}
	// 移動停止
	public void SetAllPlayerMoveStop()
	{
		var _list = GetAllPlayer();
		foreach(Battle_Player _p in _list)
		{
			_p.SetMoveStop(true);
		}
	}
	// 攻撃再開
	public void SetAllPlayerAttackStart()
	{
		var _list = GetAllPlayer();
		foreach(Battle_Player _p in _list)
		{
			_p.SetAttackStop(false);
		}
	}
	// 攻撃停止
	public void SetAllPlayerAttackStop()
	{
		var _list = GetAllPlayer();
		foreach(Battle_Player _p in _list)
		{
			_p.SetAttackStop(true);
		}
	}
	// 攻撃再開
	public void SetAllUnitAttackStart(int _side)
	{
		// Unit attack flags are set directly on the units of the given side's first player; _side
		// is cast straight to eFieldSide.
		foreach(Battle_StageUnit _p in SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide((eFieldSide)_side).GetPlayerList()[0].GetBattleUnitList())
		{
			_p.m_AttackStop = false;
		}
	}
	// 攻撃停止
	public void SetAllUnitAttackStop(int _side)
	{
		foreach(Battle_StageUnit _p in SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide((eFieldSide)_side).GetPlayerList()[0].GetBattleUnitList())
		{
			_p.m_AttackStop = true;
		}
	}
	// 攻撃再開
	public void SetUnitAttackStart(int _side,int _uniqNo)
	{
		foreach(Battle_StageUnit _p in SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide((eFieldSide)_side).GetPlayerList()[0].GetBattleUnitList())
		{
			if(_p.m_UniqNo == _uniqNo)
			{
				_p.m_AttackStop = false;
			}
		}
	}
	// 攻撃停止
	public void SetUnitAttackStop(int _side,int _uniqNo)
	{
		foreach(Battle_StageUnit _p in SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide((eFieldSide)_side).GetPlayerList()[0].GetBattleUnitList())
		{
			if(_p.m_UniqNo == _uniqNo)
			{
				_p.m_AttackStop = true;
			}
		}
	}
	
	// コスト再開
	public void SetAllPlayerCostStart()
	{
		var _list = GetAllPlayer();
		foreach(Battle_Player _p in _list)
		{
			_p.SetCostStop(false);
		}
	}
	// コスト停止
	public void SetAllPlayerCostStop()
	{
		var _list = GetAllPlayer();
		foreach(Battle_Player _p in _list)
		{
			_p.SetCostStop(true);
		}
	}

	
	// デッキ設定
	public void SetDeckSelect(int _no)
	{
		// _list holds a single player, the first on the FRONT side.
		var _list = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide(eFieldSide.FRONT).GetPlayerList()[0];
		_list.SetDeckSelect(_no, true);
	}

	// デッキ設定
	public void SetDeckPutEvent(int _no,bool _tap_exec_flg)
	{
		// Marks the deck slot selected, remembers it, raises the put-event flag, starts fading the
		// mask in, and stores the tap flag.
		var _list = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide(eFieldSide.FRONT).GetPlayerList()[0];
		_list.SetDeckSelected(_no, true);
		m_DeckPutNo = _no;
		m_DeckPutEventFlg = true;
		TutorialFadeIn();
		m_AddUnitTapExecFlg = _tap_exec_flg;
	}

	// デッキ設定
	public void SetDeckSelectEvent(int _no,int _maskNo,int _deck,int _side,int _id,int _uniqNo,float _x,float _y,int _tex1,int _tex2)
	{
		// Only stores the parameters; nothing here acts on them.
		m_DeckSelectEventFlg = true;
		m_DeckSelectMaskNo = _maskNo;
		m_DeckSelectMaskDeck = _deck;
		m_DeckSelectMaskSide = _side;
		m_DeckSelectMaskID = _id;
		m_DeckSelectMaskUniqNo = _uniqNo;
		m_DeckSelectMaskX = _x;
		m_DeckSelectMaskY = _y;
		m_DeckSelectMaskTex1 = _tex1;
		m_DeckSelectMaskTex2 = _tex2;
	}

	
	// 設置デッキ選択
	public void SetDeckAllSelect()
	{
		var _list = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide(eFieldSide.FRONT).GetPlayerList()[0];
		_list.SetDeckAllSelect(true);
		// The auto-battle button becomes tappable together with deck selection, and
		// SetDeckAllUnSelect disables both.
		m_AutoBattleBtn.GetComponent<Image>().raycastTarget = true;
	}

	
	// 設置デッキ選択
	public void SetDeckAllUnSelect()
	{
		var _list = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide(eFieldSide.FRONT).GetPlayerList()[0];
		_list.SetDeckAllSelect(false);
		m_AutoBattleBtn.GetComponent<Image>().raycastTarget = false;
	}

	// ユニット表示
	public void SetUnitSelect(int _no)
	{
		var _list = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide(eFieldSide.FRONT).GetPlayerList()[0];
		foreach(Battle_StageUnit _csv in _list.GetBattleUnitList())
		{
			if(_csv.m_UniqNo == _no)
			{
				_csv.SetSelect(true);
			}
		}
	}

	// ユニット非表示
	public void SetUnitUnSelect(int _no)
	{
		var _list = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide(eFieldSide.FRONT).GetPlayerList()[0];
		foreach(Battle_StageUnit _csv in _list.GetBattleUnitList())
		{
			if(_csv.m_UniqNo == _no)
			{
				_csv.SetSelect(false);
			}
		}
	}

	// ユニット表示
	public void SetUnitAllSelect()
	{
		var _list = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide(eFieldSide.FRONT).GetPlayerList()[0];
		foreach(Battle_StageUnit _csv in _list.GetBattleUnitList())
		{
			_csv.SetSelect(true);
		}
	}

	// ユニット非表示
	public void SetUnitAllUnSelect()
	{
		var _list = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide(eFieldSide.FRONT).GetPlayerList()[0];
		foreach(Battle_StageUnit _csv in _list.GetBattleUnitList())
		{
			_csv.SetSelect(false);
		}
	}

	public void UnitSelectErrorHide()
	{
		// Only toggles m_UnitSelectErrorView; another part of the code reads it.
		m_UnitSelectErrorView = false;
	}

	public void UnitSelectErrorUnHide()
	{
		m_UnitSelectErrorView = true;
	}

	// ユニットを適当な場所に配置
	public void TutorialPutUnit(int _id,float _x,float _y,int _type)
	{
		// -1 places a BACK unit at _x,_y; 0 and 1 place it near with range rates 1.0 and 0.5 and
		// ignore _x,_y; any other value does nothing.
		switch(_type)
		{
			case -1:
				SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide(eFieldSide.BACK).GetPlayerList()[0].TutorialPutUnit(_id,_x,_y);
				break;
			case 0:
				TutorialPutUnitNear(_id,1.0f);
				break;
			case 1:
				TutorialPutUnitNear(_id,0.5f);
				break;
		}
	}

	public void TutorialPutUnitNear(int _id,float _rate)
	{
		// 自分=使用側
		var _my_player = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide(eFieldSide.FRONT).GetPlayerList()[0];
		var _my_list = _my_player.GetBattleUnitList();
		Battle_StageUnit _my_unit = null;
		// The last FRONT unit that is not a king, healer or guard is used as the anchor.
		foreach(Battle_StageUnit unit in _my_list)
		{
			if(!unit.IsKing()&&!unit.IsHealer()&&!unit.IsGuard())
			{
				_my_unit = unit;
			}
		}
		// 相手＝配置側
		var _take_player = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide(eFieldSide.BACK).GetPlayerList()[0];
		var _take_list = _take_player.GetBattleUnitList();
		Battle_StageUnit _take_unit = null;
		// The last king on the BACK side is the reference point.
		foreach(Battle_StageUnit unit in _take_list)
		{
			if(unit.IsKing())
			{
				_take_unit = unit;
			}
		}

		// 自分のユニットあればその横にユニット配置する
		if (_my_unit)
		{
			var _take_unit_pos = GetStageLocalPos(_take_unit.gameObject.transform.position);

			var _my_unit_pos = GetStageLocalPos(_my_unit.gameObject.transform.position);
			Vector2 _ret = _my_unit_pos;

			// The king reference is shifted by removing the screen adjustment and adding the king
			// offset in grid units.
			_take_unit_pos.y -= GetScreenAdj().y;
			_take_unit_pos.y += AppGlobalParam.m_Battle2KingOffset*SingletonMonoBehaviour<AppManager>.Instance.OneGridSize;

			var _distance = _my_unit_pos-_take_unit_pos;
			_distance.z = 0.0f;

			// The allowed radius is range × rate × grid size; for example, 3 × 0.5 × 100 = 150. A
			// unit 400 away is pulled to 150 from the king along the same direction, while one 100
			// away is placed on the FRONT unit's position.
			if (_distance.magnitude > AppGlobalParam.m_Battle2KingAreaRange * _rate * SingletonMonoBehaviour<AppManager>.Instance.OneGridSize)
			{
				_distance.Normalize();
				_distance *= (AppGlobalParam.m_Battle2KingAreaRange * _rate * SingletonMonoBehaviour<AppManager>.Instance.OneGridSize);

				_ret.x = _take_unit_pos.x + _distance.x;
				_ret.y = _take_unit_pos.y + _distance.y;
			}

			_take_player.TutorialPutUnit(_id,_ret.x,_ret.y);
		}
	}

	public void SetMask(int _mask_no,int _tex_no)
	{
		Texture2D _tex = null;
		var _tutorial_mask = GetTutorialMask().GetComponent<TutorialMask2D>();
		// Texture numbers 0–8 pick a texture; any other value leaves it null.
		switch(_tex_no)
		{
			case 0:
				_tex = m_Mask01Tex;
				break;
			case 1:
				_tex = m_Mask02Tex;
				break;
			case 2:
				_tex = m_Mask03Tex;
				break;
			case 3:
				_tex = m_Mask04Tex;
				break;
			case 4:
				_tex = m_Mask05Tex;
				break;
			case 5:
				_tex = m_Mask06Tex;
				break;
			case 6:
				_tex = m_Mask07Tex;
				break;
			case 7:
				_tex = m_Mask08Tex;
				break;
			case 8:
				_tex = m_Mask09Tex;
				break;
		}

		// All targeting, position and scale fields are reset, so SetMaskTarget, SetMaskScale and
		// SetMaskPos must be called after this.
		m_MaskControl[_mask_no].m_MaskTex = _tex;
		m_MaskControl[_mask_no].m_Deck = -1;
		m_MaskControl[_mask_no].m_Side = -1;
		m_MaskControl[_mask_no].m_UniqNo = -1;
		m_MaskControl[_mask_no].m_ID = -1;
		m_MaskControl[_mask_no].m_Pos.x = 0.0f;
		m_MaskControl[_mask_no].m_Pos.y = 0.0f;
		m_MaskControl[_mask_no].m_Scale = 1.0f;

		// Offsets are zeroed on the component at once, so the mask does not keep its old position
		// until the next update.
		switch(_mask_no)
		{
			case 0:
				_tutorial_mask._Offset01X = 0.0f;
				_tutorial_mask._Offset01Y = 0.0f;
				break;
			case 1:
				_tutorial_mask._Offset02X = 0.0f;
				_tutorial_mask._Offset02Y = 0.0f;
				break;
			case 2:
				_tutorial_mask._Offset03X = 0.0f;
				_tutorial_mask._Offset03Y = 0.0f;
				break;
			case 3:
				_tutorial_mask._Offset04X = 0.0f;
				_tutorial_mask._Offset04Y = 0.0f;
				break;
		}
	}

	public void SetMaskScale(int _mask_no,float _scale)
	{
		m_MaskControl[_mask_no].m_Scale = _scale;
	}

	public void SetMaskPos(int _mask_no,float _x,float _y)
	{
		m_MaskControl[_mask_no].m_Pos.x = _x;
		m_MaskControl[_mask_no].m_Pos.y = _y;
	}

	/// <summary>
	/// A -1 in _deck or _side disables that kind of targeting in TutorialMaskUpdate.
	/// </summary>
	public void SetMaskTarget(int _mask_no,int _deck,int _side,int _id,int _uniqNo,float _x,float _y)
	{
		m_MaskControl[_mask_no].m_Deck = _deck;
		m_MaskControl[_mask_no].m_Side = _side;
		m_MaskControl[_mask_no].m_ID = _id;
		m_MaskControl[_mask_no].m_UniqNo = _uniqNo;
		m_MaskControl[_mask_no].m_Pos.x = _x;
		m_MaskControl[_mask_no].m_Pos.y = _y;
	}

	public void TutorialKingKill()
	{
		var _player = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide(eFieldSide.BACK).GetPlayerList()[0];
		var _unit_list = _player.GetBattleUnitList();
		foreach(Battle_StageUnit _unit in _unit_list)
		{
			if(_unit.IsKing())
			{
				// The barrier count is cleared before the damage, which is HpMax + 1 so that it
				// exceeds the king's maximum HP.
				_unit.m_KingBarrierCount = 0;
				_player.SyncForceDamage(_player.GetPlayerNo(),_unit.m_UniqNo,_unit.GetUnitInfo().HpMax+1,true,false,false,true,true,_player.GetPlayerNo(),_unit.m_UniqNo);
			}
		}
	}

	public void KingNameTutorialControl()
	{
		var _player = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide(eFieldSide.BACK).GetPlayerList()[0];
		var _unit_list = _player.GetBattleUnitList();
		foreach(Battle_StageUnit _unit in _unit_list)
		{
			// Only the first BACK player's king, guard and healer units are affected.
			if(_unit.IsKing()||_unit.IsGuard()||_unit.IsHealer())
			{
				_unit.NameLevelControl(true);
			}
		}
	}

	public void KingNameOnOff(bool _flg)
	{
		var _player = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide(eFieldSide.BACK).GetPlayerList()[0];
		var _unit_list = _player.GetBattleUnitList();
		foreach(Battle_StageUnit _unit in _unit_list)
		{
			if(_unit.IsKing()||_unit.IsGuard()||_unit.IsHealer())
			{
				_unit.NameLevelSwitch(_flg);
			}
		}
	}

	public void SetTargetUnit(int _target_no,int _no)
	{
		var _bound_list = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide(eFieldSide.BACK).GetPlayerList()[0];
		Battle_StageUnit _t = null;
		foreach(Battle_StageUnit _unit in _bound_list.GetBattleUnitList())
		{
			// The last BACK unit with _target_no is chosen, and every FRONT unit with _no is
			// assigned to it, so the last such unit ends up as its target.
			if(_unit.m_UniqNo == _target_no)
			{
				_t = _unit;
			}
		}
		var _list = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide(eFieldSide.FRONT).GetPlayerList()[0];
		foreach(Battle_StageUnit _unit in _list.GetBattleUnitList())
		{
			if(_unit.m_UniqNo == _no)
			{
				_t.m_TargetUnit = _unit;
			}
		}
	}

	public void SetTargetUnitRange(int _target_no,float _scale)
	{
		var _list = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide(eFieldSide.FRONT).GetPlayerList()[0];
		foreach(Battle_StageUnit _unit in _list.GetBattleUnitList())
		{
			if(_unit.m_UniqNo == _target_no)
			{
				// The range is multiplied on each call, so calls compound; for example, two calls
				// with 1.5 give 2.25×.
				_unit.GetUnitParamCalc().m_TapSkillAttackDamageRange *= _scale;
			}
		}
	}

	public void TutorialScriptInit()
	{
		// Counters are reset and the mask is shown with the current alpha, so the script starts
		// from a known state.
		m_ScriptCounter = 0;
		m_ScriptWaitCounter = 0;

		GetTutorialMask().SetActive(true);
		GetTutorialMask().GetComponent<TutorialMask2D>()._Alpha = m_TutorialFadeAlpha;
	}
}
