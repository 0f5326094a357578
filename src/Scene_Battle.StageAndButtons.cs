/*
 * Partial battle-scene logic for stage coordinates, spawning each side's king, healer and guard,
 * showing matchup hints for the selected deck unit, and handling the battle's UI buttons. Stage
 * positions are clamped or converted from the stage node, and castle units are placed from
 * position IDs and mirrored for the back side and for the reversed view. Button handlers share the
 * SimpleSyncManager pause state with their popups: opening a dialog pauses sync, and its OK and
 * cancel callbacks resume it or leave the scene. String event payloads are compressed with Zip
 * before sending and decompressed on receipt.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

using Assets.SimpleZip;

using Random = UnityEngine.Random;

using SimpleSync;

using EventCallback = SimpleSync.SimpleSyncClient.EventCallback;

/// <summary>
/// ゲームシーン
/// </summary>
//--------------------------------------------------------------------
// キング戦闘MOVE
//--------------------------------------------------------------------
public partial class Scene_Battle : SingletonSceneBase<Scene_Battle>
{
    #region ■ プロパティ
    /// <summary>
    /// ステージ体へのローカルな座標に対して制限をかけます
    /// </summary>
    /// <param name="localPos"></param>
    public bool OnStageLocalPosCalc(ref Vector2 localPos, float _size)
    {
		// Clamps the position in place to the stage node's rect, shrunk by _size on every side; it
		// always returns true.
		RectTransform recttransform = m_Node_Stage.GetComponent<RectTransform>();


		//ステージからはみ出さない
		float limitX = recttransform.rect.width / 2f - _size;
		float limitY = recttransform.rect.height / 2f - _size;

		// If _size is larger than half the rect, the limit goes negative and both checks fire, so
		// the coordinate ends at limitX.
		if (localPos.x < -limitX)
		{
			localPos.x = -limitX;
		}
		if (localPos.x > limitX)
		{
			localPos.x = limitX;
		}

		if (localPos.y < -limitY)
		{
			localPos.y = -limitY;
		}

		if (localPos.y > limitY)
		{
			localPos.y = limitY;
		}

        return true;
	}

    //--------------------------------------------------------------------
    /// <summary>
    /// ステージ自分側にローカル座標を補正します
    /// </summary>
    /// <returns>補正できたかどうか</returns>
    //--------------------------------------------------------------------
    public bool OnStageMyFieldLocalPos(Vector3 localPos)
    {
		// The own field is the half with y ≤ 0, so a point above the centre line is rejected
		// before the general stage check in OnStageLocalPos runs.
		if (localPos.y > 0)
			return false;

        return OnStageLocalPos(localPos);
    }

    //--------------------------------------------------------------------
    /// <summary>
    /// 能力が及ぶ範囲を計算
    /// </summary>
    /// <param name="fieldSide">フィールド自分側</param>
    /// <param name="distance">ゲーム中での能力の及ぶ範囲(px単位／ワールド座標)</param>
    /// <param name="eventpoint">能力を及ぼす中心地点(ワールド座標)</param>
    /// <returns>演算できたかどうか</returns>
    //--------------------------------------------------------------------
    public bool CalcPossessionArea(eFieldSide fieldSide, float distance, Vector3 stagePos, ref Vector3 out_pos)
    {
        // とりあえずワールドZ座標を0としてワールド座標系として返す
        Vector3 wpos = stagePos;

		// Only the stage position is used: it is passed through GetStageLocalPosToWorld, and the
		// result is written to out_pos.
		out_pos = GetStageLocalPosToWorld(wpos);

		return true;
    }

	//--------------------------------------------------------------------
	/// <summary>
	/// ステージグリッドのアクティブ化/非アクティブ化
	/// </summary>
	//--------------------------------------------------------------------
	public void SetStageGrid(bool flag)
	{
		m_Node_Grid.SetActive(flag);
	}

	//--------------------------------------------------------------------
	/// <summary>
	/// マスの数を渡し、ワールド座標上の大きさとして引数の値を返す
	/// </summary>
	/// <returns></returns>
	//--------------------------------------------------------------------
	public float BlockToRange(float _block)
	{
		// Converts a count of grid cells to a length, e.g. 3 cells with a OneGridSize of 40 give
		// 120.
		return _block * AppManager.Instance.OneGridSize;
	}

	/// <summary>
	/// フィールドに生成設置してあるギミックのアップデート
	/// </summary>
	public void StageGimmickUpdate()
	{
		//すべて管理する
		foreach (GimmickData _gimmick in GimmickList)
		{
			// Each gimmick's exec runs once per call, in list order.
			_gimmick.exec();
		}
	}

	#endregion

	#region ■ ChildFunction

	//--------------------------------------------------------------------
	/// <summary>
	/// エリア範囲を描画して良いかチェック
	/// </summary>
	//--------------------------------------------------------------------
	public bool AreaDrawCheck()
	{
		// Area hints are drawn only while the local player is not dragging, the battle is running,
		// and auto-battle drawing is off.
		return !m_MyPlayer.IsDrag() && IsBattle() && !IsDrawAutoBattle();
	}

	/// <summary>
	/// アドバンテージアニメの更新
	/// </summary>
	public void UpdateDeckUnitJudgement()
    {
        Battle_Player playerData = m_MyPlayer;
        // Compares against the first player of the opposing team, so that team's player list must
        // not be empty.
        Battle_Player plTarget = m_DefTeam.GetOpponentTeam().GetPlayerList()[0];
        Battle_DeckUnit tempSelectUnit = null;
        int iDeckUnitNum = playerData.GetDeckUnitNum();
        int selectID = -1;

		// まず選択ユニットが居るかどうか調べてしまう
		m_DeckUnitSelect = false;
        // If several deck units report selected, the highest index wins, because later matches
        // overwrite selectID.
        for (int i = 0; i < iDeckUnitNum; i++)
        {
            if (playerData.GetDeck(i).IsSelected())
            {
                selectID = i;
            }
        }

        if (selectID != -1)
        {
            tempSelectUnit = playerData.GetDeck(selectID);
        }
		if (selectID != -1)
        {
			UNIT_INFO selectunitinfo = tempSelectUnit.GetUnitInfo();
			m_DeckUnitSelect = true;
			// マスタパラメータの演算を行う
			M_UNIT_PARAM selectparam = selectunitinfo.ParamCalc;
            // Each enemy stage unit gets an advantage marker computed against the selected unit's
            // calculated parameters.
            List <Battle_StageUnit> list = playerData.GetOpponentTeam().GetBattleUnitList();

			

            for (int i = 0; i < list.Count; ++i)
            {
                Battle_StageUnit stageunit = list[i];
				M_UNIT_PARAM param = stageunit.GetUnitParamCalc();

                // Both rates start at 1 and are scaled by feature compatibility from each side's
                // point of view: advrate for the selected unit against the target, unadvrate for
                // the target against it.
                float advrate = 1f;
                float unadvrate = 1f;
                bool advantageANI = true;
                bool InfArrow = false;

                //属性有利不利によるレートの計算(属性不一致で1.0f,有利で1.35f,不利で0.65f）
                advrate *= playerData.GetFeatureCompatibilityRate(selectparam.m_Feature, param.m_Feature);
                unadvrate *= plTarget.GetFeatureCompatibilityRate(param.m_Feature, selectparam.m_Feature);

                //アタッカーユニットが空中アタック不可であり、
                //アサシンユニットが空中アタックユニットである場合
                //  2.アドバンテージ、アンアドバンテージアニメは未表示
                //  3.アイコンが要素カラーで、赤枠で囲みます

                if(selectunitinfo.ParamCalc.GetAttackType() == AttackType.ASSASSIN &&
                   stageunit.IsFlyUnit())
                {
                    // An assassin-type unit against a flying target shows no advantage animation,
                    // only the unavailable marker.
                    advantageANI = false;
                    InfArrow = true;
                }
             
                // キングアタックスキルであるかつ対象がキングでない場合
                //  2.アドバンテージは出さない
                //  3.アイコンが要素カラーで、赤枠で囲みます
                if (selectunitinfo.ParamCalc.GetAttackType() == AttackType.KING &&
                    !stageunit.IsKing() &&
                    !stageunit.IsHealer() &&
                    !stageunit.IsGuard() && 
                    !stageunit.IsTowerUnit())
                {
                    // A king-attack unit against anything that is not a king, healer, guard or
                    // tower shows the unavailable marker instead of an advantage.
                    advantageANI = false;
                    InfArrow = true;
                }

                //キングアタックの表示は拠点も含みます
                if(selectunitinfo.ParamCalc.GetAttackType() == AttackType.KING &&
                   stageunit.IsTowerUnit())
                {
                    // Towers re-enable the advantage animation for king attacks; InfArrow is not
                    // set for them by the check above, so they fall into the normal rate
                    // comparison.
                    advantageANI = true;
                }

                // advrate below unadvrate picks an Adv level, e.g. 0.65 against 1.35 gives a gap
                // of 0.7 ≤ 1, so AdvLv1; Lv2 needs a gap above 1.
                if (advantageANI && advrate < unadvrate)
                {
                    if (Mathf.Abs(advrate - unadvrate) <= 1f)
                    {
                        stageunit.SetAdvantAnim(Battle_StageUnit.eAdvantageType.AdvLv1);
                    }
                    else
                    {
                        stageunit.SetAdvantAnim(Battle_StageUnit.eAdvantageType.AdvLv2);
                    }
                }
                else if (advantageANI && advrate > unadvrate)
                {
                    if (Mathf.Abs(advrate - unadvrate) <= 1f)
                    {
                        stageunit.SetAdvantAnim(Battle_StageUnit.eAdvantageType.UnAdvLv1);
                    }
                    else
                    {
                        stageunit.SetAdvantAnim(Battle_StageUnit.eAdvantageType.UnAdvLv2);
                    }
                }
                else if(InfArrow)
                {
                    stageunit.SetAdvantAnim(Battle_StageUnit.eAdvantageType.InfUnavailable);
                }
                else
                {
                    stageunit.SetAdvantAnim(Battle_StageUnit.eAdvantageType.None);
                }
				// ビフォーアフターの切り替え
				if (!stageunit.IsKing() && !stageunit.IsGuard() && !stageunit.IsHealer() && stageunit.GetUnitParamCalc().m_Feature != eFeature.NONE &&
					AppGlobalParam.m_ReplayMode != SimpleSync.ReplayMode.LOAD_REPLAY)
				{
					// 選択中のユニットのときはビフォーに
					// 赤枠つきで、ユニットの属性のアイコンを出す
					// 高速表示
					stageunit.GetFeatureIcon().GetComponent<Animator>().SetBool("select", true) ;
					// 初期表示はダメージを受けているかどうか
					stageunit.GetFeatureIcon().GetComponent<Animator>().SetBool("damaged", stageunit.m_HpNow == stageunit.m_HpMax ? false : true);
					// フィーチャーアイコンも切り替える
					stageunit.GetFeatureIcon().GetComponent<Image_Change>().ChangeIndex(((int)stageunit.GetUnitParamCalc().m_Feature - 1));
				}
			}
        }
		else
        {
            // With nothing selected, every enemy's marker is cleared and its feature icon leaves
            // the select state.
            List<Battle_StageUnit> list = playerData.GetOpponentTeam().GetBattleUnitList();
            // 未選択時は全体表示
            for (int i = 0; i < list.Count; ++i)
            {
                Battle_StageUnit stageunit = list[i];
                stageunit.SetAdvantAnim(Battle_StageUnit.eAdvantageType.None);

                // 選択解除のとき属性のアイコンはアフターに
                if (AppGlobalParam.m_ReplayMode != SimpleSync.ReplayMode.LOAD_REPLAY)
                {
					// The damaged flag is true whenever current HP differs from max HP.
					stageunit.GetFeatureIcon().GetComponent<Animator>().SetBool("damaged", stageunit.m_HpNow == stageunit.m_HpMax ? false : true);
					stageunit.GetFeatureIcon().GetComponent<Animator>().SetBool("select", false);
				}
            }
        }

        //アドバンテージを表示
        if (tempSelectUnit != null && AreaDrawCheck())
        {
            // The king area is shown for non-skill units that are not SPECIAL_HIDING, and for
            // SPECIAL_APPEAR_ATTACK skills; other selections hide it and show the item area
            // instead.
            if(
                (tempSelectUnit.GetUnitParamCalc().m_UnitType != UnitType.SKILL && tempSelectUnit.GetUnitParamCalc().m_SkillType != SkillType.SPECIAL_HIDING) ||
                (tempSelectUnit.GetUnitParamCalc().m_UnitType == UnitType.SKILL && tempSelectUnit.GetUnitParamCalc().m_SkillType == SkillType.SPECIAL_APPEAR_ATTACK)
            )
            {
                SingletonSceneBase<Scene_Battle>.Instance.GetKingArea().GetComponent<KingArea2D>()._Alpha = 1f;
                playerData.KingCirclePositionUpdate(true);
                SingletonSceneBase<Scene_Battle>.Instance.GetItemArea().SetActive(false);
            }
            else
            {
                SingletonSceneBase<Scene_Battle>.Instance.GetKingArea().GetComponent<KingArea2D>()._Alpha = 0f;
                SingletonSceneBase<Scene_Battle>.Instance.GetItemArea().SetActive(true);
            }
        }
        else
        {
            // With no selection, or when area drawing is not allowed, both the king area and the
            // item area are hidden.
            SingletonSceneBase<Scene_Battle>.Instance.GetKingArea().GetComponent<KingArea2D>()._Alpha = 0f;
            SingletonSceneBase<Scene_Battle>.Instance.GetItemArea().SetActive(false);
        }
    }

	//--------------------------------------------------------------------
	/// <summary>
	/// プレイヤーがリーダーかどうか
	/// </summary>
	/// <returns></returns>
	//--------------------------------------------------------------------
	public bool IsLeader(Battle_Player _player)
	{
		// A player is leader when their player number matches the team leader's.
		return _player.GetMyTeam().GetTeamLeader().GetPlayerNo() == _player.GetPlayerNo();
	}


	//--------------------------------------------------------------------
	/// <summary>
	/// キング・ヒーラー・ガードを登場させる
	/// </summary>
	/// <param name="_player"></param>
	//--------------------------------------------------------------------
	private void SetupKingHealerGuard(Battle_Player _player)
	{
		// Entry units 0, 1 and 2 are taken as king, healer and guard, spawned at position IDs 7, 8
		// and 6, and left inactive after creation.
		Battle_PlayerTeam	team		= _player.GetMyTeam();
		bool				isLeader	= IsLeader( _player );

		float kingDistX = 1.8f;


		//キング
		UNIT_INFO      unitinfo = _player.GetEntryUnitList()[0];
		Vector3 localpos = GetPosFromPosID(7);

		// On multi-player teams the leader's king moves 1.8 left and the partner's 1.8 right,
		// except for back-side players in a tag match.
		if (team.GetPlayerNum() > 1)
		{
			if (!m_TagMatchBattle || _player.GetFieldSide() != eFieldSide.BACK)
			{
				if (isLeader)
				{
					localpos.x -= kingDistX;
				}
				else
				{
					localpos.x += kingDistX;
				}
			}
		}

		// Story chapter 1 episodes 1–4 shift every unit 1 left; in episode 5 only non-CPU players
		// are shifted.
		if (AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.STORY && s_StoryChapter == 1 && s_StoryEpisode > 0 && s_StoryEpisode < 5)
		{
			localpos.x -= 1f;
		}

		if (AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.STORY && s_StoryChapter == 1 && s_StoryEpisode == 5 && _player.GetPlayerType() != eGameMode.CPU)
		{
			localpos.x -= 1f;
		}

		// In the tutorial the back-side king gets a different display name, written into its
		// shared UNIT_INFO.
		if (_player.GetFieldSide() == eFieldSide.BACK && AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.TUTORIAL)//自ブロック左側にキングを出現
		{
			unitinfo.ParamCalc.m_Name_JP = "敵パルパ";
		}

		// The shifts above are applied before mirroring, so on the back side a shift of -1 ends up
		// as +1 in final coordinates.
		if (_player.GetFieldSide() == eFieldSide.BACK)	// フィールド後ろ共通
		{
			localpos.x *= -1f;
			localpos.y *= -1f;
		}

		// Mirroring for the back side and for the reversed view cancel each other out: (x, y) →
		// (-x, -y) → (x, y).
		if (GetReverseFlg())	// リバース
		{
			localpos.x *= -1f;
			localpos.y *= -1f;
		}

		// 自分の城キングを生成させておく
		_player.CmdAddStageUnit(unitinfo.ID, localpos, true, false, 1f, 0, true).gameObject.SetActive(false);



		// Healer and guard are only added here outside free multi, friend multi and tag matches,
		// and only for the team leader; SetupHealerGuard is the other path.
		if (AppManager.GameData.GetBattleRoom().m_BattleType != eBattleType.FREE_MULTI &&
			AppManager.GameData.GetBattleRoom().m_BattleType != eBattleType.FRIEND_MULTI &&
			!m_TagMatchBattle)
        {
            if (isLeader)
            {
                bool healerflag = true;
                bool guardflag = true;

                // Story battles need level 1 or higher in the stage data; CPU tutorial and CPU
                // EVENT_SARA battles then override those flags from their own stage data.
                if (AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.STORY)
                {
                    healerflag = (m_StoryBattleStage.HEALER.LV >= 1);
                    guardflag = (m_StoryBattleStage.GUARD.LV >= 1);
                }

                if (_player.GetPlayerType() == eGameMode.CPU && AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.TUTORIAL)
                {
                    healerflag = (m_TutorialBattleStage.HEALER.LV >= 1);
                    guardflag = (m_TutorialBattleStage.GUARD.LV >= 1);
                }
                if (_player.GetPlayerType() == eGameMode.CPU && AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.EVENT_SARA)
                {
                    healerflag = (m_EventSara.HEALER.LV >= 1);
                    guardflag = (m_EventSara.GUARD.LV >= 1);
                }
                //ヒーラー
                if (healerflag)
                {
                    UNIT_INFO      healer_Info = _player.GetEntryUnitList()[1];
                    localpos = GetPosFromPosID(8);

                    if (AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.STORY && s_StoryChapter == 1 && s_StoryEpisode > 0 && s_StoryEpisode < 5)
                    {
                        localpos.x -= 1f;
                    }

                    if (AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.STORY && s_StoryChapter == 1 && s_StoryEpisode == 5 && _player.GetPlayerType() != eGameMode.CPU)
                    {
                        localpos.x -= 1f;
                    }

                    if (_player.GetFieldSide() == eFieldSide.BACK && AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.TUTORIAL)//自ブロック左側にヒーラーを出現
                    {
                        healer_Info.ParamCalc.m_Name_JP = "敵シグア";
                    }

                    if (_player.GetFieldSide() == eFieldSide.BACK)	// フィールド後ろ共通
                    {
                        localpos.x *= -1f;
                        localpos.y *= -1f;
                    }

                    if (GetReverseFlg())	// リバース
                    {
                        localpos.x *= -1f;
                        localpos.y *= -1f;
                    }

                    // 城ガードを生成させておく
                    _player.CmdAddStageUnit(healer_Info.ID, localpos, true, false, 1f, 0, true).gameObject.SetActive(false);
                }

                //ガード
                if (guardflag)
                {
                    UNIT_INFO      guard_Info = _player.GetEntryUnitList()[2];
                    localpos = GetPosFromPosID(6);

                    if (AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.STORY && s_StoryChapter == 1 && s_StoryEpisode > 0 && s_StoryEpisode < 5)
                    {
                        localpos.x -= 1f;
                    }

                    if (AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.STORY && s_StoryChapter == 1 && s_StoryEpisode == 5 && _player.GetPlayerType() != eGameMode.CPU)
                    {
                        localpos.x -= 1f;
                    }

                    if (_player.GetFieldSide() == eFieldSide.BACK && AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.TUTORIAL)//自ブロック左側にガードを出現
                    {
                        guard_Info.ParamCalc.m_Name_JP = "敵ヘータ";
                    }

                    if (_player.GetFieldSide() == eFieldSide.BACK)	// フィールド後ろ共通
                    {
                        localpos.x *= -1f;
                        localpos.y *= -1f;
                    }

                    if (GetReverseFlg())	// リバース
                    {
                        localpos.x *= -1f;
                        localpos.y *= -1f;
                    }

                    // 城ガードを生成させておく
                    _player.CmdAddStageUnit(guard_Info.ID, localpos, true, false, 1f, 0, true).gameObject.SetActive(false);
                }
            }
        }
		


	}

	/// <summary>
	/// Spawns healer and guard with levels from tag-match or EVENT_SARA data, defaulting to class,
	/// unit and skill level 1. When both data sets exist, EVENT_SARA overrides tag match, and a
	/// unit level of 0 or less skips that unit.
	/// </summary>
	private void SetupHealerGuard(Battle_Player _player)
	{
		int      tag_num = GetTagMatchUnitLevel();
		int		 classLv = 1;
		int		 ulv = 1;
		int		 skilllv = 1;

		if (m_TagMatchData != null)
		{
			classLv		= m_TagMatchData.HEALER.CLASS_LV;
			// Tag matches add GetTagMatchUnitLevel to the base level, e.g. a base of 3 plus 2
			// gives unit level 5.
			ulv			= (m_TagMatchData.HEALER.LV + tag_num);		// タッグマッチの時はUnitLVを加算
			skilllv		= m_TagMatchData.HEALER.SKILL_LV;
		}

		if (m_EventSara != null)
		{
			classLv = m_EventSara.HEALER.CLASS_LV;
			ulv = m_EventSara.HEALER.LV;
			skilllv = m_EventSara.HEALER.SKILL_LV;
		}

		//ヒーラー
		if (ulv > 0)
		{
			UNIT_INFO unit_info     = _player.GetEntryUnitList()[1];
			Vector3 localpos = GetPosFromPosID(8);

			if (_player.GetFieldSide() == eFieldSide.BACK)	// フィールド後ろ共通
			{
				localpos.x *= -1f;
				localpos.y *= -1f;
			}

			if (GetReverseFlg())	// リバース
			{
				localpos.x *= -1f;
				localpos.y *= -1f;
			}

			// The levels are applied to the entry info before CmdAddStageUnit spawns the unit from
			// its ID.
			unit_info.BattleCalcSetupLevel(classLv, ulv, skilllv);
			// 城ガードを生成させておく
			_player.CmdAddStageUnit( unit_info.ID, localpos, true, false, 1f, 0, true ).gameObject.SetActive( false );
		}

		// If neither data set is present, the guard keeps the values left over from the healer
		// block, which are the defaults of 1.
		if (m_TagMatchData != null)
		{
			classLv = m_TagMatchData.GUARD.CLASS_LV;
			ulv = (m_TagMatchData.GUARD.LV + tag_num);     // タッグマッチの時はUnitLVを加算
			skilllv = m_TagMatchData.GUARD.SKILL_LV;
		}

		if (m_EventSara != null)
		{
			classLv = m_EventSara.GUARD.CLASS_LV;
			ulv = m_EventSara.GUARD.LV;
			skilllv = m_EventSara.GUARD.SKILL_LV;
		}

		//ガード
		if (ulv > 0)
		{
			UNIT_INFO unit_info     = _player.GetEntryUnitList()[2];
			Vector3 localpos = GetPosFromPosID(6);

			if (_player.GetFieldSide() == eFieldSide.BACK)	// フィールド後ろ共通
			{
				localpos.x *= -1f;
				localpos.y *= -1f;
			}

			if (GetReverseFlg())	// リバース
			{
				localpos.x *= -1f;
				localpos.y *= -1f;
			}

			unit_info.BattleCalcSetupLevel(classLv, ulv, skilllv);
			// 城ガードを生成させておく
			_player.CmdAddStageUnit( unit_info.ID, localpos, true, false, 1f, 0, true ).gameObject.SetActive( false );
		}

	}

	#endregion

	#region カスタムボタン
	//--------------------------------------------------------------------
	/// <summary>チャットウインドウを開く</summary>
	//--------------------------------------------------------------------
	public void OpenChatWindow()
	{
		// The stamp popup cannot be opened during replay playback or while a serif is running.
		if (AppGlobalParam.m_ReplayMode == SimpleSync.ReplayMode.LOAD_REPLAY ||
			SingletonSceneBase<Scene_Battle>.Instance.IsSerifExec())
		{
			return;
		}

		// スタンプウインドウを開く
		if (m_Node_Chat.transform.Find("Battle_StampPopup") == null)
		{
			// Looking for the popup by name among the chat node's children keeps a second copy
			// from opening.
			PopupWindow("Battle_StampPopup", m_Node_Chat);
		}
    }
    //--------------------------------------------------------------------
    /// <summary>自動バトルのオン・オフを切り替える</summary>
    //--------------------------------------------------------------------
    public void ToggleAutoBattle()
	{
		// Toggles between 0 and 1, and the value doubles as the button's sprite index.
		m_AutoBattle = (m_AutoBattle == 0) ? 1 : 0;

		m_AutoBattleBtn.GetComponent<Image_Change>().ChangeIndex(m_AutoBattle);
	}

	//--------------------------------------------------------------------
	/// <summary>シーンを終了するボタンが押されました</summary>
	//--------------------------------------------------------------------
	public void BattleEndButton()
	{
		// If the replay is paused, BattlePauseButton resumes sync and clears m_BattlePause first,
		// so the pause below can take effect.
		if (m_BattlePause != 0)
		{
			BattlePauseButton();
		}

		{
			// Returns without a dialog when there is no sync manager or it is already paused; this
			// also keeps a second end dialog from stacking.
			if (!SimpleSyncManager.IsInstance() || SimpleSyncManager.Instance.IsPaused())
			{
				return;
			}
			SimpleSyncManager.Instance.PauseSync();
		}

		//時間が経つと自動で帰るウインドウになる
		GameObject dlgWindow = AppManager.Resource.Global_Prefab("Menu_MessagePopup");
		dlgWindow.name = "Menu_BattleEndMessagePopup";

		dlgWindow.transform.parent = AppManager.GetPopupNode().transform;

		dlgWindow.transform.localPosition = Vector3.zero;
		dlgWindow.GetComponent<Menu_MessagePopup>().SetFunc(BattleEndButtonYes, true);
		dlgWindow.GetComponent<Menu_MessagePopup>().SetCancelFunc(BattleEndButtonCancel);

		// Story battles take precedence over replay when choosing the confirmation text key.
		string s_mesid = "mesBattle_Cancel_100";
		if(AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.STORY)
        {
			s_mesid = "mesBattle_Cancel_200";
        }
		else if(AppGlobalParam.m_ReplayMode == SimpleSync.ReplayMode.LOAD_REPLAY)
        {
			s_mesid = "mesBattle_CancelReplay_100";
        }

		dlgWindow.GetComponent<Menu_MessagePopup>().AddMessage(M_MESSAGE_MULTI_DICT.UI.FindText(s_mesid));
		dlgWindow.GetComponent<Menu_MessagePopup>().SetMode(Menu_MessagePopup.eMode.OK_CANCEL);

	}
	/// <summary>
	/// For spectators: story or untyped rooms use the normal end flow, and others show an exit
	/// confirmation without pausing sync. m_WatchingBattlePause stays 1 until either callback
	/// clears it, which stops duplicate popups.
	/// </summary>
	public void WatchingBattleEndButton()
    {
		eBattleType type = AppManager.GameData.GetBattleRoom().m_BattleType;

		if (type == eBattleType.NONE || type == eBattleType.STORY)
        {
			BattleEndButton();
			return;
		}

		if (m_WatchingBattlePause == 0)
        {
			m_WatchingBattleMessageWindow = AppManager.Resource.Global_Prefab("Menu_MessagePopup");
			m_WatchingBattleMessageWindow.name = "Menu_BattleEndMessagePopup";

			m_WatchingBattleMessageWindow.transform.parent = AppManager.GetPopupNode().transform;
	
			m_WatchingBattleMessageWindow.transform.localPosition = Vector3.zero;
			m_WatchingBattleMessageWindow.GetComponent<Menu_MessagePopup>().SetFunc(WatchingBattleEndButtonYes, true);
			m_WatchingBattleMessageWindow.GetComponent<Menu_MessagePopup>().SetCancelFunc(WatchingBattleEndButtonCancel);

			string sKeyID = "mesBattle_Watch_Exit2";


			m_WatchingBattleMessageWindow.GetComponent<Menu_MessagePopup>().AddMessage(M_MESSAGE_MULTI_DICT.UI.FindText(sKeyID));
			m_WatchingBattleMessageWindow.GetComponent<Menu_MessagePopup>().SetMode(Menu_MessagePopup.eMode.OK_CANCEL);

			m_WatchingBattlePause = 1;
		}
    }

	/// <summary>
	/// Both spectator callbacks drop the window reference and allow a new popup; confirming also
	/// leaves through ClickMenu.
	/// </summary>
	public void WatchingBattleEndButtonYes()
    {
		m_WatchingBattleMessageWindow	= null;
		m_WatchingBattlePause			= 0;

		ClickMenu();
	}
	public void WatchingBattleEndButtonCancel()
    {

		m_WatchingBattleMessageWindow = null;
		m_WatchingBattlePause = 0;
	}

	//--------------------------------------------------------------------
	/// <summary>味方情報表示のオン・オフ</summary>
	//--------------------------------------------------------------------
	public void BattleFrontInfoOpenClose()
	{
		// During replay, front-side player info panels are toggled; the button shows index 0 when
		// visible and 1 when hidden, following the last front player handled.
		if (AppGlobalParam.m_ReplayMode == SimpleSync.ReplayMode.LOAD_REPLAY)
		{
			foreach (Battle_Player player in m_PlayerFromNo)
			{
				if (player.GetFieldSide() == eFieldSide.FRONT)
				{
					player.SetInfoActive(!player.GetInfoActive());
					m_FrontInfoOpenCloseBtn.GetComponent<Image_Change>().ChangeIndex(player.GetInfoActive() ? 0 : 1);
				}
			}
		}
		// When spectating, the front-side watch deck is toggled instead; if both replay and
		// watching hold, both toggles run.
		if (IsWatchGame())
        {
			foreach (Battle_Player player in m_PlayerFromNo)
			{
				if (player.GetFieldSide() == eFieldSide.FRONT)
				{
					player.SetWatchDeckActive(!player.GetWatchDeckActive());
					m_FrontInfoOpenCloseBtn.GetComponent<Image_Change>().ChangeIndex(player.GetWatchDeckActive() ? 0 : 1);
				}
			}
		}
	}

	//--------------------------------------------------------------------
	/// <summary>敵情報表示のオン・オフ</summary>
	//--------------------------------------------------------------------
	public void BattleBackInfoOpenClose()
	{
		if (AppGlobalParam.m_ReplayMode == SimpleSync.ReplayMode.LOAD_REPLAY)
		{
			foreach (Battle_Player player in m_PlayerFromNo)
			{
				if (player.GetFieldSide() == eFieldSide.BACK)
				{
					player.SetInfoActive(!player.GetInfoActive());
					m_BackInfoOpenCloseBtn.GetComponent<Image_Change>().ChangeIndex(player.GetInfoActive() ? 0 : 1);
				}
			}
		}
		if (IsWatchGame())
		{
			// In a tag match only back-side player number 2 has its watch deck toggled; otherwise
			// every back-side player does.
			if (m_TagMatchBattle)
			{
				foreach (Battle_Player player in m_PlayerFromNo)
				{
					if (player.GetFieldSide() == eFieldSide.BACK && player.GetPlayerNo() == 2)
					{
						player.SetWatchDeckActive(!player.GetWatchDeckActive());
						m_BackInfoOpenCloseBtn.GetComponent<Image_Change>().ChangeIndex(player.GetWatchDeckActive() ? 0 : 1);
					}
				}
			}
            else
            {
				foreach (Battle_Player player in m_PlayerFromNo)
				{
					if (player.GetFieldSide() == eFieldSide.BACK)
					{
						player.SetWatchDeckActive(!player.GetWatchDeckActive());
						m_BackInfoOpenCloseBtn.GetComponent<Image_Change>().ChangeIndex(player.GetWatchDeckActive() ? 0 : 1);
					}
				}
			}



		}
	}

	/// <summary>
	/// バトルポーズ
	/// </summary>
	public void BattlePauseButton()
	{
		// Does nothing without a sync manager; otherwise it flips the sync between paused and
		// running and toggles m_BattlePause, whose value is also the pause button's sprite index.
		if (SimpleSyncManager.IsInstance())
		{
			if (!SimpleSyncManager.Instance.IsPaused())
			{
				SimpleSyncManager.Instance.PauseSync();
			}
			else
			{
				SimpleSyncManager.Instance.RunSync();
			}
			m_BattlePause = (m_BattlePause == 0) ? 1 : 0;

			m_BattleReplayMenu.transform.Find("btn_pause").gameObject.GetComponent<Image_Change>().ChangeIndex(m_BattlePause);
		}
	}

	/// <summary>
	/// バトルスピードを変更する
	/// </summary>
	public void BattleSpeedButton()
	{
		//４段階で1,2,4,0.5
		m_BattleSpeed++;
		// Cycles 0→1→2→3→0 for speeds 1x, 2x, 4x and 0.5x, e.g. pressing at 3 wraps to 0 and
		// restores 1x.
		if (m_BattleSpeed > 3)
		{
			m_BattleSpeed = 0;
		}

		m_BattleReplayMenu.transform.Find("btn_speed").gameObject.GetComponent<Image_Change>().ChangeIndex(m_BattleSpeed);
		float battlespeed = 1f;
		switch (m_BattleSpeed)
		{
			case 0:
				battlespeed = 1f;
				break;
			case 1:
				battlespeed = 2f;
				break;
			case 2:
				battlespeed = 4f;
				break;
			case 3:
				battlespeed = 0.5f;
				break;
		}

		// バトル速度を変更
		SimpleSyncManager.Instance.SetGameSpeed(battlespeed);
	}

	//--------------------------------------------------------------------
	/// <summary>チュートリアルボタンがクリックされました</summary>
	//--------------------------------------------------------------------
	public void TutorialReset()
    {
        // The room type is TUTORIAL on every path through this method, so the Battle scene is
        // always reloaded after BGM and jingle are stopped.
        eBattleType tut = eBattleType.TUTORIAL;

		AppManager.Audio.StopBGM();
		AppManager.Audio.StopJingle();

        eTutorial state = (eTutorial)AppManager.UserData.m_T_USER_PROFILE.m_TutorialFlag;

        if (state == eTutorial.BATTLE_1 || state == eTutorial.BATTLE_3)
        {
            tut = eBattleType.TUTORIAL;
        }
        AppManager.GameData.SetBattleRoomType(tut);

        if (tut == eBattleType.NONE || tut == eBattleType.TUTORIAL)
        {
            AppManager.Instance.ChangeScene("Battle", true);
        }
    }

    //--------------------------------------------------------------------
    /// <summary>
    /// バトルを終了するボタンが押されました
    /// </summary>
    //--------------------------------------------------------------------
    public void BattleEndButtonYes()
    {
		// Confirming the end dialog leaves the battle through ClickMenu.
		ClickMenu();
	}

	//--------------------------------------------------------------------
	/// <summary>
	/// バトルキャンセルが押されました
	/// </summary>
	//--------------------------------------------------------------------
	public void BattleEndButtonCancel()
	{
		// Resumes sync only if it is still paused, then clears both the replay pause flag and the
		// end-window flag.
		if (SimpleSyncManager.IsInstance() && SimpleSyncManager.Instance.IsPaused())
		{
			SimpleSyncManager.Instance.RunSync();
			m_BattleReplayMenu.transform.Find("btn_pause").gameObject.GetComponent<Image_Change>().ChangeIndex(m_BattlePause);
		}
		m_BattlePause = 0;
        m_BattleEndWindowOpen = false;
    }

	/// <summary>
	/// チュートリアルバトルを終了するボタンが押されました
	/// </summary>
	public void TutorialEndButton()
	{
		// Same pause-then-confirm pattern as BattleEndButton, but for skipping the tutorial.
		if (!SimpleSyncManager.IsInstance() || SimpleSyncManager.Instance.IsPaused())
		{
			return;
		}

		SimpleSyncManager.Instance.PauseSync();

		//時間が経つと自動で帰るウインドウになる
		GameObject dlgWindow = AppManager.Resource.Global_Prefab("Menu_MessagePopup");
		dlgWindow.name = "Menu_BattleEndMessagePopup";

		dlgWindow.transform.parent = AppManager.GetPopupNode().transform;
		
		dlgWindow.transform.localPosition = Vector3.zero;
		dlgWindow.GetComponent<Menu_MessagePopup>().SetFunc(TutorialEndButtonYes, true);
		dlgWindow.GetComponent<Menu_MessagePopup>().SetCancelFunc(TutorialEndButtonCancel);
		dlgWindow.GetComponent<Menu_MessagePopup>().AddMessage(M_MESSAGE_MULTI_DICT.UI.FindText("mesTutorial_Skip_300"));
		dlgWindow.GetComponent<Menu_MessagePopup>().SetMode(Menu_MessagePopup.eMode.OK_CANCEL);
	}

	/// <summary>
	/// チュートリアルバトルを終了するボタンが押されました
	/// </summary>
	public void TutorialEndButtonYes()
	{
		// The skip only applies while the dialog's pause is still active: it hides the skip
		// button, restarts movement, attacks and cost for all players, clears the tutorial and
		// time-pause flags, and ends the battle through TutorialKingKill.
		if (SimpleSyncManager.IsInstance() && SimpleSyncManager.Instance.IsPaused())
		{
			SimpleSyncManager.Instance.RunSync();

			m_Event_Battle_Guide.transform.Find("SkipBtn").gameObject.SetActive(false);
			SetAllPlayerMoveStart();
			SetAllPlayerAttackStart();
			SetAllPlayerCostStart();
			m_TimePause = false;
			m_isTutorialOn = false;
			m_TutorialSkipFlg = true;

			TutorialKingKill();
		}
	}

	/// <summary>
	/// チュートリアルバトルを終了するキャンセルボタンが押されました
	/// </summary>
	public void TutorialEndButtonCancel()
	{
		// Cancelling just resumes the paused sync.
		if (SimpleSyncManager.IsInstance() && SimpleSyncManager.Instance.IsPaused())
		{
			SimpleSyncManager.Instance.RunSync();
		}
	}

	/// <summary>
	/// Shows a two-button retry dialog that cannot be closed any other way. The OK callback
	/// continues to rewards through TutorialRetryButtonCancel, and the cancel callback restarts
	/// through TutorialRetryButtonYes.
	/// </summary>
	public void TutorialRetryWindow()
	{
		if (!SimpleSyncManager.IsInstance() || SimpleSyncManager.Instance.IsPaused())
		{
			return;
		}

		SimpleSyncManager.Instance.PauseSync();

		//時間が経つと自動で帰るウインドウになる
		GameObject dlgWindow = AppManager.Resource.Global_Prefab("Menu_MessagePopup");
		dlgWindow.name = "Menu_BattleEndMessagePopup";

		dlgWindow.transform.parent = AppManager.GetPopupNode().transform;

		dlgWindow.transform.localPosition = Vector3.zero;
		dlgWindow.GetComponent<Menu_MessagePopup>().SetFunc(TutorialRetryButtonCancel, true);//okの性質が逆になってしまった
		dlgWindow.GetComponent<Menu_MessagePopup>().SetCancelFunc(TutorialRetryButtonYes);
		dlgWindow.GetComponent<Menu_MessagePopup>().AddMessage(M_MESSAGE_MULTI_DICT.UI.FindText("mesTutorial_Retry_110"));
		dlgWindow.GetComponent<Menu_MessagePopup>().SetMode(Menu_MessagePopup.eMode.BUTTON_2);
		dlgWindow.GetComponent<Menu_MessagePopup>().SetButton2Label(M_MESSAGE_MULTI_DICT.GetText("btnTutorial_Retry_100"), M_MESSAGE_MULTI_DICT.GetText("btnTutorial_Retry_110"));
		dlgWindow.GetComponent<Menu_MessagePopup>().SetCloseEnable(false);
	}
	public void TutorialRetryButtonYes()
	{
		// Retrying reloads the tutorial battle scene.
		TutorialReset();
	}
	/// <summary>
	/// チュートリアルバトルを終了するキャンセルボタンが押されました
	/// </summary>
	public void TutorialRetryButtonCancel()
	{
		// Continuing resumes sync, moves the scene to the reward window state, and requests the
		// battle result.
		if (SimpleSyncManager.IsInstance() && SimpleSyncManager.Instance.IsPaused())
		{
			SimpleSyncManager.Instance.RunSync();
			m_State = eState.REWARD_WINDOW;
			//最後にチュートリアル勝利通知を送って終了する
			m_TaskBattleResult.Request();
		}
		
	}


	//--------------------------------------------------------------------
	/// <summary> イベントデータを圧縮して送信 </summary>
	/// <param name="_eventCode">イベントコード</param>
	/// <param name="_data">送信データ</param>
	//--------------------------------------------------------------------
	private void RaiseEvent(byte _eventCode, string _data)
	{
		// String payloads are compressed with Zip before going through the sync manager;
		// DecompressEventContent reverses this on receipt.
		string _zipdata = Zip.CompressToString(_data);

		SimpleSyncManager.Instance.RaiseEvent(_eventCode, _zipdata);
	}

	/// <summary>
	/// Integer payloads are sent as they are, without compression.
	/// </summary>
	private void RaiseEvent(byte _eventCode, int _data)
	{
		SimpleSyncManager.Instance.RaiseEvent(_eventCode, _data);
	}

	//--------------------------------------------------------------------
	/// <summary>視聴対象のユーザーIDをセッション内の全プレイヤに送信</summary>
	//--------------------------------------------------------------------
	public void SendViewUser( int _id )
	{
		// The ID is sent as its decimal text, so it goes through the compressing overload.
		string pos_data = _id.ToString();

		RaiseEvent(45, pos_data);
	}

	/// <summary>
	/// Returns the decompressed text only for string content longer than one character; anything
	/// else, including null, gives null.
	/// </summary>
	private string DecompressEventContent(object _content)
	{
		if (_content is string
			&& _content.ToString().Length > 1)
		{
			return Zip.Decompress(_content as string);
		}
		else
		{
			return null;
		}

	}

	/// <summary>
	/// 視聴中かどうか
	/// </summary>
	/// <returns></returns>
	public bool IsWatchGame()
	{
		// Watching is true when either the debug watch flag is set or the connect manager reports
		// spectating.
		if (AppGlobalParam.m_DebugWatch || AppManager.Instance.GetConnectManager().IsWatching())
		{
			return true;
		}

		return false;
	}


	#endregion
}
