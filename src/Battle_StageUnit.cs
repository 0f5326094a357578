/*
 * Holds the battle-side state of one stage unit and its per-unit screen widgets: status gauges,
 * tap marker, advantage animation, debug range circles, status-effect timers, aura skill
 * references and physics handles. Awake caches the battle scene and app manager singletons, which
 * Start later reads. Start therefore needs m_Player and m_CurrentUnitParam to be assigned already.
 * It picks which gauges to show based on who owns the unit and its class, resets the healer and
 * guard counters, and registers the unit's info record with its player. All sound requests go
 * through m_Player. OnPause and OnResume share the m_PauseBehavs list and must be called in pairs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using obroBex;
using obroBex.Dynamics;
using obroBex.Common;
using SimpleSync;

public partial class Battle_StageUnit : SimpleSyncObject
{
	/////////////////
	// member value

	// Instance Pointer
	private Battle_Player       m_Player;
	/// <summary>
	/// Debug drawing reads attack, search and collision ranges from this object's ParamCalc.
	/// </summary>
	private UNIT_INFO           m_UnitInfo;

	/// <summary>
	/// Copied into the battle info record that Start registers with the player.
	/// </summary>
	public  int                 m_UniqNo;
	public  int                 m_BossNo;
	public  bool                m_EscapeFlg ;
	public  int                 m_BossMoveType ;
	public  int                 m_BossAI ;
	public  int                 m_BossTapAI ;

	// Instance Pointer
	private Scene_Battle        m_SceneBattleInstance;
	private AppManager          m_AppManagerInstance;
	/// <summary>
	/// Start reads the life-sub timing, sub-skill type and unit ID from here, so it must be set
	/// before Unity calls Start.
	/// </summary>
	private M_UNIT_PARAM        m_CurrentUnitParam;
	private GameObject 			m_SprUnitWaitBar;
	private GameObject m_SprStatusHealerBar;
	private GameObject m_SprStatusGuardBar;

	[SerializeField]private
	GameObject m_SprShadow;
	/// <summary>
	/// Its Animator receives the advant, disadvant and unable bools from SetAdvantAnim.
	/// </summary>
	[SerializeField]private
	GameObject m_SprChara;
	[SerializeField]private
	GameObject m_SprCharaSize;
	[SerializeField]private
	GameObject m_SprCharaScaleAnim;
	[SerializeField]private
	GameObject m_SprTapCharaBase;
	[SerializeField]private
	GameObject m_SprTapChara;
	/// <summary>
	/// Start enables the two gauges below only for units owned by the local player
	/// (m_Player.IsMy()), and only when the unit is a healer or guard.
	/// </summary>
	[SerializeField]private
	GameObject m_StatusHealerGuage;
	[SerializeField]private
	GameObject m_StatusGuardGuage;
	/// <summary>
	/// Enemy-side gauge for healer and guard units. Its "daiza" child gets a sprite index chosen by
	/// class.
	/// </summary>
	[SerializeField]private
	GameObject m_StatusEnemyGuage;
	Sprite[] m_Sprites;

	[SerializeField]private 
	GameObject m_Status;
	/// <summary>
	/// Returned by GetSerifParent as the parent for speech-bubble objects.
	/// </summary>
	private GameObject m_StatusRoot;
	private GameObject m_StatusHp;
	private Vector2 m_HpSize         ;
	private GameObject m_HpMask;
	private GameObject m_StatusTimer;
	
	private GameObject m_StatusTap;
	private float m_StatusTap_PosY;
	
	[SerializeField]private 
	GameObject m_HpGauge;
	[SerializeField]private 
	GameObject m_HpNum;
	[SerializeField]private 
	GameObject m_Level;
	[SerializeField]private 
	GameObject m_GaugeLevel;
	/// <summary>
	/// Shown by Start for plain root-ID units, and by BattleStart for king, healer and guard units.
	/// </summary>
	[SerializeField]private 
	GameObject m_IconFeature;
	/// <summary>
	/// The tap circle and line start hidden in Start and are hidden again by TapAreaOff.
	/// </summary>
	[SerializeField]private 
	GameObject m_TapCircle;
	[SerializeField]private 
	GameObject m_TapLine;

	private bool m_NameLevelControl;

	/// <summary>
	/// Built lazily by UpdateDebugNode and destroyed by RefrashDebugNode(true), which forces a
	/// rebuild from current parameters.
	/// </summary>
	private GameObject m_DebugNode;
	private GameObject m_DebugAttakRangeObject;
	private GameObject m_DebugAttakSearchRangeObject;
	private GameObject m_DebugCollisionSizeObject;
	private GameObject m_DebughitCollisionSizeObject;
	/// <summary>
	/// Tracks whether the tap area is entered. It makes TapAreaOn's first-entry work and
	/// TapAreaOff's teardown run once per entry.
	/// </summary>
	private bool m_TapEntryFlg;

	[SerializeField] private GameObject m_GuardAura ;
	private GameObject m_ProvocationAura ;
	private GameObject m_KingTargetPosMark ;
	private GameObject m_DashJumpAura ;
	private GameObject m_DontMoveFukidashi ;
	private GameObject m_DeathPronouncement ;
	public Battle_StageSkill	m_HateLine;


	/// <summary>
	/// Loop handle. LoopSEStop stops it and sets it to null.
	/// </summary>
	private SoundPlay	m_GuardLoopSE;
	////////////////
	// member Value.

	// Move
	public Vector3   m_Pos;
	public float     m_Rot;

	public Vector3   m_StartPos;
	public Vector3   m_TargetPos;
	public Vector3   m_MoveTargetNowPos;
	public Vector3   m_AttackPos;
	public bool 	m_MoveControlExecFlag;
	public float	m_BossTabeleMoveCounter;
	public bool m_FirstMoveEndFlag;
	public Vector3   m_MoveControlOldPos;
	public float 	m_MoveControlExecTime ;


	public Battle_StageSkill	m_MissileTarget ;
	public Battle_StageSkill	m_FlareAura ;
	public Battle_StageSkill	m_MissileAura ;
	public Battle_StageSkill	m_BossAura ;
	public Battle_StageSkill	m_MirrorAura ;
	public	Battle_StageSkill	m_TapAttackAndNockBackAura ;
	public	Battle_StageSkill	m_RushAura ;
	public	Battle_StageSkill	m_DashAura ;
	public	Battle_StageSkill	m_TapSkillRushAura ;

	public	Battle_StageSkill	m_StateConfusionSkill ;
	public	Battle_StageSkill	m_StateParalysisSkill ;
	public	Battle_StageSkill	m_StatePoisonSkill ;
	public	Battle_StageSkill	m_StateSleepSkill ;
	public	Battle_StageSkill	m_StateFreezeSkill ;
	public	Battle_StageSkill	m_StateInvincibleSkill ;
	public	Battle_StageSkill	m_StateStunSkill ;
	public	Battle_StageSkill	m_StateDyingPowerUpAura;

	public	Battle_StageSkill	m_StateSpeedUpAura ;
	public	Battle_StageSkill	m_StateSpeedDownAura ;
	public	Battle_StageSkill	m_StateAttackSpeedUpAura ;
	public	Battle_StageSkill	m_StateAttackSpeedDownAura ;
	public	Battle_StageSkill	m_StateAttackPowerUpAura ;
	public	Battle_StageSkill	m_StateAttackPowerDownAura ;
	public	Battle_StageSkill	m_StateContinuationSpeedUpAura ;
	public	Battle_StageSkill	m_StateContinuationSpeedDownAura ;
	public	Battle_StageSkill	m_StateContinuationAttackSpeedUpAura ;
	public	Battle_StageSkill	m_StateContinuationAttackSpeedDownAura ;
	public	Battle_StageSkill	m_StateContinuationAttackPowerUpAura ;
	public	Battle_StageSkill	m_StateContinuationAttackPowerDownAura ;
	public	Battle_StageSkill	m_StateContinuationPoisonAura ;

	public	Battle_StageSkill	m_StateReflectionAura ;
	public	Battle_StageSkill	m_StateDefenceUpAura ;
	public	Battle_StageSkill	m_CostAura ;

	public	Battle_StageSkill	m_TargetMark;
	public	Battle_StageSkill	m_HealTargetMark;
	public  Battle_StageSkill   m_GuardTargetMark ;

	public  bool                    m_StateContinuationSpeedUpFlag ;
	public  bool                    m_StateContinuationSpeedUpExecFlag ;
	public  bool                    m_StateContinuationSpeedDownFlag ;
	public  bool                    m_StateContinuationSpeedDownExecFlag ;
	public  bool                    m_StateContinuationAttackSpeedUpFlag ;
	public  bool                    m_StateContinuationAttackSpeedUpExecFlag ;
	public  bool                    m_StateContinuationAttackSpeedDownFlag ;
	public  bool                    m_StateContinuationAttackSpeedDownExecFlag ;
	public  bool                    m_StateContinuationAttackPowerUpFlag ;
	public  bool                    m_StateContinuationAttackPowerUpExecFlag ;
	public  bool                    m_StateContinuationAttackPowerDownFlag ;
	public  bool                    m_StateContinuationAttackPowerDownExecFlag ;

	public  bool                    m_StateContinuationHealFlag ;
	public  bool                    m_StateContinuationHealExecFlag ;
	public  float					m_StateContinuationHealTimingCount ;

	public  bool                    m_StateContinuationPoisonFlag ;
	public  bool                    m_StateContinuationPoisonExecFlag ;
	public  float					m_StateContinuationPoisonTimingCount ;
	public  int                     m_StateContinuationPoisonID ;
	public  Battle_StageUnit        m_StateContinuationPoisonUnit;

	public  bool                    m_StateContinuationDamageFlag ;
	public  bool                    m_StateContinuationDamageExecFlag ;
	public  float					m_StateContinuationDamageTimingCount ;
	public  int                     m_StateContinuationDamageID ;
	public  Battle_StageUnit        m_StateContinuationDamageUnit;

	public bool m_HideFlg ;
	public float m_HideTimer ;

	public float m_SpecialUnitOpeningTime ;
	public float m_LifeSubTimming ;
	public Vector2 m_JumpStartPos ;
	public Vector2 m_JumpEndPos ;
	public float m_JumpTimeMax ;
	public float m_JumpTime ;
	public float m_JumpHeight ;
	public int m_JumpNextSkill ;
	
	public Vector2 m_DashStartPos ;
	public Vector2 m_DashEndPos ;
	public float m_DashTimeMax ;
	public float m_DashTime ;
	public int m_DashNextSkill ;
	public int m_DashAndRushState ;
	public float m_DashRotate ;
	public	float	m_DashOpLength ;
	public	int		m_DashOpCount ;
	
	public	float	m_DashOpTime ;
			
	public	bool	m_TapAttackAndNockBackFlg ;

	public	obroBex.Dynamics.braroToWorld		m_PhysicsWorld ;
	public	obroBex.Dynamics.braroToObject	m_PhysicsObject ;
	public	obroBex.Dynamics.braroToFixture	m_PhysicsCircle ;

	public	obroBex.Dynamics.braroToWorld		m_PhysicsTowerWorld ;
	public	obroBex.Dynamics.braroToObject	m_PhysicsTowerObject ;
	public	obroBex.Dynamics.braroToFixture	m_PhysicsTowerCircle ;

	// Hp
	public float m_OrigHpMax;
	public float m_HpMax;
	public float m_HpNow;
	public float m_HpView;
	public float m_HpBar;
	public  bool                    m_DeadNotice;
	public float                    m_SubUnitTimming;
	public float                    m_RushTimming;
	public  bool                    m_RushAttackFlag ;

	public  eCircleType             m_CircleID;
	
	public  bool                    m_MagicTypeInvalid;
	
	public	bool					m_DeathSerif;

	// ボスのみ
	public int m_BossDeadStep ;

	public float m_Timer;
	public float m_TapExecuteTime;
	public bool  m_TapUsed;
	public float m_HealerExecTime ;
	public float m_GuardExecTime ;
	public bool m_HealTargetFlg ;
	public float HealerTapWaitTime;
	public float m_GuardWarpWait;
	public bool m_GuardWarpExec;
	public bool m_NowDeadFlg;
	public int m_DeadFrameCounter;

	/// <summary>
	/// Set to 1.0 on tap-area entry, but only when IsExecTap is true at that moment.
	/// </summary>
	public float m_TapEntryTime;
	/// <summary>
	/// When true, Start leaves m_HealerExecCount and m_GuardExecCount as they are instead of
	/// refilling them to the global maxima.
	/// </summary>
	public bool  m_DisableTapCountReset;

	private Battle_StageUnit m_FirstAttackUnit;

	/// <summary>
	/// Per-ID values looked up by GetUnitAttribute. This field may be null.
	/// </summary>
	protected  Dictionary<int, float> m_UnitAttribute;

	// 攻撃関連
	public bool  m_AttackStop;

	// 状態遷移
	public eState   m_State;
	
	// TapBakup
	public eState   m_TapBackupState;
	public float    m_TapWaitTime;
	
	// AI
	public int   m_DebugMode;

	public bool  m_DebugInvincible;
	
	public Vector3 m_DebugStartPos ;
	public Vector3 m_DebugTargetPos;
	public float m_MoveWaitTime;
	
	private Vector3 m_PutPos ;

	public Battle_StageUnit m_TargetUnit;
	public Battle_StageUnit m_TargetHealUnit;

	// AttackFrame
	public Battle_StageUnit m_OldAttackTargetUnit ;
	public int m_OldAttackCount ;
	public float m_AttackWaitTime;

	// 状態異常用
	public float m_FreezeTime ;
	public float m_FreezeValue ;
	public float m_StoneTime ;
	public float m_GhostTime ;
	public SoundPlay m_GhostSE;
	public float m_LightningTime ;
	public float m_PoisonTime ;
	public float m_PoisonCount ;
	public Battle_StageUnit	m_PoisonUnit ;
	public float m_ContinuationDamageTime ;
	public float m_ContinuationDamageCount ;
	public Battle_StageUnit	m_ContinuationDamageUnit ;
	public float m_SpecialTapSkillAttackTime ;
	public TapSkillType    m_SpecialTapSkillAttackType ;
	public float m_RaysTime ;
	public float m_HealTime ;
	public float m_HealCount ;
	public float m_HealTiming ;
	public float m_HealValue ;
	public float m_ParalysisTime ;
	public float m_ParalysisCount ;
	public float m_StunTime ;
	public float m_StunCount ;
	public float m_SleepTime ;
	public float m_SleepCount ;
	public float m_SubstitutionTime ;
	public float m_GuardDefenceTime ;
	public float m_GuardDefenceValue ;
	public float m_ProvocationAuraTime ;
	public float m_ProvocationTime ;
	public float m_AvoidanceTime ;

	public float m_ItemAttackDownTime ;
	public float m_ItemAttackDownValue ;
	
	public float m_ConfusionTime ;
	/// <summary>
	/// The loop handles here and at m_SpeedDownSE are stopped and set to null by LoopSEStop.
	/// </summary>
	public SoundPlay m_ConfusionSE;
	public float m_ConfusionCount ;
	public float m_ConfusionAttackTime ;
	public float m_AttackPowerUpTime ;
	public float m_AttackPowerUpCount ;
	public float m_AttackPowerDownTime ;
	public float m_AttackPowerDownCount ;
	public float m_SpeedDownTime ;
	public SoundPlay m_SpeedDownSE;
	public float m_SpeedUpTime ;
	public float m_AttackSpeedUpTime ;
	public float m_AttackSpeedDownTime ;
	public float m_PowerUpAuraTime ;
	public float m_MagicPowerUpTime ;
	public float m_MagicPowerUpCount ;
	public float m_CostTime ;
	public float m_ReflectionTime ;
	public float m_DefenceUpTime ;
	public float m_DefenceUpValue ;

	public float m_SecondAttackDeadTime ;
	public float m_AddDamageTime ;
	
	public float m_DyingAttackPowerUpTime ;
	public float m_DyingAttackPowerUpCount ;
	public float m_DyingAttackPowerUpTiming ;
	public float m_DyingAttackPowerUpHealValue ;
	public float m_DyingAttackPowerUpAttackValue ;
	
	public float m_KamaitachiTime ;
	public float m_KamaitachiCount ;
	public Battle_StageUnit m_KamaitachiUnit ;
	
	// TapFrame
	public bool	m_TapFlag ;
	public int	m_TapCount ;
	public float	m_TapTimingCount ;
	public float    m_BossTapAITimingMax ;
	public float	m_BossTapAITimingCount ;
	public Vector2  m_NockBackVec ;
	public float    m_NockBackTime ;
	public float    m_NockBackPower ;
	public float    m_NockBackStopTime ;

	/// <summary>
	/// Bomb overlap counter, as noted.
	/// </summary>
	public float 	m_BombExecCount;	// 爆発の特別処理 2つ以上被ったら



	public int m_FastAttack;
	
	public bool m_SubSkillPowerUPFlag ;
	
	public int m_InvincibleCount;

	public float m_TapSkillDelayTime ;

	public Battle_StageUnit m_LastAttackUnit;
	public int				m_LastAttackUnitID ;
	public float m_StartSETime;
	public bool  m_StartVoiceOff;
	
	public float m_ShinenFlyTime ;
	private const float m_FlickAngle = 4.5f ;
	private const float m_FlickSpeed = 1.0f ;
	public float m_RocketWiatTime ;

	public SoundPlay m_GimmickLoopSE ;

	private Battle_StageUnitAnim m_StageUnitAnimI;
	private StageUnitEffectControl2D m_StageUnitEffectControl2DI;
	private StageUnitEffectControl2D m_StageUnitTapEffectControl2DI;
	public int _TestCount;
	public int m_NextPositionCounter;
	private float m_StapStatusTIme;
	public float m_DeathPronouncementTime;
	public float m_ReviveTimer;
	public Vector3 m_BossDeadPos;
	private bool DebugConfFlg;

	/// <summary>
	/// Falls back to 1.0 when the dictionary is null or lacks the key. Example: with {3: 1.5}
	/// stored, id 3 gives 1.5 and id 4 gives 1.0.
	/// </summary>
	public  float GetUnitAttribute(int _id)
	{
		if (m_UnitAttribute != null && m_UnitAttribute.ContainsKey(_id))
		{
			return m_UnitAttribute[_id];
		}
		return 1.0f;
	}
	/// <summary>
	/// The sound wrappers below all delegate to m_Player, so they need m_Player to be set.
	/// </summary>
	public void PlaySE(string sound_id)
	{
		m_Player.SoundPlaySE(sound_id);
	}

	public void PlayBTSE( eBTSEID _id )
	{
		m_Player.PlayBTSE( _id ) ;
	}

	public SoundPlay PlayBTLoopSE( eBTSEID _id )
	{
		return m_Player.PlayBTLoopSE( _id ) ;
	}

	/// <summary>
	/// Returns the loop handle so the caller can keep it and stop it later, as LoopSEStop does with
	/// the stored handles.
	/// </summary>
	private SoundPlay PlayLoopSE(string sound_id)
	{
		return m_Player.SoundLoopSE(sound_id);
	}
	public GameObject GetSprCharaScaleAnim()
	{
		return m_SprCharaScaleAnim;
	}
	public GameObject GetSerifParent()
	{
		return m_StatusRoot;
	}

	/// <summary>
	/// Caches the singletons in Awake so they are available when Start checks m_isTutorialOn on the
	/// scene.
	/// </summary>
	void Awake()
	{
		m_SceneBattleInstance = SingletonSceneBase<Scene_Battle>.Instance;
		m_AppManagerInstance = SingletonMonoBehaviour<AppManager>.Instance;
	}

	void Start()
	{
		// Hides the tap visuals until TapAreaOn is called.
		m_TapCircle.GetComponent<SpriteRenderer>().enabled = false;
		m_TapLine.GetComponent<LineRenderer>().enabled = false;
		// IsHealer and IsGuard are checked separately, so a unit that matches both shows both
		// gauges.
		if (m_Player.IsMy())
		{
			if (IsHealer())
			{
				UpdateHealerGauge();
				m_StatusHealerGuage.SetActive(true);
			}
			if (IsGuard())
			{
				UpdateGaurdGauge();
				m_StatusGuardGuage.SetActive(true);
			}
		}
		else
		{
			// In the tutorial the enemy gauge is shown for healer or guard units, but its sprite
			// index is left unchanged.
			if (m_SceneBattleInstance.m_isTutorialOn) // チュートリアルで相手ユニットゲージを出す
			{
				if (IsHealer() || IsGuard())
				{
					m_StatusEnemyGuage.SetActive(true);
				}
			}
			else
			{
				// Guard is checked after healer, so a unit matching both ends with class_type 1.
				// Example: healer only gives 2, guard only gives 1, neither gives 0.
				var class_type = 0;	// 0なし
				if (IsHealer())
				{
					m_StatusEnemyGuage.SetActive(true);
					class_type = 2;
				}
				if (IsGuard())
				{
					m_StatusEnemyGuage.SetActive(true);
					class_type = 1; 
				}
				if (m_StatusEnemyGuage != null)
				{
					m_StatusEnemyGuage.transform.Find("daiza").gameObject.GetComponent<Sprite_Change>().ChangeIndex(class_type);
					// Hides the gauge again when IsUnitCharChange is true for this unit ID. This
					// overrides the SetActive(true) calls above.
					if (m_Player.IsUnitCharChange(m_CurrentUnitParam.m_UnitID))
					{
						m_StatusEnemyGuage.SetActive(false);
					}
				}
			}
		}

		// Copies the life-sub timing from the unit parameters into the instance field.
		m_LifeSubTimming = m_CurrentUnitParam.m_LifeSubTimming ;
		
		if (!m_DisableTapCountReset)
		{
			// Refills the tap-use counters to the global maxima unless m_DisableTapCountReset is
			// set.
			m_HealerExecCount = AppGlobalParam.m_HealerExecMax ;
			m_GuardExecCount  = AppGlobalParam.m_GuardExecMax ;
		}

		// The level display appears here only for ordinary units whose info reports a root unit
		// ID. Special units and the boss are left to BattleStart or stay hidden.
		if (!IsKing() && !IsHealer() && !IsGuard() && !IsBoss() && GetUnitInfo().IsRootUnitID())
		{
			m_Level.SetActive(true);
		}

		if (m_CurrentUnitParam.m_SubSkillType == SubSkillType.EF_SUBATTACK_INVINCIBLE )
		{
			// An invincible sub-attack creates its state skill at spawn. The skill is placed at
			// the view position and uses the parameters' damage range and throw speed.
			m_StateInvincibleSkill = CreateSkill(SkillType.EF_STATE_INVINCIBLE, this, null, GetViewPosition(), m_CurrentUnitParam.m_AttackDamageRange, m_CurrentUnitParam.m_AttackThrowSpeed) ;
		}
		
		// The ID and unique number are filled in before the record is handed to the player's
		// AddInfoUnit.
		m_BattleInfoUnit.m_ID = m_CurrentUnitParam.m_UnitID ;
		m_BattleInfoUnit.m_UniqNo = m_UniqNo ;
		m_Player.AddInfoUnit( m_BattleInfoUnit ) ;
	}
	
	/// <summary>
	/// On the first call after an exit, sets the entry flag and possibly m_TapEntryTime. On every
	/// call while entered, it reapplies the tap color animation, sets m_TapExecuteTime to 0.1 and
	/// redraws the range view. Repeated calls keep that 0.1 from running out.
	/// </summary>
	public void TapAreaOn()
	{
		if (!m_TapEntryFlg)
		{
			if (IsExecTap())
			{
				m_TapEntryTime = 1.0f;
			}
			m_TapEntryFlg = true;
		}

		if (m_TapEntryFlg)
		{
			SetColorAnim(ColorAnim.TAP_EXECUTE_ON);
			m_TapExecuteTime = 0.1f;
			UnitTapAreaRangeView();
		}
	}
	/// <summary>
	/// Acts only when the area is entered. It disables the renderers and deactivates the circle and
	/// line, then clears the flag so the next TapAreaOn counts as a fresh entry.
	/// </summary>
	public void TapAreaOff()
	{
		if (m_TapEntryFlg)
		{
			m_TapEntryFlg = false;
			m_TapCircle.GetComponent<SpriteRenderer>().enabled = false;
			m_TapLine.GetComponent<LineRenderer>().enabled = false;
			m_TapCircle.SetActive(false);
			m_TapLine.SetActive(false);
		}
	}

	/// <summary>
	/// King, healer and guard units get 2 seconds of status display and show their level when the
	/// battle starts.
	/// </summary>
	public void BattleStart()
	{
		if ( IsKing() || IsHealer() || IsGuard() )
		{
			m_SpecialUnitOpeningTime = 2.0f ;	// 特殊ユニット（キング、ガード、ヒーラー）は出現して2秒間はステータス表示
			m_Level.SetActive( true ) ;
		}
	}

	// SetAdvantAnimの種類（相性表示）
	public static class eAdvantageType
	{
		public const int None = 0;              //DEFAULT
		public const int AdvLv1 = 1;            //ADVANT_1
		public const int AdvLv2 = 2;            //ADVANT_2
		public const int UnAdvLv1 = 4;          //DISADVANT_1
		public const int UnAdvLv2 = 5;          //DISADVANT_2
		public const int InfUnavailable = 7;    //SKIP（攻撃できない）
	}

	/// <summary>
	/// Does nothing while the player is dragging a deck unit. It also does nothing when _type
	/// equals m_OldAdvant, so the animator bools are written once per change. A value with no case,
	/// such as 8, is still stored in m_OldAdvant without touching the animator.
	/// </summary>
	public void SetAdvantAnim(int _type)
	{
		if (m_Player.IsDragDeckUnit())
		{
			return;
		}
		if (m_OldAdvant != _type)
		{
			Animator anim;
			anim = m_SprChara.GetComponent<Animator>();
					switch (_type)
					{
					case 0://DEFAULT
						anim.enabled = true;
						anim.SetBool("advant_1", false);
						anim.SetBool("advant_2", false);
						anim.SetBool("disadvant_1", false);
						anim.SetBool("disadvant_2", false);
						anim.SetBool("unable", false);
						break;
					case 1://ADVANT_1
						anim.enabled = true;
						anim.SetBool("advant_1", true);
						anim.SetBool("advant_2", false);
						anim.SetBool("disadvant_1", false);
						anim.SetBool("disadvant_2", false);
						anim.SetBool("unable", false);
						break;
					case 2://ADVANT_2
						anim.enabled = true;
						anim.SetBool("advant_1", false);
						anim.SetBool("advant_2", true);
						anim.SetBool("disadvant_1", false);
						anim.SetBool("disadvant_2", false);
						anim.SetBool("unable", false);
						break;
					// Case 3 clears only "unable" and leaves the advant and disadvant bools as
					// they were.
					case 3:
						anim.enabled = true;
						anim.SetBool("unable", false);
						break;
					case 4://DISADVANT_1
						anim.enabled = true;
						anim.SetBool("advant_1", false);
						anim.SetBool("advant_2", false);
						anim.SetBool("disadvant_1", true);
						anim.SetBool("disadvant_2", false);
						anim.SetBool("unable", false);
						break;
					case 5://DISADVANT_2
						anim.enabled = true;
						anim.SetBool("advant_1", false);
						anim.SetBool("advant_2", false);
						anim.SetBool("disadvant_1", false);
						anim.SetBool("disadvant_2", true);
						anim.SetBool("unable", false);
						break;
					case 6://DISADVANT_2_FIRST
						anim.enabled = true;
						// Case 6 restarts the "unit_compare_disadvant2" state from time 0 on every
						// layer instead of setting bools.
						anim.PlayInFixedTime("unit_compare_disadvant2", -1, 0.0f);
						anim.SetBool("unable", false);
						break;
					case 7://SKIP
						anim.enabled = true;
						anim.SetBool("advant_1", false);
						anim.SetBool("advant_2", false);
						anim.SetBool("disadvant_1", false);
						anim.SetBool("disadvant_2", false);
						anim.SetBool("unable", true);
						break;
					}
			m_OldAdvant = _type;
		}
	}

	/// <summary>
	/// Once Unity finishes the destroy, the null check in UpdateDebugNode passes and the node is
	/// rebuilt. The rebuild reads the unit's current ranges.
	/// </summary>
	public void RefrashDebugNode(bool enable)
	{
		if (enable)
		{
			if (m_DebugNode != null)
			{
				Destroy(m_DebugNode);
			}
		}
	}

	/// <summary>
	/// Each enabled call does one of three things: builds the node if missing, reactivates it if
	/// hidden, or syncs the four circles to the AppGlobalParam flags. So a flag change shows up
	/// only on a call where the node is already active.
	/// </summary>
	private void UpdateDebugNode(bool enable)
	{
		if (enable)
		{
			if (m_DebugNode == null)
			{
				m_DebugNode = new GameObject();
				m_DebugNode.name = "m_DebugNode";
				Util.SetParentAndLayer(m_DebugNode, gameObject);
				m_DebugNode.transform.localPosition = Vector3.zero;

				m_DebugAttakRangeObject = new GameObject();
				m_DebugAttakRangeObject.name = "m_DebugAttakRangeObject";
				Util.SetParentAndLayer(m_DebugAttakRangeObject, m_DebugNode.gameObject);
				m_DebugAttakRangeObject.transform.localPosition = Vector3.zero;
				GameObject debug_line_ar = CreateLine(m_DebugAttakRangeObject.transform, "Debug_Line");
				debug_line_ar.GetComponent<LineRenderer>().widthMultiplier = 0.5f;
				// Ranges are in grid units and are scaled to world size by OneGridSize. Each
				// circle uses 91 points. The collision circle is scaled by m_CollisionScale, and
				// the hit-collision circle is drawn unscaled.
				debug_line_ar.GetComponent<Line_Script>().MakeCircle(91, m_UnitInfo.ParamCalc.m_AttackRange * m_AppManagerInstance.OneGridSize, new Color(1.0f, 0, 0, 0.9f));

				m_DebugAttakSearchRangeObject = new GameObject();
				m_DebugAttakSearchRangeObject.name = "m_DebugAttakSearchRangeObject";
				Util.SetParentAndLayer(m_DebugAttakSearchRangeObject, m_DebugNode.gameObject);
				m_DebugAttakSearchRangeObject.transform.localPosition = Vector3.zero;
				GameObject debug_line_asr = CreateLine(m_DebugAttakSearchRangeObject.transform, "Debug_Line");
				debug_line_asr.GetComponent<LineRenderer>().widthMultiplier = 0.5f;
				debug_line_asr.GetComponent<Line_Script>().MakeCircle(91, m_UnitInfo.ParamCalc.m_AttackSearchRange * m_AppManagerInstance.OneGridSize, new Color(1.0f, 1.0f, 1.0f, 0.9f));

				m_DebugCollisionSizeObject = new GameObject();
				m_DebugCollisionSizeObject.name = "m_DebugCollisionSizeObject";
				Util.SetParentAndLayer(m_DebugCollisionSizeObject, m_DebugNode.gameObject);
				m_DebugCollisionSizeObject.transform.localPosition = Vector3.zero;
				GameObject debug_line_cs = CreateLine(m_DebugCollisionSizeObject.transform, "Debug_Line");
				debug_line_cs.GetComponent<LineRenderer>().widthMultiplier = 0.5f;
				debug_line_cs.GetComponent<Line_Script>().MakeCircle(91, m_UnitInfo.ParamCalc.m_CollisionSize * m_CollisionScale, new Color(1.0f, 1.0f, 0, 0.9f));

				m_DebughitCollisionSizeObject = new GameObject();
				m_DebughitCollisionSizeObject.name = "m_DebughitCollisionSizeObject";
				Util.SetParentAndLayer(m_DebughitCollisionSizeObject, m_DebugNode.gameObject);
				m_DebughitCollisionSizeObject.transform.localPosition = Vector3.zero;
				GameObject debug_line_hcs = CreateLine(m_DebughitCollisionSizeObject.transform, "Debug_Line");
				debug_line_hcs.GetComponent<LineRenderer>().widthMultiplier = 0.5f;
				debug_line_hcs.GetComponent<Line_Script>().MakeCircle(91, m_UnitInfo.ParamCalc.m_HitCollisionSize, new Color(0, 0, 1.0f, 0.9f));
			}
			else if (!m_DebugNode.GetActive())
			{
				m_DebugNode.SetActive(true);
			}
			else
			{
				// The four circles follow the global debug flags independently, for example
				// showing the attack range but not the search range.
				if (AppGlobalParam.m_DebugAttakRange)
					m_DebugAttakRangeObject.SetActive(true);
				else
					m_DebugAttakRangeObject.SetActive(false);
				if (AppGlobalParam.m_DebugAttakSearchRange)
					m_DebugAttakSearchRangeObject.SetActive(true);
				else
					m_DebugAttakSearchRangeObject.SetActive(false);
				if (AppGlobalParam.m_DebugCollisionSize)
					m_DebugCollisionSizeObject.SetActive(true);
				else
					m_DebugCollisionSizeObject.SetActive(false);
				if (AppGlobalParam.m_DebughitCollisionSize)
					m_DebughitCollisionSizeObject.SetActive(true);
				else
					m_DebughitCollisionSizeObject.SetActive(false);
			}
		}
		else
		{
			// Disabling only hides the node and keeps it for quick reactivation.
			if (m_DebugNode != null)
			{
				if (m_DebugNode.GetActive())
				{
					m_DebugNode.SetActive(false);
				}
			}
		}
	}	

	/// <summary>
	/// The behaviours OnPause turned off. It is null when the unit is not paused.
	/// </summary>
	private Behaviour[] m_PauseBehavs;

	/// <summary>
	/// Records only behaviours that were enabled, so OnResume does not turn on ones that were
	/// already off. Calls must alternate, because a second OnPause would find nothing enabled and
	/// overwrite the saved list.
	/// </summary>
	public void OnPause ()
	{
		m_PauseBehavs = Array.FindAll(GetComponentsInChildren<Behaviour>(), obj => obj.enabled);

		foreach (var behav in m_PauseBehavs)
		{
			behav.enabled = false;
		}
	}

	/// <summary>
	/// Does nothing when there is no saved list. The list is cleared afterwards, so a repeated
	/// resume is harmless.
	/// </summary>
	public void OnResume ()
	{
		if (m_PauseBehavs == null)
		{
			return;
		}
		foreach (var behav in m_PauseBehavs)
		{
			behav.enabled = true;
		}
		m_PauseBehavs = null;
	}
		
	/// <summary>
	/// Returns the same sound name for every unit, whatever the unit ID.
	/// </summary>
	public string GetStartSEName()
	{
		string SE = "SE_UI_win_open";

		int unit_id = m_CurrentUnitParam.m_UnitID;

		SE = "SE_UI_win_open";
		return SE;
	}

	/// <summary>
	/// Clears the tap attack and knockback flag and removes the aura's loop effect. The aura
	/// reference itself is kept.
	/// </summary>
	public void TapAttackAndNockBackClear()
	{
		m_TapAttackAndNockBackFlg = false;
		if( m_TapAttackAndNockBackAura )
		{
			m_TapAttackAndNockBackAura.DelLoopEffect() ;
		}
	}

	/// <summary>
	/// Each loop sound that is playing is stopped and its handle set to null, so calling this again
	/// does nothing.
	/// </summary>
	public void LoopSEStop()
	{
		if( m_ConfusionSE )
		{
			m_ConfusionSE.Stop() ;
			m_ConfusionSE = null ;
		}
		if( m_SpeedDownSE )
		{
			m_SpeedDownSE.Stop() ;
			m_SpeedDownSE = null ;
		}
		if( m_GuardLoopSE )
		{
			m_GuardLoopSE.Stop() ;
			m_GuardLoopSE = null ;
		}
	}
}
