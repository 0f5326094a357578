/*
 * Holds one battle participant's state and behaviour: the action-power gauge, the card deck and
 * its visible slots, the units and skills this participant has on the stage, the drag input for
 * cards and the king, and an AI that can play cards and move the king. Stage-changing actions are
 * split in two. The Sync* methods pack their arguments into a SyncCommand that AddCommand queues
 * on a SimpleSyncPlayer, and the Cmd* methods with matching names create, move, damage or remove
 * units. SyncUpdate is the per-step entry point: it flushes staggered spawns, eases the king-area
 * scale and updates skills, then GameUpdate runs drag handling, gauge recovery and AIMain in that
 * order. SetTeam must come first, because GetScene, GetFieldSide and the deck UI all go through
 * the team, and SetupDeck needs the entry list that SetEntryUnit fills.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ExitGames.Client.Photon;
using SimpleSync;
using UnityEngine.UI;

public class Battle_Player : MonoBehaviour {
  /// <summary>
  /// Participant number; IsHost treats 0 as the host, and IsMy compares it with the scene's own
  /// number to decide whether this instance is the local participant.
  /// </summary>
  int m_PlayerNo = 0;
  PLAYER_INFO m_Info = null;
  string m_Name = null;
  int m_WinPoint = 0;

  float m_BoostTimer = 0.0f;

  /// <summary>
  /// The first five entries of m_BattleDeck are the selectable slots; index 5 holds the card shown
  /// as next, and later indices form the queue behind it.
  /// </summary>
  const int c_SelectDeckSlot = 5;
  /// <summary>
  /// Read from the scene on every access rather than cached, so a scene-side change takes effect at
  /// once in the gauge clamps.
  /// </summary>
  float c_ActionPowerMax { get { return this.GetScene().m_ActionPowerMax; } }
  const float adj_king_range = 1.0f;
  [HideInInspector]
  public bool m_AIStop = false;
  [HideInInspector]
  public bool m_MoveStop = false;
  [HideInInspector]
  public bool m_AttackStop = false;
  [HideInInspector]
  public bool m_CostStop = false;
  /// <summary>
  /// Set by PushMessage_PlusCost so that UpdateActionGauge refreshes the gauge number even when its
  /// integer part has not changed; UpdateActionGauge clears it after the refresh.
  /// </summary>
  bool m_CostForceRefresh = false;

  [HideInInspector]
  public bool m_UnitPutEndFlg = false;
  [HideInInspector]
  public bool m_AISelect = false;

  /// <summary>
  /// Current action power, starting at 5. SetStageUnit and the replay branches of the party spawns
  /// subtract card costs, clamping at 0, and UpdateActionGauge and GetItemActionPowerPlusPoint add
  /// to it, capping at c_ActionPowerMax.
  /// </summary>
  float m_ActionPower = 5.0f;

  /// <summary>
  /// Target scale for the king's placement area; m_KingAreaRangeScaleNow eases toward it in
  /// SyncUpdate and is the value the range checks and the shader use.
  /// </summary>
  public float m_KingAreaRangeScale = 1.0f;
  /// <summary>
  /// Extra multiplier applied only to the shader circle scale in KingCirclePositionUpdate, not to
  /// the placement-range checks.
  /// </summary>
  float m_KingAreaRangeMasterScale = 0.8f;
  float m_KingAreaRangeScaleNow = 1.0f;

  eGameMode m_PlayerType;
  public int m_StartBattleMode = -2;
  public int m_NetworkPlayerID = -1;

  public bool m_PlayerNameFlag = false;
  public int m_PlayerUnitParamCount = 0;
  public int m_PlayerKingParamCount = 0;

  public bool m_BattleSceneChangeFinish = false;
  public bool m_BattleSetupFinish = false;

  public byte m_StartSequenceStep = 0;

  /// <summary>
  /// Per-participant result record; InitEnd stamps the user and participant numbers on it and hands
  /// it to the scene, and later calls keep adding to the same object.
  /// </summary>
  public BattleInfoPlayer m_BattleInfoPlayer = new BattleInfoPlayer();

  [System.NonSerialized]
  public SimpleSync.SimpleSyncPlayer m_SyncPlayer = null;

  [HideInInspector]
  public bool m_TargetCircleFlg = false;

  [HideInInspector]
  public Battle_StageUnit m_TapEntryUnit = null;

  [HideInInspector]
  public DECK_UNIT_JSON m_DeckJson = null;

  /// <summary>
  /// Card info in the original deck order, filled by SetDeck_Request; SliceDeck_Slot rotates
  /// m_BattleDeck but not this array, so an index here keeps naming the card's starting position,
  /// which WatchDeckOpen relies on.
  /// </summary>
  UNIT_INFO[]  m_FormationUnitInfo;
  /// <summary>
  /// Deck cards in play order: indices 0 to 4 are the slots, 5 is the next card, the rest are
  /// queued; played cards are moved to the last index.
  /// </summary>
  Battle_DeckUnit[] m_BattleDeck;
  float m_MaskAlphaRate = 0.372f;
  /// <summary>
  /// Card currently being dragged; non-null marks a drag in progress, and m_DragDeckUnitPush is the
  /// clone that follows the pointer.
  /// </summary>
  Battle_DeckUnit m_DragDeckUnit = null;
  GameObject m_DragDeckUnitPush = null;
  Battle_PlayerTeam m_PlayerTeam = null;
  GameObject m_Player_Guide = null;
  GameObject m_Player_Line = null;
  GameObject m_Player_Circle = null;
  GameObject m_Player_ItemCircle = null;
  GameObject m_Player_Deck = null;
  GameObject m_Player_Gauge = null;
  GameObject m_Player_WatchDeck = null;
  Image m_Player_GaugeBar = null;
  bool m_Player_GaugeBarMax = false;
  GameObject m_Player_GaugeNum = null;
  /// <summary>
  /// -1 cannot equal the integer part of a non-negative gauge value, so the first UpdateActionGauge
  /// call refreshes the number display.
  /// </summary>
  int m_Player_GaugeNumNow = -1;
  GameObject m_Player_Slot = null;
  /// <summary>
  /// First king placed by UnitSetup, or the unit passed to SetKingUnit; IsKingDispose only checks
  /// that it has been set.
  /// </summary>
  Battle_StageUnit m_Player_UnitKing = null;
  [HideInInspector]
  public Battle_StageUnit m_Player_DragKing = null;




  [HideInInspector]
  List<Battle_StageUnit> m_BattleUnitList = new List<Battle_StageUnit>();
  [HideInInspector]
  List<Battle_StageSkill> m_BattleSkillList = new List<Battle_StageSkill>();

  List<UNIT_INFO> m_EntryUnitList = new List<UNIT_INFO>();
  List<UNIT_INFO> m_EntrySubUnitList = new List<UNIT_INFO>();

  /// <summary>
  /// Counter for unit unique numbers; UnitSetup hands out the current value and increments it, and
  /// GetUniqNo or SetUniqNo read or restore it.
  /// </summary>
  int m_UniqNo = 0;

  /// <summary>
  /// Handle to the looping line sound started when a king drag begins; KingSEStop stops it and
  /// clears the field, so only one loop runs at a time.
  /// </summary>
  SoundPlay m_LineLoopSE = null;
  // レンジ表示
  bool m_AllGridView = false;
  /// <summary>
  /// Grid-display flags set when a card drag starts and cleared in DeckDragEnd; GridControl eases
  /// the two rates toward 1 or 0 from them.
  /// </summary>
  bool m_UnitGridView = false;
  float m_AllGridRate = 0.0f;
  float m_UnitGridRate = 0.0f;
  /// <summary>
  /// Indexed by (int)eJobTitle, eight entries. 0 means that job's unit has not been defeated; a
  /// non-zero value is the ID of the unit credited with the kill, or -1 when no killer is known.
  /// </summary>
  int[] m_LastAttackUnitID = new int[8];

  /// <summary>
  /// Last clip started by PlaySE_Once; SyncUpdate resets it each step, so the same clip requested
  /// several times within one step starts only once.
  /// </summary>
  AudioClip m_OnceAudioClip = null;

  [HideInInspector]
  public bool m_Heroine = false;

  public float m_AIExecTimer = 3.0f;
  public float m_AICostTimer = 5.0f;

  public float m_AIComunicationTimer = 0.0f;
  public float m_AILevel = 0.1f;
  public float m_AIActiveLevel = 0.5f;
  public float m_AICalmLevel = 0.5f;
  public int m_AIReactionNo = -1;

  [HideInInspector]
  public bool m_AIPutUnit = false;

  /// <summary>
  /// Pairs a unit ID with its maximum HP so AIInit can sort candidate heal targets.
  /// </summary>
  class SortHealUnitInfo
  {
    public int ID;
    public int HP;
  };

  /// <summary>
  /// Unit IDs this participant's healers prefer in auto mode, filled by AIInit in descending max-HP
  /// order; GetHealTargetUnit reads the lists of every teammate.
  /// </summary>
  List<int> m_HealTargetID = new List<int>();

  /// <summary>
  /// One deferred unit spawn. m_Count is the number of AddStageUnitFromList calls still to wait;
  /// the remaining fields are the CmdAddStageUnit arguments.
  /// </summary>
  public class AddUnitData {
    public int m_Count;
    public UNIT_INFO   _unitInfo;
    public Vector3    _pos;
    public bool       _effect_flag;
    public bool       _se_flag;
    public float      _hp_per;
    public int        _hop_count;
    public bool       _tap_exec_flag;
    public EXT_CREATE_INFO _ext_create_info;
  }
  /// <summary>
  /// Pending staggered spawns queued by CmdPartyAddStageUnitNew and drained one step at a time by
  /// AddStageUnitFromList.
  /// </summary>
  List<AddUnitData> m_AddUnitList = new List<AddUnitData>();

  public enum eAITask
  {
    PUT,
    MOVE,
  }

  /// <summary>
  /// One delayed AI action. m_Time counts down in AITaskExec; m_ID is a deck index for PUT and a
  /// unit unique number for MOVE; m_RefreshPosFlg re-clamps the position against the king area when
  /// the task fires.
  /// </summary>
  public class AI_TASK
  {
    public float m_Time;
    public eAITask m_Task;
    public Vector2 m_Pos;
    public int m_ID;
    public bool m_RefreshPosFlg;

    public AI_TASK(float _time, eAITask _task,Vector2 _pos,int _id, bool _refresh_pos_flg)
       {
      m_Time = _time;
      m_Task = _task;
      m_Pos = _pos;
      m_ID = _id;
      m_RefreshPosFlg = _refresh_pos_flg;
    }
  }

  /// <summary>
  /// Pending AI tasks; AITaskExec runs those whose timer has expired and rebuilds the list with the
  /// rest.
  /// </summary>
  List<AI_TASK> m_AITask = new List<AI_TASK>();

  /// <summary>
  /// Deck index that CheckDuelAttack reserves to be played next against m_NextTargetUnit; AIUnitPut
  /// plays it when that unit is again the nearest enemy, then resets both to -1 and null.
  /// </summary>
  [HideInInspector]
  public int m_NextTargetID = -1;
  [HideInInspector]
  public Battle_StageUnit m_NextTargetUnit = null;
  [HideInInspector]
  public float m_FirstAttackWaitTime = 0.0f;

  public void AddCommand( eSyncCommand _cmd,object[] _data )
  {
    // Commands are stamped against the scene's display time; a negative time drops the command,
    // while unit debug mode forces 1.0 so commands are always queued there.
    float nowTime = this.GetScene().GetNowDispTime();
    if (AppManager.Instance.isUnitDebugMode) {
      nowTime = 1.0f;
    }
    if (nowTime < 0) {
      return;
    }

    // m_Flg marks commands that were redirected to another participant's queue; it stays false for
    // commands queued on this participant's own sync player.
    SyncCommand command = new SyncCommand();
    command.m_Command = _cmd;
    command.m_Data = _data;
    command.m_Flg = false;

    // In a tag match the back-field participant has its commands appended to the scene's game
    // player's queue with m_Flg set; front-field participants and all non-tag battles use their
    // own m_SyncPlayer, which must already be assigned.
    if( this.GetScene().m_TagMatchBattle )
    {
      if( this.GetFieldSide() == eFieldSide.BACK )
      {
        command.m_Flg = true;
        this.GetScene().GetGamePlayer().m_SyncPlayer.m_CommandList.Add( command );
      }
      else
      {
        m_SyncPlayer.m_CommandList.Add( command );
      }
    }
    else
    {
      m_SyncPlayer.m_CommandList.Add( command );
    }
  }

  //--------------------------------------------------
  //セットアップ情報
  //--------------------------------------------------
  public bool IsSetupEnd()
  {
    // Setup is complete when the name has arrived, exactly three king parameter packets have been
    // counted and at least as many unit parameter packets as the deck size; non-human participants
    // pass at once without waiting for any of this.
    int unitPlayerParamCount = 3;
    int deckNum = AppManager.GameData.GetDeckNum();

    // プレイヤー名＋プレイヤーパラメータが揃っている
    if ( m_PlayerNameFlag && m_PlayerKingParamCount == unitPlayerParamCount && m_PlayerUnitParamCount >= deckNum) {
      return true;
    }
    // 人間じゃない場合も進む
    if (IsHuman() == false) {
      return true;
    }
    return false;
  }
  
  //--------------------------------------------------
  //マスター
  //--------------------------------------------------
  /// <summary>
  /// 特徴から対面の補正値を取得する
  /// </summary>
  /// <param name="_attack">攻撃特徴</param>
  /// <param name="_defense">防御特徴</param>
  public float GetFeatureCompatibilityRate(FeatureType _attack, FeatureType _defense)
  {
    return M_COMPATIBILITY_DICT.Instance.GetFeatureCompatibilityRate(_attack, _defense);
  }

  /// <summary>
  /// タップ時の特徴から対面の補正値を取得する
  /// </summary>
  /// <param name="_attack">攻撃特徴</param>
  /// <param name="_defense">防御特徴</param>
  public float GetTapFeatureCompatibilityRate(FeatureType _attack, FeatureType _defense)
  {
    return M_COMPATIBILITY_DICT.Instance.GetTapFeatureCompatibilityRate(_attack, _defense);
  }

  //--------------------------------------------------
  //共通部
  //--------------------------------------------------
  public void SetTeam(Battle_PlayerTeam team)
  {
    // The object is reparented under the team before DeckInit, which returns early while
    // m_PlayerTeam is null, so the team has to be set for the deck UI to be built.
    m_PlayerTeam = team;
    Util.SetParentAndLayer(gameObject,m_PlayerTeam.gameObject);

    DeckInit();
  }

  public UNIT_INFO GetFormationUnitInfo(int no)
  {
    // No bounds check; valid indices run from 0 to the deck size chosen in SetDeck_Begine.
    return m_FormationUnitInfo[no];
  }

  public Scene_Battle GetScene()
  {
    // Every scene lookup goes through the team, so this and every method using it fail until
    // SetTeam has run.
    return m_PlayerTeam.GetScene();
  }

  public eFieldSide GetFieldSide()
  {
    return m_PlayerTeam.GetFieldSide();
  }

  public Battle_PlayerTeam GetMyTeam()
  {
    return m_PlayerTeam;
  }

  public Battle_PlayerTeam GetOpponentTeam()
  {
    return m_PlayerTeam.GetOpponentTeam();
  }

  public float GetAILevel()
  {
    return m_AILevel;
  }

  public int GetTeamColorIndex()
  {
    return m_PlayerTeam.GetTeamColorIndex();
  }

// 情報
  public void SetPlayerInfo(PLAYER_INFO _playerInfo)
  {
    m_Info = _playerInfo;
  }

  public PLAYER_INFO GetPlayerInfo()
  {
    return m_Info;
  }

  public string GetName()
  {
    // Reads the name from the PLAYER_INFO set by SetPlayerInfo, so it needs that call first.
    return m_Info.m_Name;
  }

  public int GetEmblem()
  {
    return m_Info.m_EmblemID;
  }

  public string GetTwitterEmblemURL()
  {
    return m_Info.m_TwitterEmblemURL;
  }
  
  public int GetWinPoint()
  {
    return m_Info.m_WinPoint;
  }

  public void SetPlayerType(eGameMode _mode)
  {
    m_PlayerType = _mode;
  }
  public eGameMode GetPlayerType()
  {
    return m_PlayerType;
  }

  public bool IsHuman()
  {
    return (m_PlayerType == eGameMode.HUMAN);
  }

  public bool IsHost()
  {
    // Host status depends only on the participant number being 0.
    return m_PlayerNo == 0;
  }
  
  public int GetPlayerNo()
  {
    return m_PlayerNo;
  }

  public void SetPlayerNo( int value )
  {
    m_PlayerNo = value;
  }

  //--------------------------------------------------
  //ゲーム情報
  //--------------------------------------------------
  public GameObject GetNode_Slot()
  {
    return m_Player_Slot;
  }

  public GameObject GetDeckObject()
  {
    return m_Player_Deck;
  }

  public float GetActionPower()
  {
    return m_ActionPower;
  }

  public void SubActionPower(float _vbalue)
  {
    // Subtraction clamps at zero, e.g. 2.0 minus 3.5 leaves 0 rather than -1.5.
    m_ActionPower -= _vbalue;
    if (m_ActionPower<0)
    {
      m_ActionPower = 0;
    }
  }

  //バトルに参加しているユニットリストを返す
  public List<Battle_StageUnit> GetBattleUnitList()
  {
    return m_BattleUnitList;
  }

  public List<Battle_StageSkill> GetBattleSkillList()
  {
    return m_BattleSkillList;
  }

  public Battle_StageUnit GetUnit(int _id)
  {
    // Matches on the master unit ID, which several units can share when a card spawns a group, so
    // this returns the first such unit in list order; GetBattleUnitFromUniqNo picks out a single
    // unit.
    foreach (Battle_StageUnit unit in m_BattleUnitList)
    {
      if (unit.GetUnitParamCalc().m_UnitID == _id)
      {
        return unit;
      }
    }
    return null;
  }

//サウンド
  public void PlaySE(string sound_id)
  {
    // Both PlaySE overloads fire a one-shot on this object's own AudioSource, so overlapping calls
    // mix instead of cutting each other off.
    AudioSource seSource = GetComponent<AudioSource>();
    seSource.PlayOneShot(GetScene().SoundList().Find(sound_id));
  }

  public void PlaySE(Scene_Battle.eBM_SE se)
  {
    AudioSource seSource = GetComponent<AudioSource>();
    seSource.PlayOneShot(GetScene().GetBM_SE(se));
  }

  public bool IsTimeOut()
  {
    // Without an assigned sync player there is nothing to time out, so the result is false.
    if (m_SyncPlayer != null)
    {
      return m_SyncPlayer.m_TimeOutFlag;
    }
    return false;
  }

  public void PlaySE_Once(Scene_Battle.eBM_SE se)
  {
    PlaySE_Once(GetScene().GetBM_SE(se));
  }

  public void PlaySE_Once(AudioClip audioClip)
  {
    AudioSource seSource = GetComponent<AudioSource>();
    // The clip is restarted only when it differs from the last one started; because SyncUpdate
    // clears m_OnceAudioClip each step, repeats within a step are collapsed.
    if (m_OnceAudioClip != audioClip)
    {
      m_OnceAudioClip = audioClip;
      seSource.clip = audioClip;
      seSource.Play();
    }
  }

  public float CalcPriorityZ(float value)
  {
    return GetScene().CalcPriorityZ(value);
  }

  public Battle_StageUnit GetBattleUnitFromUniqNo(int _uniqNo)
  {
    // Unique numbers come from UnitSetup's counter, so at most one unit in this participant's list
    // should match; null means the unit is gone or belongs to someone else.
    foreach (Battle_StageUnit unit in GetBattleUnitList())
    {
      if (unit.m_UniqNo == _uniqNo)
      {
        return unit;
      }
    }
    return null;
  }

  public void LastAttackUnitClear()
  {
    // Zero marks every job title as not yet defeated.
    m_LastAttackUnitID[0] = 0;
    m_LastAttackUnitID[1] = 0;
    m_LastAttackUnitID[2] = 0;
    m_LastAttackUnitID[3] = 0;
    m_LastAttackUnitID[4] = 0;
    m_LastAttackUnitID[5] = 0;
    m_LastAttackUnitID[6] = 0;
    m_LastAttackUnitID[7] = 0;
  }

  public void SetLastAttackUnit( eJobTitle _job, Battle_StageUnit _deadUnit, Battle_StageUnit _lastAttackUnit,int _lastAttackUnitID)
  {
    // Records who defeated a unit of the given job and, if this is the first defeat recorded for
    // that job, plays the star-fly effect toward the opponent team.
    bool is_last_attack_unitid = false;

    // No unit object but a known ID, e.g. when the attacker has already been removed, still
    // credits that ID.
    if (_lastAttackUnit == null && _lastAttackUnitID != 0) {
      is_last_attack_unitid = SetLastAttackUnitID(_job, _lastAttackUnitID);
    }
    else if (_lastAttackUnit == null)
    {
      // No attacker at all stores -1, so the slot still reads as defeated because IsJobTitleDead
      // only tests for non-zero.
      is_last_attack_unitid = SetLastAttackUnitID(_job, -1);
    }
    else
    {
      // The credited ID is the attacker's root unit ID, so a sub unit spawned by a card credits
      // the card's main unit.
      is_last_attack_unitid = SetLastAttackUnitID(_job, _lastAttackUnit.GetUnitInfo().RootUnitID);
    }

    // リプレイプレイ中はこのキャラ撃破演出は行わない
    if (SingletonMonoBehaviour<AppManager>.Instance.isUnitDebugMode) {
      is_last_attack_unitid = false;
    }

    // In STORY and EVENT_SARA battles the star effect is replaced: a back-field participant
    // updates the opponent team's story count, and the method returns without creating any effect.
    if (is_last_attack_unitid) {
      //気持ちよく戦おう！SPクエストではクエストファイルに記載のエフェクト演出を出す
      if (AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.STORY||
          AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.EVENT_SARA)
      {
        if ( GetFieldSide() == eFieldSide.BACK ) {
          GetOpponentTeam().UpdateStoryCount(_deadUnit);
        }

        return;
      }

      // The effect prefab depends on the field side, one variant for the front and one for the
      // back.
      GameObject eff_obj = null;
      if (GetFieldSide() == eFieldSide.FRONT)
      {
        eff_obj = AppManager.Resource.Scene_Effect("UI_star_fly01b");
      }
      else
      {
        eff_obj = AppManager.Resource.Scene_Effect("UI_star_fly01a");
      }

      Util.SetParentAndLayer(eff_obj, GetScene().GetNode_UI() );
      // The effect is parented under the UI node and set up with the defeated unit and the
      // opponent team it flies toward.
      eff_obj.GetComponent<Battle_StarFly>().Setup(_deadUnit, GetOpponentTeam());
    }
  }
  bool SetLastAttackUnitID(eJobTitle _job, int _id)
  {
    // Only the first defeat per job title is recorded; once a slot is non-zero later calls return
    // false, which also suppresses the repeat effect in SetLastAttackUnit.
    if (IsJobTitleDead(_job) == false)
    {
      m_LastAttackUnitID[(int)_job] = _id;
      return true;
    }
    return false;
  }

  public int GetLastAttackUnitID(eJobTitle _job)
  {
    return m_LastAttackUnitID[(int)_job];
  }

  public bool IsJobTitleDead(eJobTitle _job)
  {
    // Any non-zero entry, including -1, counts as defeated.
    return (GetLastAttackUnitID(_job) != 0);
  }

  // 破壊しているかチェックスキップ
  public int GetJobTitleDeadNum()
  {
    // A defeated king counts as 1 in a multi battle and 3 otherwise; without a king defeat the
    // first three job slots are counted, e.g. slots 0 and 2 set gives 2.
    int dead_num = 0;
    if ( IsJobTitleDead(eJobTitle.KING) ) {
      if ( GetScene().IsMultiBattle() ) {
        dead_num = 1;
      }
      else {
        dead_num = 3;
      }
    }
    else {
      for( int i=0; i<3; ++i ) {
        if (m_LastAttackUnitID[i] != 0) {
          ++dead_num;
        }
      }
    }
    return dead_num;
  }

  public void PlayBTSE(eBTSEID _id)
  {
    SoundPlaySE(GetScene().GetBTSEName(_id));
  }

  public void SoundPlaySE(string sound_id)
  {
    // Every call spawns a fresh SoundPlay prefab under this object; when the scene's sound list
    // has no clip for the ID, nothing plays.
    SoundPlay sePlay = AppManager.Resource.Scene_Prefab("PlaySE").GetComponent<SoundPlay>();
    sePlay.transform.SetParent(transform);

    AudioClip seClip = GetScene().SoundList().Find(sound_id);
    if (seClip != null)
    {
      sePlay.Play(seClip);
    }
  }

  public SoundPlay PlayBTLoopSE(eBTSEID _id)
  {
   return SoundLoopSE(GetScene().GetBTSEName(_id));
  }

  public SoundPlay SoundLoopSE(string sound_id)
  {
    // The caller owns the returned loop and must stop it, as KingSEStop does for m_LineLoopSE.
    SoundPlay sePlay = AppManager.Resource.Scene_Prefab("PlaySE").GetComponent<SoundPlay>();
    sePlay.transform.SetParent(transform);
    sePlay.PlayLoop(GetScene().SoundList().Find(sound_id));

    return (sePlay);
  }

  public void InitEnd(bool _flag )
  {
    // Without a PLAYER_INFO the result record gets user ID 0.
    if( m_Info != null)
    {
      m_BattleInfoPlayer.m_UserID = m_Info.m_UserID;
    }
    else
    {
      m_BattleInfoPlayer.m_UserID = 0;
    }

    // Passing true also registers this participant's number as the local one in the stage record.
    if ( _flag ) {
      AppManager.Instance.GetBattleInfoStage().m_MyPlayerNo = GetPlayerNo();
    }
    m_BattleInfoPlayer.m_PlayeNo = GetPlayerNo();
    // The record object is handed to the scene and this participant keeps adding to it, for
    // example in AddInfoUnit.
    GetScene().AddInfoPlayer(m_BattleInfoPlayer);
  }

  void Awake()
  {

  }

  public void Start()
  {
  }

// デッキ
  public void DeckInit()
  {
    // Builds the deck and guide UI; it needs the team for the scene and field side, so without one
    // it does nothing.
    if (m_PlayerTeam == null)
    {
      return;
    }

    // Two deck prefabs are created: the playable deck and a spectator view, both placed under the
    // front or back deck node by field side.
    m_Player_Deck = AppManager.Resource.Scene_Prefab("battle/Player_Deck");
    m_Player_WatchDeck = AppManager.Resource.Scene_Prefab("battle/Watch_Deck");
    
    if( GetFieldSide() == eFieldSide.FRONT )
    {
      Util.SetParentAndLayer(m_Player_Deck, GetScene().GetNode_DeckFront() );
      Util.SetParentAndLayer(m_Player_WatchDeck, GetScene().GetNode_DeckFront() );
    }
    else
    {
      Util.SetParentAndLayer(m_Player_Deck, GetScene().GetNode_DeckBack() );
      Util.SetParentAndLayer(m_Player_WatchDeck, GetScene().GetNode_DeckBack() );
    }
    
    //左下
    m_Player_Deck.transform.localPosition = Vector3.zero;
    m_Player_WatchDeck.transform.localPosition = Vector3.zero;

    // Cached child lookups used by the gauge and slot code; the prefab must contain these paths or
    // Find returns null and .gameObject throws.
    m_Player_Gauge = m_Player_Deck.transform.Find("Action_Gauge").gameObject;      //アクションゲージ
    m_Player_GaugeBar = m_Player_Gauge.transform.Find("action_gauge_bar").gameObject.GetComponent<Image>();
    m_Player_GaugeNum = m_Player_Gauge.transform.Find("action_gauge_bar/Icon_GaugeDot/Number_Action").gameObject;
    m_Player_Slot = m_Player_Deck.transform.Find("Deck_Slot").gameObject;         //デッキの次ユニットスポーン位置

    // リプレイ用仮対応
    bool is_replay = (AppGlobalParam.m_ReplayMode == ReplayMode.LOAD_REPLAY);
    // In replay playback the gauge and slot are repositioned and scaled per side, and in a
    // front-field tag match per participant number 0 or other.
    if (is_replay) {
      if (GetFieldSide() == eFieldSide.FRONT) {   // 表側
        if (GetScene().m_TagMatchBattle) {    //タッグマッチバトルの場合
          if (GetPlayerNo() == 0) {
            m_Player_Gauge.transform.localPosition = new Vector3(-2.00f, -0.6f, 0);
            m_Player_Gauge.transform.localScale = new Vector3(0.4f, 0.4f, 0);
            m_Player_Slot.transform.localPosition = new Vector3(-1.6f, -0.15f, 0);
            m_Player_Slot.transform.localScale = new Vector3(0.45f, 0.45f, 0);
          }
          else {
            m_Player_Gauge.transform.localPosition = new Vector3(1.20f, -0.6f, 0);
            m_Player_Gauge.transform.localScale = new Vector3(0.4f, 0.4f, 0);
            m_Player_Slot.transform.localPosition = new Vector3(1.6f, -0.15f, 0);
            m_Player_Slot.transform.localScale = new Vector3(0.45f, 0.45f, 0);
          }
        }
        else {
          //左下横持ち
          m_Player_Gauge.transform.localPosition = new Vector3(-2.23f, 0.0f, 0);
          m_Player_Gauge.transform.localScale = new Vector3(0.6f, 0.6f, 0);
          m_Player_Slot.transform.localPosition = new Vector3(1.6f, -0.15f, 0);
          m_Player_Slot.transform.localScale = new Vector3(0.65f, 0.65f, 0);
        }
      }
      else {  // 裏側
        m_Player_Gauge.transform.localPosition = new Vector3(-5.45f, -1.60f, 0);
        m_Player_Gauge.transform.localScale = new Vector3(1.2f, 1.2f, 0);
        m_Player_Slot.transform.localPosition = new Vector3(2.25f, -1.2f, 0);
        m_Player_Slot.transform.localScale = new Vector3(1.3f, 1.3f, 0);
      }
    }

    // The guide holds the king-drag line and the two range circles; they start hidden and are
    // turned on by DragKingStart and DeckDragStart.
    m_Player_Guide = AppManager.Resource.Scene_Prefab("battle/Player_Guide");
    Util.SetParentAndLayer(m_Player_Guide, GetScene().GetNode_Guide() );
    m_Player_Guide.transform.localPosition = new Vector3(0,0,0);

    m_Player_Line = m_Player_Guide.transform.Find("Line_Arrow").gameObject;
    m_Player_Circle = m_Player_Guide.transform.Find("Circle").gameObject;
    m_Player_ItemCircle = m_Player_Guide.transform.Find("Circle_item").gameObject;
    m_Player_Guide.transform.Find("TapCircle").gameObject.SetActive(false); 
    m_Player_Guide.transform.Find("range_line").gameObject.SetActive(false);
    m_Player_Line.GetComponent<LineRenderer>().enabled = false;
    m_Player_Circle.GetComponent<SpriteRenderer>().enabled = false;
    m_Player_ItemCircle.GetComponent<SpriteRenderer>().enabled = false;
    GetScene().GetKingArea().SetActive(true);
    // The king area is activated but made fully transparent here; its shader circles are
    // positioned later by KingCirclePositionUpdate.
    GetScene().GetKingArea().GetComponent<KingArea2D>()._Alpha = 0.0f;

    // Spectators see only the watch deck, laid out by side and by tag match or participant count,
    // and the playable deck and guide are hidden.
    if (GetScene().IsWatchGame())		// 観戦
    {
      
      if (GetFieldSide() == eFieldSide.FRONT)      // 表
      {
        // ６人～８人観戦戦場の重複解消
        if( GetScene().m_TagMatchBattle )
        {
          if( GetPlayerNo() == 0)
          {
            m_Player_WatchDeck.transform.localPosition = new Vector3(-1.55f, 0.0f, 0);
            m_Player_WatchDeck.transform.localScale = new Vector3(0.85f, 0.85f, 0);
          }
          else
          {
            m_Player_WatchDeck.transform.localPosition = new Vector3(2.15f, 0.0f, 0);
            m_Player_WatchDeck.transform.localScale = new Vector3(0.85f, 0.85f, 0);
          }
          // For tag matches and non-two-participant battles the watch deck's two team rows are
          // stacked at fixed offsets so several participants' decks fit side by side.
          GameObject team_unit_1 = m_Player_WatchDeck.transform.Find("Team_Unit_1").gameObject;
          GameObject team_unit_2 = m_Player_WatchDeck.transform.Find("Team_Unit_2").gameObject;
          team_unit_1.transform.localPosition = new Vector3(0.0f, 0.85f, 0);
          team_unit_2.transform.localPosition = new Vector3(0.0f, -0.08f, 0);
        }
        else if( AppManager.GameData.GetBattleRule().m_PlayerNum_Total != 2)
        {
          if( GetPlayerNo() == 0)
          {
            m_Player_WatchDeck.transform.localPosition = new Vector3(-1.55f, 0.0f, 0);
            m_Player_WatchDeck.transform.localScale = new Vector3(0.85f, 0.85f, 0);
          }
          else
          {
            m_Player_WatchDeck.transform.localPosition = new Vector3(2.15f, 0.0f, 0);
            m_Player_WatchDeck.transform.localScale = new Vector3(0.85f, 0.85f, 0);
          }
          GameObject team_unit_1 = m_Player_WatchDeck.transform.Find("Team_Unit_1").gameObject;
          GameObject team_unit_2 = m_Player_WatchDeck.transform.Find("Team_Unit_2").gameObject;
          team_unit_1.transform.localPosition = new Vector3(0.0f, 0.85f, 0);
          team_unit_2.transform.localPosition = new Vector3(0.0f, -0.08f, 0);
        }
        else
        {
          // A two-participant front field uses the default position and scale.
          m_Player_WatchDeck.transform.localPosition = new Vector3(0.0f, 0.0f, 0);
          m_Player_WatchDeck.transform.localScale = new Vector3(1.0f, 1.0f, 0);
        }
      }
      else                         // 裏
      {
        // ６人～８人観戦戦場の重複解消
        if( GetScene().m_TagMatchBattle )
        {
          // In a back-field tag match participant 2's watch deck is enlarged and participant 3's
          // is hidden.
          if( GetPlayerNo() == 2 )
          {
            m_Player_WatchDeck.transform.localPosition = new Vector3(-0.98f, -0.7f, 0);
            m_Player_WatchDeck.transform.localScale = new Vector3(2.0f, 2.0f, 0);
          }
          if( GetPlayerNo() == 3 )
          {
            m_Player_WatchDeck.SetActive( false );
          }
        }
        else if( AppManager.GameData.GetBattleRule().m_PlayerNum_Total != 2)
        {
          // For other multi-participant back fields, participant 2 is placed at one fixed position
          // and any other participant at another.
          if( GetPlayerNo() == 2 )
          {
            m_Player_WatchDeck.transform.localPosition = new Vector3(3.34f, -0.65f, 0);
            m_Player_WatchDeck.transform.localScale = new Vector3(1.7f, 1.7f, 0);
          }
          else
          {
            m_Player_WatchDeck.transform.localPosition = new Vector3(-4.12f, -0.65f, 0);
            m_Player_WatchDeck.transform.localScale = new Vector3(1.7f, 1.7f, 0);
          }
          GameObject team_unit_1 = m_Player_WatchDeck.transform.Find("Team_Unit_1").gameObject;
          GameObject team_unit_2 = m_Player_WatchDeck.transform.Find("Team_Unit_2").gameObject;
          team_unit_1.transform.localPosition = new Vector3(0.0f, -0.46f, 0);
          team_unit_2.transform.localPosition = new Vector3(0.0f, -1.40f, 0);
        }
        else
        {
          m_Player_WatchDeck.transform.localPosition = new Vector3(-0.98f, -0.7f, 0);
          m_Player_WatchDeck.transform.localScale = new Vector3(2.0f, 2.0f, 0);
        }
      }
      // After the watch-deck layout, the playable deck and guide are hidden for spectators.
      m_Player_Deck.SetActive(false);
      m_Player_Guide.SetActive(false);
    }
    else if( AppGlobalParam.m_ReplayMode == ReplayMode.LOAD_REPLAY )
    {
      // In replay playback only back-field tag-match participants lose their deck and guide; the
      // watch deck is hidden for everyone.
      if( GetScene().m_TagMatchBattle && GetFieldSide() == eFieldSide.BACK )
      {
        m_Player_Deck.SetActive(false);
        m_Player_Guide.SetActive(false);
      }
      m_Player_WatchDeck.SetActive(false);
    }
    else
    {
      // In a normal battle only the local participant's deck and guide stay visible.
      if (IsMy() == false)
      {
        m_Player_Deck.SetActive(false);
        m_Player_Guide.SetActive(false);
      }

      m_Player_WatchDeck.SetActive(false);
    }


    // Sets the gauge bar and number to the starting power; power is only added while the scene
    // reports a running battle, so this call does not refill it.
    UpdateActionGauge();

    // Clears any children left under the slot node.
    Util.GameObjectChildDestroy(m_Player_Slot);
  }

  public void SetInfoActive( bool _flg )
  {
    // Deck and guide are toggled together, but GetInfoActive reports only the deck's state.
    m_Player_Deck.SetActive( _flg );
    m_Player_Guide.SetActive( _flg );
  }

  public bool GetInfoActive()
  {
    return (m_Player_Deck.GetActive());
  }
  
  public void SetWatchDeckActive( bool _flg )
  {
    m_Player_WatchDeck.SetActive( _flg );
  }
  
  public bool GetWatchDeckActive()
  {
    return m_Player_WatchDeck.GetActive();
  }

  public void AIInit( float _level )
  {
    // The local participant gets full AI levels, used when auto play drives it; other participants
    // get a low level in serving-battle or tutorial modes, the given level in story modes, and the
    // given level with a calm level of 0.3 elsewhere.
    if ( IsMy() ) {
      SetAILevel( 1.0f, 1.0f, 1.0f );
    }
    else {
      // The active level is 0.3, or 0.0 when the roll from ssRandom.rand_s32_clamp(0, 100) is
      // below 25.
      int _rand = ssRandom.rand_s32_clamp( 0, 100 );
      float _charRate = 0.3f;
      if (_rand < 25) {
        _charRate = 0.0f;
      }
      if (AppManager.Instance.GetServingBattleMode() > 0)
      {
         SetAILevel(0.1f, _charRate, 1.0f);
      }
      else if (AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.TUTORIAL)
      {
        SetAILevel(0.1f, _charRate, 1.0f);
      }
      else if (AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.STORY ||
               AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.EVENT_SARA)
      {
        SetAILevel(_level, _charRate, 1.0f);
      }
      else
      {
        SetAILevel(_level, _charRate, 0.3f);
      }
    }

    // Collects heal candidates from the entry list, leaving out king units and units whose ID is
    // 3, 4, 5 or 6.
    List<SortHealUnitInfo> actSortList = new List<SortHealUnitInfo>();

    foreach (var _unitInfo in m_EntryUnitList) {
      SortHealUnitInfo actSortInfo = new SortHealUnitInfo();
      if (_unitInfo.ParamCalc.m_KingUnit == 0 && _unitInfo.ParamCalc.m_UnitID != 3 && _unitInfo.ParamCalc.m_UnitID != 4 && _unitInfo.ParamCalc.m_UnitID != 5 && _unitInfo.ParamCalc.m_UnitID != 6) {
        actSortInfo.ID = _unitInfo.ID;
        actSortInfo.HP = _unitInfo.HpMax;
        actSortList.Add(actSortInfo);
      }
    }

    // Sorted by maximum HP, highest first, e.g. HP values 300, 800, 500 become 800, 500, 300.
    actSortList.Sort ((Battle_Player.SortHealUnitInfo a,  Battle_Player.SortHealUnitInfo b) => {
      return ( b.HP - a.HP );
    });

    int index = 0;
    foreach (var _unit in actSortList) {
      // Keeps the first m_HealerTargetMax IDs, or every candidate when the level is 0.1 or lower.
      if (index < AppGlobalParam.m_HealerTargetMax || _level <= 0.1f) {
        m_HealTargetID.Add(_unit.ID);
        index++;
      }
    }

    // A non-human back-field participant in a tag match starts with 10 action power instead of 5.
    if ( !IsHuman() ) {
      if ( GetScene().m_TagMatchBattle && GetFieldSide() == eFieldSide.BACK ) {
        m_ActionPower = 10.0f;
      }
    }
  }

  public void SetInfoDeadKing()
  {
    // Stamps the current battle time as the moment this participant's king fell.
    m_BattleInfoPlayer.m_DeadKingTime = AppManager.Instance.GetBattleInfoStage().m_BattleTime;
  }
  
  public void HealerGuardAttack( int _unitID )
  {
    // -1 means unset, so only the first reported unit ID is kept.
    if( m_BattleInfoPlayer.m_HealerGuardFirstAttack == -1 )
    {
      m_BattleInfoPlayer.m_HealerGuardFirstAttack = _unitID;
    }
  }

  public void AddInfoUnit( BattleInfoUnit _unit )
  {
    m_BattleInfoPlayer.m_Unit.Add(_unit);
  }

  // アリアを出撃させた場合にIDがアリアの物を返す
  public int GetUnitCharChange( int unit_id )
  {
    // Maps a unit ID to the ID whose appearance is used. Back-field STORY and EVENT_SARA
    // participants shift odd IDs 1 to 11 up by one, e.g. 5 becomes 6.
    if( GetFieldSide() == eFieldSide.BACK )
    {
      if (AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.STORY ||
          AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.EVENT_SARA)
      {
        switch (unit_id)
        {
        case 1:
        case 3:
        case 5:
        case 7:
        case 9:
        case 11:
          unit_id += 1;
          break;

        }
      }
    }

    // Front-field STORY participants: in chapter 4 ID 1 becomes 11, and in chapters 7 to 10 IDs 3
    // and 5 become 13 and 15.
    if( GetFieldSide() == eFieldSide.FRONT && AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.STORY )
    {
      // エルディア入手後はロシファの立ち絵に変更
      if( ( GetScene().GetChapter() == 4 ) && ( unit_id == 1 ) )
      {
        unit_id = 11;
      }
      
      if( GetScene().GetChapter() == 7 || GetScene().GetChapter() == 8 ||  GetScene().GetChapter() == 9 || GetScene().GetChapter() == 10)
      {
        if( unit_id == 3 || unit_id == 5 )
        {
          unit_id = unit_id + 10;
        }
      }
    }
    
    return unit_id;
  }

  public bool IsUnitCharChange( UNIT_INFO _unitInfo )
  {
    // True when GetUnitCharChange maps the ID to a different one.
    return ( GetUnitCharChange(_unitInfo.ID)!=_unitInfo.ID );  
  }
  
  public bool IsUnitCharChange( int _id )
  {
    return ( GetUnitCharChange(_id)!=_id );  
  }
  
  public void GetItemActionPowerPlusPoint( float p ) {
    // Plays a sound, flashes the gauge when its animator is active, then adds the points with the
    // same cap that UpdateActionGauge uses.
    PlaySE("SE_BT_skill_731_bar");
    Animator animator = m_Player_Gauge.GetComponent<Animator>();
    if (animator.isActiveAndEnabled) {
      animator.SetBool("flash", true);
    }
    m_ActionPower += p;

    if( m_ActionPower > c_ActionPowerMax )
    {
      m_ActionPower = c_ActionPowerMax;
    }
  }

  private void UpdateActionGauge()
  {
    // Recovery is the divisor for gain per fixed step; FRIEND_MULTI and FREE_MULTI battles use the
    // multi value, other battles the normal one.
    float recovery = ( AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.FRIEND_MULTI || AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.FREE_MULTI ) ? AppGlobalParam.m_MultiActionRecovery : AppGlobalParam.m_ActionRecovery;
    // With recovery 2 and a fixed step of 0.02 the gain is 0.01 per step, one point every 100
    // steps.
    float change = 1.0f / recovery * AppManager.Instance.FixedDeltaTime;
    // Power only grows while the scene reports a running battle; outside it this method still
    // refreshes the display.
    if (GetScene().IsBattle())
    {
      // A positive boost timer doubles the gain and counts down by the fixed step.
      if (m_BoostTimer > 0)
      {
        change *= 2.0f;
        m_BoostTimer -= AppManager.Instance.FixedDeltaTime;
      }

      // The 1.5x and 2x speed phases are checked separately, so if both report true the gain is
      // tripled, and six times with the boost.
      if (GetScene().IsSpeed1_5Time())
      {
        change *= 1.5f;
      }
      if (GetScene().IsSpeed2Time())
      {
        change *= 2.0f;
      }

      // Back-field tag-match participants scale their gain by the scene's tag-match factor.
      if ( GetFieldSide() == eFieldSide.BACK && GetScene().m_TagMatchBattle ) {
        change *= GetScene().GetTagMatchAICostTime();
      }

      // With m_CostStop set the gain is computed but not applied, which freezes the gauge.
      if (!m_CostStop)
      {
        m_ActionPower += change;
      }
        
    }

    Animator bar_animator = m_Player_GaugeBar.GetComponent<Animator>();
    // At or above the maximum the value is clamped and the full-gauge animation is started once,
    // tracked by m_Player_GaugeBarMax.
    if (m_ActionPower >= c_ActionPowerMax)
    {
      m_ActionPower = c_ActionPowerMax;

      if (!m_Player_GaugeBarMax)
      {
        m_Player_GaugeBarMax = true;
        if (bar_animator.isActiveAndEnabled) {
          bar_animator.Play("Icon_GaugeDot", 0, 0);
          bar_animator.speed = 1.0f;
        }
      }
    }
    else
    {
      if (bar_animator.isActiveAndEnabled) {
        // Below the maximum the bar animation is scrubbed to the filled fraction, e.g. 3 of 10
        // plays from 0.3.
        bar_animator.Play("action_gauge_bar", 0, m_ActionPower / c_ActionPowerMax);
      }

      if (m_Player_GaugeBarMax)
      {
        m_Player_GaugeBarMax = false;
      }
    }

    // The displayed number is the truncated power, so 4.98 shows 4 and 5.01 shows 5.
    int new_number = (int)m_ActionPower;

    // The number animator gets "action" when the number went up and "used" when it went down or
    // stayed the same under a forced refresh.
    if (new_number != m_Player_GaugeNumNow || m_CostForceRefresh)
    {
      bar_animator = m_Player_GaugeNum.GetComponent<Animator>();
      if (bar_animator.isActiveAndEnabled) {
        bar_animator.SetInteger("number", new_number);
        if (new_number > m_Player_GaugeNumNow) {
          bar_animator.SetBool("action", true);
        } else {
          bar_animator.SetBool("used", true);
        }
        // The remembered number is only updated when the animator is active, so an inactive
        // display is refreshed again on a later step.
        m_Player_GaugeNumNow = new_number;
      }
      m_CostForceRefresh = false;
    }
  }

// ゲーム情報
  public int GetTeamID()
  {
    return this.GetScene().GetTeamID(GetPlayerNo());
  }

  public bool IsMy()
  {
    // True when this participant's number matches the number the scene holds as the local one.
    if(GetPlayerNo() == GetScene().GetPlayerNo())
    {
      return true;
    }
      return false;
  }

  public Battle_StageUnit GetUnitKing()
  {
    return m_Player_UnitKing;
  }

  public int GetScore()
  {
    // One point per unit whose master ID is between 1 and 6.
    int score = 0;
    List<Battle_StageUnit> battleUnitList = GetBattleUnitList();
    
    for ( int i = 0; i < battleUnitList.Count; i++ )
    {
      int unitId = battleUnitList[i].GetUnitParamCalc().m_UnitID;
      if (  unitId == 1 || unitId == 2 ) {
        score += 1;
      }
      if (  unitId == 3 || unitId == 4 ) {
        score += 1;
      }
      if (  unitId == 5 || unitId == 6 ) {
        score += 1;
      }
    }

    return score;
  }

  public bool OnStageWorldPos(Vector3 worldPos)
  {
    return GetScene().OnStageWorldPos(worldPos);
  }

  public bool OnStageLocalPos(Vector3 localPos)
  {
    return GetScene().OnStageLocalPos(localPos);
  }

  public bool OnStageMyFieldLocalPos(Vector3 localPos)
  {
    return GetScene().OnStageMyFieldLocalPos(localPos);
  }

  public Vector3 GetStageLocalPos(Vector3 worldPos)
  {
    return GetScene().GetStageLocalPos(worldPos);
  }

  /*====================================*/
	/*	参加ユニット
	*/
	/*====================================*/
	public void EntryUnitClear()
	{
		m_EntryUnitList.Clear();
  }
  
	public int GetEntryUnitNum()
	{
		return m_EntryUnitList.Count;
	}

	public UNIT_INFO GetEntryUnit( int _id )
	{
    // Returns the first entry with that ID, or null.
    return m_EntryUnitList.Find( x => x.ID == _id );
  }

  public bool IsEntryUnit( UNIT_INFO _unitInfo )
  {
    return ( GetEntryUnit( _unitInfo.ID ) != null );
  }
  
	public int GetEntrySubUnitNum()
	{
		return m_EntrySubUnitList.Count;
	}

	public UNIT_INFO GetEntrySubUnit( int _id )
	{
    return m_EntrySubUnitList.Find( x => x.ID == _id );
  }

  public bool IsEntrySubUnit( UNIT_INFO _unitInfo )
  {
    return ( GetEntrySubUnit( _unitInfo.ID ) != null );
  }

  /// <summary>
  /// Always returns true; when the battle scene exists the appearance ID from GetUnitCharChange is
  /// preloaded as well.
  /// </summary>
  public bool SetEntryUnit( UNIT_INFO _unitInfo)
  {
    m_EntryUnitList.Add(_unitInfo);
    if(Scene_Battle.IsInstance())
    {
      Scene_Battle.Instance.PreloadUnit(GetUnitCharChange(_unitInfo.ID));
    }

    return true;
	}

  public List<UNIT_INFO> GetEntryUnitList()
  {
    return m_EntryUnitList;
  }

  public void SetEntryUnitList(List<UNIT_INFO> _list)
  {
    // Replaces the list reference rather than copying, so the caller's list and this participant
    // then share one object.
    m_EntryUnitList = _list;
  }

  public bool SetEntrySubUnit( UNIT_INFO _unitInfo )
  {
    m_EntrySubUnitList.Add(_unitInfo);
    if(Scene_Battle.IsInstance())
    {
      Scene_Battle.Instance.PreloadUnit(GetUnitCharChange(_unitInfo.ID));
    }

    return true;
  }

  public List<UNIT_INFO> GetEntrySubUnitList()
  {
    return m_EntrySubUnitList;
  }

  public void SetEntrySubUnitList(List<UNIT_INFO> _list)
  {
    m_EntrySubUnitList = _list;
  }

  public void SetupDeck()
  {
    int nDeckNum = AppManager.GameData.GetDeckNum();
    // The first three entries are skipped and the rest become the deck in order, e.g. 11 entries
    // give a deck of 8 with entry 3 at index 0.
    int unit_index = 3;
    SetDeck_Begine( m_EntryUnitList.Count - unit_index );

    for( int i = unit_index; i < m_EntryUnitList.Count; i++ )
    {
      SetDeck_Request(i - unit_index, m_EntryUnitList[ i ] );
    }
    SetDeck_End();

  }
  
  //デッキのセットアップ開始
  private void SetDeck_Begine( int _deck_num )
  {
    // Starting a new deck clears any drag reference and reallocates both arrays at the given size.
    m_DragDeckUnit = null;
    
    m_BattleDeck = new Battle_DeckUnit[_deck_num];
    m_FormationUnitInfo = new UNIT_INFO[_deck_num];
  }
  
  //デッキにユニットを補充依頼する
  private void SetDeck_Request( int index, UNIT_INFO unitInfo )
  {
    // Each card gets its own Deck_Unit prefab instance bound to this participant.
    Battle_DeckUnit bdk = AppManager.Resource.Scene_Prefab("Deck_Unit").GetComponent<Battle_DeckUnit>();
    bdk.SetUnitInfo( this, unitInfo );
    m_BattleDeck[ index ] = bdk;
    m_FormationUnitInfo[ index ] = unitInfo;
  }
  
  //デッキのユニット補充を終了する
  private void SetDeck_End()
  {
    // Moves deck entries 0 to 5 into the next-card state, which assumes the deck holds at least
    // six cards.
    for( int i = 0; i<6; i++ )
    {
      m_BattleDeck[i].ChangeState( Battle_DeckUnit.eState.SLOT_NEXT );
    }
  }
  
  public int GetDeckUnitNum()
  {
    return m_BattleDeck.Length;
  }

  public UNIT_INFO GetDeckUnitInfo( int index )
  {
    return m_BattleDeck[index].GetUnitInfo();
  }
  
  public Battle_DeckUnit GetDeck( int index )
  {
    return m_BattleDeck[index];
  }
  /* ゲームスタート時 */
  public void Deck_DragEnable( bool flag )
  {
    // Enables or disables dragging for every card in the deck.
    for (int i = 0; i < m_BattleDeck.Length; i++ )
  	{
  		m_BattleDeck[i].DragEnable(flag);
  	}
  }
  
  //デッキのユニット状態を順次スロットに移動する
  public void MoveDeck_Slot()
  {
    // Assigns the first five cards to slots 0 to 4; the true argument is passed on to SetSlot.
    for( int i = 0; i<c_SelectDeckSlot; i++ )
    {
      m_BattleDeck[i].SetSlot( (Battle_DeckUnit.eSlot)i, true );
    }
  }
  
  public GameObject GetDeckSwipeObject(int _no)
  {
    // Out-of-range indices return null instead of throwing.
    if (_no < m_BattleDeck.Length) {
      return m_BattleDeck[_no].GetSwipeObject();
    }
    return null;
  }

  //指定した位置からサークル状に分配した配置位置のリストを返す
  public List<PutPosition> GetPutPosition( Vector3 _pos, UNIT_INFO _unitInfo )
  {
    // Builds the spawn offsets for a card. A put count of 1 gives the given point alone; otherwise
    // offsets come from the unit's animation data when it has exactly one per unit, or from a grid
    // layout.
    List<PutPosition> _list = new List<PutPosition>();

    // z is zeroed so every offset lies in the stage plane.
    _pos.z = 0;
    Vector3 _put_pos = _pos;

    if( _unitInfo.ParamCalc.m_PutCount == 1 )
    {
       PutPosition _put = new PutPosition();
       _put.m_UnitID = _unitInfo.ID;
       _put.m_Pos = _put_pos;
       _list.Add(_put);
    }
    else
    {
      //新カード発射点情報
      M_UNIT_ANIM anim_data = AppManager.GameData.GetUnitAnim( _unitInfo.ID );

      //発射点情報にハマる場合に利用
      bool push_new_flg = false;
      // Animation put points are used only when their count equals the put count.
      if (  anim_data != null && anim_data.m_PutPos.Length == _unitInfo.ParamCalc.m_PutCount ) {
        push_new_flg = true;
      }

      if (push_new_flg ) {
        UNIT_INFO _subUnit = _unitInfo;

        float _attackReactionValue = _unitInfo.ParamCalc.m_SkillReactionValue;
        if ( _attackReactionValue == 0 ) {
          _attackReactionValue = 1.0f;
        }

        if( _unitInfo.ParamCalc.m_SubUnitID != 0 ) {
          _subUnit = _unitInfo.CreateSubUnitInfo("m_SubUnitID");
        }
        float _collisionSize = _subUnit.ParamCalc.m_CollisionSize;

        //発射点情報にハマる場合
        for (int i = 0; i < anim_data.m_PutPos.Length; i++) {
          Vector3 _put_new_pos = (Vector3)anim_data.m_PutPos[i];
          PutPosition _put = new PutPosition();
          // The first animation point spawns the card's main unit; the others spawn the sub unit
          // ID from the card's parameters.
          _put.m_UnitID = ( i == 0 ) ? _unitInfo.ID : _unitInfo.ParamCalc.m_SubUnitID;
          _put.m_Pos.x = _pos.x + _put_new_pos.x;
          _put.m_Pos.y = _pos.y + _put_new_pos.y;
          _list.Add(_put);
        }
      }
      else {
        //以下発射点情報にハマらないカード用処理
        UNIT_INFO _subUnit = _unitInfo;

        // The grid is laid out with three extra cells because three grid cells are replaced by one
        // main unit at their midpoint below, e.g. put count 5 gives 8 cells and 5 positions.
        int _unit_num = ( _unitInfo.ParamCalc.m_PutCount + 3 );
        if( _unitInfo.ParamCalc.m_SubUnitID != 0 )
        {
          _subUnit = _unitInfo.CreateSubUnitInfo("m_SubUnitID");
        }

        // Columns per row are the floor of the square root of the cell count, e.g. 8 cells give 2
        // columns and 4 rows.
        int _row = Mathf.FloorToInt( Mathf.Sqrt( _unit_num ) );

        float _attackReactionValue = _unitInfo.ParamCalc.m_SkillReactionValue;
        if ( _attackReactionValue == 0 ) {
          _attackReactionValue = 1.0f;
        }
        // Spacing is the unit's collision size times the reaction value, with 0 read as 1, times
        // 0.2.
        float _collisionSize = _unitInfo.ParamCalc.m_CollisionSize * _attackReactionValue * 0.2f;
        //排出開始位置基準
        float start_pos_x = ( -( _row * _collisionSize ) + _collisionSize );
        float start_pos_y = ( _row  * _collisionSize ) - ( _collisionSize );
        // Cells left over after full rows go in the first row, e.g. 7 cells and 2 columns put 1 in
        // the first row; a remainder of 0 means a full first row.
        int _line_num = ( _unit_num % _row == 0 ) ? _row : ( _unit_num % _row );
        int _line_x = 0;
        int _line_y = 0;
        float _line_adj_x =  ( _row  * _collisionSize ) - ( _line_num * _collisionSize);
        float _reverse = 1;
        //表裏対応(表レベル)
        if ( GetFieldSide() == eFieldSide.BACK ) {
          // On the back field the start offsets and step direction are mirrored so the layout
          // faces the other way.
          _line_adj_x *= -1.0f;
          start_pos_x *= -1.0f;
          start_pos_y *= -1.0f;
          _reverse *= -1.0f;
        }
        //表裏対応あり(対面側画面用)。サテライト対応
        if (GetScene().GetReverseFlg()) {
          // With the scene's reverse flag the base point is mirrored and its z recomputed with
          // CalcPriorityZ.
          _pos.x *= -1;
          _pos.y *= -1;
          float _next_z = CalcPriorityZ(_pos.y);
          _pos = new Vector3(_pos.x, _pos.y, _next_z);
        }

        // 戦場への置く場所を先に調べる処理(戦場に重なっては寄らないように判定する)
        int center_pos = _unitInfo.ParamCalc.m_PutCount / 2;
        // Cell center_pos, its next cell and the cell one row below it are not emitted; the cell
        // after that one instead emits the main unit at the midpoint between it and cell
        // center_pos.
        int center_pos_right = center_pos + _row;
        float mytower_x, mytower_y;
        float opptower_x, opptower_y;
        mytower_x = 0;
        mytower_y = 0;
        opptower_x = 0;
        opptower_y = 0;

        // For put count 5: 8 cells, center 2, cell 3 and cell 4 skipped, cell 5 places the main
        // unit, cells 0, 1, 6 and 7 place sub units.
        for( int i=0; i<_unit_num; ++i ) {
          _put_pos.x = _pos.x + (start_pos_x * 0.5f) + (_collisionSize * _line_x * _reverse);
          _put_pos.y = _pos.y + (start_pos_y * 0.5f) - (_collisionSize * _line_y * _reverse);
          _put_pos.z = 0;

          // A short first row is shifted by half the width difference, e.g. one unit in a
          // two-column grid moves by s/2 to sit centred.
          if (_line_y == 0 && _line_num != _row) {
            float _pos_x = _pos.x + (start_pos_x * 0.5f) + (_collisionSize * ( _line_num - 1 ) * _reverse);
            float _line_adj_num_x = ( (  _pos.x + (start_pos_x * 0.5f) + (_collisionSize * ( _row - 1 ) * _reverse) ) - _pos_x ) * 0.5f;
            _put_pos.x += _line_adj_num_x;
          }

          _line_x++;
          // The short first row wraps after its own count; later rows wrap after the full column
          // count.
          if (_line_y == 0 && _line_x == _line_num) {
            _line_x = 0;
            _line_y ++;
          }
          else if ( _line_x == _row) {
            _line_x = 0;
            _line_y ++;
          }

          // ここから追加
          if( center_pos == i ){
            // The centre cell's position is only stored, to pair with the later cell for the
            // midpoint.
            mytower_x = _put_pos.x;
            mytower_y = _put_pos.y;
          }
          else if( (center_pos + 1) != i && center_pos_right != i ){
            if( center_pos_right + 1 == i ){
              opptower_x = _put_pos.x;
              opptower_y = _put_pos.y;

              Vector3 _putpos2;
              // The main unit sits halfway between the centre cell and the cell one row and one
              // column on.
              _putpos2.x = mytower_x + ( opptower_x - mytower_x ) * 0.5f;
              _putpos2.y = mytower_y + ( opptower_y - mytower_y ) * 0.5f;
              _putpos2.z = 0;
              PutPosition put2 = new PutPosition();
              put2.m_UnitID = _unitInfo.ID;
              put2.m_Pos = _putpos2;
              _list.Add(put2);
            }
            else {
              // Ordinary cells spawn the sub unit, or the card's own unit when it has no sub unit
              // ID.
              PutPosition put = new PutPosition();
              put.m_UnitID = _subUnit.ID;
              put.m_Pos = _put_pos;
              _list.Add(put);
            }
          }
        }
      }
    }
    return _list;
  }

  public List<PutPosition> GetPutPositionDiv( Vector3 _pos, UNIT_INFO _unitInfo )
  {
    // Same layout as GetPutPosition but driven by the tap-skill sub-unit count and ID, for units a
    // tap skill splits off.
    List<PutPosition> _list = new List<PutPosition>();

    _pos.z = 0;
    Vector3 _put_pos = _pos;

    if (_unitInfo.ParamCalc.m_TapSkillSubUnitCount == 1)
    {
       PutPosition _put = new PutPosition();
       _put.m_UnitID = _unitInfo.ID;
       _put.m_Pos = _put_pos;
       _list.Add(_put);
    }
    else
    {
      //新カード発射点情報
      M_UNIT_ANIM anim_data = AppManager.GameData.GetUnitAnim( _unitInfo.ID );

      //発射点情報にハマる場合に利用
      bool push_new_flg = false;
      if (  anim_data != null && anim_data.m_PutPos.Length == _unitInfo.ParamCalc.m_TapSkillSubUnitCount ) {
        push_new_flg = true;
      }

      if (push_new_flg ) {
        UNIT_INFO _subUnit = _unitInfo;

        float _attackReactionValue = _unitInfo.ParamCalc.m_SkillReactionValue;
        if ( _attackReactionValue == 0 ) {
          _attackReactionValue = 1.0f;
        }

        if( _unitInfo.ParamCalc.m_TapSkillSubUnitID != 0 ) {
          _subUnit = _unitInfo.CreateSubUnitInfo("m_TapSkillSubUnitID");
        }
        float _collisionSize = _subUnit.ParamCalc.m_CollisionSize;

        //発射点情報にハマる場合
        for( int i=0; i<anim_data.m_PutPos.Length; ++i ) {
          Vector3 _put_new_pos = (Vector3)anim_data.m_PutPos[i];
          PutPosition _put = new PutPosition();
          // Here every animation put point spawns the tap-skill sub-unit ID, including the first.
          _put.m_UnitID = _unitInfo.ParamCalc.m_TapSkillSubUnitID;
          _put.m_Pos.x = _pos.x + _put_new_pos.x;
          _put.m_Pos.y = _pos.y + _put_new_pos.y;
          _list.Add(_put);
        }
      }
      else {
        //以下発射点情報にハマらないカード用処理
        UNIT_INFO _subUnit = _unitInfo;

        // The grid fallback adds the same three extra cells to the tap-skill count and applies the
        // same midpoint rule.
        int _unit_num = ( _unitInfo.ParamCalc.m_TapSkillSubUnitCount + 3 );
        if( _unitInfo.ParamCalc.m_TapSkillSubUnitID != 0 )
        {
          _subUnit = _unitInfo.CreateSubUnitInfo("m_TapSkillSubUnitID");
        }

        int _row = Mathf.FloorToInt( Mathf.Sqrt( _unit_num ) );

        float _attackReactionValue = _unitInfo.ParamCalc.m_SkillReactionValue;
        if ( _attackReactionValue == 0 ) {
          _attackReactionValue = 1.0f;
        }
        float _collisionSize = _unitInfo.ParamCalc.m_CollisionSize * _attackReactionValue * 0.2f;
        //排出開始位置基準
        float start_pos_x = ( -( _row * _collisionSize ) + _collisionSize );
        float start_pos_y = ( _row  * _collisionSize ) - ( _collisionSize );
        int _line_num = ( _unit_num % _row == 0 ) ? _row : ( _unit_num % _row );
        int _line_x = 0;
        int _line_y = 0;
        float _line_adj_x =  ( _row  * _collisionSize ) - ( _line_num * _collisionSize);
        float _reverse = 1;
        //表裏対応(表レベル)
        if ( GetFieldSide() == eFieldSide.BACK ) {
          _line_adj_x *= -1.0f;
          start_pos_x *= -1.0f;
          start_pos_y *= -1.0f;
          _reverse *= -1.0f;
        }
        //表裏対応あり(対面側画面用)。サテライト対応
        if (GetScene().GetReverseFlg()) {
          _pos.x *= -1;
          _pos.y *= -1;
          float _next_z = CalcPriorityZ(_pos.y);
          _pos = new Vector3(_pos.x, _pos.y, _next_z);
        }

        // 戦場への置く場所を先に調べる処理(戦場に重なっては寄らないように判定する)
        int center_pos = _unitInfo.ParamCalc.m_TapSkillSubUnitCount / 2;
        // Centre bookkeeping as in GetPutPosition, based on the tap-skill count.
        int center_pos_right = center_pos + _row;
        float mytower_x, mytower_y;
        float opptower_x, opptower_y;
        mytower_x = 0;
        mytower_y = 0;
        opptower_x = 0;
        opptower_y = 0;

        for( int i=0; i<_unit_num; ++i ) {
          _put_pos.x = _pos.x + (start_pos_x * 0.5f) + (_collisionSize * _line_x * _reverse);
          _put_pos.y = _pos.y + (start_pos_y * 0.5f) - (_collisionSize * _line_y * _reverse);
          _put_pos.z = 0;

          if (_line_y == 0 && _line_num != _row) {
            float _pos_x = _pos.x + (start_pos_x * 0.5f) + (_collisionSize * ( _line_num - 1 ) * _reverse);
            float _line_adj_num_x = ( (  _pos.x + (start_pos_x * 0.5f) + (_collisionSize * ( _row - 1 ) * _reverse) ) - _pos_x ) * 0.5f;
            _put_pos.x += _line_adj_num_x;
          }

          _line_x++;
          if (_line_y == 0 && _line_x == _line_num) {
            _line_x = 0;
            _line_y ++;
          }
          else if ( _line_x == _row) {
            _line_x = 0;
            _line_y ++;
          }

          // ここから追加
          if( center_pos == i ){
            mytower_x = _put_pos.x;
            mytower_y = _put_pos.y;
          }
          else if( (center_pos + 1) != i && center_pos_right != i ){
            if( center_pos_right + 1 == i ){
              opptower_x = _put_pos.x;
              opptower_y = _put_pos.y;

              Vector3 _putpos2;
              _putpos2.x = mytower_x + ( opptower_x - mytower_x ) * 0.5f;
              _putpos2.y = mytower_y + ( opptower_y - mytower_y ) * 0.5f;
              _putpos2.z = 0;
              PutPosition put2 = new PutPosition();
              put2.m_UnitID = _unitInfo.ID;
              put2.m_Pos = _putpos2;
              _list.Add(put2);
            }
            else {
              PutPosition put = new PutPosition();
              put.m_UnitID = _subUnit.ID;
              put.m_Pos = _put_pos;
              _list.Add(put);
            }
          }
        }
      }
    }
    return _list;
  }

  //指定した位置からサークル状に分配した配置位置情報を返す
  public PutPositionInfo GetPutPositionInfo( Vector3 _pos, UNIT_INFO _unitInfo )
  {
    // Packs the main unit info, the sub-unit info and the offsets from GetPutPosition into one
    // result.
    PutPositionInfo put = new PutPositionInfo();

    put.m_MasterInfo = _unitInfo;

    // A single put or a missing sub-unit ID reuses the main info as the sub info.
    if( (put.m_MasterInfo.ParamCalc.m_PutCount == 1)||( put.m_MasterInfo.ParamCalc.m_SubUnitID == 0) )
    {
      put.m_SubInfo = put.m_MasterInfo;
    }
    else
    {
      // The sub info is taken from the entry sub-unit list when present and otherwise created from
      // the main info.
      put.m_SubInfo = GetEntrySubUnit( put.m_MasterInfo.ParamCalc.m_SubUnitID );
      if ( put.m_SubInfo == null ) {
        put.m_SubInfo = put.m_MasterInfo.CreateSubUnitInfo("m_SubUnitID");
      }
    }
    
    put.m_Pos = GetPutPosition( _pos, _unitInfo );
    
    return put;
  }
  
  //指定した位置からサークル状に分配した配置位置情報を返す
  public PutPositionInfo GetPutPositionDivInfo( Vector3 _pos, UNIT_INFO _unitInfo )
  {
    // Same as GetPutPositionInfo, but with the tap-skill count, ID and GetPutPositionDiv.
    PutPositionInfo put = new PutPositionInfo();

    put.m_MasterInfo = _unitInfo;
    
    if((put.m_MasterInfo.ParamCalc.m_TapSkillSubUnitCount == 1)||( put.m_MasterInfo.ParamCalc.m_TapSkillSubUnitID == 0))
    {
      put.m_SubInfo = put.m_MasterInfo;
    }
    else
    {
      put.m_SubInfo = GetEntrySubUnit( put.m_MasterInfo.ParamCalc.m_TapSkillSubUnitID );
      if ( put.m_SubInfo == null ) {
        put.m_SubInfo = put.m_MasterInfo.CreateSubUnitInfo("m_TapSkillSubUnitID");
      }
    }
    
    put.m_Pos = GetPutPositionDiv( _pos, _unitInfo );
    
    return put;
  }
  

  //ドラッグ以外でデッキのスロットにユニットを上げる（リプレイ用）
  public void ReplaySliceDeck_Slot( int _slot )
  {
    // Rotates the deck as after playing slot _slot without spawning anything. With 8 cards and
    // slot 2: index 2 receives the card from index 5, indices 5 and 6 take the cards from 6 and 7,
    // and the played card goes to index 7.
    int dragIndex = m_BattleDeck.Length - 1;
    Battle_DeckUnit bdk_next = m_BattleDeck[5];
    Battle_DeckUnit bdk = m_BattleDeck[_slot];
    m_BattleDeck[_slot] = bdk_next;
    m_BattleDeck[_slot].SetSlot( (Battle_DeckUnit.eSlot)_slot, false );

    for( int i=5; i<dragIndex; i++ )
    {
      m_BattleDeck[i] = m_BattleDeck[i+1];
    }
    m_BattleDeck[5].ChangeState( Battle_DeckUnit.eState.SLOT_NEXT );

    m_BattleDeck[dragIndex] = bdk;
    m_BattleDeck[dragIndex].ChangeState( Battle_DeckUnit.eState.NONE );

  }

  //ドラッグ以外でデッキのスロットにユニットを上げる
  public void SliceDeck_Slot( Battle_DeckUnit bdk )
  {
    // AIフラグを切る
    m_UnitPutEndFlg = true;
    // Playing through here marks the put as finished and clears the AI-selection mark so
    // IsDeckSelected sees player selections again.
    m_AISelect = false;

    // The card's on-screen position becomes the stage spawn point, mirrored when the scene view is
    // reversed, with z cleared.
    Vector3 stagePos = this.GetScene().GetStageLocalPos(bdk.transform.position);
    stagePos.z = 0;

    if ( GetScene().GetReverseFlg() )
    {
      stagePos.x *= -1;
      stagePos.y *= -1;
    }

    // Tap execution is on, except in the tutorial where the scene's flag decides.
    bool _tap_exec_flg = true;
    if (SingletonSceneBase<Scene_Battle>.Instance.m_isTutorialOn)
    {
      _tap_exec_flg = SingletonSceneBase<Scene_Battle>.Instance.m_AddUnitTapExecFlg;
    }

    Battle_DeckUnit.eSlot  slot = bdk.GetSlot();
    // The spawn is sent as an ID-based command carrying the slot number.
    SyncAddStageUnit(bdk.GetUnitInfo().ID, stagePos, true, false, 1.0f, 0, _tap_exec_flg, null, (int)slot);

    // eSlot.NUM means the card is not in a slot, so the deck is not rotated.
    if (slot != Battle_DeckUnit.eSlot.NUM) {
      // Same rotation as ReplaySliceDeck_Slot: the next card fills the slot, the queue shifts
      // forward and the played card moves to the last index.
      int dragIndex = m_BattleDeck.Length - 1;
      Battle_DeckUnit bdk_next = m_BattleDeck[5];
      m_BattleDeck[(int)slot] = bdk_next;
      m_BattleDeck[(int)slot].SetSlot(slot, false);

      for (int i = 5; i < dragIndex; i++)
      {
        m_BattleDeck[i] = m_BattleDeck[i + 1];
      }
      m_BattleDeck[5].ChangeState(Battle_DeckUnit.eState.SLOT_NEXT);

      m_BattleDeck[dragIndex] = bdk;
      m_BattleDeck[dragIndex].ChangeState(Battle_DeckUnit.eState.NONE);
    }
  }
  
  public void UnitSetup( GameObject unitObj, UNIT_INFO unitInfo, Vector3 pos, bool _se_flag, bool _tap_exec_flg )
  {
    // Registers a freshly created stage unit with this participant: parented under the stage-unit
    // node, numbered, placed and added to m_BattleUnitList.
    Util.SetParentAndLayer(unitObj, GetScene().GetNode_StageUnit() );

    Battle_StageUnit stUnit = unitObj.GetComponent<Battle_StageUnit>();
    // Unique numbers come from m_UniqNo in creation order, e.g. the first three units get 0, 1 and
    // 2.
    stUnit.SetUnitInfo(this, unitInfo, m_UniqNo++, _tap_exec_flg);
    stUnit.SetInitPosition(pos);

    // Only the first king unit is remembered; later kings do not replace it here.
    if (unitInfo.IsKing && m_Player_UnitKing == null)
    {
      m_Player_UnitKing = stUnit;
    }

    m_BattleUnitList.Add(stUnit);
  }

  public void SetKingUnit(Battle_StageUnit _unit)
  {
    // Forces the unit to act as the king and tower with weight 10000.
    m_Player_UnitKing = _unit;
    m_Player_UnitKing.GetUnitParamCalc().m_KingUnit = 1;
    m_Player_UnitKing.GetUnitParamCalc().m_TowerUnit = 1;
    m_Player_UnitKing.GetUnitParamCalc().m_Weight = 10000.0f;
  }
  void WatchDeckOpen( int _id )
  {
    // Reveals a played card on the spectator deck. It scans the first eight formation entries and
    // keeps the last match; no match leaves the deck unchanged.
    int _num = -1;
    for ( int i = 0; i < 8; ++i ) {
      if ( m_FormationUnitInfo[i].ID == _id ) {
        _num = i;
      }
    }

    if ( _num == -1 ) {
      return;
    }

    int  _team = ( (_num < 4) ? 1 : 2 );
    // Indices 0 to 3 are on team row 1 and 4 to 7 on row 2, e.g. index 5 resolves to
    // Team_Unit_2/team_icon_05/unit_plate/icon_unit.
    string str = "Team_Unit_" + _team + "/team_icon_0" + _num + "/unit_plate/icon_unit";
    GameObject team_unit = m_Player_WatchDeck.transform.Find( str ).gameObject;
    team_unit.GetComponent<Image>().sprite = AppManager.Resource.LoadUnitIcon(_id);
  }

  // 単体用
  public Battle_StageUnit CmdAddStageUnit( int _unitId, Vector3 _pos, bool _effect_flag, bool _se_flag, float _hp_per, int _hop_count, bool _tap_exec_flg, EXT_CREATE_INFO _ext_create_info = null)
  {     
    // Looks the ID up among main entries first, then sub entries, and returns null without
    // spawning when neither has it.
    UNIT_INFO _unitInfo = GetEntryUnit(_unitId);
    if ( _unitInfo == null ) {
      _unitInfo = GetEntrySubUnit(_unitId);
    }

    if (_unitInfo == null) {
      return null;
    }

    GameObject new_obj = AppManager.Resource.Scene_Prefab("Stage_Unit");
    // The new object is registered with SimpleSyncManager at the spawn position before setup.
    SimpleSyncManager.Instance.RegisterObject(new_obj, _pos, Quaternion.identity);
    Battle_StageUnit stUnit = new_obj.GetComponent<Battle_StageUnit>();
    
    // The owner is handed over by participant number, not by reference.
    stUnit.Setup(GetPlayerNo(), _unitInfo, _pos, _effect_flag, _se_flag, _hp_per, _hop_count, _tap_exec_flg);

    // Extra creation data is applied after setup.
    if (_ext_create_info != null)
    {
      stUnit.ExtExec(_ext_create_info);
    }

    return stUnit;
  }

  // 単体用
  public Battle_StageUnit CmdAddStageUnit(UNIT_INFO _unitInfo, Vector3 _pos, bool _effect_flag = true, bool _se_flag = true, float _hp_per = 1.0f, int _hop_count = 0, bool _tap_exec_flag = true, EXT_CREATE_INFO _ext_create_info = null)
  {
    // Variant for callers that already hold the UNIT_INFO, so no entry lookup happens.
    GameObject new_obj = AppManager.Resource.Scene_Prefab("Stage_Unit");
    SimpleSyncManager.Instance.RegisterObject(new_obj, _pos, Quaternion.identity);
    Battle_StageUnit stUnit = new_obj.GetComponent<Battle_StageUnit>();

    stUnit.Setup(GetPlayerNo(), _unitInfo, _pos , _effect_flag, _se_flag, _hp_per, _hop_count, _tap_exec_flag);
    
    if (_ext_create_info != null) {
      stUnit.ExtExec(_ext_create_info);
    }

    return stUnit;
  }
  
  public Battle_StageUnit CmdPartyAddStageUnit( int _unitId, Vector3 _pos, bool _effect_flag, bool _se_flag = true, float _hp_per = 1.0f, int _hop_count = 0, bool _tap_exec_flg = true, EXT_CREATE_INFO _ext_create_info = null )
  {    
    // Spawns every unit a card places and returns the main unit. Offsets from GetPutPositionInfo
    // are built around the origin and added to _pos afterwards.
    UNIT_INFO _unitInfo = GetEntryUnit(_unitId);
    if ( _unitInfo == null ) {
      _unitInfo = GetEntrySubUnit(_unitId);
    }

    // The card is also revealed on the spectator deck.
    WatchDeckOpen( _unitId );

    PutPositionInfo _put = GetPutPositionInfo( Vector3.zero, _unitInfo );

    Battle_StageUnit _kingUnit = null;

    for( int i = 0; i < _put.m_Pos.Count; i++ )
    {
      PutPosition _pos_info = _put.m_Pos[i];
      Vector3 _new_pos = _pos_info.m_Pos;

      bool _king_flg = false;
      
      // The unit whose put ID equals the main unit's ID is treated as the returned main unit; the
      // others use the sub info.
      if ( _pos_info.m_UnitID == _put.m_MasterInfo.ParamCalc.m_UnitID )
      {
        _unitInfo = _put.m_MasterInfo;
        _king_flg = true;
      }
      else
      {
        _unitInfo = _put.m_SubInfo;
      }

      // Offsets are mirrored once for a reversed view and once for the back field, so the two
      // together cancel out.
      if ( this.GetScene().GetReverseFlg() )
      {
        _new_pos.x *= -1;
        _new_pos.y *= -1;
      }
      if ( GetFieldSide() == eFieldSide.BACK )
      {
        _new_pos.x *= -1;
        _new_pos.y *= -1;
      }

      // The mirrored offset is added to the requested point after mirroring, so only the offset is
      // flipped.
      _new_pos += _pos;
      
      // カード登場演出の設定？
      Battle_StageUnit _new_unit = CmdAddStageUnit( _unitInfo, _new_pos, _effect_flag, ( i == 0 ), _hp_per, _hop_count, _tap_exec_flg, _ext_create_info);
      // The se flag passed above is true only for index 0, so a group plays one spawn sound.
      if (_king_flg)
      {
        _kingUnit = _new_unit;
      }
    }
    
    // Only in replay playback is the card cost taken here; otherwise SetStageUnit takes it when
    // the card is played.
    if ( AppGlobalParam.m_ReplayMode == ReplayMode.LOAD_REPLAY ) {
      m_ActionPower -= _kingUnit.GetUnitParamCalc().m_Cost;
      if (m_ActionPower<0)
      {
        m_ActionPower = 0;
      }
    }

    // For the local participant the main unit's feature is recorded in the stage quest data.
    if (IsMy())
    {
      AppManager.Instance.GetBattleInfoStage().m_Quest.PushFeature(_kingUnit.GetUnitParamCalc().m_Feature);
    }
    return _kingUnit;
  }

  public void AddStageUnitFromList()
  {
    // Spawns entries whose wait has reached 0 and counts the others down by one, keeping them for
    // later calls.
    List<AddUnitData> work_list = new List<AddUnitData>();
    for( int i=0; i<m_AddUnitList.Count; ++i ) {
      AddUnitData w = m_AddUnitList[i];
      if (w.m_Count == 0) {
        CmdAddStageUnit(w._unitInfo, w._pos, w._effect_flag, w._se_flag, w._hp_per, w._hop_count, w._tap_exec_flag, w._ext_create_info);
      }
      else {
        w.m_Count--;
        work_list.Add(w);
      }
    }
    // The list is replaced with the still-waiting entries, so each spawned entry leaves the queue.
    m_AddUnitList = work_list;
  }

  public void CmdPartyAddStageUnitNew(int _unitId, Vector3 _pos, bool _effect_flag, bool _se_flag, float _hp_per, int _hop_count, bool _tap_exec_flg, EXT_CREATE_INFO _ext_create_info)
  {
    // Staggered variant of CmdPartyAddStageUnit: units are queued in m_AddUnitList instead of
    // spawned at once.
    UNIT_INFO _unitInfo = GetEntryUnit(_unitId);
    if (_unitInfo == null) {
      _unitInfo = GetEntrySubUnit(_unitId);
    }

    // Cost and feature are read from the looked-up info before the loop reuses _unitInfo for the
    // sub units.
    int myKingCost = _unitInfo.ParamCalc.m_Cost;
    FeatureType kingFeature = _unitInfo.ParamCalc.m_Feature;

    WatchDeckOpen(_unitId);

    PutPositionInfo _put = GetPutPositionInfo(Vector3.zero, _unitInfo);

    for (int i = 0; i < _put.m_Pos.Count; i++) {
      PutPosition _pos_info = _put.m_Pos[i];
      Vector3 _new_pos = _pos_info.m_Pos;

      if (_pos_info.m_UnitID == _put.m_MasterInfo.ParamCalc.m_UnitID) {
        _unitInfo = _put.m_MasterInfo;
      }
      else {
        _unitInfo = _put.m_SubInfo;
      }

      if (this.GetScene().GetReverseFlg()) {
        _new_pos.x *= -1;
        _new_pos.y *= -1;
      }
      if (GetFieldSide() == eFieldSide.BACK) {
        _new_pos.x *= -1;
        _new_pos.y *= -1;
      }

      _new_pos += _pos;

      AddUnitData add_unit = new AddUnitData();
      // The wait equals the index, so with three positions the units appear on the first, second
      // and third AddStageUnitFromList calls.
      add_unit.m_Count = i;
      add_unit._unitInfo = _unitInfo;
      add_unit._pos = _new_pos;
      add_unit._effect_flag = _effect_flag;
      // Only the first unit carries the spawn sound.
      add_unit._se_flag = (i == 0);
      add_unit._hp_per = _hp_per;
      add_unit._hop_count = _hop_count;
      add_unit._tap_exec_flag = _tap_exec_flg;
      add_unit._ext_create_info = _ext_create_info;

      m_AddUnitList.Add( add_unit );
    }

    // Replay playback takes the cost here, as the immediate version does.
    if (AppGlobalParam.m_ReplayMode == ReplayMode.LOAD_REPLAY)
    {
      m_ActionPower -= myKingCost;
      if (m_ActionPower < 0)
      {
        m_ActionPower = 0;
      }
    }

    if (IsMy())
    {
      AppManager.Instance.GetBattleInfoStage().m_Quest.PushFeature(kingFeature);
    }
  }

 public Battle_StageUnit CmdPartyAddStageUnit(UNIT_INFO _unitInfo, Vector3 _pos, bool _effect_flag = true, bool _se_flag = true, float _hp_per = 1.0f, int _hop_count = 0, bool _tap_exec_flg = true, EXT_CREATE_INFO _ext_create_info = null)
 {
    // UNIT_INFO overload of CmdPartyAddStageUnit with the same layout, mirroring, replay cost and
    // feature recording.
    PutPositionInfo _put = GetPutPositionInfo(Vector3.zero, _unitInfo);

    Battle_StageUnit _kingUnit = null;

    for (int i = 0; i < _put.m_Pos.Count; i++)
    {
      PutPosition _pos_info = _put.m_Pos[i];
      Vector3 _new_pos = _pos_info.m_Pos;

      bool _king_flg = false;

      if (_pos_info.m_UnitID == _put.m_MasterInfo.ParamCalc.m_UnitID)
      {
        _unitInfo = _put.m_MasterInfo;
        _king_flg = true;
      }
      else
      {
        _unitInfo = _put.m_SubInfo;
      }

      if (this.GetScene().GetReverseFlg())
      {
        _new_pos.x *= -1;
        _new_pos.y *= -1;
      }
      if (GetFieldSide() == eFieldSide.BACK)
      {
        _new_pos.x *= -1;
        _new_pos.y *= -1;
      }

      _new_pos += _pos;

      // カード登場演出の設定？
      Battle_StageUnit _new_unit = CmdAddStageUnit(_unitInfo, _new_pos, _effect_flag, (i == 0), _hp_per, _hop_count, _tap_exec_flg, _ext_create_info);
      if (_king_flg)
      {
        _kingUnit = _new_unit;
      }
    }

    if ( AppGlobalParam.m_ReplayMode == ReplayMode.LOAD_REPLAY )
    {
      m_ActionPower -= _kingUnit.GetUnitParamCalc().m_Cost;
      if (m_ActionPower < 0)
      {
        m_ActionPower = 0;
      }
    }

    if (IsMy())
    {
      AppManager.Instance.GetBattleInfoStage().m_Quest.PushFeature(_kingUnit.GetUnitParamCalc().m_Feature);
    }

    return _kingUnit;
  }

  public void SyncAddStageUnit(int _unitId, Vector3 _pos, bool _effect_flag, bool _se_flag, float _hp_per, int _hop_count = 0, bool _tap_exec_flg = true, EXT_CREATE_INFO _ext_create_info = null, int _slot_no = -1)
  {
    // Argument layout: 0 unit ID, 1 packed position, 2 effect, 3 sound, 4 HP fraction, 5 hop
    // count, 6 tap execution, 7 serialized extra info or null, 8 slot number.
    object[] args = new object[9];
    args[0] = _unitId;
    args[1] = new PackVector3(_pos);
    args[2] = _effect_flag;
    args[3] = _se_flag;
    args[4] = _hp_per;
    args[5] = _hop_count;
    args[6] = _tap_exec_flg;

    if (_ext_create_info != null)
    {
      args[7] = azSerializer.Serialize(_ext_create_info);
    }
    else
    {
      args[7] = null;
    }
    args[8] = _slot_no;

    // In the tutorial the command queue is bypassed and the group spawns directly, with the
    // scene's tap-execution flag overriding the argument.
    if (SingletonSceneBase<Scene_Battle>.Instance.m_isTutorialOn)
    {
      CmdPartyAddStageUnit(_unitId, _pos, _effect_flag, _se_flag, _hp_per, _hop_count, SingletonSceneBase<Scene_Battle>.Instance.m_AddUnitTapExecFlg, _ext_create_info);
    }
    else
    {
      AddCommand(eSyncCommand.UNIT_ADD_I, args);
    }
  }

  public void SyncAddStageUnit(UNIT_INFO _unitInfo, Vector3 _pos, bool _effect_flag, bool _se_flag, float _hp_per, int _hop_count = 0, bool _tap_exec_flg = true, EXT_CREATE_INFO _ext_create_info = null)
  {
    // Sends the whole UNIT_INFO serialized instead of an ID, for units that are not in the entry
    // lists; there is no slot entry.
    object[] args = new object[8];
    args[0] = azSerializer.Serialize(_unitInfo);
    args[1] = new PackVector3(_pos);
    args[2] = _effect_flag;
    args[3] = _se_flag;
    args[4] = _hp_per;
    args[5] = _hop_count;
    args[6] = _tap_exec_flg;
    if (_ext_create_info != null)
    {
      args[7] = azSerializer.Serialize(_ext_create_info);
    }
    else
    {
      args[7] = null;
    }


    // The tutorial again spawns directly instead of queueing.
    if (SingletonSceneBase<Scene_Battle>.Instance.m_isTutorialOn)
    {
      CmdPartyAddStageUnit(_unitInfo, _pos, _effect_flag, _se_flag, _hp_per, _hop_count, _tap_exec_flg, _ext_create_info);
    }
    else
    {
      AddCommand(eSyncCommand.UNIT_ADD, args);
    }
  }

  //強制的にユニットを削除する
  public void ForceDeleteUnit( int _uniqNo )
  {
    // Destroys the unit through the sync manager at once, without death animation or target
    // clean-up.
    Battle_StageUnit stUnit = GetBattleUnitFromUniqNo( _uniqNo );
    SimpleSyncManager.Instance.SyncedDestroy( stUnit );
  }

  public void CmdDelStageUnit(int _uniqNo, bool suicide_flag)
  {
    Battle_StageUnit stUnit = GetBattleUnitFromUniqNo(_uniqNo);
    if (stUnit == null)
    {
      return;
    }

    // Kill credit is resolved before the unit is removed.
    stUnit.SetLastAttackUnit();

    // A suicide removal plays a dead aura when the unit was already dying, switches to the SUICIDE
    // state and destroys it through the sync manager straight away.
    if (suicide_flag)
    {
      if (stUnit != null)
      {
        if ( stUnit.m_NowDeadFlg ) {
          stUnit.CreateEffectOneShot(null, "dead_aura05a", stUnit.GetViewPosition());
        }
        stUnit.SetState(Battle_StageUnit.eState.SUICIDE);
        SimpleSyncManager.Instance.SyncedDestroy(stUnit);
      }
    }
    else
    {
      if (stUnit != null)
      {
        // A normal death first clears every enemy unit's reference to this unit and then starts
        // the death animation, leaving removal to that state.
        ClearTargetUnit(stUnit);
        stUnit.SetState(Battle_StageUnit.eState.DEATH_ANIM_INIT);
      }
    }
  }

  public void SyncDelStageUnit(int _uniqNo, bool suicide_flag)
  {
    // Arguments are the unique number and the suicide flag.
    object[] args = new object[2];
    args[0] = _uniqNo;
    args[1] = suicide_flag;

    AddCommand(eSyncCommand.UNIT_DEL,args);
  }

  public void CmdSetTargetPos (int _uniqNo, Vector3 _pos)
  {
    // Unknown unique numbers are ignored, since the unit may already be gone when the command
    // arrives.
    Battle_StageUnit stUnit = GetBattleUnitFromUniqNo (_uniqNo);
    if (stUnit == null) {
      return;
    }
    stUnit.m_TargetPos = _pos;
    // The unit's current view position is stored as the starting point of this move order.
    stUnit.m_MoveControlExecFlag = true;
    stUnit.m_MoveControlOldPos = stUnit.GetViewPosition();

    // A king is switched to ground physics and shows a target marker before it starts moving.
    if (stUnit.IsKing()) {
      stUnit.SetPhysicsObject(stUnit.GetUnitParamCalc(), false, MoveType.GROUND, true);
      stUnit.SetTargetPosMark();
    }

    stUnit.SetMoveState();
  }

  public void CmdSetPosition(int _uniqNo, Vector3 _pos)
  {
    Battle_StageUnit stUnit = GetBattleUnitFromUniqNo(_uniqNo);
    if (stUnit == null)
    {
      return;
    }
    // Places the unit directly with no movement state.
    stUnit.OutPosChangeDirect( _pos.x, _pos.y );
  }

  public void SyncSetTargetPos(Battle_StageUnit _unit, Vector3 _pos )
  {
    // Positions from a reversed view are mirrored before sending, so the command is expressed in
    // unreversed coordinates.
    if (this.GetScene().GetReverseFlg())
    {
      _pos.x *= -1;
      _pos.y *= -1;
    }
    object[] args = new object[2];
    args[0] = _unit.m_UniqNo;
    args[1] = new PackVector3(_pos);

    AddCommand(eSyncCommand.UNIT_SET_TARGET_POS,args);
  }

 public void SyncSetPosition(Battle_StageUnit _unit, Vector3 _pos)
  {
    object[] args = new object[2];
    args[0] = _unit.m_UniqNo;
    args[1] = new PackVector3(_pos);

    AddCommand(eSyncCommand.UNIT_SET_POSITION, args);
  }

  void UnitClickTapSkillExec( Battle_StageUnit _my_unit )
  {
    // The tap effects and timing here run only when the unit's owner is not the participant the
    // scene treats as local; TapSkillRegist runs for every tap.
    if ( GetScene().GetPlayerNo() != _my_unit.GetPlayer().GetPlayerNo() ) {
      _my_unit.TapExec();
      _my_unit.SetColorAnim(ColorAnim.TAP_START);
      _my_unit.CreateEffectOneShot( null, "tap_impact01a",  _my_unit.GetViewPosHead() );
      _my_unit.SetColorAnim(ColorAnim.TAP_EXECUTE_ON);
      _my_unit.m_TapExecuteTime += 1.0f;
    }
    _my_unit.TapSkillRegist();
  }

  //回復対象のユニットを返す
  public Battle_StageUnit GetHealTargetUnit( Battle_StageUnit _my_unit, List<Battle_StageUnit> _unitList, bool _auto_flg )
  {
    // Picks the ally with the highest healing value. Candidates exclude the healer itself, kings,
    // healers, guards and missiles, and units not below the HP limit rate.
    float max_value = 0;
    Battle_StageUnit target_unit = null;
    Battle_Player my_player = _my_unit.GetPlayer();

    for( int i=0; i<_unitList.Count; i++ )
    {
      Battle_StageUnit _unit = _unitList[i];
      // HP fraction, e.g. 30 of 120 HP gives 0.25.
      float hp_rate = _unit.m_HpNow / _unit.m_HpMax;

      if( _unit == _my_unit || _unit.IsKing() || _unit.IsHealer() || _unit.IsGuard() || _unit.IsMissile() ) {
        continue;
      }
      // オート時はHP上限以下のユニットは対象外
      if( _auto_flg && AppGlobalParam.m_AutoHealMaxHPLimit > 0 && _unit.m_HpMax <= AppGlobalParam.m_AutoHealMaxHPLimit ) {
        continue;
      }
      // In auto mode units whose HP fraction has reached the global per-target limit are skipped.
      if( _auto_flg && hp_rate >= AppGlobalParam.m_HealerTargetPerLimit ) {
        continue;
      }

      // オート時は回復対象リストに含まれるユニットのみ
      if( _auto_flg ) {
        // In auto mode only units whose ID is in the first m_HealerTargetMax entries of some
        // teammate's m_HealTargetID list qualify.
        int hit_num = 0;
        foreach( Battle_Player _player in my_player.GetMyTeam().GetPlayerList() ) {
          for( int j=0; j<AppGlobalParam.m_HealerTargetMax && j<_player.m_HealTargetID.Count; j++ ) {
            if( _unit.GetUnitParamCalc().m_UnitID == _player.m_HealTargetID[j] ) {
              hit_num++;
            }
          }
        }
        if( hit_num == 0 ) {
          continue;
        }
      }

      float wait_time = _unit.GetAttackWaitTime();
      // A wait time of 0 is read as 1 so the rate term stays finite.
      if( wait_time == 0 ) {
        wait_time = 1.0f;
      }
      float lost_hp = _unit.m_HpMax - _unit.m_HpNow;
      // Value is attack power times attacks per second times missing HP, e.g. power 20, wait 2 and
      // 50 HP missing give 20 x 0.5 x 50 = 500.
      float value = _unit.GetUnitParamCalc().m_AttackPower * ( 1.0f / wait_time ) * lost_hp;

      // Manual taps accept any unit below full HP; auto mode uses the global rate limit instead.
      float limit_rate = 1.0f;
      if( _auto_flg ) {
        limit_rate = AppGlobalParam.m_HealerTargetPer;
      }

      if( hp_rate < limit_rate && max_value < value ) {
        target_unit = _unit;
        max_value = value;
      }
    }
    return target_unit;
  }

  void UnitClickTapHealerExec( Battle_StageUnit _my_unit )
  {
    // Auto-mode heal: the chosen ally is flagged and a delayed HEALER skill is aimed at it; with
    // no target nothing happens.
    List<Battle_StageUnit> my_unit_list = GetMyTeam().GetBattleUnitList();
    Battle_StageUnit tapFirendUnit = GetHealTargetUnit(_my_unit, my_unit_list, true);
    if( tapFirendUnit != null ) {
      tapFirendUnit.m_HealTargetFlg = true;
      _my_unit.CreateSkillDelay( _my_unit.GetTapDelayTime(), SkillType.HEALER, _my_unit, tapFirendUnit, tapFirendUnit.GetViewPosition(), 1.0f * AppManager.Instance.OneGridSize, _my_unit.GetUnitParamCalc().m_TapSkillAttackThrowSpeed, false );
    }
  }

  void UnitClickTapHealer2Exec( Battle_StageUnit _my_unit )
  {
    List<Battle_StageUnit> my_unit_list = GetMyTeam().GetBattleUnitList();
    // Manual variant of the heal tap, using the looser target rules.
    Battle_StageUnit tapFirendUnit = GetHealTargetUnit(_my_unit, my_unit_list, false);
    if( tapFirendUnit != null ) {
      tapFirendUnit.m_HealTargetFlg = true;
      _my_unit.CreateSkillDelay( _my_unit.GetTapDelayTime(), SkillType.HEALER, _my_unit, tapFirendUnit, tapFirendUnit.GetViewPosition(), 1.0f * AppManager.Instance.OneGridSize, _my_unit.GetUnitParamCalc().m_TapSkillAttackThrowSpeed, false );
    }
  }

  void UnitClickTapHealerFailedExec(Battle_StageUnit _my_unit)
  {
    // 回復失敗エフェクトを表示する
    _my_unit.CreateEffectOneShot( null, "siga_heal_miss01a",  _my_unit.GetViewPosHead() );
  }

  void UnitClickTapProvocation( Battle_StageUnit _my_unit )
  {
    // Taunt: opponent units, including confused ones, that are not kings, guards, healers or
    // missiles and not being removed retarget this unit.
    List<Battle_StageUnit> op_unit_list = _my_unit.GetPlayer().GetOpponentTeam().GetBattleUnitListPlusConfusion();
    for( int i=0; i<op_unit_list.Count; ++i ) {
      Battle_StageUnit unit = op_unit_list[i];
      if (unit.IsKing() == false && unit.IsGuard() == false && unit.IsHealer() == false && unit.IsMissile() == false) {
        if ( unit.m_State != Battle_StageUnit.eState.BLACKHOLE && unit.m_State != Battle_StageUnit.eState.DEATH && unit.m_State != Battle_StageUnit.eState.DEATH_ANIM && unit.m_State != Battle_StageUnit.eState.DEATH_ANIM_SERIF) {
          float unit_pos_y = unit.GetViewPosition().y;
          bool  unit_front = ( _my_unit.GetPlayer().GetFieldSide() ==  eFieldSide.FRONT );
          // Units already on the far half from the taunter, y above 0 for a front-field taunter or
          // below 0 for a back-field one, are left alone.
          if( unit_front && unit_pos_y > 0 ) {   // 表側で陣地が離れている（戻り時は除外）
            // Do nothing
          }
          else if( !unit_front && unit_pos_y < 0 ) {   // 裏側で陣地が離れている（戻り時は除外）
            // Do nothing
          }
          else {
            // Taunted units target the taunter, start moving and get the taunt duration and value
            // from its tap parameters.
            unit.m_TargetUnit = _my_unit;
            unit.SetMoveState();
            unit.SetProvocationTime( _my_unit.GetUnitParamCalc().m_TapSkillReactionTime, _my_unit.GetUnitParamCalc().m_TapSkillReactionValue );
          }
        }
      }
    }

    // The taunter gains a defence boost using the same tap duration and value.
    _my_unit.SetGuardDefenceUpTime( _my_unit.GetUnitParamCalc().m_TapSkillReactionTime, _my_unit.GetUnitParamCalc().m_TapSkillReactionValue, true );
    _my_unit.GetTapDelayTime();
  }

  public void CmdUnitClick(TapType type, int _uniqNo, Vector2 _target_pos)
  {
    //試合終幕処理時に受信した場合は処理しない
    if (SingletonSceneBase<Scene_Battle>.Instance.EndOfTheMatch)
    {
      return;
    }

    // Taps that arrive after the unit is gone are ignored.
    Battle_StageUnit _my_unit = GetBattleUnitFromUniqNo(_uniqNo);
    if( _my_unit == null ) {
      return;
    }

    // Each tap type maps to one handler; types without a case do nothing.
    switch( type )
    {
    case TapType.TAP_SKILL:
      UnitClickTapSkillExec( _my_unit );
      break;

    case TapType.TAP_HEALER:
      UnitClickTapHealerExec( _my_unit );
      break;

    case TapType.TAP_HEALER2:
      UnitClickTapHealer2Exec( _my_unit );
      break;

    case TapType.TAP_PROVOCATION:   //挑発
      UnitClickTapProvocation(_my_unit);
      break;

    case TapType.TAP_HEALER_FAILED:
      UnitClickTapHealerFailedExec(_my_unit);
      break;
    }
  }


  public void SyncUnitClick(TapType type, int _uniqNo, Vector2 _target_pos)
  {
    // The tap position is mirrored for a reversed view before sending, as SyncSetTargetPos does.
    if (this.GetScene().GetReverseFlg())
    {
      _target_pos.x *= -1;
      _target_pos.y *= -1;
    }
    // Argument order is unique number, tap type, then packed position, unlike the parameter order.
    object[] args = new object[3];
    args[0] = _uniqNo;
    args[1] = type;
    args[2] = new PackVector2(_target_pos);

    AddCommand(eSyncCommand.UNIT_TAP, args);
  }

  public void SyncForceDamage(int _ownerNo, int _uniqNo, int _damage, bool _message_view_flag, bool _suicide_flag, bool _up_flag, bool _flush_flag, bool _wake_flag, int _attackOwnerNo, int _attackUnitNo )
  {
    // Arguments keep the parameter order, ten entries in all.
    object[] args = new object[10];
    args[0] = _ownerNo;
    args[1] = _uniqNo;
    args[2] = _damage;
    args[3] = _message_view_flag;
    args[4] = _suicide_flag;
    args[5] = _up_flag;
    args[6] = _flush_flag;
    args[7] = _wake_flag;
    args[8] = _attackOwnerNo;
    args[9] = _attackUnitNo;
    AddCommand(eSyncCommand.UNIT_FORCEDAMAGE,args);
  }

  public void SyncForceHeal(int _ownerNo, int _uniqNo, int _value)
  {
    object[] args = new object[10];
    args[0] = _ownerNo;
    args[1] = _uniqNo;
    args[2] = _value;
    AddCommand(eSyncCommand.UNIT_FORCEHEAL,args);
  }

  public void SyncForceSigaHeal(int _ownerNo, int _uniqNo, int _value)
  {
    object[] args = new object[10];
    args[0] = _ownerNo;
    args[1] = _uniqNo;
    args[2] = _value;
    AddCommand(eSyncCommand.UNIT_FORCESIGAHEAL, args);
  }

  public void CmdForceDamage(int _ownerNo, int _uniqNo, int _damage, bool _message_view_flag, bool _suicide_flag, bool _up_flag, bool _flush_flag, bool _wake_flag, int _attackOwnerNo, int _attackUnitNo )
  {
    // Force damage applies only during a battle or in unit debug mode.
    if ( !SingletonSceneBase<Scene_Battle>.Instance.IsBattle() && !AppManager.Instance.isUnitDebugMode)
    {
      return;
    }

    // Owner and unit are looked up by number, so any participant instance can apply damage to
    // another participant's unit; an unknown owner or unit drops the command.
    Battle_Player player = SingletonSceneBase<Scene_Battle>.Instance.GetFindPlayer(_ownerNo); 
    if ( player == null ) {
      return;
    }
    Battle_StageUnit stUnit = player.GetBattleUnitFromUniqNo(_uniqNo); 
    if ( stUnit == null ) {
      return;
    }

    Battle_StageUnit _attackUnit = null;
    // The attacker is resolved only when both its owner and unit numbers are non-negative;
    // otherwise it stays null.
    if ( _attackOwnerNo >= 0 && _attackUnitNo >= 0 ) {
      Battle_Player _attackPlayer = SingletonSceneBase<Scene_Battle>.Instance.GetFindPlayer(_attackOwnerNo);
      if ( _attackPlayer != null ) {
        _attackUnit = _attackPlayer.GetBattleUnitFromUniqNo(_attackUnitNo);
      }
    }
    stUnit.SetForceDamage(_damage, _message_view_flag, _suicide_flag, _up_flag, _flush_flag, _wake_flag, _attackUnit, false);
  }

  public void CmdForceHeal(int _ownerNo, int _uniqNo, int _value)
  {
    if (!SingletonSceneBase<Scene_Battle>.Instance.IsBattle() && !AppManager.Instance.isUnitDebugMode)
    {
      return;
    }

    Battle_Player player = SingletonSceneBase<Scene_Battle>.Instance.GetFindPlayer(_ownerNo);
    if (player == null)
    {
      return;
    }
    Battle_StageUnit stUnit = player.GetBattleUnitFromUniqNo(_uniqNo);
    if (stUnit == null)
    {
      return;
    }

    // Same gating and lookup as CmdForceDamage, then HP is restored by the given value.
    stUnit.SetHealSub( _value );
  }

  public void CmdForceSigaHeal(int _ownerNo, int _uniqNo, int _value)
  {
    if (!SingletonSceneBase<Scene_Battle>.Instance.IsBattle() && !AppManager.Instance.isUnitDebugMode) {
      return;
    }

    Battle_Player player = SingletonSceneBase<Scene_Battle>.Instance.GetFindPlayer(_ownerNo);
    if (player == null) {
      return;
    }
    Battle_StageUnit stUnit = player.GetBattleUnitFromUniqNo(_uniqNo);
    if (stUnit == null) {
      return;
    }

    stUnit.SetHealSub( _value );
    // After the heal the unit's heal-target flag is cleared, allowing GetHealTargetUnit's callers
    // to mark it again.
    stUnit.m_HealTargetFlg = false;
  }

  //指定したユニットの相手に攻撃しているユニットのターゲットをクリアする
  public void ClearTargetUnitSub( List<Battle_StageUnit> _unitlist, Battle_StageUnit _stageUnit )
  {
    // Drops every reference in the list to the given unit, both as an attack target and as a heal
    // target.
    for( int i=0; i<_unitlist.Count; i++ )
    {
      Battle_StageUnit _unit = _unitlist[i];
      if( _unit.m_TargetUnit == _stageUnit )
      {
        _unit.m_TargetUnit = null;

        // When a guard leaves, units it was taunting have the taunt cleared along with the target.
        if (_stageUnit.IsGuard() && _unit.IsProvocation()) {
          _unit.ProvocationClear();
        }
      }

      if ( _unit.m_TargetHealUnit == _stageUnit )
      {

        // Depending on the departing unit's second-attack type, the unit loses its heal link and,
        // for the attack-power variant, its timed power-up as well.
        if ( _stageUnit.GetUnitParamCalc().m_SecondAttackType == SecondAttackType.EF_SECOND_ATTACK_RETURN_HEAL_ATTACKPOWERUP )
        {
          _unit.DyingAttackPowerUpTimeClear();
          _unit.HealClear();
        }

        if ( _stageUnit.GetUnitParamCalc().m_SecondAttackType == SecondAttackType.EF_SECOND_ATTACK_RETURN_HEAL )
        {
          _unit.HealClear();
        }

        _unit.m_TargetHealUnit = null;
        // The heal link and the tap flag are cleared together.
        _unit.m_TapFlag = false;
      }
    }
  }
  public void ClearTargetUnit( Battle_StageUnit _stageUnit )
  {
    // Units that can target this one are looked up on the opponent team of the unit's own owner.
    List<Battle_StageUnit> _unitlist = _stageUnit.GetPlayer().GetOpponentTeam().GetBattleUnitList();
    ClearTargetUnitSub( _unitlist, _stageUnit );
  }
  
  public void ClearTargetSkill( Battle_StageUnit _stageUnit )
  {
    // Skills from the opponent team that were aimed at this unit lose their target.
    List<Battle_StageSkill> _skilllist = _stageUnit.GetPlayer().GetOpponentTeam().GetBattleSkillList();
    for ( int i = 0; i < _skilllist.Count; i++ ) {
      Battle_StageSkill skill = _skilllist[i];
      if ( skill.m_TargetUnit == _stageUnit ) {
        skill.m_TargetUnit = null;
      }
    }
  }

  //バトルに参加しているキングを返す
  public Battle_StageUnit GetKingOrBoss()
  {
    // Returns the first unit in list order that is either a king or a boss.
    List<Battle_StageUnit> _unitlist = GetBattleUnitList();

    for( int i=0; i<_unitlist.Count; i++ )
    {
      Battle_StageUnit _unit = _unitlist[i];
      if( _unit.IsKing() )
      {
        return _unit;
      }
      else if( _unit.IsBoss() )
      {
        return _unit;
      }
    }
    return null;
  }

  //バトルに参加しているキングを返す
  public Battle_StageUnit GetKing()
  {
    List<Battle_StageUnit> _unitlist = GetBattleUnitList();

    for( int i=0; i<_unitlist.Count; i++ )
    {
      Battle_StageUnit _unit = _unitlist[i];
      if( _unit.IsKing() )
      {
        return _unit;
      }
    }
    return null;
  }

  //バトルに参加しているキングを返す
  public Vector3 GetKingViewPosition()
  {
    // Without a king the default is the middle of the participant's own base line: y -4.25 on the
    // front field and 4.25 on the back.
    Battle_StageUnit _king = GetKing();
    
    if( _king != null )
    {
      return _king.GetViewPosition();
    }
    else
    {
      if ( this.GetFieldSide() == eFieldSide.FRONT ) {
        return new Vector2( 0.0f, -4.25f );
      }
      return new Vector2( 0.0f, 4.25f );
    }
  }

  public void DelStageSkill( Battle_StageSkill stageSkill )
  {
    // The skill is removed from the list before its GameObject is destroyed.
    m_BattleSkillList.Remove( stageSkill );
    UnityEngine.Object.Destroy(stageSkill.gameObject);
  }

  //スキルを生成する
  public Battle_StageSkill CreateSkill(SkillType skillType, Battle_StageUnit _stageUnit, Vector3 _target_pos, float _range, bool _se_flg = true)
  {
    // The object name includes the skill type, and MakeSkill runs before the skill joins
    // m_BattleSkillList.
    GameObject _avater = AppManager.Resource.Scene_Prefab("Stage_Skill");
    _avater.name = "SKILL_" + skillType;

    Util.SetParentAndLayer(_avater, GetScene().GetNode_StageSkill() );

    Battle_StageSkill stSkill = _avater.GetComponent<Battle_StageSkill>();

    stSkill.MakeSkill( skillType, _stageUnit, _target_pos, _range, _se_flg);

    m_BattleSkillList.Add( stSkill );

    return stSkill;
  }
  
  public void PushMessage_Cost(Vector3 pos, int cost)
  {
    // The cost popup shows the cost negated, e.g. 4 is shown as -4.
    GameObject msgObj = AppManager.Resource.Scene_Prefab("unit_push_cost");
    Util.SetParentAndLayer(msgObj, GetScene().GetNode_Stage() );
    msgObj.GetComponent<Battle_UnitNumCost>().SetCost( pos, -cost );
  }

  public void PushMessage_PlusCost(Vector3 pos, int cost)
  {
    GameObject msgObj = AppManager.Resource.Scene_Prefab("unit_push_cost");
    Util.SetParentAndLayer( msgObj, GetScene().GetNode_Stage() );
    msgObj.GetComponent<Battle_UnitNumCost>().SetCost( pos, cost );
    // Gained cost is shown as positive and also added to the gauge.
    GetItemActionPowerPlusPoint(cost);
    // Forces the number refresh on the next gauge update even if the integer part is unchanged.
    m_CostForceRefresh = true;
  }

  public void PushMessage_Damage( Vector3 pos, Vector3 scl, int damage )
  {
    // Damage numbers appear only when the scene's debug flag is on.
    if ( GetScene().bDebugDamageNum ) {
      GameObject msgObj = AppManager.Resource.Scene_Prefab("unit_mssage_num");
      scl = msgObj.transform.localScale;
      Util.SetParentAndLayer(msgObj, GetScene().GetNode_Stage() );
      Battle_UnitNumMessage num = msgObj.GetComponent<Battle_UnitNumMessage>();

      bool  bFront = ( GetFieldSide() == eFieldSide.FRONT );
      num.SetDamage( bFront,  pos, scl, damage );
    }
  }

  public void PushMessage_Heal( Vector3 pos, Vector3 scl, int heal )
  {
    // The given scale is replaced by the prefab's own scale before use.
    GameObject msgObj = AppManager.Resource.Scene_Prefab("unit_mssage_num");
    scl = msgObj.transform.localScale;
    Util.SetParentAndLayer(msgObj, GetScene().GetNode_Stage() );
    Battle_UnitNumMessage num = msgObj.GetComponent<Battle_UnitNumMessage>();

    bool  bFront = ( GetFieldSide() == eFieldSide.FRONT );
    num.SetHeal( bFront, pos, scl, heal );
  }

  public float AICheckAdvantage(FeatureType _unit, FeatureType _target)
  {
    // The AI judges matchups with the tap compatibility table, not the normal one.
    return GetTapFeatureCompatibilityRate(_unit, _target);
  }
  public float AICheckAdvantage(Battle_StageUnit _unit,Battle_StageUnit _target )
  {
    return GetTapFeatureCompatibilityRate(_unit.GetUnitParamCalc().m_Feature, _target.GetUnitParamCalc().m_Feature);
  }

  public void SetAILevel(float _level,float _activeLevel,float _calmLevel)
  {
    m_AILevel = _level;
    m_AIActiveLevel = _activeLevel;
    m_AICalmLevel = _calmLevel;
  }

  // 座標に補正を掛ける
  Vector2 AI_POS(Vector2 _pos)
  {
    // Random positional error grows as the AI level drops: level 0.1 allows up to ±0.54 on each
    // axis, level 1.0 none.
    float _rate = 1.0f - m_AILevel;
    float _move_offset = 0.6f * _rate;
    _pos.x += ssRandom.rand_f32_clamp(-_move_offset, _move_offset);
    _pos.y += ssRandom.rand_f32_clamp(-_move_offset, _move_offset);

    return _pos;
  }

  // 打つまでの時間補正
  float AI_TIME( float _time )
  {
    // Reaction delay: the level sets the upper term to 3 x (1 - level) and the lower term to 2 to
    // 4 seconds at level 0.9 or below, or 6 to 8 at 0.1 or below.
    float _rate = 1.0f - m_AILevel;
    float _time_offset = 3.0f * _rate;
    float _time_adj = 0.0f;

    if (m_AILevel <= 0.9f) {
      _time_adj = ssRandom.rand_f32_clamp(2.0f, 4.0f);
    }
    if (m_AILevel <= 0.1f) {
      _time_adj = ssRandom.rand_f32_clamp(6.0f, 8.0f);
    }
    // The delay is the roll of ssRandom.rand_f32_clamp between the lower and upper terms as
    // passed; at level 1.0 both are 0 and the time is unchanged.
    _time += ssRandom.rand_f32_clamp(_time_adj, _time_offset);
    return _time;
  }

  float AI_PARAM(float _param, float _adj)
  {
    // Zero stays zero, so a disabled trait cannot be turned on by the jitter.
    if( _param == 0 ){
      return 0;
    }

    // Other values get ±_adj of jitter and are clamped to 0..1, e.g. 0.95 with +0.2 gives 1.0.
    _param += ssRandom.rand_f32_clamp(-_adj, _adj);
    if( _param < 0 ){
      _param = 0;
    }
    if( _param > 1.0f ){
      _param = 1.0f;
    }

    return _param;
  }

  private void AIKingMove()
  {
    // King movement is skipped in the tutorial, before the AI has played a card, and for the local
    // participant while the first king move flag is set.
    if ( AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.TUTORIAL ) {
      return;
    }

    if ( !m_AIPutUnit ) {
      return;
    }

    if ( IsMy() && GetScene().m_KingMoveFirstMoveFlg ) {
      return;
    }

    // 自分のユニット一覧取得
    List<Battle_StageUnit> my_unit_list = GetBattleUnitList();
    List<Battle_StageUnit> op_unit_list = GetOpponentTeam().GetBattleUnitList();
    Battle_StageUnit my_king = null;

    // Scans the whole list, so the last king found is used.
    for ( int i = 0; i < my_unit_list.Count; i++ ) {
      Battle_StageUnit _unit = my_unit_list[i];
      if ( _unit.IsKing() ) {
        my_king = _unit;
      }
    }

    // ボスフィールドは依然戦闘中なれど、ボスのターゲットとキングの座標合わせを抑制
    if( GetScene().m_TagMatchBattle &&  (GetScene().GetDispTime() <= GetScene().GetBossKingMoveTime())){
      // In a tag match the king is left in place until the scene's display time passes the boss
      // king move time.
      my_king = null;
    }

    if ( my_king == null ) {
      return;
    }

    // A king that is already carrying out a move order is not given another.
    if ( my_king.m_MoveControlExecFlag ) {
      return;
    }

    int _my_unit_size = op_unit_list.Count;
    // Field side sets direction: back-field y values are positive, front-field negative.
    float _side = ( GetFieldSide() == eFieldSide.BACK ) ? 1.0f : -1.0f;
    // The holding line is 1.5 when the opponent has three units or fewer and 3.5 otherwise.
    float _next_pos_y = ( _my_unit_size <= 3 ) ? 1.5f : 3.5f;
    
    Vector2 _move_pos = my_king.GetViewPosition();
    // A king that has reached its holding line chooses the next step; otherwise it moves straight
    // toward the line.
    if ( Util.feq(my_king.GetViewPosition().y, _next_pos_y * _side) ) {
      float _rand = ssRandom.rand_f32_clamp( 0.0f, 1.0f );

      if ( _next_pos_y == 1.5f ) {
        // On the 1.5 line, with level 0.5, a roll below 0.25 plays a card and advances to 3.5, a
        // roll below 1.0 sidesteps, and anything higher advances without playing.
        if ( _rand < ( m_AILevel * 0.5f ) ) {
          AIUnitPut();
          _next_pos_y = 3.5f;
          _move_pos = my_king.GetViewPosition();
          _move_pos.y = _next_pos_y * _side;
        }
        else if ( _rand < ( m_AILevel * 2.0f ) ) {
          // The sidestep candidates sit at x -1.6 and 1.6 with small random offsets, and the one
          // farther from the king's current position is chosen.
          Vector2 op_king_pos = my_king.GetViewPosition();

          float _fix_x = ssRandom.rand_f32_clamp( -0.1f, 0.1f );
          float _fix_y = ssRandom.rand_f32_clamp( -0.1f, 0.1f );

          Vector2 _pos_left = new Vector2( -1.6f + _fix_x, (_next_pos_y + _fix_x) * _side );
          Vector2 _pos_right = new Vector2( 1.6f + _fix_y, (_next_pos_y + _fix_y) * _side );

          float _len_left = ( op_king_pos - _pos_left ).magnitude;
          float _len_right = ( op_king_pos - _pos_right ).magnitude;

          _move_pos = ( _len_left > _len_right ) ? _pos_left : _pos_right;
        }
        else {
          // Advancing keeps the current x and sets y to the 3.5 line.
          _next_pos_y = 3.5f;
          _move_pos = my_king.GetViewPosition();
          _move_pos.y = _next_pos_y * _side;
        }
      }
      else {
        Vector2 op_king_pos = my_king.GetViewPosition();

        float _fix_x = ssRandom.rand_f32_clamp( -0.1f, 0.1f );
        float _fix_y = ssRandom.rand_f32_clamp( -0.1f, 0.1f );

        Vector2 _pos_left = new Vector2( -1.6f + _fix_x, (_next_pos_y + _fix_x) * _side );
        Vector2 _pos_right = new Vector2( 1.6f + _fix_y, (_next_pos_y + _fix_y) * _side );

        float _len_left = ( op_king_pos - _pos_left ).magnitude;
        float _len_right = ( op_king_pos - _pos_right ).magnitude;

        _move_pos = ( _len_left > _len_right ) ? _pos_left : _pos_right;
      }
    }
    else {
      // Off the line, only y changes to the holding line.
      _move_pos = my_king.GetViewPosition();
      _move_pos.y = _next_pos_y * _side;
    }

    // The move is queued with random delay and position error; the task carries the king's unique
    // number.
    m_AITask.Add(new AI_TASK( AI_TIME(0), eAITask.MOVE, AI_POS(_move_pos), my_king.m_UniqNo, false ) );

  }

  //行動可能範囲内かどうかをチェック
  public Vector2 GetKingPutLimitPos( Vector2 _target_pos, Vector2 _king_pos ) {
    //行動可能範囲にはみ出てたら補正位置に置く
    Vector2 new_target_pos = _target_pos;
    // Clamps a target to the king's reach, range x area scale x grid size, reduced by |cos(angle)|
    // x 0.65 using the angle from Util.Calc2PointAngle.
    Vector2 _dis = _target_pos - _king_pos;
    float _rad = Mathf.Cos( Util.Calc2PointAngle(_king_pos, _target_pos) );
    // The reduction is 0.65 when the cosine is ±1 and 0 when it is 0, so the reach varies with
    // direction.
    float _adj_range = Mathf.Abs( _rad * 0.65f );
    // A target beyond reach is pulled back along the same direction to exactly the reach; a target
    // inside is returned unchanged.
    if ( _dis.magnitude > AppGlobalParam.m_Battle2KingAreaRange * m_KingAreaRangeScaleNow * AppManager.Instance.OneGridSize * 1.0f - _adj_range ) {
      _dis.Normalize();
      _dis = _dis * ( AppGlobalParam.m_Battle2KingAreaRange * m_KingAreaRangeScaleNow * AppManager.Instance.OneGridSize * 1.0f - _adj_range );
      new_target_pos = _king_pos + _dis;
    }
    return new_target_pos;
  }

  // キングに一番近い相手ユニットを抽出
  public Battle_StageUnit GetNearUnit() {
    // Returns the opponent unit closest to this team's first king or boss, or null when the team
    // has neither.
    Battle_StageUnit king = null;
    foreach (var unit in GetMyTeam().GetBattleUnitList()) {
      if (unit.IsKing() || unit.IsBoss()) {
        king = unit;
        break;
      }
    }
    if (king == null) {
      return null;
    }

    Battle_StageUnit first_attack_unit = null;
    // 99999 is the starting best distance, so any real distance replaces it.
    float _pos = 99999.0f;
    Vector2 mypos = king.GetViewPosition();
    foreach (var unit in GetOpponentTeam().GetBattleUnitList()) {
      Vector2 unitpos = unit.GetViewPosition();
      float _len = ( mypos - unitpos ).magnitude;
      if ( _len < _pos ) {
        _pos = _len;
        first_attack_unit = unit;
      }
    }

    return first_attack_unit;
  }


  public Vector2 GetKingPos() {
    // Defaults to (0, 4.25). When this participant has no units, a teammate whose first unit is a
    // king supplies the position, the last such teammate in list order winning.
    Battle_StageUnit _king = null;
    Vector2 king_pos = new Vector2(0, 4.25f);

    //マイフィールドが0人なら、自陣営側の他人フィールドを使用する
    if ( this.GetBattleUnitList().Count == 0 ) {
      List<Battle_Player> _player_list = this.GetMyTeam().GetPlayerList();
      foreach ( var _v in _player_list ) {
        if ( _v != this && _v.GetBattleUnitList().Count > 0 && _v.GetBattleUnitList()[0].IsKing()) {
          _king = _v.GetBattleUnitList()[0];
        }
      }

    } else if ( this.GetBattleUnitList()[0].IsKing() ) {
      // Otherwise the position is used only when this participant's first unit is a king.
      _king = this.GetBattleUnitList()[0];
    }

    // The king's transform position is used, not its view position.
    if ( _king ) {
      king_pos = ( Vector2)_king.gameObject.transform.position;
    }
    return king_pos;
  }

  public float GetKingColliSize() {
    Battle_StageUnit _king = null;
    // Defaults to 0.1 when no king is found; teammates' units are searched when this participant's
    // first unit is not a king, keeping the last king.
    float king_colli_size = 0.1f;
    if ( this.GetBattleUnitList().Count > 0 && this.GetBattleUnitList()[0].IsKing() ) {
      _king = this.GetBattleUnitList()[0];
    }
    else {
      foreach ( var _unit in this.GetMyTeam().GetBattleUnitList() ) {
        if ( _unit.IsKing() ) {
          _king = _unit;
        }
      }
    }

    if ( _king ) {
      king_colli_size = _king.GetUnitParamCalc().m_CollisionSize;
    }
    return king_colli_size;
  }

  public Vector2 GetPutPosition(Battle_StageUnit _target,bool _flg )
  {
    //キングの座標、行動制限
    Vector2 op_king_pos = GetKingPos();                 // 自キングの座標
    // Works out where the AI should drop a unit against a target, kept within the king's reach.
    float king_colli_size = GetKingColliSize();         // 自キングの当たり判定

    //相手ユニットの座標、行動制限
    Vector2 _targetpos = _target.gameObject.transform.position;
    // The target's clamped point decides whether the drop lands on the far half.
    Vector2 king_move_pos = GetKingPutLimitPos( _targetpos, op_king_pos );

    bool _target_move_flg = false;
    // Front field past y 0 or back field below 0 keeps the target position as it is.
    if ( GetFieldSide() == eFieldSide.FRONT && king_move_pos.y > 0 ) {
      _target_move_flg = true;
    }

    if ( GetFieldSide() == eFieldSide.BACK && king_move_pos.y < 0 ) {
      _target_move_flg = true;
    }

    if ( _target_move_flg == false ) {
      // On the near half, a flying unit or a clear line from king to target keeps the target
      // position; a blocked line asks the scene for the next point along a path, using the king's
      // collision size.
      if ( _flg || GetScene().CheckGroundCollision( op_king_pos.x, op_king_pos.y, _target.GetPosition().x , _target.GetPosition().y ) == false ) {
        _targetpos = _target.gameObject.transform.position;
      }
      else {
        _targetpos = GetScene().GetNextPointPostion( op_king_pos, _target.GetPosition(), king_colli_size );
      }
    }

    // The chosen point is clamped to the king's reach a second time.
    king_move_pos = GetKingPutLimitPos( _targetpos, op_king_pos );

    return king_move_pos;
  }

  public void AIUnitPutExec( int _id, Battle_StageUnit _target )
  {
    // Plays deck card _id against a target only when current power covers its cost, marking it as
    // selected by the AI.
    Battle_DeckUnit _cost = m_BattleDeck[_id];
    if ( m_ActionPower >= _cost.GetUnitParamCalc().m_Cost ) {
      m_AIPutUnit = true;

      SetAISelected( _cost );

      switch( _cost.GetUnitParamCalc().m_UnitType ) {
      case UnitType.UNIT:

        bool _move_target_flg = ( _cost.GetUnitParamCalc().m_MoveType == MoveType.SKY );
        // Flying units skip the ground-collision path check inside GetPutPosition.
        Vector2 new_target_pos = GetPutPosition( _target, _move_target_flg );

        // Unit drops are re-clamped against the king area when the task fires.
        m_AITask.Add(new AI_TASK( AI_TIME(0), eAITask.PUT, AI_POS(new_target_pos), _id,true ) );
        break;

      case UnitType.SKILL:

        bool skillPlayerFlag = false;
        List<Battle_StageUnit> battleUnitList;
        switch( _cost.GetUnitParamCalc().m_SkillType )
        {
        case SkillType.ITEM_HEAL_A:
        case SkillType.ITEM_HEAL_B:
          //味方にかける
          battleUnitList = m_PlayerTeam.GetBattleUnitList();
          break;
        default:
          //攻撃なのでデフォルト
          battleUnitList = GetOpponentTeam().GetBattleUnitList();
          skillPlayerFlag = true;
          break;
        }

        // Skills pick a random unit as the drop point: from this participant's team for
        // ITEM_HEAL_A and ITEM_HEAL_B, otherwise from the opponent team.
        int _rand = ssRandom.rand_s32(battleUnitList.Count);
        Battle_StageUnit _randomUnit = battleUnitList[_rand];

        // The drop point gets position error and is converted to world space; it is not
        // re-clamped.
        m_AITask.Add(new AI_TASK( AI_TIME(0), eAITask.PUT, GetScene().GetStageLocalPosToWorld(AI_POS(_randomUnit.GetPosition())), _id, false ) );
        break;
      }
    }
  }

  public void CounterAttack( Battle_StageUnit _target )
  {
    // Answers a threat. If a teammate attacking the target has a higher HP fraction than the
    // target, the AI falls back to FirstAttack instead of countering.
    bool _alreadyAttacking = false;
    foreach( Battle_StageUnit fuckingMine in GetMyTeam().GetBattleUnitList()) {
      if ( fuckingMine.m_TargetUnit == _target ) {
        float _hp_rate = fuckingMine.m_HpNow / fuckingMine.m_HpMax;
        float _cowboy_hp_rate = _target.m_HpNow / _target.m_HpMax;

        // E.g. an attacker at 0.8 against a target at 0.5 counts as already attacking.
        if ( _hp_rate > _cowboy_hp_rate ) {
          _alreadyAttacking = true;
        }
      }
    }

    if ( _alreadyAttacking ) {
      FirstAttack(_target);
      return;
    }

    // Any real compatibility rate beats the starting value, so slot 0 is chosen at least.
    float _now_num = -99999; //一番有利判断
    FeatureType _target_feature = _target.GetUnitParamCalc().m_Feature;

    int _put_id = -1;

    // 回復ユニットが攻撃されている間だけは左端のユニットに対抗しないようにする
    if( m_AILevel <= 0.1f ){
      // At the lowest level the AI holds back once two distinct unit kinds are on the field, and
      // otherwise picks one of the five slots at random.
      if( CheckFieldUnitNum(2) ){
        return;
      }
      _put_id = ssRandom.rand_s32(5);
    }
    else{
      // Higher levels pick the slot with the best tap compatibility against the target's feature;
      // ties keep the leftmost slot.
      for( int i=0; i < c_SelectDeckSlot; i++ )
      {
        Battle_DeckUnit _cost = m_BattleDeck[i];
        float _chk = AICheckAdvantage(_cost.GetUnitParamCalc().m_Feature, _target_feature);
        if( _chk > _now_num )
        {
          _now_num = _chk;
          _put_id = i;
        }
      }
    }

    if( _put_id != -1 ) {
      AIUnitPutExec( _put_id, _target );
    }
  }

  // デュエルが発動するならトランプを撒くのは止める
  public bool CheckDuelAttack( Battle_StageUnit _target )
  {
    // Skipped at level 0.1 or lower, and half the time at 0.9 or lower, one time in five above
    // that.
    if ( m_AILevel <= 0.1f ) {
      return false;
    }

    if ( m_AILevel <= 0.9f ) {
      if ( ssRandom.rand_f32() < 0.5f ) {
        return false;
      }
    }
    else {
      if ( ssRandom.rand_f32() < 0.2f ) {
        return false;
      }
    }

    // デッキ中のmy_cardのfeature一覧
    List<int> my_features = new List<int>();
    List<int> iron_all_features = new List<int>();

    for( int i=0; i < c_SelectDeckSlot; i++ )
    {
      Battle_DeckUnit _unitInfo = m_BattleDeck[i];
      // Short-range and defence cards qualify only when power is strictly greater than their cost;
      // long-range and floating cards are collected regardless of cost.
      if( _unitInfo.GetUnitParamCalc().m_Feature == FeatureType.SHORT_RANGE && m_ActionPower > _unitInfo.GetUnitParamCalc().m_Cost ){
        my_features.Add( i );
      }
      if( _unitInfo.GetUnitParamCalc().m_Feature == FeatureType.DEFENSE && m_ActionPower > _unitInfo.GetUnitParamCalc().m_Cost ){
        my_features.Add( i );
      }
      if( _unitInfo.GetUnitParamCalc().m_Feature == FeatureType.LONG_RANGE ){
        iron_all_features.Add( i );
      }
      if( _unitInfo.GetUnitParamCalc().m_Feature == FeatureType.FLOATING ){
        iron_all_features.Add( i );
      }
    }

    // When both groups are non-empty, a random close card is played now and a random ranged card
    // index is reserved for the next nearest-enemy check against the same target.
    if(my_features.Count > 0 && iron_all_features.Count > 0 ){
      int select_id = my_features[ ssRandom.rand_s32( (uint)my_features.Count ) ];
      AIUnitPutExec( select_id, _target );
      // The reserved value is a deck index, so after the deck rotates it names whatever card is
      // then at that index.
      m_NextTargetID = iron_all_features[ ssRandom.rand_s32( (uint)iron_all_features.Count ) ];
      m_NextTargetUnit = _target;

      return true;
    }

    return false;
  }

  public bool CheckFieldUnitNum( int _num ) {
    // Counts distinct unit IDs among units that are not kings, guards or healers, returning true
    // as soon as the count reaches _num.
    List<Battle_StageUnit> battleUnitList = GetBattleUnitList();
    List<int> _ids = new List<int>();
    for (int i = 0; i < battleUnitList.Count; i++) {
      Battle_StageUnit _unit = battleUnitList[i];
      if (!_unit.IsKing() &&
          !_unit.IsGuard() &&
          !_unit.IsHealer()) {
        bool _add_flg = true;
        for( int j=0; j<_ids.Count; ++j ) {
          if( _ids[j] == _unit.GetUnitParamCalc().m_UnitID ) {
            _add_flg = false;
            break;
          }
        }
        if (_add_flg) {
          _ids.Add( _unit.GetUnitParamCalc().m_UnitID );
        }
        if( _ids.Count >= _num ){
          return true;
        }
      }
    }
    return false;
  }

  public void FirstAttack(Battle_StageUnit _target)
  {
    // 回復ユニットが攻撃されている間だけは左端のユニットをぶつけないようにする
    if( m_AILevel <= 0.1f ){
      // At the lowest level nothing is played until power reaches 9; then, with the wait at 0 and
      // two kinds already on the field, a new 2 to 4 second wait starts.
      if( m_ActionPower < 9 ) {  // 最大まで貯める
        return;
      }
      // While the wait is positive it only counts down, and the method goes on to the checks
      // below.
      if( m_FirstAttackWaitTime > 0 ){    // 先行行動はちょっと待つ
        m_FirstAttackWaitTime -= AppManager.Instance.FixedDeltaTime;
      }
      else{
        if( CheckFieldUnitNum(2) ) {
          m_FirstAttackWaitTime = ssRandom.rand_f32_clamp( 2.0f, 4.0f );
          return;
        }
      }
    }

    // At level 0.9 or lower nothing is played until power covers the cost of every card in the
    // deck.
    if( m_AILevel <= 0.9f ) {
      for( int i = 0; i < m_BattleDeck.Length; i++ )
      {
        Battle_DeckUnit _cost = m_BattleDeck[i];
        if( m_ActionPower < _cost.GetUnitParamCalc().m_Cost ) {
          return;
        }
      }
    }

    // デュエルするならバランス取る(スナイパー出しちゃダメ)
    if( CheckDuelAttack( _target ) ) {
        return;
    }

    // 決められない場合は左のカードを出す
    int _chk = 99;  //最低条件
    // Among the five slots the card with the lowest feature value is played; ties keep the
    // leftmost.
    int _put_id = -1;
    for( int i=0; i < c_SelectDeckSlot; i++ )
    {
      Battle_DeckUnit _cost = m_BattleDeck[i];
      if ( (int)_cost.GetUnitParamCalc().m_Feature < _chk ) {
        _chk = (int)_cost.GetUnitParamCalc().m_Feature;
        _put_id = i;
      }
    }

    if( _put_id >= 0 ) {
      AIUnitPutExec( _put_id, _target );
    }
  }
  
  public void SelectedUnitAttack( Battle_StageUnit _target )
  {
    // Uses whatever the player has selected; with nothing selected the index is -1.
    int _selected_index = GetDeckSelectedIndex();
    AIUnitPutExec( _selected_index, _target );
  }

  public void AIStoryPutRequest( int _id, float _x, float _y )
  {
    // Queues a scripted play of the card with the given unit ID at the given point; the last
    // matching deck index wins and no match queues nothing.
    int card_index = -1;
    for( int i = 0; i<m_BattleDeck.Length; i++ )
    {
      if (m_BattleDeck[i].GetUnitParamCalc().m_UnitID == _id)
      {
        card_index = i;
      }
    }
    
    if( card_index != -1 )
    {
      Vector2 _pos = new Vector2( _x, _y );
      // Time 0 makes the task fire on the next AITaskExec, and the point is re-clamped to the king
      // area.
      m_AITask.Add( new AI_TASK( 0, eAITask.PUT, _pos, card_index,true ) );
    }
  }

  void AIUnitPut() {
    // No AI play while a card is being dragged, without a nearest enemy, or while the player has a
    // card selected.
    if (IsDragDeckUnit()) {
      return;
    }
  
    Battle_StageUnit first_attack_unit = GetNearUnit();
    if( first_attack_unit == null ) {
      return ;
    }

    if( IsDeckSelected() ) {
      return;
    }

    //射撃要員用誘導AI
    if ( m_NextTargetUnit == first_attack_unit ) {
      // A reserved ranged card is played once affordable; until then the method returns without
      // trying anything else.
      Battle_DeckUnit _cost = m_BattleDeck[m_NextTargetID];
      if ( m_ActionPower >= _cost.GetUnitParamCalc().m_Cost ) {
        AIUnitPutExec( m_NextTargetID, first_attack_unit );
        m_NextTargetID = -1;
        m_NextTargetUnit = null;
      }
      return;
    }

    //カウンターできるユニットは攻撃
    if( first_attack_unit.IsKing() == false && first_attack_unit.IsGuard() == false && first_attack_unit.IsHealer() == false ) {
      // Ordinary enemy units are countered; kings, guards and healers lead to FirstAttack.
      CounterAttack( first_attack_unit );
      return;
    }

    //攻撃を受けてないなら攻撃
    FirstAttack( first_attack_unit );
  }

  bool AITaskExec() {
    // The return value reports whether tasks existed before this step, which makes AIExec wait
    // until the queue is empty.
    bool aitask_process_flg = ( m_AITask.Count > 0 );
    for( int i=0; i<m_AITask.Count; i++ )
    {
      AI_TASK task = m_AITask[i];
      // Every task counts down by the fixed step, and those at or below zero run.
      task.m_Time -= AppManager.Instance.FixedDeltaTime;
      if( task.m_Time <= 0 )
      {
        switch( task.m_Task )
        {
        case eAITask.PUT:
          {
            //Pos調整
            if ( task.m_RefreshPosFlg ) {
              // A card drop can be re-clamped to the current king position because the king may
              // have moved since queueing.
              task.m_Pos = GetKingPutLimitPos( task.m_Pos, GetKingPos() );
            }
            // Participants that are not CPU, such as auto play, go through the same drag path as a
            // human, so selection and effects match manual play.
            if( GetPlayerType() != eGameMode.CPU )
            {
              if( IsDragDeckUnit() ) {
                // While a real drag is active the task is skipped; its timer is already at or
                // below zero, so the clean-up below drops it.
                continue;
              }
              
              bool onStage = true;
              Battle_DeckUnit _unit = m_BattleDeck[task.m_ID];
              Sprite[] _sprite = _unit.GetPhotoAnimEntry();
              DragUnitPush(_unit);
              // The card is pushed as the drag, moved to the target for DeckDragEnd and then
              // restored to its deck position.
              _unit.DragOn();
              Vector3 pos = _unit.transform.position;

              // 下記の行はボタンイベントをいい感じに動かす
              _unit.transform.position = task.m_Pos;

              // DeckDragEnd spawns the unit when the card is the current drag and returns whether
              // it did.
              bool _flg = DeckDragEnd( _unit , onStage );
              _unit.transform.position = pos;

              // ユニット登場演出を出す（キング・スキル・観戦時は除く）
              if ( _flg && IsMy() && !_unit.GetUnitInfo().IsKing 
                 && _unit.GetUnitInfo().ParamCalc.m_UnitType != UnitType.SKILL
                 && GetScene().IsWatchGame() == false ){
                GameObject _entryObj = AppManager.Resource.Scene_Prefab("Battle_EntryUnit");
                Util.SetParentAndLayer(_entryObj, GetScene().GetNode_UI() );
                _entryObj.GetComponent<Battle_EntryUnit>().Setup( this, _unit.GetUnitInfo(), pos, task.m_Pos, _sprite );
              }
            }
            else {
              // CPU participants skip the drag UI and play the card from the target position
              // directly, paying its cost.
              Battle_DeckUnit _unit = m_BattleDeck[task.m_ID];
              _unit.gameObject.transform.position = task.m_Pos;
              SetStageUnit(_unit);
            }
          }
          break;
        case eAITask.MOVE:
          {
            List<Battle_StageUnit> my_unit_list = GetBattleUnitList();
            Battle_StageUnit my_king = null;
            // The king is found by the unique number in the task; if it is gone, nothing happens.
            for ( int j = 0; j < my_unit_list.Count; j++ ) {
              Battle_StageUnit _unit_king = my_unit_list[j];
              if ( _unit_king.m_UniqNo == task.m_ID ) {
                my_king = _unit_king;
              }
            }
            if ( my_king ) {
              Vector2 _target_pos = task.m_Pos;
              // The target is adjusted to the participant's own field using the king's collision
              // size, then sent as a move command.
              GetScene().OnStageMyFieldLocalPosCalc( my_king.GetPlayer(), ref _target_pos, my_king.GetUnitParamCalc().m_CollisionSize );

              SyncSetTargetPos( my_king, _target_pos );
            }
          }

          break;
        }
      }
    }

    //消去
    List<AI_TASK> newList = new List<AI_TASK>();
    // Only tasks with time left are kept, so executed tasks are removed.
    for( int i=0; i<m_AITask.Count; i++ )
    {
      AI_TASK task = m_AITask[i];
      if( task.m_Time > 0 )
      {
        newList.Add( task );
      }
    }
    m_AITask = newList;
      
    return aitask_process_flg;
  }

  private void AIExec()
  {
    // AI work stops once the match is ending, and new decisions wait until queued tasks are gone.
    if (GetScene().EndOfTheMatch) {
      return;
    }

    if ( AITaskExec() ) {
      return;
    }

    // The decision timer counts down by the fixed step.
    m_AIExecTimer -= AppManager.Instance.FixedDeltaTime;

    if( m_AIExecTimer < 0 ){
      // The next wait is 1 second above level 0.9, 2 to 4 seconds at 0.9 or below, and 3 to 6
      // seconds at 0.1 or below.
      m_AIExecTimer = 1.0f;

      // レベルが低ければゆっくり行動
      if( m_AILevel <= 0.9f ){
        float _time = ssRandom.rand_f32_clamp( 2.0f, 4.0f );
        m_AIExecTimer = _time;
      }

      if( m_AILevel <= 0.1f ){
        float _time = ssRandom.rand_f32_clamp( 3.0f, 6.0f );
        m_AIExecTimer = _time;
      }

    //ユニットをデッキから置く
      AIUnitPut();
      // A card decision comes first, then the king move decision, in the same step.
      AIKingMove();
    }
  }

  // コメントのAI制御
  public bool CheckAIMessageExec()
  {
    if (AppManager.UserData.m_T_ARENA_RANK.m_RankID == 1)   //ジャイアントキリングアリーナの場合、while文で会話中に入ってしまうので弾く
    {
      return false;
    }

    // Back-field tag-match participants never chat.
    if ( GetScene().m_TagMatchBattle && GetFieldSide() == eFieldSide.BACK ){
      return false;
    }

    // Chat stamps are allowed outside STORY, EVENT_SARA, TUTORIAL and GUILD battles.
    if ( AppManager.GameData.GetBattleRoom().m_BattleType != eBattleType.STORY
      && AppManager.GameData.GetBattleRoom().m_BattleType != eBattleType.EVENT_SARA
      && AppManager.GameData.GetBattleRoom().m_BattleType != eBattleType.TUTORIAL
      && AppManager.GameData.GetBattleRoom().m_BattleType != eBattleType.GUILD ) {
      return true;
    }
    return false;
  }

  public void SetAIRecvMessage( int _no )
  {
    // Reacts once to an incoming message, and only for CPU participants.
    if ( !CheckAIMessageExec() ){
      return;
    }

    // 人間操作の場合は処理をスルー
    if (GetPlayerType() != eGameMode.CPU) {
      return;
    }

    if( m_AIReactionGreetingFlg == false )
    {
      float _rand = ssRandom.rand_f32_clamp( 0.0f, 1.0f );
      // Reaction chance is the jittered active level times 1.5, e.g. 0.5 gives about 0.75.
      float _chk = AI_PARAM(m_AIActiveLevel, 0.2f);
      _chk *= 1.5f;

      if( _rand < _chk )
      {
        // Messages 1 to 4 get reaction stamp 3 or 4 with equal odds; other numbers queue nothing
        // but still use up the single reaction.
        if ((_no >= 1) && (_no <= 4)) {
          if (ssRandom.rand_f32_clamp(0.0f, 1.0f) < 0.5f) {
            m_AIReactionNo = 3;
          }
          else {
            m_AIReactionNo = 4;
          }

        }
      }

      // The next chat is held for about 1 to 1.2 seconds so the reaction follows shortly.
      m_AIComunicationTimer = 1.0f + AI_PARAM(1.0f, 0.2f) * 1.0f;

      m_AIReactionGreetingFlg = true;
    }
  }

  // メッセージテーブルは[B&Rメッセージシート２]参照
  public void AIExecEndMessage(eFieldSide _side)
  {
    if ( !CheckAIMessageExec() ){
      return;
    }

    float _rand = ssRandom.rand_f32_clamp( 0.0f, 1.0f );
    // End-of-match chat chance is the jittered active level, halved outside tag matches.
    float _chk = AI_PARAM(m_AIActiveLevel, 0.2f);
    if (!GetScene().m_TagMatchBattle) {
      _chk *= 0.5f;
    }

    if( _rand < _chk )
    {
      // Compares total current HP of kings, guards and healers on each side.
      int[] _unit_hp = new int[2];
      _unit_hp[0] = _unit_hp[1] = 0;
      for( int id = 0; id < 2; id++ )
      {
        List<Battle_StageUnit> battleUnitList = (id == 0) ? GetBattleUnitList() : GetOpponentTeam().GetBattleUnitList();

        for( int i=0; i<battleUnitList.Count; i++ )
        {
          Battle_StageUnit _unit = battleUnitList[i];

          if( _unit.IsKing() || _unit.IsGuard() || _unit.IsHealer() )
          {
            _unit_hp[id] += (int)_unit.m_HpNow;
          }
        }
      }

      float _rand2 = ssRandom.rand_f32_clamp( 0.0f, 1.0f );

      // Eight times in ten a neutral stamp 2 or 3 is sent.
      if ( _rand2 < 0.8f ) {
        if ( ssRandom.rand_f32_clamp( 0.0f, 1.0f ) < 0.5f ) {
          GetScene().AIPushChatStamp(m_PlayerNo, 2);
        }
        else {
          GetScene().AIPushChatStamp(m_PlayerNo, 3);
        }
      }
      else {
        // eFieldSide.NUM gives another neutral stamp; other sides send 4 when this side's totals
        // are higher and 5 otherwise.
        if ( _side == eFieldSide.NUM ) {
          if ( ssRandom.rand_f32_clamp( 0.0f, 1.0f ) < 0.5f ) {
            GetScene().AIPushChatStamp(m_PlayerNo, 2);
          }
          else {
            GetScene().AIPushChatStamp(m_PlayerNo, 3);
          }
        }
        else {
          if ( _unit_hp[0] > _unit_hp[1] ) {
            int _pushNo = 4; // 勝ち
            GetScene().AIPushChatStamp(m_PlayerNo, _pushNo);
          }
          else {
            int _pushNo = 5; // 負け
            GetScene().AIPushChatStamp(m_PlayerNo, _pushNo);
          }
        }
      }
    }
  }

  private void AIExecMessage()
  {
    // 人間操作の場合は処理をスルー
    if (GetPlayerType() != eGameMode.CPU) {
      // Periodic chat for CPU participants in modes that allow it, driven by a countdown timer.
      return;
    }

    if ( !CheckAIMessageExec() ){
      return;
    }

    float _value = 0;
    if( m_AIComunicationTimer > 0 )
    {
      m_AIComunicationTimer -= AppManager.Instance.FixedDeltaTime;
    }
    else
    {
      // The next interval is 3 seconds plus the jittered calm level times 30, e.g. calm 0.5 gives
      // about 18 seconds.
      m_AIComunicationTimer = 3.0f + AI_PARAM(m_AICalmLevel, 0.2f) * 30.0f;

      // リアクション優先
      if( m_AIReactionNo != -1 )
      {
        GetScene().AIPushChatStamp(m_PlayerNo, m_AIReactionNo);   // 応答 NOの引数の中身はメッセージを見てください
        // A pending reaction is sent first and takes the whole slot.
        m_AIReactionNo = -1;
        return;
      }

      // "やるぞー"
      if( m_AIParamStartGreetingFlg == false )
      {
        // The opening greeting is tried once; whether or not it is sent, it is not tried again.
        float _rand = ssRandom.rand_f32_clamp( 0.0f, 1.0f );
        _value = AI_PARAM(m_AIActiveLevel, 0.2f);

        if( _rand < _value )
        {
          int _pushNo = ( ssRandom.rand_f32_clamp( 0.0f, 1.0f ) < 0.5f ) ? 3 : 4;
          GetScene().AIPushChatStamp(m_PlayerNo, _pushNo);
        }

        m_AIParamStartGreetingFlg = true;
        return;
      }

      // メッセージ　戦局悪し
      float _rand2 = ssRandom.rand_f32_clamp( 0.0f, 1.0f );
      // Later slots send a status stamp with a chance equal to the jittered active level.
      _value = AI_PARAM(m_AIActiveLevel, 0.2f);

      if( _rand2 < _value )
      {
        // Same HP comparison as the end message: 1 or 2 when ahead, 5 or 6 when level or behind.
        int[] _unit_hp = new int[2];
        _unit_hp[0] = _unit_hp[1] = 0;
        for( int i = 0; i < 2; i++ )
        {
          List<Battle_StageUnit> battleUnitList = (i == 0) ? GetBattleUnitList() : GetOpponentTeam().GetBattleUnitList();

          for( int j=0; j<battleUnitList.Count; j++ )
          {
            Battle_StageUnit _unit = battleUnitList[j];

            if( _unit.IsKing() || _unit.IsGuard() || _unit.IsHealer() )
            {
              _unit_hp[i] += (int)_unit.m_HpNow;
            }
          }
        }

        // 戦局良し
        if( _unit_hp[0] > _unit_hp[1] )
        {
          int _pushNo = ( ssRandom.rand_f32_clamp( 0.0f, 1.0f ) < 0.5f ) ? 1 : 2;
          GetScene().AIPushChatStamp(m_PlayerNo, _pushNo);
        }
        //戦局悪し
        else
        {
          int _pushNo = ( ssRandom.rand_f32_clamp( 0.0f, 1.0f ) < 0.5f ) ? 5 : 6;
          GetScene().AIPushChatStamp(m_PlayerNo, _pushNo);
        }
      }
    }
  }

	public void SetCostStop(bool _flg)
	{
		// Freezes gauge recovery in UpdateActionGauge while set.
		m_CostStop = _flg;
    }
    
	public void SetAIStop(bool _flg)
	{
		m_AIStop = _flg;
	}

	public void SetMoveStop(bool _flg)
	{
		// Besides the flag, animation is paused or resumed on each of this participant's units.
		m_MoveStop = _flg;

		List<Battle_StageUnit> battleUnitList = GetBattleUnitList();
		for ( int i = 0; i < battleUnitList.Count; ++i )
		{
			battleUnitList[i].TutorialAnimStop(_flg);
		}
	}

	public void SetAttackStop(bool _flg)
	{
		m_AttackStop = _flg;
	}
  
	public void SetDeckSelect(int _no,bool _flg)
	{
		// Enables or disables dragging for one card.
		m_BattleDeck[_no].DragEnable(_flg);
	}

	public void SetDeckSelected(int _no,bool _flg)
	{
		// Selects one card and deselects the others; the flag is not used.
		SetSelected( m_BattleDeck[_no] );
	}

	public void SetForeceSelect(int _no, bool _flg)
	{
		// Forces one card's selected state.
		m_BattleDeck[_no].ForceSelected( _flg );
	}


	public void SetDeckAllSelect(bool _flg)
	{
		for ( int i = 0; i < m_BattleDeck.Length; i++ )
		{
			m_BattleDeck[i].DragEnable(_flg);
		}
	}

	public bool IsDeckSelected()
	{
    // A selection made by the AI is not reported as a player selection.
    if ( !m_AISelect ) {
  		for ( int i = 0; i < m_BattleDeck.Length; i++ )
  		{
  			if (m_BattleDeck[i].IsSelected())
  			{
  				return true;
  			}
  		}
    }
		return false;
	}

	public int GetDeckSelectedIndex()
	{
    // Index of the first selected card, or -1 when none is selected or the AI made the selection.
    if ( !m_AISelect ) {
  		for ( int i = 0; i < m_BattleDeck.Length; i++ )
  		{
  			if (m_BattleDeck[i].IsSelected())
  			{
  				return i;
  			}
  		}
    }
		return -1;
	}

	public void TutorialPutUnit(int _id,float _x,float _y)
	{
		// Plays the first deck card with the given unit ID from a screen point, adjusted by the
		// scene's screen offset, without paying its cost.
		for ( int i = 0; i < m_BattleDeck.Length; i++ )
		{
			Battle_DeckUnit _unit = m_BattleDeck[i];

			if ( _unit.GetUnitParamCalc().m_UnitID == _id)
			{
				Vector3 stagePos = new Vector3(_x, _y , 0) - this.GetScene().GetScreenAdj();
				_unit.gameObject.transform.position = stagePos;
				SliceDeck_Slot( _unit );
				return;
			}

		}
	}

  void AIMain()
  {
    // The AI runs only when not stopped, enabled globally, not in unit debug or replay playback,
    // outside dialogue and during a running battle.
    if ( m_AIStop ) {
      return;
    }

    // AI実行フラグがOFFなら処理をスルー
    if( !AppGlobalParam.m_AIExec ) {
      return;
    }

    // デバックフラグがTrueなら処理をスルー
    if ( AppManager.Instance.isUnitDebugMode ) {
      return;
    }

     if ( AppGlobalParam.m_ReplayMode == ReplayMode.LOAD_REPLAY ) {
      return;
    }

    if ( GetScene().IsSerifExec() ) {
      return;
    }

    if ( !GetScene().IsBattle() ) {
      return;
    }

    //タッグマッチバトルの場合の弾き
    if ( GetScene().m_TagMatchBattle && AppManager.Instance.GetConnectManager().isMaster() ==false && GetFieldSide() == eFieldSide.BACK ){
      // In a tag match the back-field AI runs only on the master client.
      return;
    }

    //オートの場合もAIを動かす
    bool m_AutoFlg = AppManager.Instance.isAutoPlayMode;
    if (IsMy()) {
      // The local participant follows the scene's auto-battle setting; others use the app's
      // auto-play flag.
      m_AutoFlg = (GetScene().GetAutoBattleMode()==1? true:false);
    }

    // CPU participants and auto play both run AIExec; chat is skipped for back-field tag-match
    // participants.
    if ( GetPlayerType() == eGameMode.CPU || m_AutoFlg ) {
      AIExec();

      //ボスフィールドに居るプレイヤー以外の場合はチャット演出を出さないようにする
      if(( GetScene().m_TagMatchBattle && GetFieldSide() == eFieldSide.BACK ) == false ){
        AIExecMessage();
      }
    }
  }

  public void SyncUpdate()
  {
    // Per-step update. Deferred spawns are flushed before the battle check, so queued units still
    // appear outside the running battle.
    SingletonSceneBase<Scene_Battle>.Instance.StepLog("Player Log [ " + GetPlayerNo().ToString() + " ]");
    AddStageUnitFromList();

    // Everything else waits for a running battle, except in unit debug mode.
    if ( !AppManager.Instance.isUnitDebugMode && !GetScene().IsBattle()) {
      return; 
    }

    //キングエリアの範囲を補間する
    if ( m_KingAreaRangeScaleNow != m_KingAreaRangeScale ) {
      // Eases the area scale toward its target by FixedDeltaTime x 5 of the gap each step, e.g. 10
      // percent at a 0.02 step.
      m_KingAreaRangeScaleNow = Mathf.Lerp(m_KingAreaRangeScaleNow, m_KingAreaRangeScale, AppManager.Instance.FixedDeltaTime * 5);
    }

    //スキルの情報の更新
    for( int i=0; i<m_BattleSkillList.Count; i++ )
    {
      // Skills update in list order.
      m_BattleSkillList[i].SyncUpdate();
    }

    // Resets the once-per-step sound guard.
    m_OnceAudioClip = null;

    GameUpdate();


    //ボスフィールドに戦っている場合、対戦相手のPlayerUpdateを行う
    if ( GetScene().m_TagMatchBattle && GetPlayerNo() == 0 &&
        GetMyTeam().GetOpponentTeam().GetPlayerList().Count > 0 ) {
      // In a tag match participant 0 also runs the opponent team's first participant's update,
      // which includes its AI.
      GetMyTeam().GetOpponentTeam().GetPlayerList()[0].SyncUpdate();
    }

  }

  public void AllUnitDebugTap()
  {
    // Fires the tap effect on every unit except healers and guards whose tap is ready.
    foreach (var _unit in this.GetBattleUnitList()) {
      if (!_unit.IsHealer() && !_unit.IsGuard() && _unit.IsExecTap()) {
        _unit.TapExec();
        _unit.SetColorAnim(ColorAnim.TAP_START);
        _unit.CreateEffectOneShot( null, "tap_impact01a",  _unit.GetViewPosHead() );
        _unit.SetColorAnim(ColorAnim.TAP_EXECUTE_ON);
        _unit.m_TapExecuteTime += 1.0f;
      }
    }
  }

  private void GridControl()
  {
    // For the local participant during or after the start of battle, grid rates move toward 1 for
    // the active grid view or toward 0 when none is active, at 3 per second of fixed time.
    if( IsMy() )
    {
      if( GetScene().IsBattle() || GetScene().IsStarted() )
      {
        float _view_rate = 0;
        if(m_AllGridView)
        {
          m_AllGridRate += AppManager.Instance.FixedDeltaTime * 3f;
          if(m_AllGridRate>1)
          {
            m_AllGridRate = 1.0f;
          }
          _view_rate = m_AllGridRate;
        }
        else if(m_UnitGridView)
        {
          m_UnitGridRate += AppManager.Instance.FixedDeltaTime * 3f;
          if(m_UnitGridRate>1)
          {
            m_UnitGridRate = 1.0f;
          }
          _view_rate = m_UnitGridRate;
        }
        else
        {
          m_UnitGridRate -= AppManager.Instance.FixedDeltaTime * 3f;
          if(m_UnitGridRate<0)
          {
            m_UnitGridRate = 0.0f;
          }
          m_AllGridRate -= AppManager.Instance.FixedDeltaTime * 3f;
          if(m_AllGridRate<0) 
          {
            m_AllGridRate = 0.0f;
          }
          _view_rate = Mathf.Max(m_AllGridRate, m_UnitGridRate);
        }

        m_MaskAlphaRate = 0.372f;
      }
    }
  }

  //バトルのユニットがタッチしているユニットを格納する
  public void UpdateTouchUnit()
  {
    // Rebuilds each unit's touching list: two attacking units with the same target touch when
    // their gap is negative.
    foreach( var _myUnit in GetBattleUnitList() ) {
      _myUnit.m_TouchUnitList.Clear();
    }

    foreach( var _myUnit in GetBattleUnitList() ) {
      if( _myUnit.m_State == Battle_StageUnit.eState.ATTACK ) {
        foreach( var _targetUnit in GetBattleUnitList() ) {
          if(_myUnit != _targetUnit) {
            if (_targetUnit.m_State == Battle_StageUnit.eState.ATTACK && _myUnit.m_TargetUnit == _targetUnit.m_TargetUnit) {   //同じターゲットに攻撃をしているユニット
              // Gap is centre distance minus both sizes, e.g. distance 1.0 with sizes 0.6 and 0.5
              // gives -0.1, so they touch.
              float col = (_myUnit.GetViewPosition() - _targetUnit.GetViewPosition()).magnitude - _myUnit.GetUnitParamCalc().m_Size - _targetUnit.GetUnitParamCalc().m_Size;

              if(col < 0) {
                _myUnit.m_TouchUnitList.Add(_targetUnit);   //重なったユニットをリストに格納する
              }
            }
          }
        }
      }
    }
  }

  //更新
  public void GameUpdate()
  {
    // Drag handling comes first, then the gauge, then AI, so AI decisions see this step's power.
    UpdateDragUnit();

    UpdateActionGauge();

    AIMain();
  }

  bool CheckKingDisposeRect(out Vector3 out_ui_pos, Vector3 ui_pos)
  {
    // Copies the position unchanged and returns true.
    out_ui_pos.x = ui_pos.x;
    out_ui_pos.y = ui_pos.y;
    out_ui_pos.z = ui_pos.z;

    return true;
  }

  // UI座標をステージに収まったLocal座標に修正する
  Vector3 CalcFitStageLocalPos(ref Vector3 ui_pos)
  {
    // Converts a UI point to stage-local space and clamps it to the stage rectangle.
    RectTransform _scene_back = GetScene().GetNode_Stage().GetComponent<RectTransform>();

    Vector3 stage_pos = ui_pos - _scene_back.position;

    bool _flg = true;

    // Past the participant's own edge y is clamped; past the opposite edge it is left alone and x
    // is not clamped either.
    if (stage_pos.y < -(_scene_back.rect.height / 2.0f)) {
      if ( GetFieldSide() == eFieldSide.FRONT ) {
        _flg = false;
      }
      else {
        stage_pos.y = -(_scene_back.rect.height / 2.0f);
      }
    }
    else if (stage_pos.y > (_scene_back.rect.height / 2.0f)) {
      if ( GetFieldSide() == eFieldSide.BACK ) {
        _flg = false;
      }
      else {
        stage_pos.y = (_scene_back.rect.height / 2.0f);
      }
    }

    // x is clamped to the stage width when y was acceptable.
    if ( _flg ) {
      if (stage_pos.x < -(_scene_back.rect.width / 2.0f)) {
        stage_pos.x = -(_scene_back.rect.width / 2.0f);
      }
      else if (stage_pos.x > (_scene_back.rect.width / 2.0f)) {
        stage_pos.x = (_scene_back.rect.width / 2.0f);
      }
    }

    // The clamped stage point is written back to the UI position by reference.
    ui_pos = stage_pos + _scene_back.position;

    return stage_pos;
  }


  //KING円の位置更新
  public void KingCirclePositionUpdate(bool _flg)
  {
    // Updates the king-area shader with up to two kings from this participant's team.
    GameObject KingArea = GetScene().GetKingArea();
    KingArea2D _shader = KingArea.GetComponent<KingArea2D>();

    // Runs when forced or while the king area is active.
    if ( _flg || KingArea.GetActive() ) {
      Vector3 loop_pos = new Vector3(0, 0, 0);

      List<Battle_StageUnit> MyUnitList = GetMyTeam().GetBattleUnitList();
      int _no = 0;
      foreach ( var _unit in MyUnitList ) {
        if ( _unit.IsKing() ) {
          loop_pos.x = _unit.GetViewPosition().x;
          // The circle centre is the king's view position lowered by 0.5 and shifted by the
          // scene's screen offset.
          loop_pos.y = _unit.GetViewPosition().y - 0.5f;
          loop_pos.z = 100;

          loop_pos += GetScene().GetScreenAdj();

          // キング位置の座標で指定
          Vector3 _mge_pos = KingArea.transform.position;
          Vector3 _king_pos = GetScene().GetStageLocalPosToWorld(loop_pos);
          _king_pos.z = _mge_pos.z;

          // The second circle's scale is reset for each king, so with a single king it stays at 0
          // and is hidden.
          _shader._Scale2 = 0.0f;
          if ( _no == 0 ) {
            _shader._OffsetX1 = -_king_pos.x / 16.32f;    // 世界の幅=渡された座標*2 / 32.64
            _shader._OffsetY1 = -_king_pos.y / 20.48f;    // 世界の高さ=渡された座標*2 / (32.04 * 0.8) ※0.8は平らに見つるため
            _shader._Scale1 = m_KingAreaRangeMasterScale * m_KingAreaRangeScaleNow;
          }
          if ( _no == 1 ) {
            _shader._OffsetX2 = -_king_pos.x / 16.32f;    // 世界の幅=渡された座標*2 / 32.64
            _shader._OffsetY2 = -_king_pos.y / 20.48f;    // 世界の高さ=渡された座標*2 / (32.04 * 0.8) ※0.8は平らに見つるため
            _shader._Scale2 = m_KingAreaRangeMasterScale * m_KingAreaRangeScaleNow;
          }
          // The first king fills shader slot 1, the second slot 2; further kings are ignored.
          _no++;
        }
      }
    }
  }

  //PlayerCircle位置更新
  public void PlayerCirclePositionUpdate()
  {
    // Moves the visible range circles to the dragged clone, which must exist while a circle is
    // enabled.
    SpriteRenderer _circle = m_Player_Circle.GetComponent<SpriteRenderer>();
    if (_circle.enabled) {
      Vector3 _node_ui = m_DragDeckUnitPush.gameObject.transform.position;
      Vector3 _circle_ui = m_Player_Circle.transform.position;

      // The scene's screen offset is added so the circle lines up with the stage view; z is kept.
      _node_ui += GetScene().GetScreenAdj();
      _circle_ui.x = _node_ui.x;
      _circle_ui.y = _node_ui.y;
      m_Player_Circle.transform.position = _circle_ui;
    }

    SpriteRenderer _item_circle = m_Player_ItemCircle.GetComponent<SpriteRenderer>();
    if (_item_circle.enabled) {
      Vector3 _node_ui_item = m_DragDeckUnitPush.gameObject.transform.position;
      Vector3 _circle_ui_item = m_Player_ItemCircle.transform.position;

      _node_ui_item += GetScene().GetScreenAdj();
      _circle_ui_item.x = _node_ui_item.x;
      _circle_ui_item.y = _node_ui_item.y;
      m_Player_ItemCircle.transform.position = _circle_ui_item;
    }
  }

 public bool IsDragDeckUnit()
  {
    // A non-null drag card is what marks a drag in progress.
    return ( m_DragDeckUnit != null );
  }

  void UpdateDragUnit()
  {
    // Moves the dragged clone with the pointer and refreshes target highlights.
    if( m_DragDeckUnit == null )
    {
      return;
    }
    // When input reports neither a drag nor a start, the drag is dropped back to the deck.
    if( !AppManager.Input.IsDrag() && !AppManager.Input.IsStart() )
    {
      DragUnitPop();
      return;
    }

    //ユニットの移動
    Vector3 _ui_pos = (Vector3)AppManager.Input.GetPos_UI();

    // The pointer is clamped to the stage, and the UI point is updated to match.
    Vector3 stage_pos = CalcFitStageLocalPos(ref _ui_pos);
    // Placement limits apply only to on-stage points: non-skill units except SPECIAL_HIDING, and
    // SPECIAL_APPEAR_ATTACK skills, are confined to the area around the closest own king.
    if (OnStageLocalPos(stage_pos))
    {
      //自分の押さえているてユニットがキングまたはキングブレードで
      if ( (( m_DragDeckUnit.GetUnitParamCalc().m_UnitType != UnitType.SKILL && m_DragDeckUnit.GetUnitParamCalc().m_SkillType != SkillType.SPECIAL_HIDING) ||
          ( m_DragDeckUnit.GetUnitParamCalc().m_UnitType == UnitType.SKILL && m_DragDeckUnit.GetUnitParamCalc().m_SkillType == SkillType.SPECIAL_APPEAR_ATTACK) ) ){

        //キングの位置判定
        List<Battle_StageUnit> _myUnitList = GetMyTeam().GetBattleUnitList();
        
        float target_colision_size = 99999;         // 目的地から自分自身の当たり判定
        bool _flg = false;
        int _num = -1;
        
        stage_pos.z=0;
        Vector3 _king_pos = new Vector3(stage_pos.x, stage_pos.y, stage_pos.z);
        Vector3 _dis_pos = new Vector3(stage_pos.x, stage_pos.y, stage_pos.z);
        
        //初期判定位置の計算
        if ( !CheckKingDisposeRect( out _king_pos, _ui_pos ) ) {
          _flg = true;
        }

        if ( !_flg ) {
          float _num_leng = 99999;

          //エリア表示の判定
          for ( int i = 0; i < _myUnitList.Count; i++ ) {
            // For each own king the pointer offset is clamped to the king's reach and kept if that
            // king is the closest so far, measured by the unclamped offset.
            Battle_StageUnit _unit = _myUnitList[i];
            if ( _unit.IsKing() ) {
              Vector3 my_king_pos = _unit.GetViewPosition();
              my_king_pos.z = 0;

              Vector3 _diff = stage_pos - my_king_pos;
              float _rad = Util.Calc2PointAngle(my_king_pos, stage_pos);
              _diff.z = 0;
              Vector3 _adj_diff = _diff;
              float _adj_range = Mathf.Abs( Mathf.Cos(_rad) * 0.65f );
              if ( _diff.magnitude > AppGlobalParam.m_Battle2KingAreaRange * m_KingAreaRangeScaleNow * AppManager.Instance.OneGridSize * 1.0f - _adj_range ) {
                _diff.Normalize();
                _diff = _diff * (AppGlobalParam.m_Battle2KingAreaRange * m_KingAreaRangeScaleNow * AppManager.Instance.OneGridSize * 1.0f - _adj_range );
              }

              if ( _adj_diff.magnitude < _num_leng ) {
                _dis_pos = GetScene().GetStageLocalPosToWorld( my_king_pos + _diff );
                _num_leng = _adj_diff.magnitude;

                if ( _diff.magnitude < AppGlobalParam.m_Battle2KingAreaRange * m_KingAreaRangeScaleNow * AppManager.Instance.OneGridSize * 1.0f - _adj_range  ) {
                  _flg = true;
                  ////差分距離を取得する 
                  target_colision_size = _diff.magnitude;
                  _num = i;
                }
              }
            }
          }
          // 行動範囲判定
          GetScene().CalcPossessionArea( GetFieldSide(), target_colision_size, stage_pos, ref _king_pos );
          _flg = true;
          _king_pos.z=0;
          _dis_pos.z=0;

          // The clone goes to the clamped point beside the closest king, converted to world space,
          // or to the unconverted stage point when no king was found.
          _ui_pos = _dis_pos;
          if ( !_flg ) {
            if ( _num == -1 ) {
              _ui_pos = _king_pos;
            }
            else {
              _ui_pos = _dis_pos;
            }
          }
        }
      }

      // グリッド表示中の場合はボタンの位置をグリッド表示に合わせる
      if (AppGlobalParam.m_GridEnable)
      {
        // With the grid on, the point snaps toward zero on a 0.32 grid, e.g. x 1.00 becomes 0.96
        // and -1.00 becomes -0.96.
        float fix_x = _ui_pos.x % 0.32f;
        float fix_y = _ui_pos.y % 0.32f;
        _ui_pos.x -= fix_x;
        _ui_pos.y -= fix_y;
      }
    }

    _ui_pos.z = 0;
    // The clone follows the adjusted point with z 0.
    m_DragDeckUnitPush.gameObject.transform.position = _ui_pos;



    //プレビュー表示
    M_UNIT_PARAM param = m_DragDeckUnitPush.GetComponent<Battle_DeckUnit>().GetUnitParamCalc();

    // King-area circles and the range circles are moved after the clone so they use its new
    // position.
    KingCirclePositionUpdate(false);
    PlayerCirclePositionUpdate();

    Vector2 drag_pos = (Vector2)GetScene().GetStageLocalPos(m_DragDeckUnitPush.gameObject.transform.position);

    //相手ユニット一覧取得　
    List<Battle_StageUnit> _opUnitList =  param.IsMainTargetOpponentTeam() ? GetOpponentTeam().GetBattleUnitList() : GetMyTeam().GetBattleUnitList();

    //重なり判定
    float _attack_range = param.m_AttackRange * AppManager.Instance.OneGridSize;
    // Preview range is the attack range, the damage range for skills, or the search range for
    // towers.
    if ( param.IsSkillUnit() ) {
      _attack_range = param.m_AttackDamageRange * AppManager.Instance.OneGridSize;
    }

    if ( param.IsTowerUnit() ) {
      _attack_range = param.m_AttackSearchRange * AppManager.Instance.OneGridSize;
    }

    // Highlights units the card would reach; for ground-only attacks flying units and for
    // king-only attacks non-kings are skipped, as are skill units.
    for( int i=0; i<_opUnitList.Count; i++ ){
      Battle_StageUnit _target = _opUnitList[i];
      if( _target == this )
      {
        continue;
      }
      if( _target.IsSkillUnit() == true )
      {
        continue;
      }
      if( param.m_AttackType == AttackType.GROUND && _target.IsFlyUnit() == true )
      {
        continue;
      }
      else if( param.m_AttackType == AttackType.KING && _target.IsKing() == false )
      {
        continue;
      }

      Vector2 push_pos = drag_pos - (Vector2)_target.GetViewPosition();
      float _rad = Util.Calc2PointAngle(drag_pos, _target.GetViewPosition());
      // Reach is shortened by |cos(angle)| x 0.3, so a target straight sideways gets 70 percent of
      // the range.
      float _adj_range = 1.0f - Mathf.Abs( Mathf.Cos(_rad) * 0.3f );
      push_pos.Normalize();
      float _first_atackrange = _attack_range * _adj_range;

      // A unit is highlighted when its distance minus its hit collision size is inside that reach.
      if( ( drag_pos - (Vector2)_target.GetViewPosition() ).magnitude - _target.GetUnitParamCalc().m_HitCollisionSize < _first_atackrange )
      {
        _target.SetColorAnim(ColorAnim.TARGET_ON);
      }
      else
      {
        _target.SetColorAnim(ColorAnim.TARGET_OFF);
      }
    }
  }

//線を切り替えて使うのでここで生成
  public GameObject Create_Circle( float range, Color color )
  {
    // Creates an enabled range circle under the stage preview node, scaled and coloured by
    // Setup_Circle.
    GameObject circle = AppManager.Resource.Scene_Prefab("Player_Circle");
    circle.GetComponent<SpriteRenderer>().enabled = true;
    Util.SetParentAndLayer(circle, GetScene().GetNode_StagePre() );
    circle.transform.localPosition = Vector3.zero;
    Setup_Circle( circle, range, color );
    return circle;
  }

  public void Setup_Circle( GameObject obj, float range, Color color )
  {
    Vector3 scale = Vector3.one;
    SpriteRenderer sprite = obj.GetComponent<SpriteRenderer>();
    // Scale maps the range to the sprite's radius with a 20-pixel margin, e.g. a 220-pixel texture
    // gives a radius of 100, so range 1.5 scales to 1.5.
    scale.x = range * 100 / ( ( sprite.sprite.texture.width - 20 ) / 2 );
    scale.y = range * 100 / ( ( sprite.sprite.texture.height - 20 ) / 2 );
    obj.transform.localScale = scale;
    sprite.color = color;
    sprite.enabled = true;
  }

  public bool IsDrag()
  {
    // A king drag or a tapped guard both count as dragging.
    return ( m_Player_DragKing != null || (m_TapEntryUnit != null && m_TapEntryUnit.IsGuard() ) );
  }

  void DragUnitPush( Battle_DeckUnit bdk )
  {
    // Any previous drag is ended first, so only one card is dragged at a time.
    DragUnitPop();

    m_DragDeckUnit = bdk;
    // A clone of the card follows the pointer while the original stays in the deck.
    m_DragDeckUnitPush = GameObject.Instantiate(m_DragDeckUnit.gameObject);
    m_DragDeckUnitPush.GetComponent<Battle_DeckUnit>().SetClone(bdk);
    m_DragDeckUnitPush.GetComponent<Battle_DeckUnit>().DragMove(m_DragDeckUnit);
    // The dragged card becomes the only selected card.
    SetSelected( m_DragDeckUnit );
  }

  void DragUnitPop()
  {
    // Ends the drag with the clone's final position and destroys the clone.
    if( m_DragDeckUnit != null )
    {
      m_DragDeckUnit.DragEnd( m_DragDeckUnitPush.transform.position );
      GameObject.Destroy(m_DragDeckUnitPush);
      m_DragDeckUnit = null;
      m_DragDeckUnitPush = null;
    }
  }

  public void DeckDragStart( Battle_DeckUnit bdk )
  {
    // Drags are ignored while a deck selection event is running.
    if( SingletonSceneBase<Scene_Battle>.Instance.m_DeckSelectEventFlg )
    {
      return;
    }
    // Starting a player drag clears the put-finished and AI-selection marks.
    m_UnitPutEndFlg = false;
    m_AISelect = false;

    // Only during battle and only for a card not already being dragged.
    if( GetScene().IsBattle() && m_DragDeckUnit != bdk )
    {
      bool _chk = true;
      
      // King cards cannot be dragged.
      if( bdk.GetUnitParamCalc().m_KingUnit != 0 )
      {
        _chk=false;
      }

      if ( _chk ) {
        if( bdk.GetUnitParamCalc().m_UnitType != UnitType.SKILL )
        {
          List<Battle_StageUnit> my_unit_list = GetBattleUnitList();
          for ( int i = 0; i < my_unit_list.Count; i++ ) {
            if(my_unit_list[i].IsKing() && bdk.GetUnitParamCalc().m_KingUnit == 1 )
            {
              break;
            }
          }
        }

        // Range previews depend on the card: grid view for units, a search circle for towers, and
        // an item circle plus full grid for skills.
        DragUnitPush( bdk );

        M_UNIT_PARAM param = m_DragDeckUnit.GetUnitParamCalc();

        switch( param.m_UnitType ) {
        case UnitType.UNIT:
          if(AppGlobalParam.m_GridEnable)
          {
            if (param.m_SkillType == SkillType.SPECIAL_HIDING)
            {
              m_AllGridView = true;
            }
            else
            {
              m_UnitGridView = true;
            }
          }
          
          if( param.m_TowerUnit == 1 )
          {
            Setup_Circle( m_Player_Circle, param.m_AttackSearchRange * AppManager.Instance.OneGridSize, new Color(1.0f,1.0f,1.0f,1.0f) );
            PlayerCirclePositionUpdate();
          }
          break;
        case UnitType.SKILL:
          Setup_Circle( m_Player_ItemCircle, param.m_AttackDamageRange * AppManager.Instance.OneGridSize, new Color32(255,187,128,255) );
          PlayerCirclePositionUpdate();
          if(AppGlobalParam.m_GridEnable)
          {
            m_AllGridView = true;
          }
          break;
        }
      }
    }
  }

  //@brief	引数の中にドロップできるか
  public bool DeckDragEnd(Battle_DeckUnit bdk,bool onStage)
  {
    //相手ユニット一覧取得　
    List<Battle_StageUnit> _opUnitList = GetOpponentTeam().GetBattleUnitList();

    // Clears all target highlights on the opponent team, then plays the card if it is the current
    // drag and the drop is on the stage.
    for( int i=0; i<_opUnitList.Count; i++ )
    {
      _opUnitList[i].SetColorAnim( ColorAnim.TARGET_OFF );
    }

    bool drag = false;
    // Ending the drag hides the guide line, both circles and the grid flags whether or not the
    // card is played.
    if( m_DragDeckUnit == bdk )
    {
      DragUnitPop();
      m_Player_Line.GetComponent<LineRenderer>().enabled = false;
      m_Player_Circle.GetComponent<SpriteRenderer>().enabled = false;
      m_Player_ItemCircle.GetComponent<SpriteRenderer>().enabled = false;
      m_AllGridView = false;
      m_UnitGridView = false;

      // Playing the card pays its cost, rotates the deck, sends the spawn and sets the scene's
      // deck-unit flag.
      if(onStage)
      {
        SetStageUnit(bdk);
        this.GetScene().m_DeckUnitFlg = true;
        drag = true;
      }
    }
    return drag;
  }

  public void DragKingStart( Battle_StageUnit _unit )
  {
    // King dragging is blocked in replay playback, during the first king move and during dialogue.
    if ( AppGlobalParam.m_ReplayMode == ReplayMode.LOAD_REPLAY ) {
      return;
    }

    if ( this.GetScene().m_KingMoveFirstMoveFlg ) {
      return;
    }

    if ( SingletonSceneBase<Scene_Battle>.Instance.IsSerifExec() ) {
      return;
    }

    // A card drag in progress is cancelled without playing it.
    if( m_DragDeckUnit != null )
    {
      DeckDragEnd(m_DragDeckUnit,false);
    }

    m_Player_DragKing = _unit;

    m_Player_DragKing.SetColorAnim(ColorAnim.TAP_KING_EXECUTE_ON);
    // The king is highlighted with a tap execute time of 1.0.
    m_Player_DragKing.m_TapExecuteTime = 1.0f;

    //キング移動開始のSE音を出す
    PlayBTSE(eBTSEID.SE_BT_skill_tap_000001);
    // The loop sound starts only if one is not already running.
    if(m_LineLoopSE == null)
    {
      m_LineLoopSE = PlayBTLoopSE(eBTSEID.SE_BT_skill_line_000001);
    }

    //移動ライン表示
    Vector3 circlePos = m_Player_Line.transform.position;
    // The line is reset to zero length at the origin before it is shown.
    circlePos.x = 0;
    circlePos.y = 0;
    m_Player_Line.transform.position = circlePos;
    m_Player_Line.GetComponent<Line_Script>().MakeLiner(new Vector2(0, 0), new Vector2(0, 0),
                                                          new Color(1f, 1f, 1f, 0.5f), new Color(1f, 1f, 1f, 1f));
    m_Player_Line.GetComponent<LineRenderer>().enabled = true;

    //範囲円表示
    this.GetScene().GetKingMoveArea().SetActive(true);
  }

  public void UpdateDragKing()
  {
    // Draws the guide line from the pointer to the dragged king, white when the point is allowed
    // and red when it is not.
    Vector3 _ui_pos = (Vector3)AppManager.Input.GetPos_UI();
    Vector3 myKingPos = m_Player_DragKing.gameObject.transform.position;

    Vector3 _pos = GetStageLocalPos(_ui_pos);

    bool _inside_flg;

    // With the half-area option the king may only be dropped on its own half; otherwise anywhere
    // on the stage.
    if ( AppGlobalParam.m_KingMoveAreaHalf ) {
      _inside_flg = OnStageMyFieldLocalPos(_pos);
    }
    else {
      _inside_flg = OnStageLocalPos(_pos);
    }

    Color _line_color;
    if ( _inside_flg ) {
      _line_color = new Color(1, 1, 1);
    }
    else {
      _line_color = new Color(1, 0, 0);
    }

    // The line start uses the pointer plus the scene's screen offset.
    Vector3 line_start_pos = _ui_pos;
    line_start_pos += GetScene().GetScreenAdj();

    m_Player_Line.GetComponent<Line_Script>().MakeLiner(line_start_pos, myKingPos,
                                                         new Color(_line_color.r, _line_color.g, _line_color.b, 1), new Color(_line_color.r, _line_color.g, _line_color.b, 0.5f));
    
    // The line texture scrolls by 0.02 per call to animate.
    float uv_scroll = 0.02f;
    Vector2 uv_offset = m_Player_Line.GetComponent<Renderer>().material.mainTextureOffset;
    uv_offset.x -= uv_scroll;
    m_Player_Line.GetComponent<Renderer>().material.mainTextureOffset = uv_offset;
  }

  public void KingSEStop()
  {
    // Stops the loop sound and clears the handle so DragKingStart can start a new one.
    if(m_LineLoopSE)
    {
      m_LineLoopSE.Stop();
      m_LineLoopSE = null;
    }
  }

  public void DragKingEnd()
    {
      // キングファーストムーブの場合はキングは動作しない
      if (GetScene().m_KingMoveFirstMoveFlg) {
        return;
      }

    // Ending a king drag orders the move, stops the loop, plays the decision sound and hides the
    // line and move area.
    m_Player_DragKing.KingMove();
    m_Player_DragKing = null;

    KingSEStop();
    PlayBTSE(eBTSEID.SE_BT_skill_decision_000001);

    m_Player_Line.GetComponent<LineRenderer>().enabled = false;

    //エリア非表示
    this.GetScene().GetKingMoveArea().SetActive(false);
  }

  public void SetSelected(Battle_DeckUnit bdk)
  {
    // Selecting a card by hand clears the put-finished mark and leaves exactly one card selected.
    m_UnitPutEndFlg = false;

    foreach (var _bdu in m_BattleDeck) {
      _bdu.SetSelected(_bdu == bdk);
    }
  }


  public void SetAISelected(Battle_DeckUnit bdk)
  {
    m_UnitPutEndFlg = false;
    // AI selection also sets m_AISelect, which hides the selection from IsDeckSelected and
    // GetDeckSelectedIndex.
    m_AISelect = true;

    foreach (var _bdu in m_BattleDeck) {
      _bdu.SetSelected(_bdu == bdk);
    }
  }


  public void SetSelectedIndex(int _no)
  {
    m_UnitPutEndFlg = false;
    // Selects one card without deselecting others.
    m_BattleDeck[_no].SetSelected(true);
  }

  public void SetStageUnit( Battle_DeckUnit bdk )
  {
    // Pays the card cost, clamped at zero, then hands the card to SliceDeck_Slot to spawn it and
    // rotate the deck.
    m_ActionPower -= bdk.GetUnitParamCalc().m_Cost;
    if (m_ActionPower<0)
    {
      m_ActionPower = 0;
    }
    SliceDeck_Slot( bdk );
  }

  public bool IsIntroEnd()
  {
    return true;
  }
  

  public bool IsKingDispose() {
    // True once a king has been placed or set.
    if ( m_Player_UnitKing != null ) {
      return true;
    }
    return false;
  }
  

  public bool IsStartEnd()
  {
    return true;
  }
  

  public bool IsResultEnd()
  {
    return true;
  }

  //指定したユニットのユニーク番号を返す
  public int GetUniqNo()
  {
    // Returns the next unique number to be handed out, not the last one used.
    return m_UniqNo;
  }

  public void SetUniqNo(int _uniqNo)
  {
    m_UniqNo = _uniqNo;
  }
  
  public void SkillSEALllStop()
  {
    // Stops looping sounds on every active skill.
    for(int i = 0; i < m_BattleSkillList.Count; i++)
    {
      m_BattleSkillList[i].LoppSEAllStop();
    }
  }
  
  public void UnitLoopSEStop()
  {
    foreach( Battle_StageUnit unit in GetBattleUnitList() )
    {
      unit.LoopSEStop();
    }
  }


  public bool _test = true;

  public void UnitTestDead() {
    // Runs once while _test is true: each king on the team takes HpMax + 1 damage credited to
    // itself.
    if ( _test ) {
      _test = false;

      List<Battle_StageUnit> _unitlist = GetMyTeam().GetBattleUnitList();
      for( int i=0; i<_unitlist.Count; i++ )
      {
        Battle_StageUnit player = _unitlist[i];
        if ( player.IsKing() ) {
          // The damage exceeds maximum HP by one, so the king is defeated from any HP.
          player.SetDamage( player.GetUnitInfo().HpMax + 1, true, true, false, true, true, player, player.GetUnitParamCalc().m_UnitID );
        }
      }
    }
  }

  //　初期設定完了AI
  private bool m_AIParamStartGreetingFlg = false;    // 先制挨拶
  /// <summary>
  /// Flags for the opening greeting and the single reaction; both start false and are set once
  /// used.
  /// </summary>
  private bool m_AIReactionGreetingFlg = false;      // 後手挨拶
}
