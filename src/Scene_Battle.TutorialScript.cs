/*
 * Runs a scripted tutorial battle and decides when story dialogue lines should fire. Each update,
 * TutorialUpdate refreshes the tutorial mask and then asks a fixed chain of wait checks. The first
 * check that returns true ends that update. Only when every check reports false does
 * TutorialScriptUpdate execute script entries from m_ScriptCounter onward. A blocking command
 * stores its target in a wait field (a side, unique number or flag), records the next index and
 * stops; most checks clear that field once their condition is met, which releases the script.
 * CheckSerifExec separately tests a Serif's trigger type against synced frames, unit states and
 * other Serif labels.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

using SimpleSync;

/////////////////////////////////////////////////////////////////////////////////////
/// <summary>
/// バトルシーン制御クラス
/// </summary>
//////////////////////////////////////////////////////////////////////////////////////
public partial class Scene_Battle : SingletonSceneBase<Scene_Battle>
{
    // チュートリアルのスクリプト進行
    public void TutorialScriptUpdate()
    {

        ////////////////////////////////
        // 時間待ち中
        bool bWait = false;
        // リスタートするか
        bool bRestart = false;

        //////////////////////////////////
        // 現在行のスクリプトから見る
        for (int i = m_ScriptCounter; i < m_TutorialBattleStage.Script.Length; ++i)
        {
            // スクリプトを取得
            TutorialScript script = m_TutorialBattleStage.Script[i];

            // コマンドに応じて処理
            eTutorialCommand command = script.m_eCommand;
            // Most commands act at once and the loop moves straight on to the next entry in the
            // same call. Only commands that set bWait or bRestart stop the loop and move
            // m_ScriptCounter.
            switch (command)
            {
                case eTutorialCommand.WAIT:                 // 時間待機
                    // The counter gets the script time here, and the bWait branch below adds 5
                    // more. For example, Time 30 leaves 35, so TimeWait blocks the next 35
                    // updates.
                    m_ScriptWaitCounter = script.Time;
                    bWait = true;
                    break;
                case eTutorialCommand.SET_TARGET_UNIT:      // ターゲットユニット設定
                    SetTargetUnit(script.TargetUniqNo, script.ID);
                    break;
                case eTutorialCommand.SET_TARGET_UNIT_RANGE:      // ターゲットユニットレンジ設定
                    SetTargetUnitRange(script.TargetUniqNo, script.Scale);
                    break;
                case eTutorialCommand.DEAD_WAIT:            // 死亡待機
                    // Up to three unique numbers are watched together. DeadWait keeps blocking
                    // while any of them is still in that side's first player unit list.
                    m_DeadWait_Side = script.Side;
                    m_DeadWait_UniqNo = script.TargetUniqNo;
                    m_DeadWait_UniqNo2 = script.TargetUniqNo2;
                    m_DeadWait_UniqNo3 = script.TargetUniqNo3;
                    bWait = true;
                    break;
                case eTutorialCommand.ATTACK_SEARCH_WAIT:            // 攻撃対象の検索待機
                    // AttackSearchWait keeps blocking while this unit exists and
                    // GetFirstAttackUnit returns null.
                    m_AttackSearchWait_Side = script.Side;
                    m_AttackSearchWait_UniqNo = script.TargetUniqNo;
                    bWait = true;
                    break;
                case eTutorialCommand.UNIT_TAP_WAIT:        // ユニットのタップ待機
                    m_UnitTapWait_Side = script.Side;
                    m_UnitTapWait_UniqNo = script.TargetUniqNo;
                    // Setting m_SwipFlg makes WindowWait stop handling clicks. The guide window
                    // then stays open until UnitTapWait calls SwipOff after the tap.
                    m_SwipFlg = true;
                    bWait = true;
                    break;
                case eTutorialCommand.HEALER_TAP_WAIT:      // ヒーラーのタップ待機
                    m_HealerTapWait_Side = script.Side;
                    m_HealerTapWait_UniqNo = script.TargetUniqNo;
                    m_SwipFlg = true;
                    bWait = true;
                    break;
                case eTutorialCommand.GUARD_TAP_WAIT:       // ガードのタップ待機
                    m_GuardTapWait_Side = script.Side;
                    m_GuardTapWait_UniqNo = script.TargetUniqNo;
                    m_SwipFlg = true;
                    bWait = true;
                    break;
                case eTutorialCommand.UNIT_DAMAGE_WAIT:        // ユニットダメージ待ち
                    m_UnitDamageWait_Side = script.Side;
                    m_UnitDamageWait_UniqNo = script.TargetUniqNo;
                    bWait = true;
                    break;
                case eTutorialCommand.GUARD_AREA_WAIT:      // ガード領域到達待機
                    // No side is stored: GuardAreaWait always inspects the BACK side's first
                    // player.
                    m_GuardAreaWaitFlg = true;
                    bWait = true;
                    break;
                case eTutorialCommand.GUARD_HEALER_DEAD_WAIT:      // ヒーラー達殲滅待ち
                    m_GuardHealerDeadWaitFlg = true;
                    bWait = true;
                    break;
                case eTutorialCommand.KING_MOVE_WAIT:      // キングの移動待機
                    m_KingMoveWaitFlg = true;
                    // Besides KingMoveWait's flag, m_SwipFlg keeps the guide open until the king's
                    // move control calls SwipOff.
                    m_SwipFlg = true;
                    bWait = true;
                    break;
                case eTutorialCommand.TAP_ALL_ON:           // ターゲットユニットのタップ出来る状態にする
                    SetTapAllOn();
                    break;
                case eTutorialCommand.TAP_ALL_OFF:         // ターゲットユニットのタップを出来ない状態にする
                    SetTapAllOff();
                    break;
                case eTutorialCommand.TAP_ON:               // タップを出来る状態にする
                    // TAP_ON runs in two passes. The first pass sets a 5-update time wait, raises
                    // m_RestartFlg and asks the loop to keep this same index. When the script
                    // resumes at this entry, the second pass applies SetTapOn and lowers the flag.
                    // TimeWait counts 5 down to 0, so the script is blocked for 5 updates and this
                    // entry reruns on the 6th.
                    if (!m_RestartFlg)
                    {

                        // The restart branch below does not add the extra 5 that waiting commands
                        // get, so this wait is exactly 5 updates.
                        m_ScriptWaitCounter = 5;
                        m_RestartFlg = true;
                        bRestart = true;
                    }
                    else
                    {
                        SetTapOn(script.TargetUniqNo);
                        m_RestartFlg = false;
                    }
                    break;
                case eTutorialCommand.TAP_OFF:              // タップを出来ない状態にする
                    SetTapOff(script.TargetUniqNo);
                    break;
                case eTutorialCommand.HEALER_ON:            // ヒーラー出現
                    SetHealerOn();
                    break;
                case eTutorialCommand.HEALER_OFF:            // ヒーラー解除
                    SetHealerOff();
                    break;
                case eTutorialCommand.GUARD_ON:            // ガード出現
                    SetGuardOn();
                    break;
                case eTutorialCommand.GUARD_OFF:            // ガード解除
                    SetGuardOff();
                    break;
                case eTutorialCommand.AUTO_AI_START:        // プレイヤーのAIオート起動
                    SetPlayerAutoAIStart();
                    break;
                case eTutorialCommand.AUTO_AI_STOP:          // プレイヤーのAIオート停止
                    SetPlayerAutoAIStop();
                    break;
                case eTutorialCommand.AI_STOP:          // 全てAI停止（オートも停止_個別用）
                    SetAllPlayerAIStop();
                    break;
                case eTutorialCommand.MOVE_START:         // プレイヤー全ての移動開始
                    SetAllPlayerMoveStart();
                    break;
                case eTutorialCommand.MOVE_STOP:          // プレイヤー全ての移動停止
                    SetAllPlayerMoveStop();
                    break;
                case eTutorialCommand.ATTACK_START:         // プレイヤー全ての攻撃開始
                    SetAllPlayerAttackStart();
                    break;
                case eTutorialCommand.ATTACK_STOP:          // プレイヤー全ての攻撃停止
                    SetAllPlayerAttackStop();
                    break;
                case eTutorialCommand.UNIT_ATTACK_START:         // プレイヤー攻撃開始
                    SetUnitAttackStart(script.Side, script.TargetUniqNo);
                    break;
                case eTutorialCommand.UNIT_ATTACK_STOP:          // プレイヤー攻撃停止
                    SetUnitAttackStop(script.Side, script.TargetUniqNo);
                    break;
                case eTutorialCommand.ALL_UNIT_ATTACK_START:         // プレイヤー全部の攻撃開始
                    SetAllUnitAttackStart(script.Side);
                    break;
                case eTutorialCommand.ALL_UNIT_ATTACK_STOP:          // プレイヤー全部の攻撃停止
                    SetAllUnitAttackStop(script.Side);
                    break;
                case eTutorialCommand.FORCE_TAP_EXEC_OFF:               // 強制タップ失敗の無効
                    m_TutorialTapFlg = false;
                    break;
                case eTutorialCommand.FORCE_TAP_EXEC_RESET:               // 強制タップ失敗の有効
                    m_TutorialTapFlg = true;
                    break;
                case eTutorialCommand.UNIT_PUT:             // ユニット配置
                    TutorialPutUnit(script.ID,script.X,script.Y, script.TYPE);
                    break;
                case eTutorialCommand.DECK_SELECT:          // デッキ選択
                    SetDeckSelect(script.ID);
                    break;
                case eTutorialCommand.DECK_PUT_WAIT:        // デッキ選択待ち
                    // The bWait branch only adds the usual 5 updates. After that, blocking comes
                    // from DeckPutEvent, which holds for as long as m_DeckPutEventFlg is set.
                    SetDeckPutEvent(script.ID,script.TAPEXEC);
                    bWait = true;
                    break;
                case eTutorialCommand.PUT_TAP_OK:  // 配置タップを有効にする
                    m_AddUnitTapExecFlg = true;
                    break;
                case eTutorialCommand.PUT_TAP_NG:  // 配置タップを無効にする
                    m_AddUnitTapExecFlg = false;
                    break;
                case eTutorialCommand.DECK_SELECT_WAIT:        // デッキ選択待ち
                    // Once any of the first five deck slots is selected, DeckSelectEvent reapplies
                    // a mask from the m_DeckSelectMask fields.
                    SetDeckSelectEvent(
                        script.ID,script.SWMASK, script.Deck, script.Side, script.TargetID, script.TargetUniqNo, script.X, script.Y, script.SWTEX1, script.SWTEX2
                        );
                    bWait = true;
                    break;
                case eTutorialCommand.DECK_ALL_SELECT:       // デッキ全部選択
                    SetDeckAllSelect();
                    break;
                case eTutorialCommand.DECK_ALL_UNSELECT:       // デッキ全部選択解除
                    SetDeckAllUnSelect();
                    break;
                case eTutorialCommand.UNIT_SELECT:          // ユニット選択
                    SetUnitSelect(script.TargetUniqNo);
                    break;
                case eTutorialCommand.UNIT_UNSELECT:          // ユニット選択解除
                    SetUnitUnSelect(script.TargetUniqNo);
                    break;
                case eTutorialCommand.UNIT_ALL_SELECT:          // ユニット全部選択
                    SetUnitAllSelect();
                    break;
                case eTutorialCommand.UNIT_ALL_UNSELECT:          // ユニット全部選択解除
                    SetUnitAllUnSelect();
                    break;
                case eTutorialCommand.SELECT_ERROR_HIDE:          // ユニットエラータゲージ非表示
                    UnitSelectErrorHide();
                    break;
                case eTutorialCommand.SELECT_ERROR_UNHIDE:          // ユニットエラータゲージ表示
                    UnitSelectErrorUnHide();
                    break;
                case eTutorialCommand.TIME_START:         // 時間の進行開始
                    m_TimePause = false;
                    break;
                case eTutorialCommand.TIME_STOP:          // 時間の進行停止
                    m_TimePause = true;
                    break;
                case eTutorialCommand.COST_START:         // コスト進行開始
                    SetAllPlayerCostStart();
                    break;
                case eTutorialCommand.COST_STOP:          // コスト進行停止
                    SetAllPlayerCostStop();
                    break;
                case eTutorialCommand.MASK:             // マスク状態の変化
                    SetMask(script.MaskNo,script.TexNo);
                    break;
                case eTutorialCommand.MASK_SCALE:             // マスク状態の変化
                    SetMaskScale(script.MaskNo, script.Scale);
                    break;
                case eTutorialCommand.MASK_POS:             // マスク状態の変化
                    SetMaskPos(script.MaskNo, script.X,script.Y);
                    break;
                case eTutorialCommand.MASK_TARGET:             // マスク状態の変化
                    SetMaskTarget(script.MaskNo, script.Deck, script.Side, script.TargetID, script.TargetUniqNo, script.X, script.Y);
                    break;
                case eTutorialCommand.FADE_IN:               // フェードイン
                    TutorialFadeIn();
                    break;
                case eTutorialCommand.FADE_OUT:               // フェードアウト
                    TutorialFadeOut();
                    break;
                case eTutorialCommand.WINDOW:             // ヒソヒソウィンドウ表示
                    // Only this variant places the window at the script's X and Y; the other
                    // window commands pass the origin. WindowWait keeps the script blocked until
                    // the guide reports it has ended.
                    m_Event_Battle_Guide.PlayHisoWindow(script.Str1,new Vector2(script.X, script.Y));
                    bWait = true;
                    break;
                case eTutorialCommand.WINDOW_COST:             // ヒソヒソウィンドウ表示
                    m_Event_Battle_Guide.PlayHisoWindowCost(script.Str1, new Vector2(0.0f, 0.0f));
                    bWait = true;
                    break;
                case eTutorialCommand.WINDOW_ICON:             // ヒソヒソウィンドウ表示
                    m_Event_Battle_Guide.PlayHisoWindowIcon(script.Str1, new Vector2(0.0f, 0.0f));
                    bWait = true;
                    break;
                case eTutorialCommand.WINDOW_RANGE_AND_ICON:             // レンジとアイコンのヒソヒソウィンドウ表示
                    m_Event_Battle_Guide.PlayHisoWindowRangeAndIcon(script.Str1, new Vector2(0.0f, 0.0f));
                    bWait = true;
                    break;
                case eTutorialCommand.WINDOW_FEATURE:             // ヒソヒソウィンドウ表示
                    m_Event_Battle_Guide.PlayHisoWindowFeature(script.Str1, new Vector2(0.0f, 0.0f));
                    bWait = true;
                    break;
                case eTutorialCommand.WINDOW_NEXT:             // ヒソヒソウィンドウ表示
                    m_Event_Battle_Guide.PlayHisoWindow(script.Str1, new Vector2(0.0f, 0.0f));
                    // With m_NextWindowFlg set, the first click seen by WindowWait swaps in Str2
                    // instead of closing the window. A second click closes it.
                    m_NextWindowFlg = true;
                    m_NextStr = script.Str2;
                    bWait = true;
                    break;
                case eTutorialCommand.WINDOW_TAP:             // タップさせるアニメーションを表示させる
                    // m_SwipFlg makes WindowWait return false, so this entry holds the script only
                    // for the 5 TimeWait updates. The tap window stays up until a later check
                    // calls SwipOff.
                    m_Event_Battle_Guide.PlayHisoWindowTap(script.Str1, TutorialGetObjPos(script.Deck, script.Side, script.TargetID, script.TargetUniqNo, script.X, script.Y));
                    m_SwipFlg = true;
                    bWait = true;
                    break;
                case eTutorialCommand.SWIP_ANIM:             // スワイプアニメーションを表示して待つ
                    // As with WINDOW_TAP, the animation is not ended by WindowWait. It lasts until
                    // some check calls SwipOff.
                    m_Event_Battle_Guide.PlaySwipAnim(script.ID);
                    m_SwipFlg = true;
                    bWait = true;
                    break;
                case eTutorialCommand.KING_KILL:             // キングキル
                    TutorialKingKill();
                    break;
                case eTutorialCommand.KING_NAME_CONTROL:             // 名前出すか出さないか
                    KingNameTutorialControl();
                    break;
                case eTutorialCommand.KING_NAME_ON:             // 名前出す
                    KingNameOnOff(true);
                    break;
                case eTutorialCommand.KING_NAME_OFF:             // 名前出さない
                    KingNameOnOff(false);
                    break;
                case eTutorialCommand.LAST:             // 終了
                    // Pushing m_ScriptCounter to the script length makes the next call's loop
                    // start at the end.
                    m_ScriptCounter = m_TutorialBattleStage.Script.Length;
                    break;
                case eTutorialCommand.DEBUG:
                    break;
            }

            // 時間待ちの場合は、今のIndexを保持
            if (bWait == true)
            {
                // The next call resumes after the waiting entry. m_ScriptCounter changes only
                // here, in the restart branch and in LAST. A call that runs through entries
                // without any of these leaves it where it was, so those entries run again on the
                // next call.
                m_ScriptCounter = i + 1;
                // Every waiting command gets at least 5 updates of TimeWait. Because TimeWait is
                // first in TutorialUpdate's chain, the command's own check is not even consulted
                // during those updates.
                m_ScriptWaitCounter += 5;
                break;
            }
            else if (bRestart == true)
            {
                // Keeping i rather than i + 1 makes the next call execute this same entry again.
                // That second run is how TAP_ON reaches its second pass.
                m_ScriptCounter = i;
                break;
            }
        }
    }

    /// <summary>
    /// The guide is closed only if it was opened in swipe mode. Clearing m_SwipFlg lets WindowWait
    /// handle clicks again for later windows.
    /// </summary>
    public void SwipOff()
    {
        if (m_SwipFlg)
        {
            m_Event_Battle_Guide.Close();
            m_SwipFlg = false;
        }
    }

    /// <summary>
    /// デッキのタップされるまで待つ処理
    /// </summary>
    public bool DeckPutEvent()
    {
        // Returns true on every update while the flag is set, including the update that clears it.
        // The script therefore resumes one update after the unit is put.
        if(m_DeckPutEventFlg)
        {
            // Uses the first player of the FRONT team, so the player list must not be empty.
            Battle_Player player = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide(eFieldSide.FRONT).GetPlayerList()[0];
            // After the unit is put, the swipe guide is closed and put taps are re-enabled. Mask 0
            // is reset to texture 0 at scale 0, and TutorialMaskUpdate applies that reset in the
            // same update.
            if (player.m_UnitPutEndFlg)
            {
                m_DeckPutEventFlg = false;
                SingletonSceneBase<Scene_Battle>.Instance.SwipOff();
                m_AddUnitTapExecFlg = true;
                SetMask(0, 0);
                SetMaskScale(0, 0.0f);
                TutorialMaskUpdate();
            }
            for(int i = 0; i < 5; ++i)
            {
                player.GetDeck(i).IsSelected();
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// デッキのタップされるまで待つ処理
    /// </summary>
    public bool DeckSelectEvent()
    {

        // Same lifecycle as DeckPutEvent: true while the flag is set, including the update where a
        // selection ends it.
        if (m_DeckSelectEventFlg)
        {
            Battle_Player player = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide(eFieldSide.FRONT).GetPlayerList()[0];

            bool Flg = false;
            // Checks the first five deck slots; a selection in any one of them is enough.
            for (int i = 0; i < 5; ++i)
            {
                if (player.GetDeck(i).IsSelected())
                {
                    Flg = true;
                }
            }
            if (Flg)
            {
                SwipOff();
                m_DeckSelectEventFlg = false;
                // After the selection, the mask is switched to the stored second texture and
                // re-targeted. All deck selections are then cleared so the selection does not
                // carry over.
                SetMask(m_DeckSelectMaskNo, m_DeckSelectMaskTex2);
                SetMaskTarget(m_DeckSelectMaskNo, m_DeckSelectMaskDeck, m_DeckSelectMaskSide, m_DeckSelectMaskID, m_DeckSelectMaskUniqNo, m_DeckSelectMaskX, m_DeckSelectMaskY);
                SetDeckAllUnSelect();
            }

            return true;
        }

        return false;
    }

    public bool DeadWait()
    {
        // A side of -1 means no dead wait is active.
        if(m_DeadWait_Side != -1)
        {
            // Walks the unit list of the first player on the stored side. Any listed unit whose
            // unique number matches one of the three holds the wait. For example, waiting on 3, 7
            // and 7 blocks until units 3 and 7 are both gone from the list.
            foreach (var p in SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide((eFieldSide)m_DeadWait_Side).GetPlayerList()[0].GetBattleUnitList())
            {
                if (p.m_UniqNo == m_DeadWait_UniqNo)
                {
                    return true;
                }
                if (p.m_UniqNo == m_DeadWait_UniqNo2)
                {
                    return true;
                }
                if (p.m_UniqNo == m_DeadWait_UniqNo3)
                {
                    return true;
                }
            }
        }
        // Reached whenever no watched unit is found, including when no wait is active. All four
        // fields go back to -1, so the next DEAD_WAIT starts clean.
        m_DeadWait_UniqNo = -1;
        m_DeadWait_UniqNo2 = -1;
        m_DeadWait_UniqNo3 = -1;
        m_DeadWait_Side = -1;

        return false;
    }

    public bool AttackSearchWait()
    {
        if (m_AttackSearchWait_Side != -1)
        {
            // Holds only while the unit is present and has no first attack unit. If the unit is
            // missing from the list, the wait also ends.
            foreach (var p in SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide((eFieldSide)m_AttackSearchWait_Side).GetPlayerList()[0].GetBattleUnitList())
            {
                if (p.m_UniqNo == m_AttackSearchWait_UniqNo)
                {
                    if (p.GetFirstAttackUnit() == null)
                    {
                        return true;
                    }
                }
            }
        }

        m_AttackSearchWait_Side = -1;

        return false;
    }

    public bool UnitTapWait()
    {
        if (m_UnitTapWait_Side != -1)
        {
            // Holds while the unit's m_TapCount is zero. The first tap, or the unit leaving the
            // list, ends the wait.
            foreach (var p in SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide((eFieldSide)m_UnitTapWait_Side).GetPlayerList()[0].GetBattleUnitList())
            {
                if (p.m_UniqNo == m_UnitTapWait_UniqNo)
                {
                    if (p.m_TapCount == 0)
                    {
                        return true;
                    }
                }
            }

            // The guide is closed only when a wait was actually active, so an idle check never
            // closes a window opened by another command.
            SwipOff();
        }

        m_UnitTapWait_Side = -1;

        return false;
    }

    public bool HealerTapWait()
    {
        if (m_HealerTapWait_Side != -1)
        {
            // Same pattern as UnitTapWait, but done-ness is read from m_TapUsed instead of a tap
            // count.
            foreach (var p in SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide((eFieldSide)m_HealerTapWait_Side).GetPlayerList()[0].GetBattleUnitList())
            {
                if (p.m_UniqNo == m_HealerTapWait_UniqNo)
                {
                    if (!p.m_TapUsed)
                    {
                        return true;
                    }
                }
            }

            SwipOff();
        }

        m_HealerTapWait_Side = -1;

        return false;
    }

    public bool GuardTapWait()
    {
        if (m_GuardTapWait_Side != -1)
        {
            // Same as HealerTapWait, for the unit stored by GUARD_TAP_WAIT.
            foreach (var p in SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide((eFieldSide)m_GuardTapWait_Side).GetPlayerList()[0].GetBattleUnitList())
            {
                if (p.m_UniqNo == m_GuardTapWait_UniqNo)
                {
                    if (!p.m_TapUsed)
                    {
                        return true;
                    }
                }
            }

            SwipOff();
        }

        m_GuardTapWait_Side = -1;

        return false;
    }

    public bool UnitDamageWait()
    {
        if (m_UnitDamageWait_Side != -1)
        {
            // The list is fetched once so that both passes below see the same units.
            List<Battle_StageUnit> l = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide((eFieldSide)m_UnitDamageWait_Side).GetPlayerList()[0].GetBattleUnitList();
            foreach (var p in l)
            {
                if (p.m_UniqNo == m_UnitDamageWait_UniqNo)
                {
                    // Blocks while the target is still at full HP. Any damage, or the unit leaving
                    // the list, moves on to the second pass.
                    if (p.m_HpNow == p.m_HpMax)
                    {
                        return true;
                    }
                }
            }
            foreach (var p in l)
            {
                if (p.m_UniqNo == m_UnitDamageWait_UniqNo)
                {
                    // Once damage is seen, the target's HP is forced to 20% of its maximum. For
                    // example, a maximum of 500 sets m_HpNow to 100.
                    p.m_HpNow = p.m_HpMax * 0.2f;
                }
            }
        }

        m_UnitDamageWait_Side = -1;

        return false;

    }

    public bool GuardAreaWait()
    {
        if (m_GuardAreaWaitFlg)
        {

            // Reads the BACK side even though the flag is raised by GUARD_AREA_WAIT.
            var units = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide(eFieldSide.BACK).GetPlayerList()[0].GetBattleUnitList();

            bool flg = true;

            foreach (var p in units)
            {
                // A single unit below y = -1.5 ends the wait. While every unit is at or above that
                // line, or the list is empty, the wait holds.
                if (p.GetViewPosition().y < -1.5f)
                {
                    flg = false;
                }
            }

            if (flg)
            {
                return true;
            }
        }

        m_GuardAreaWaitFlg = false;

        return false;
    }

    public bool GuardHealerDeadWait()
    {
        if (m_GuardHealerDeadWaitFlg)
        {
            // Counts the units that are a king, a guard or a healer on the first player of both
            // sides.
            var ft = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide(eFieldSide.FRONT).GetPlayerList()[0].GetBattleUnitList();

            // キング、ヒーラー、ガードのカウント
            int num = 0;
            foreach (var p in ft)
            {
                if (p.IsKing() || p.IsGuard() || p.IsHealer())
                {
                    ++num;
                }
            }

            var bt = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide(eFieldSide.BACK).GetPlayerList()[0].GetBattleUnitList();

            foreach (var p in bt)
            {
                if (p.IsKing() || p.IsGuard() || p.IsHealer())
                {
                    ++num;
                }
            }

            // The wait holds only while the combined count is exactly 6. For example, if each side
            // starts with a king, a guard and a healer, the first death drops the count to 5 and
            // releases the script. Any count other than 6 also ends the wait.
            if (num == 6)
            {
                return true;
            }
        }

        m_GuardHealerDeadWaitFlg = false;

        return false;
    }


    public bool KingMoveWait()
    {
        if (m_KingMoveWaitFlg)
        {
            // Reset each update, so the flag is true only on an update where an unfinished king
            // has its move control active.
            m_KingMoveFirstMoveFlg = false;
            Battle_Player player = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide(eFieldSide.FRONT).GetPlayerList()[0];
            var units = player.GetBattleUnitList();

            bool dragFlg = false;

            if(player.m_Player_DragKing)
            {
                dragFlg = true;
            }

            // While the player drags the king the screen fades out, and mask 0 switches to texture
            // 4 once the fade alpha reaches 0. Otherwise it fades back in.
            if(dragFlg)
            {
                TutorialFadeOut();

                if(m_TutorialFadeAlpha == 0)
                {
                    SetMask(0, 4);

                }
            }
            else
            {

                TutorialFadeIn();
            }
            foreach (var p in units)
            {
                // Returns true at the first king that has not finished its first move. The wait
                // ends only when no king in the list is still pending.
                if (p.IsKing())
                {
                    if (!p.m_FirstMoveEndFlag)
                    {
                        // Once the king's move control has started, the swipe guide is closed. The
                        // wait itself continues until m_FirstMoveEndFlag is set.
                        if (p.m_MoveControlExecFlag)
                        {
                            SwipOff();
                            m_KingMoveFirstMoveFlg = true;
                        }
                        return true;
                    }
                }
            }
        }

        m_KingMoveWaitFlg = false;

        return false;
    }

    public bool TimeWait()
    {
        // A counter of N blocks exactly N updates. For example, 3 counts down 3, 2, 1 with true
        // and then returns false at 0.
        if (m_ScriptWaitCounter > 0)
        {
            --m_ScriptWaitCounter;
            return true;
        }

        return false;
    }

    public bool WindowWait()
    {
        // Holds while the guide window is open and not in swipe mode. Swipe-mode windows are left
        // to the tap and deck checks.
        if(!m_Event_Battle_Guide.IsEnd() && !m_SwipFlg)
        {
            if (!m_Event_Battle_Guide.IsHISO_MESSAGE_Click())
            {
                // Records that no click was seen this update. A click then acts only after a
                // release, so a click held over several updates is handled once.
                _isOnFlg = true;
            }
            else
            {
                if(_isOnFlg)
                {
                    _isOnFlg = false;
                    if(m_NextWindowFlg)
                    {
                        // Instead of closing, the pending text replaces the message, and the
                        // window stays open for another click.
                        m_Event_Battle_Guide.MessageChange(m_NextStr,0);
                        m_NextWindowFlg = false;
                    }
                    else
                    {
                        // Closing does not end the wait at once. The wait ends on a later update,
                        // when IsEnd reports true.
                        m_Event_Battle_Guide.Close();
                        AppManager.Audio.PlaySE(eResSE.SE_WIN_CLOSE);
                    }
                }
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// チュートリアルの更新
    /// </summary>
    public void TutorialUpdate()
    {
        
        // チュートリアルを動かしてよいなら
        if (m_isTutorialOn)
        {
            // The mask is refreshed every update, even while a wait blocks the script.
            TutorialMaskUpdate();

            // The order matters: only the first check that returns true is evaluated to the end.
            // Later checks, including their reset-on-false branches, are skipped that update.
            if (TimeWait())
            {
                return;
            }
            if (DeadWait())
            {
                return;
            }
            if (AttackSearchWait())
            {
                return;
            }
            if (UnitTapWait())
            {
                return;
            }
            if (HealerTapWait())
            {
                return;
            }
            if (GuardTapWait())
            {
                return;
            }
            if (GuardAreaWait())
            {
                return;
            }
            if (GuardHealerDeadWait())
            {
                return;
            }
            if (UnitDamageWait())
            {
                return;
            }
            if (KingMoveWait())
            {
                return;
            }
            if (WindowWait())
            {
                return;
            }
            if (DeckPutEvent())
            {
                return;
            }
            if (DeckSelectEvent())
            {
                return;
            }
            // The script advances only on an update where every wait check has reported false.
            TutorialScriptUpdate();
        }
    }

    /// <summary>
    /// セリフが実行されているかどうか
    /// </summary>
    /// <returns></returns>
    public bool CheckSerifExec(Serif _serif)
    {
        // A line already marked as executed never triggers again.
        if (!_serif.m_ExecFlg)
        {
            switch (_serif.TYPE)
            {
                // スタートなら
                case SERIF_EXEC_TYPE.START:
                    // Elapsed time is the synced frame count since m_StartTime divided by
                    // m_MatchingTimeoutLimit. For example, with a limit of 60, 180 frames gives
                    // 3.0 and triggers. Unlike TIME_COUNT and PUT_UNIT, this case does not set
                    // m_ExecFlg.
                    if (((SimpleSyncManager.Instance.GetNowSyncedFrames() - m_StartTime) / m_MatchingTimeoutLimit) >= 3.0f)
                    {
                        return true;
                    }
                    break;

                 // 継続時間待機
                case SERIF_EXEC_TYPE.TIME_COUNT:
                    // When the time is reached, the line is marked as executed, but the method
                    // still returns false, so this line itself never reports a trigger.
                    if (((SimpleSyncManager.Instance.GetNowSyncedFrames() - m_StartTime) / m_MatchingTimeoutLimit) >= (float)_serif.TIME)
                    {
                        _serif.m_ExecFlg = true;
                    }
                    break;

                // ターゲット配置されるまで待機
                case SERIF_EXEC_TYPE.PUT_UNIT:
                    // ラベル待ち
                    // 通常は直前のラベルが終わるまで待つ
                    bool flg = false;
                    // With a label, the request waits until a Serif carrying that label has run;
                    // with an empty label it goes ahead at once.
                    if (_serif.TARGET_LABEL != "")
                    {
                        for (int i = 0; i < m_StoryBattleStage.SERIF.Length; ++i)
                        {
                            if (_serif.TARGET_LABEL == m_StoryBattleStage.SERIF[i].LABEL && m_StoryBattleStage.SERIF[i].m_ExecFlg)
                            {
                                flg = true;
                            }
                        }
                    }
                    else
                    {
                        flg = true;
                    }

                    if (flg)
                    {
                        // Asks the first player of team index 1 to place the given unit at X and
                        // Y. The line is then marked executed and the method returns false.
                        m_TeamFromSide[1].GetPlayerList()[0].AIStoryPutRequest(_serif.TargetUnitID, _serif.X, _serif.Y);
                        _serif.m_ExecFlg = true;
                    }
                    break;

                // 配置されているユニットが存在するか
                case SERIF_EXEC_TYPE.TARGET_FIELD_UNIT:
                    {
                        Battle_StageUnit serif_unit = null;
                        // True if any unit with the given unit ID on TARGET_SIDE is currently in
                        // the MOVE or ATTACK state.
                        foreach (var p in m_TeamFromSide[(int)_serif.TARGET_SIDE].GetBattleUnitList())
                        {
                            if (p.GetUnitParamCalc().m_UnitID == _serif.TargetUnitID)
                            {
                                if (p.m_State == Battle_StageUnit.eState.MOVE || p.m_State == Battle_StageUnit.eState.ATTACK)
                                {
                                    serif_unit = p;
                                }
                            }
                        }

                        if (serif_unit)
                        {
                            return true;
                        }

                        break;
                    }

                // ターゲットラベルの終了後待機
                case SERIF_EXEC_TYPE.LABEL_END:
                    // ラベル待ち
                    for (int i = 0; i < m_StoryBattleStage.SERIF.Length; ++i)
                    {
                        // True once any Serif with a matching label has been marked executed.
                        if (_serif.TARGET_LABEL == m_StoryBattleStage.SERIF[i].LABEL)
                        {
                            if (m_StoryBattleStage.SERIF[i].m_ExecFlg)
                            {
                                return true;
                            }
                        }
                    }
                    break;

                // ターゲットのHPがPER以下なら
                case SERIF_EXEC_TYPE.TARGET_HP:
                    {

                        Battle_StageUnit serif_unit = null;
                        foreach (var p in m_TeamFromSide[(int)_serif.TARGET_SIDE].GetBattleUnitList())
                        {
                            // A unit matches on unique number, boss number or unit ID, any one of
                            // them. When several units match, the last one in the list is used.
                            if (p.m_UniqNo == _serif.TargetUniqNo || p.m_BossNo == _serif.TargetBossNo || p.GetUnitParamCalc().m_UnitID == _serif.TargetUnitID)
                            {
                                serif_unit = p;
                            }
                        }

                        if (serif_unit != null)
                        {
                            // Compares the HP fraction to PER. For example, 30 of 100 gives 0.3,
                            // which triggers when PER is 0.5.
                            if ((serif_unit.m_HpNow / serif_unit.m_HpMax) < _serif.PER)
                            {
                                return true;
                            }
                        }
                    }
                    break;

                // ターゲットの死亡が確定したなら
                case SERIF_EXEC_TYPE.TARGET_DEAD:
                {

                        Battle_StageUnit serif_unit = null;
                        foreach (var p in m_TeamFromSide[(int)_serif.TARGET_SIDE].GetBattleUnitList())
                        {
                            if (p.m_UniqNo == _serif.TargetUniqNo || p.m_BossNo == _serif.TargetBossNo || p.GetUnitParamCalc().m_UnitID == _serif.TargetUnitID)
                            {
                                serif_unit = p;
                            }
                        }

                        if (serif_unit != null)
                        {
                            // Uses the same matching as TARGET_HP. It triggers once the matched
                            // unit enters the DEATH_ANIM_SERIF state.
                            if(serif_unit.m_State == Battle_StageUnit.eState.DEATH_ANIM_SERIF)
                            {
                                return true;
                            }
                        }
                    }
                    break;

                // ギミックが開始されたなら
                case SERIF_EXEC_TYPE.GIMMICK_START:
                    // Uses a strict greater-than, unlike START. After that point, any gimmick
                    // reporting IsFirstExec triggers the line.
                    if (((SimpleSyncManager.Instance.GetNowSyncedFrames() - m_StartTime) / m_MatchingTimeoutLimit) > 3.0f)
                    {
                        for (int i = 0; i < GimmickList.Count; ++i)
                        {
                            if (GimmickList[i].IsFirstExec())
                            {
                                return true;
                            }
                        }
                    }
                    break;

                // ボスのエスケープ
                case SERIF_EXEC_TYPE.BOSS_ESCAPE:
                    {

                        Battle_StageUnit serif_unit = null;
                        foreach (var p in m_TeamFromSide[(int)_serif.TARGET_SIDE].GetBattleUnitList())
                        {
                            if (p.m_UniqNo == _serif.TargetUniqNo || p.m_BossNo == _serif.TargetBossNo || p.GetUnitParamCalc().m_UnitID == _serif.TargetUnitID)
                            {
                                serif_unit = p;
                            }
                        }

                        if (serif_unit != null)
                        {
                            if (serif_unit.m_State == Battle_StageUnit.eState.ESCAPE)
                            {
                                return true;
                            }
                        }
                    }
                    break;

                // 全てのボスの死亡を確定したら
                case SERIF_EXEC_TYPE.BOSS_DEAD:

                    // Triggers as soon as one boss on the BACK side is in DEATH_ANIM_SERIF. If a
                    // label is set, a Serif with that label must also have been executed.
                    foreach (var p in m_TeamFromSide[(int)eFieldSide.BACK].GetBattleUnitList())
                    {
                        if (p.IsBoss())
                        {
                            if(p.m_State == Battle_StageUnit.eState.DEATH_ANIM_SERIF)
                            {
                                if (_serif.TARGET_LABEL == "")
                                {
                                    return true;
                                }
                                else
                                {
                                    for (int i = 0; i < m_StoryBattleStage.SERIF.Length; ++i)
                                    {
                                        if (_serif.TARGET_LABEL == m_StoryBattleStage.SERIF[i].LABEL)
                                        {
                                            if (m_StoryBattleStage.SERIF[i].m_ExecFlg)
                                            {
                                                return true;
                                            }
                                           
                                        }
                                    }
                                }
                            }
                        }
                    }

                    break;

                // ボスの残り数が指定数なら
                case SERIF_EXEC_TYPE.BOSS_COUNT:
                    {
                        // Counts bosses in the BACK side's unit list and compares that count with
                        // COUNT. This case returns its result directly instead of using the break
                        // path.
                        int boss_count = 0;
                        foreach (var p in m_TeamFromSide[(int)eFieldSide.BACK].GetBattleUnitList())
                        {
                            if (p.IsBoss())
                            {
                                ++boss_count;
                            }
                        }

                        if (_serif.COUNT == boss_count)
                        {
                            return true;
                        }

                        return false;
                    }

                // 特定の残り秒数
                case SERIF_EXEC_TYPE.DEATH_TIME:

                    foreach (var p in m_TeamFromSide[(int)eFieldSide.FRONT].GetBattleUnitList())
                    {
                        // The cast to int drops any fraction before comparing with TIME. For
                        // example, 9.7 matches a TIME of 9.
                        if ((int)p.m_DeathPronouncementTime == _serif.TIME)
                        {
                            return true;
                        }
                    }

                    break;
                // バトルが秒数経過
                case SERIF_EXEC_TYPE.TIME:
                    // Same elapsed-time test as TIME_COUNT, but it reports true without marking
                    // the line as executed.
                    if (((SimpleSyncManager.Instance.GetNowSyncedFrames() - m_StartTime) / m_MatchingTimeoutLimit) >= (float)_serif.TIME)
                    {
                        return true;
                    }
                    break;
            }
        }

        return false;
    }

    /// <summary>
    /// セリフが実行中かどうか
    /// </summary>
    public bool IsSerifExec()
    {
        // ストーリーバトルじゃなければ実行中のフラグは立たない
        if (AppManager.GameData.GetBattleRoom().m_BattleType != eBattleType.STORY)
        {
            // Outside story battles this always returns false.
            return false;
        }
        if(m_Fukidashi == null)
        {
            return false;
        }
        // Returns whatever the bubble's BattleFukidashi.IsEnd reports, so true means the speech
        // bubble has ended.
        return m_Fukidashi.GetComponent<BattleFukidashi>().IsEnd();
    }
}
