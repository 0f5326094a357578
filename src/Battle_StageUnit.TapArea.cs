/*
 * Holds the tap-skill side of a battle unit: tuning fields, the unit state enum, a preview of each
 * tap skill's reach, the check for whether a tap is allowed and the tap itself.
 * UnitTapAreaRangeView draws a circle, a line or a heal highlight chosen by
 * m_CurrentUnitParam.m_TapSkillType. IsExecTap and TapExec apply the same healer, guard and
 * other-unit rules, and both read and write m_TapCount, m_TapTimingCount, m_HealerExecTime,
 * m_GuardExecTime and HealerTapWaitTime. A tap that passes is sent through m_Player.SyncUnitClick
 * and its time is stored with InfoAddTap. ExtExec calls a method of this class by name through
 * reflection.
 */
using System.Collections.Generic;
using UnityEngine;
using obroBex;
using obroBex.Dynamics;
using obroBex.Common;
using System.Reflection;
using SimpleSync;

public partial class Battle_StageUnit : SimpleSyncObject {
  //-----------------------------------------------------------
  // EDIT給！    定数
  //-----------------------------------------------------------

  //逃亡スピード
  public float m_EscapeSpeed = 1.0f;
  //逃亡判定速度
  public float m_EscapeLimit = 0.3f;
  //キング時の大きさ
  [SerializeField]
  private float m_StatusKingScale = 1.2f;
  //タップ反応するか
  public bool m_TapReactionFlg = true;

  //-----------------------------------------------------------
  //ラグ隠蔽用パラメータ    基本非SYNC

  //表示されているをOnにしている場合がある（あくまで予測）
  private bool m_TapExecFlg = true;

  //OLDPOS
  public Vector3 m_OldPos = new Vector3(0.0f, 0.0f, 0.0f);

  //------------------------------------------------------
  //衝突判定
  public float m_CollisionScale = 1.0f;

  public float m_StateContinuationSpeedUpValue = 1.0f;
  public float m_StateContinuationSpeedDownValue = 1.0f;
  public float m_StateContinuationAttackSpeedUpValue = 1.0f;
  public float m_StateContinuationAttackSpeedDownValue = 1.0f;
  public float m_StateContinuationAttackPowerUpValue = 1.0f;
  public float m_StateContinuationAttackPowerDownValue = 1.0f;

  public bool m_StateContinuationHealFirstFlag = true;
  public float m_StateContinuationHealValue = 1.0f;
  public float m_StateContinuationHealTiming = 1.0f;

  public bool m_StateContinuationPoisonFirstFlag = true;
  public float m_StateContinuationPoisonValue = 1.0f;
  public float m_StateContinuationPoisonTiming = 1.0f;

  public bool m_StateContinuationDamageFirstFlag = true;
  public float m_StateContinuationDamageValue = 1.0f;
  public float m_StateContinuationDamageTiming = 1.0f;

  public float m_DashTimeA = 2.0f;
  public float m_DashTimeB = 0.15f;

  public float m_AttackInvinciblePower = 1.0f;
  public float m_MagicAttrPowerUp = 1.0f;

  public int m_OldAdvant = -1;

  /// <summary>
  /// Healer taps are allowed only while this count is above zero (see IsExecTap and TapExec).
  /// </summary>
  public int m_HealerExecCount = 3; //ヒーラーの効果発動回数

  public bool m_HealerExecInitFlg = true; //ヒーラーの効果発動初期化 初回のリセット止めに使う

  public bool m_HealerExecFirstInitFlg = true; //ヒーラーの効果発動初期化 初回のリセット止めに使う
  public float m_HealerExecFirstTime = 2.0f; //ヒーラーの効果発動時間

  /// <summary>
  /// Guard taps are allowed only while this count is above zero.
  /// </summary>
  public int m_GuardExecCount = 3; //ガードの効果発動回数

  public bool m_GuardExecInitFlg = true; //ガードの効果発動初期化 初回のリセット止めに使う

  public bool m_GuardExecFirstInitFlg = true; //ガードの効果発動初期化 初回のリセット止めに使う
  public float m_GuardExecFirstTime = 2.0f; //ガードの効果発動時間

  public int m_BossHealerExecCount = 3; //ボスヒーラーの効果発動回数

  public int m_DeathDelay = -1;

  public bool m_DeadAuraExec = true;

  private List<EffectStack> m_EffectStackList = new List<EffectStack>();

  public bool m_KingDamageCostPlusFlg = true;
  public bool m_KingDamageAreaSizeChangeFlg = true;

  public float m_ShadowAlphaBase = 1.0f;

  //デバッグ用
  public bool m_DebugAttack = true;

  public float m_PoisonTiming = 1.0f;
  public float m_PoisonValue = 50.0f;

  public float m_ContinuationDamageTiming = 1.0f;
  public float m_ContinuationDamageValue = 50.0f;

  public float m_RaysValue = 1.4f;

  public float m_AttackPowerUpCorrectValue = 1.0f;
  public float m_AttackPowerDownCorrectValue = 1.0f;

  public float m_SpeedDownValue = 0.7f;
  public float m_SpeedUpValue = 1.2f;
  public float m_AttackSpeedUpValue = 1.2f;
  public float m_AttackSpeedDownValue = 0.7f;

  public float m_MagicCorrectValue = 1.0f;

  public float m_KamaitachiTiming = 1.0f;
  public float m_KamaitachiValue = 50.0f;

  /// <summary>
  /// IsExecTap and TapExec require this to be exactly 0.0f for units that are neither healer nor
  /// guard, so at its starting 5.5f those taps stay closed until it is set to zero.
  /// </summary>
  public float m_TapStartTime = 5.5f; //TAPV3 の時間

  //速度調整な差分
  public float m_FastAttackSpeedAdj = 1.0f;

  public int m_KingBarrierCount = 1;

  public float m_PowerupAdj = 1.0f;

  public bool m_WaitPositionFlg = true;

  //ユニットの衝突リスト
  public List<Battle_StageUnit> m_TouchUnitList = new List<Battle_StageUnit>();

  /// <summary>
  /// Receives tap times, damage totals and the last attacker through the Info* methods below.
  /// </summary>
  public BattleInfoUnit m_BattleInfoUnit = new BattleInfoUnit();

  public enum eState {
    INIT = 0,  //生成
    MOVE_WAIT,
    MOVE,
    MOVE_TARGET,  //移動
    ESCAPE,   //逃亡
    STOP,     //対象の撃破
    JUMP, //飛ぶ移動
    DASHMOVE, //目標に向かって高速移動
    DASHMOVE_ATTACKRUSH, //高速移動攻撃つづけー
    ATTACK,  //攻撃
    ATTACK_AFTER,
    DEATH,    //撃破
    SUICIDE,
    TAP_WAIT,
    BLACKHOLE,  //ブラックホールに吸い込まれている
    DEATH_ANIM_INIT,  //Anim撃破用
    DEATH_ANIM_SERIF, //Anim撃破用
    DEATH_ANIM,       //Anim撃破用
    NO_DEATH_ANIM,
    ROCKET_WAIT,
    /// <summary>
    /// DEAD shares DEATH's value (11), so both names compare equal and a switch cannot have a case
    /// for each.
    /// </summary>
    DEAD = DEATH,     //撃破（DEATHの別名）

  }

  public float _a = 0.3f;

  public int m_OldHPRemain = -1;

  public float BossDivisionTime = 15.0f; //合体時間

  public float BossDivisionTimeMax = 15.0f; //合体時間   //IF用

  public float m_BossTabeleMoveCounterSpeed = 0.3f;  //合体時間の移動速度調整
  public Vector3 m_NextPosition = Vector3.zero;

  // 重比密度　物体としてつぶされる抵抗値

  public float m_MassDensity = 1.0f;

  //------------------------------------------------------------
  //Anim用


  public float m_AnimScale = 3.0f;
  public float m_AnimScaleMax = 3.0f;
  /// <summary>
  /// タップ範囲を表示する
  /// </summary>
  public void UnitTapAreaRangeView() {
    // Skill types not listed here draw nothing, apart from the tower circle added after the
    // switch.
    switch (m_CurrentUnitParam.m_TapSkillType) {
      //ポイント型
      case TapSkillType.TAP_SKILL_FLAME_DAMAGE:
      case TapSkillType.TAP_SKILL_ACHRO_DAMAGE:
      case TapSkillType.TAP_SKILL_ATTACK_SPEEDUP_RANGE:
      case TapSkillType.TAP_SKILL_MOVE_SPEEDDOWN:
      case TapSkillType.TAP_SKILL_HEAL:
      case TapSkillType.TAP_SKILL_PROVOCATION:
        m_TapCircle.SetActive(true);
        // The range is in grid cells and is scaled to world units, e.g. a range of 2 with
        // OneGridSize 0.5 gives a radius of 1.0.
        float _radius = m_CurrentUnitParam.m_TapSkillAttackDamageRange;
        m_Player.Setup_Circle(m_TapCircle, _radius * m_AppManagerInstance.OneGridSize,
        new Color(1.0f, 1.0f, 1.0f, 1.0f));
        // Point-type skills call TapAreaCirclePos with 0, while the self-centered cases below pass
        // 1.
        this.TapAreaCirclePos(0);
        break;
      //自身中心
      case TapSkillType.TAP_SKILL_ELECTRIC_RANGE:
        m_TapCircle.SetActive(true);
        _radius = m_CurrentUnitParam.m_TapSkillAttackDamageRange;
        m_Player.Setup_Circle(m_TapCircle, _radius * m_AppManagerInstance.OneGridSize,
        new Color(1.0f, 1.0f, 1.0f, 1.0f));
        this.TapAreaCirclePos(1);
        break;
      //一番遠いユニットを回復
      case TapSkillType.TAP_SKILL_MY_AND_FAR_HEAL:
        {
          Battle_StageUnit _target = this;
          // _target starts as this unit and _max at 0, so if the team has no qualifying unit at a
          // distance above 0 the target stays this unit and no highlight is turned on.
          float _max = 0.0f;
          List<Battle_StageUnit> _unitList = this.m_Player.GetMyTeam().GetBattleUnitList();
          Vector2 my_pos = GetViewPosition();
          for (int i = 0; i < _unitList.Count; i++) {
            Battle_StageUnit _check_unit = _unitList[i];
            _target.SetColorAnim(ColorAnim.HEAL_TARGET_OFF);
            if (_check_unit.IsKing() == false && _check_unit.IsGuard() == false && _check_unit.IsHealer() == false && _check_unit.IsTowerUnit() == false) {
              Vector2 target_pos = _check_unit.GetViewPosition();
              // Distance is measured to the edge of the other unit's hit collision: a unit 5 units
              // away with collision size 1 counts as 4.
              float dis = (my_pos - target_pos).magnitude - _check_unit.m_CurrentUnitParam.m_HitCollisionSize;
              if (dis > _max) {
                _max = dis;
                _target = _check_unit;
              }
            }
          }
          //ターゲット可能ユニットが見つかったら
          if (_target != null && this != _target)
          {
            _target.SetColorAnim(ColorAnim.HEAL_TARGET_ON);
          }
          break;
        }
      //追尾エフェクトの場合
      case TapSkillType.TAP_SKILL_PARALYSIS2:
      case TapSkillType.TAP_SKILL_POISON2:
      case TapSkillType.TAP_SKILL_SLEEP2:
        {
          m_TapCircle.SetActive(true);
          _radius = m_CurrentUnitParam.m_TapSkillAttackDamageRange;
          m_Player.Setup_Circle(m_TapCircle, _radius * m_AppManagerInstance.OneGridSize,
            new Color(1.0f, 1.0f, 1.0f, 1.0f));
          this.TapAreaCirclePos(1);

          //タッチライン用
          Vector3 target_pos = GetViewPosition();
          // With a target, the line runs to its view position; without one, it points along the
          // unit's facing for the attack search range.
          if (m_TargetUnit != null) {
            target_pos = m_TargetUnit.GetViewPosition();
          } else {
            float _rotation = m_StageUnitAnimI.GetRotate();
            Vector3 _direction = new Vector3(0, 1, 0);
            // Rotating (0,1,0) by minus the facing angle about Z turns a facing of 90 into
            // (1,0,0), pointing right.
            _direction = Quaternion.Euler(0, 0, -_rotation) * _direction;
            target_pos = GetViewPosition() + _direction * (m_CurrentUnitParam.m_AttackSearchRange * m_AppManagerInstance.OneGridSize);
          }
          m_TapLine.SetActive(true);
          this.TapAreaLinePos(GetViewPosition(), target_pos);
          break;
        }
      //弓矢貫通用
      case TapSkillType.TAP_SKILL_BOW_THROUGH_CBT1:
      case TapSkillType.TAP_SKILL_BOW_THROUGH_CBT2:
        {
          //タッチラインの長さ調整する

          Vector3 target_pos = GetViewPosition();
          if (m_TargetUnit != null) {
            //ターゲットユニットが存在する場合ターゲットユニットを向く
            Vector3 pos1 = m_TargetUnit.GetViewPosition();
            Vector3 pos2 = GetViewPosition();
            pos1.z = 0;
            pos2.z = 0;
            Vector3 _tur = (pos1 - pos2).normalized;
            // The line points toward the target but its length is the throw range, not the
            // distance to the target: a target offset of (3,4) normalizes to (0.6,0.8), and with
            // range 2 and grid 1 the end lands at +(1.2,1.6). Z is zeroed first so the direction
            // stays in the XY plane.
            target_pos = GetViewPosition() + _tur * (m_CurrentUnitParam.m_TapSkillAttackThrowRange * m_AppManagerInstance.OneGridSize);
          } else {
            float _rotation = m_StageUnitAnimI.GetRotate();
            Vector3 _direction = new Vector3(0, 1, 0);
            _direction = Quaternion.Euler(0, 0, -_rotation) * _direction;
            target_pos = GetViewPosition() + _direction * (m_CurrentUnitParam.m_TapSkillAttackThrowRange * m_AppManagerInstance.OneGridSize);
          }
          m_TapLine.SetActive(true);
          this.TapAreaLinePos(GetViewPosition(), target_pos);
          break;
        }
      case TapSkillType.TAP_SKILL_BOW_THROUGH_CBT3:
      case TapSkillType.TAP_SKILL_BOW_THROUGH_CBT4:
        {
          Vector3 target_pos = GetViewPosition();
          Vector3 direction = new Vector3(0, 1, 0);//デフォルト上向きスタート
          // These bow types ignore target and facing and always shoot straight up the field; the
          // BACK side flips the direction to (0,-1,0).
          if (this.m_Player.GetFieldSide() == eFieldSide.BACK) {
            direction.x *= -1;
            direction.y *= -1;
          }
          target_pos = GetViewPosition() + direction * (m_CurrentUnitParam.m_TapSkillAttackThrowRange * m_AppManagerInstance.OneGridSize);
          this.TapAreaLinePos(GetViewPosition(), target_pos);
          break;
        }
      case TapSkillType.TAP_SKILL_DASHMOVE:
      case TapSkillType.TAP_SKILL_SKEWER:
      case TapSkillType.TAP_SKILL_DASHMOVE_ATTACKRUSH:
        {
          // Dash and jump previews use GetPosition rather than GetViewPosition, and
          // GetTapTargetPosition when a target exists.
          Vector3 target_pos = this.GetPosition();
          if (m_TargetUnit != null) {
            target_pos = this.GetTapTargetPosition();
          } else {
            float _rotation = m_StageUnitAnimI.GetRotate();
            Vector3 _direction = new Vector3(0, 1, 0);
            // When the scene is reversed the facing is turned by 180 and wrapped into 0 to 359,
            // e.g. 270 becomes 450 and then 90.
            if (m_SceneBattleInstance.GetReverseFlg()) {
              _rotation += 180;
              if (_rotation >= 360) {
                _rotation -= 360;
              }
            }
            _direction = Quaternion.Euler(0, 0, -_rotation) * _direction;
            target_pos = this.GetPosition() + (_direction * (m_CurrentUnitParam.m_AttackSearchRange * m_AppManagerInstance.OneGridSize));
          }
          m_TapLine.SetActive(true);
          this.TapAreaLinePos(GetPosition(), target_pos);
          break;
        }
      case TapSkillType.TAP_SKILL_JUMP:
      case TapSkillType.TAP_SKILL_JUMP_ATTACK:
      case TapSkillType.TAP_SKILL_JUMP_DIVISION:
      case TapSkillType.TAP_SKILL_JUMP_ATTACK2:
        {
          Vector3 target_pos = this.GetPosition();
          if (m_TargetUnit != null) {
            target_pos = this.GetTapTargetPosition();
          } else {
            float _rotation = m_StageUnitAnimI.GetRotate();
            if (m_SceneBattleInstance.GetReverseFlg()) {
              _rotation += 180;
              if (_rotation >= 360) {
                _rotation -= 360;
              }
            }
            Vector3 _direction = new Vector3(0, 1, 0);
            _direction = Quaternion.Euler(0, 0, -_rotation) * _direction;
            target_pos = this.GetPosition() + (_direction * (m_CurrentUnitParam.m_AttackSearchRange * m_AppManagerInstance.OneGridSize));
          }
          m_TapLine.SetActive(true);
          this.TapAreaLinePos(GetPosition(), target_pos);
          break;
        }
    }
    // Tower units also get the circle placed with mode 0, whatever skill type ran above.
    if(this.IsTowerUnit()) {
      TapAreaCirclePos(0);
    }

  }
  public bool HealerTapWait() {
    // True while HealerTapWaitTime is positive; TapExec sets it to 1.0 at the start of every
    // healer attempt.
    if (HealerTapWaitTime > 0) {
      return true;
    }
    return false;
  }

  public bool GuardTapWait() {
    // A guard is blocked from tapping while IsGuardDefence reports true.
    return this.IsGuardDefence();
  }
  /// <summary>
  /// タップのタイミングを伝える
  /// </summary>
  /// <returns></returns>
  public float GetTapDelayTime() {
    // The value is whatever the animation object's SetTap call returns, so every call goes through
    // SetTap instead of reading a stored field.
    return this.m_StageUnitAnimI.SetTap();
  }
  /// <summary>
  /// タップ実行できるかどうか
  /// </summary>
  /// <returns></returns>
  public bool IsExecTap() {
    //キングは実行できない
    if (IsKing()) return false;

    //ヒーラー
    if (IsHealer()) {
        // The exec timer must equal exactly 0.0f; any positive leftover keeps the healer blocked.
        if (m_HealerExecCount > 0 && !HealerTapWait() && m_HealerExecTime == 0.0f) {
          return true;
        }
    }
    else
    if (IsGuard()) {
      if (m_GuardExecCount > 0 && !GuardTapWait() && m_GuardExecTime == 0.0f) {
        return true;
      }
    } else {
      //その他のスキル持ちユニット
      if ((m_TapTimingCount == 0.0f && m_TapStartTime == 0.0f && m_CurrentUnitParam.m_TapSkillType != default(TapSkillType) && m_TapCount < 1)
        || (m_AppManagerInstance.isUnitDebugMode && AppGlobalParam.m_DebugTap && m_CurrentUnitParam.m_TapSkillType != default(TapSkillType))) {
        return true;
      }
    }
    return false;
  }
  public void TapExec() 
  {
    if (IsHealer()) {
      PlayBTSE(eBTSEID.SE_BT_skill_1);
        // HealerTapWaitTime is set before the target search, so a failed attempt also blocks the
        // healer for that wait.
        if (m_HealerExecCount > 0 && !HealerTapWait() && m_HealerExecTime == 0.0f)
        {
          HealerTapWaitTime = 1.0f;
          List<Battle_StageUnit> _blist = this.GetPlayer().GetMyTeam().GetBattleUnitList();
          // With no heal target, a TAP_HEALER_FAILED click is still synced so the other side plays
          // the miss, but the exec timer, m_TapUsed and the tap record are left unchanged.
          if (m_Player.GetHealTargetUnit(this, _blist, false) != null) {
            m_HealerExecTime = AppGlobalParam.m_HealerExecTime;
            m_TapUsed = true;
            m_Player.SyncUnitClick(TapType.TAP_HEALER2, this.m_UniqNo, new Vector2(0.0f, 0.0f));
            InfoAddTap();
          } else {
            //身動きが取れなかった場合、空振りする必要があるので、空振りさせる
            m_Player.SyncUnitClick(TapType.TAP_HEALER_FAILED, this.m_UniqNo, new Vector2(0.0f, 0.0f));
          }
          // Set for both the successful and the failed healer attempt.
          m_SceneBattleInstance.m_TapHealerFlg = true;
          return;
        }
    }
    else 
    if (IsGuard())
    {
      bool _provocationBlockFlg = false;
      List<Battle_StageUnit> _opbUnitList = m_Player.GetOpponentTeam().GetBattleUnitList();
      // Any opponent under provocation blocks the guard tap; the loop keeps scanning after a match
      // without changing the result.
      for (int i = 0; i < _opbUnitList.Count; i++)
      {
        if (_opbUnitList[i].IsProvocation())
        {
          _provocationBlockFlg = true;
        }
      }

      if (m_GuardExecCount > 0 && !_provocationBlockFlg && !GuardTapWait() && m_GuardExecTime == 0.0f)
      {
        bool _execAreaCheckFlg = false;
        List<Battle_StageUnit> _blist = this.GetPlayer().GetOpponentTeam().GetBattleUnitList();

        for (int _i = 0; _i < _blist.Count; _i++)
        {
          Battle_StageUnit _unit = _blist[_i];
          if (_unit.IsKing() == false && _unit.IsGuard() == false && _unit.IsHealer() == false)
          {
            //前方
            float _y = _unit.GetViewPosition().y;
            // For each opponent that is not king, guard or healer, the empty branches skip it when
            // it is on the far half (y > 0 for FRONT, y < 0 for BACK); any other such opponent,
            // including one at y exactly 0, sets the flag. One qualifying opponent is enough.
            bool _front = this.GetPlayer().GetFieldSide() == eFieldSide.FRONT;
            if (_front == true && _y > 0.0f)
            {
              //見つかっちゃった、もう無理じゃね

            }
            else
            if (_front == false && _y < 0.0f)
            {
              //見つかっちゃった、もう無理じゃね
            }
            else
            {
              _execAreaCheckFlg = true;
            }
          }
        }
        if (_execAreaCheckFlg)
        {
          // A successful guard tap starts the global exec timer and sends TAP_PROVOCATION; without
          // a qualifying opponent a TAP_HEALER_FAILED click is sent instead.
          m_GuardExecTime = AppGlobalParam.m_GuardExecTime;
          m_TapUsed = true;
          m_Player.SyncUnitClick(TapType.TAP_PROVOCATION, this.m_UniqNo, new Vector2(0.0f, 0.0f));
          InfoAddTap();
        }
        else
        {
          //身動きが取れなかった場合、空振りする必要があるので、空振りさせる
          m_Player.SyncUnitClick(TapType.TAP_HEALER_FAILED, this.m_UniqNo, new Vector2(0.0f, 0.0f));
        }
        m_SceneBattleInstance.m_TapGuardFlg = true;
        return;
      }
    } 
    else 
    {
      if ((m_TapTimingCount == 0.0f && m_TapStartTime == 0.0f && m_CurrentUnitParam.m_TapSkillType != default(TapSkillType) && m_TapCount < 1)
        || (m_AppManagerInstance.isUnitDebugMode && AppGlobalParam.m_DebugTap && m_CurrentUnitParam.m_TapSkillType != default(TapSkillType)))
      { //実行中のタップでない、かつすでにTAPしていないユニット

        // Raising the count to 1 closes the normal tap path until something resets it; only the
        // debug path can tap again.
        m_TapCount++;
        //同時に実行しない場合パラメータを伝える
        m_TapTimingCount = m_CurrentUnitParam.m_TapSkillTapTiming;
        m_Player.SyncUnitClick(TapType.TAP_SKILL, this.m_UniqNo, new Vector2(0.0f, 0.0f));

        InfoAddTap();

        m_SceneBattleInstance.m_TapUnitFlg = true;
      }
    }
  }
  //ユニットをクリックした
  public void Click() {

  }
  //移動の変更
  public void OutPosChange(float x, float y) {
    // Without a physics object nothing moves and m_Pos is left as it was.
    if (m_PhysicsObject == null) {
      return;
    }
    //入り口の位置は新たに取得する
    m_Pos = new Vector3(m_PhysicsObject.GetPosition().x, m_PhysicsObject.GetPosition().y, m_Player.CalcPriorityZ(m_PhysicsObject.GetPosition().y));
    m_Pos.x += x;
    m_Pos.y += y;
    m_PhysicsObject.SetTransform(m_Pos);
  }

  //強制移動 再計算なし
  public void OutPosChangeDirect(float x, float y) {
    // Overwrites X and Y and keeps the stored Z; unlike OutPosChange there is no null check on
    // m_PhysicsObject and no Z recalculation.
    m_Pos.x = x;
    m_Pos.y = y;
    m_PhysicsObject.SetTransform(m_Pos);
  }

  public void InfoAddTap() {
    // Called after each successful tap, so the list holds one battle time per tap.
    m_BattleInfoUnit.m_TapTime.Add(this.m_SceneBattleInstance.GetInfoBattleTime());
  }
  public void InfoAddDamage(float _damage) {
    // Keeps a hit count and a running damage total; the average damage per hit is their ratio.
    m_BattleInfoUnit.m_DamageCount++;
    m_BattleInfoUnit.m_DamagePoint += _damage;
  }
  public void InfoSetAttackUnit(Battle_StageUnit _unit) {
    // Only the most recent attacker is kept; each call overwrites the player and unit numbers.
    m_BattleInfoUnit.m_LastAttackPlayerID = _unit.m_Player.GetPlayerNo();
    m_BattleInfoUnit.m_LastAttackUnitUniqNo = _unit.m_UniqNo;
  }
  public void ExtItemDamageDownExec(EXT_CREATE_INFO _ext_create_info) {
    // Expects m_Param to hold at least two values, the first and second being passed on in that
    // order.
    SetItemAttackDownTime(_ext_create_info.m_Param[0],_ext_create_info.m_Param[1]);
  }
  public void ExtExec(EXT_CREATE_INFO _ext_create_info) {

    System.Type type = typeof(Battle_StageUnit);
    // GetMethod with a name and parameter types finds only a public method that takes a single
    // EXT_CREATE_INFO, such as ExtItemDamageDownExec; an unknown name logs a message and returns
    // without effect.
    MethodInfo method = type.GetMethod(_ext_create_info.m_FuncName, new System.Type[] { typeof(EXT_CREATE_INFO) });
    if(method == null) {
      Debug.Log("Not Defined func :" + _ext_create_info.m_FuncName);
      return;
    }
    // An exception thrown inside the called method reaches the caller wrapped in a
    // TargetInvocationException.
    method.Invoke(this, new object[] { _ext_create_info });
  }
}
