/*
 * Runs one battle skill object from creation to removal. MakeSkill copies the caster's stats,
 * loads the master skill data and spawns the start effects. SetTarget reads that data, so it must
 * come after MakeSkill; it fixes the trajectory and runs one immediate pass. SyncUpdate repeats
 * that pass every fixed step: it moves the skill by its AliveType, applies periodic effects to the
 * units chosen by GetUnitList, and once at the end runs the landing, hit and linked-skill logic,
 * then deletes the object. The hit behaviour is data-driven: the master data lists SkillExec*
 * handlers, which are called through m_Func.Invoke with this skill as the instance.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleSync;

//
//Battle_StageSkill.cs
//スキル
//

public class Battle_StageSkill : MonoBehaviour {
	//（ユニットID ＋ M_UNIT_DATAのm_ID）で指定
	public enum ORIGINAL_UNIT_ID {
		/// <summary>
		/// GetAttributeCheckID looks for these unit IDs. For a matching unit it uses the unit ID
		/// itself as the attribute key, instead of the root unit ID.
		/// </summary>
		ROOT_ROCKET		= 110001,
		PIZFER_ROCKET	= 110002,
	}

	/// <summary>
	/// MoveExec switches on this value to pick one update routine per fixed step. Any value without
	/// a case only gets the particle speed-up.
	/// </summary>
	public enum AliveType{
		MOVE,		//移動
		TIME,		//時間
		LOOP,		//ループ
		HOMING,		//追尾
		BOOMERANG,	//戻ってくる
		BEAM,		//ビーム
		HATELINE,	//睨みビーム
		DRAGON,		//ドラゴン
	};
	/// <summary>
	/// In GetUnitList each omit mode removes units from the candidate list. OMIT_DEFAULT_UNIT works
	/// the other way round: it keeps only kings, guards and healers.
	/// </summary>
	public enum eOmitType : int {
		NONE,
		OMIT_KING,
		OMIT_SPECIAL,
		OMIT_DEFAULT_UNIT,
		OMIT_KING_AND_MY,
		OMIT_SPECIAL_AND_MY,
		OMIT_MY,
	};
	public enum eSkillExecType : int {
		NONE,
		SetPoisonTime,
		SetSleepTime,
		SetParalysisTime,
		SetConfusionTime,
		SetSpeedDownTime
	}
	public enum eEffectViewSide : int {
		EVERY,
		OPPONENT,
		MY,
	}
	/// <summary>
	/// In GetUnitList, NONE keeps every unit that passes the filters. TARGET keeps only
	/// m_TargetUnit. The RANGE modes measure from m_NowPos. RANGE_WIDTH_AREA tests a box between
	/// the start point and the current point. UNSELECT always returns an empty list.
	/// </summary>
	public enum eUnitSelectType : int {
		NONE,
		TARGET,
		RANGE,
		RANGE_FIRST_TIME,
		RANGE_NEAR,
		RANGE_WIDTH_AREA,
		UNSELECT,
	}
	public enum eTargetType : int {
		NONE,
		MASTER,
		LAND,
		SKY,
	}
	/// <summary>
	/// The mode decides two things: whether MakeSkill fills the m_Common* values from the tap
	/// parameter set, and which SE array PlaySkillSE and PlaySkillLoopSE read.
	/// </summary>
	public enum eSkillMode : int {
		NORMAL,
		TAP,
		DEAD,
	}
	/// <summary>
	/// These values are used directly as indexes 0 to 2 into the three-element SE arrays. The
	/// arrays and this enum must stay the same length.
	/// </summary>
	public enum eSkillSE : int {
		ATTACK,
		LANDING,
		HIT,
	}
	public enum eTeamType : int {
		OPPONENT,
		MY,
		ALL,
	}
	private SkillType				m_SkillType;		//スキルの種類
    private M_SKILL_DATA			m_SkillData;			//マスターデータ
    public Battle_Player			m_Player;			//攻撃側のプレイヤー
    /// <summary>
    /// Most methods dereference this without a check. Skills created without a unit get it later
    /// through SetGimmickInfo or SetSupportUnit.
    /// </summary>
    public Battle_StageUnit			m_StageUnit;			//攻撃側のユニット（generateSkillされたとき以外はnull）
	public int						m_StageUnitID;			//攻撃側のユニットのID
	public Battle_StageUnit			m_SupportUnit;		//補助系の場合の攻撃が当たっている対象
	public int						m_MasterAttack;		//攻撃側のユニットの攻撃力
	public int						m_MasterTapDamage;	//攻撃側のユニットのタップ攻撃力
	/// <summary>
	/// CalcDamage falls back to this copy when the live unit's ID no longer equals m_StageUnitID.
	/// </summary>
	public M_UNIT_PARAM				m_MasterUnitParam;	//宿主のパラメータ計算済み情報
	public Dictionary<int, float>	m_UnitAttribute;	//宿主の攻撃力倍率

	private float					m_SupportLineRate;	//補助系線の接続率
	private float					m_SupportAliveTime;	//補助系線の残り時間

	/// <summary>
	/// Starts true, so FinishExec runs its landing logic once. FinishExec clears it and may set it
	/// again when an effect is not finish-stop.
	/// </summary>
	private bool					m_IsFinishExec = true;		//アニメーション終了後に一度だけ判定するフラグ
	/// <summary>
	/// A value of zero or below means "not moving". The move, homing, beam and hate-line routines
	/// only advance while it is positive. SetTarget makes it positive.
	/// </summary>
	private float					m_MoveSpeed = -1.0f;		//移動量
	private bool					m_IsEnd;					//スキル終了時
	private bool					m_IsAlive = true;			//スキル生存中
    /// <summary>
    /// SyncUpdate resets this to m_Pos_Start at the start of every step, before the update routines
    /// recompute it.
    /// </summary>
    public Vector2					m_NowPos;						// 縦横の位置
    public float					m_HeightOffset;					// 高さのオフセット
	public Vector2					m_FinishPos;					//終了時の座標

    /// <summary>
    /// Move and boomerang routines measure from this fixed origin. The homing and beam routines
    /// overwrite it each step with the new position, so they advance step by step.
    /// </summary>
    public Vector3					m_Pos_Start;					//開始時の座標
    public Battle_StageUnit			m_TargetUnit;					//ターゲットのユニット
	private Vector2					m_MoveVec;						//移動方向
	private float					m_MoveLen;						//開始から終了までの移動量
	private float					m_MoveAdd;						//開始から終了までの移動済み量
    private float					m_Parabora;						//放物線のアレする
    private float					m_BoomerangTime;				//ブーメラン軌道の時間
    private float					m_BoomerangTimeMax;				//ブーメラン軌道の時間最大値
    private float					m_DragonTime;					//ドラゴン軌道の時間
    private float					m_DragonTimeMax;				//ドラゴン軌道の時間最大値
    private float					m_DragonAng;					//ドラゴン軌道の角度
	/// <summary>
	/// Its meaning depends on the alive type. UpdateSkillTime counts it down. FinishExec sets it to
	/// 3 when an effect is not finish-stop. An animator's damage_timing value can replace it.
	/// </summary>
	private float					m_AliveTime;					//生存時間の設定
	private	bool					m_IsLoopEnd;

    /// <summary>
    /// Counts down in ContinuationExec. When it goes below zero a round of periodic hits fires and
    /// the timer is reloaded.
    /// </summary>
    private float					m_DamageTimmingTime;		//継続ダメージの更新時間
	//エフェクト
	private List<EffectObjectInfo>		m_Effect = new List<EffectObjectInfo>();	//表示するエフェクト物

	//サウンド
	public string[]						m_SkillSE			= new string[3] { "", "", "" };
	/// <summary>
	/// These six three-element arrays are indexed by eSkillSE and hold SE ids. An empty string
	/// means "play nothing". GetSkillSE and GetSkillLoopSE fill them only when the skill data's
	/// m_SEPlay is set.
	/// </summary>
	public string[]						m_TapSkillSE		= new string[3] { "", "", "" };
	public string[]						m_DeadSkillSE		= new string[3] { "", "", "" };
	public string[]						m_SkillLoopSE		= new string[3] { "", "", "" };
	public string[]						m_TapSkillLoopSE	= new string[3] { "", "", "" };
	public string[]						m_DeadSkillLoopSE	= new string[3] { "", "", "" };

	//camp
	public Vector2						m_LastTargetPos;//ターゲットが消えた場合の座標

	//ビーム
	private bool						m_ReflectionFlg;	//拡散フラグ
	/// <summary>
	/// Multiplies every beam hit and grows by 0.2 after each one: 1.0, 1.2, 1.4 and so on.
	/// </summary>
	private float						m_BeamHitMagnification = 1.0f;//倍率
	private bool						m_BeamHitFlg;
	private GameObject					m_BeamHitEffect;
	private float						m_BeamHitTiming;

	/// <summary>
	/// While positive, SyncUpdate only counts this down and skips all movement and hit logic. When
	/// it reaches zero, the skill goes to DeleteExec.
	/// </summary>
	private float						m_EndTime;			//終了しても余韻残し用時間
	private bool						m_FadeEnd;			//フェードアウトしてから終了させる場合

	[SerializeField] private GameObject	m_Shadow;			//シャドウ
	/// <summary>
	/// MakeSkill stores the range already multiplied by OneGridSize. It is compared directly with
	/// distances in view coordinates.
	/// </summary>
	private float						m_Range;			//範囲（グリッド単位）
	private Vector3						m_StartTargetPos;	//始点

	/// <summary>
	/// Fixed in MakeSkill from IsMyUnit. IsEffectCreate reads it to decide which side sees each
	/// effect.
	/// </summary>
	private bool			m_IsMySkill;			//自分側のスキルか
	private int				m_TapCount;				//タップ回数
	private float			m_DrainValue;			//敵から奪った生命力
	private	float			m_HpRate = 1.0f;		//体力割合
	/// <summary>
	/// Set on the GUARD skill that SkillExecSetContinuationCost creates. SkillExecGUARD sends the
	/// stored value to this player.
	/// </summary>
	private Battle_Player	m_CostPlusPlayer;		//スキル発動者が行うべき処理に必要なプレイヤー
	private int				m_CostPlusValue;		//スキル発動者が行うべき処理に必要な値

	//ループSEの再生中バッファ
	private SoundPlay		m_SkillLoopSEBuf;
	/// <summary>
	/// One handle per skill mode. This lets PlaySkillLoopSE stop the previous loop of the same
	/// mode, and lets LoppSEAllStop stop them all.
	/// </summary>
	private SoundPlay		m_TapSkillLoopSEBuf;
	private SoundPlay		m_DeadSkillLoopSEBuf;

	//スキルの共通パラメータ
	public float			m_CommonReactionTime;
	/// <summary>
	/// MakeSkill fills these from either the tap or the normal parameters of the casting unit. The
	/// SkillExec* handlers read them in place of per-hit arguments.
	/// </summary>
	public float			m_CommonReactionValue;
	public float			m_CommonDamageTiming;
	public float			m_CommonDamageValue;
	public float			m_CommonKingDamageValue;
	public float			m_CommonKingReactionValue;
	public float			m_CommonAttackBombDamage;
	public float			m_CommonAttackDamageRange;
	public float			m_CommonAttackThrowSpeed;
	public float			m_CommonAttackNockBackPower;

	//ギミックのパラメータ
	public float			m_GimmickDamage;
	/// <summary>
	/// SetGimmickInfo sets these. They drive the floor and iron-ball gimmick handlers, which do not
	/// read the unit's attack values.
	/// </summary>
	public float			m_GimmickNockBack;
	public float			m_GimmickReactionTime;
	public float			m_GimmickReactionValue;
	public float			m_GimmickDamageTiming;
	public float			m_GimmickDamageValue;

	//インターバル管理用リスト
	private List<DamageUnitBuf>	m_DamageUnitBuf = new List<DamageUnitBuf>();

	//管理しているエフェクトを取得
	public GameObject GetEffect(int _no) {
		// Indexes managed effects in the order EffectManageAdd added them. An index past the end
		// returns null; a negative index is not checked.
		if(_no >= m_Effect.Count) {
			return null;
		}
		return m_Effect[_no].m_Object;
	}

	//共通サウンド再生機能
	private void PlaySE(string sound_id) {
		// All sound goes through the owning player, so m_Player must be set before any SE is
		// played.
		m_Player.SoundPlaySE(sound_id);
	}
	public void PlayBTSE(eBTSEID _id) {
		m_Player.PlayBTSE(_id);
	}
	private SoundPlay PlayLoopSE(string sound_id) {
		return m_Player.SoundLoopSE(sound_id);
	}

	//アニメーターのパラメーター名を見つけるメソッド
	public bool IsAnimatorParameter(Animator animator, string find_name) {
		// Linear scan over the animator's parameters by name. Callers use it before GetFloat or
		// SetBool on parameters that only some effect prefabs define.
		int count = animator.parameterCount;
		for(int i=0; i<count; i++) {
			if(animator.GetParameter(i).name == find_name) {
				return true;
			}
		}
		return false;
	}

	//対象データを取得するメソッド
	public List<Battle_StageUnit>	GetUnitList(eTeamType _team_type, eTargetType _targettype, eOmitType _omit_type, eUnitSelectType _select_type){
		//効果反転
		if(m_ReflectionFlg && _team_type != eTeamType.ALL) {
			// A reflected skill swaps MY and OPPONENT, so it now hits the caster's side. ALL is
			// left as it is.
			_team_type = (_team_type == eTeamType.MY) ? eTeamType.OPPONENT : eTeamType.MY;
		}

		//自分が混乱中の場合の対象側を逆転
		if(m_StageUnit != null && m_StageUnit.IsConfusion()) {
			// This runs after the reflection swap, so the two can cancel out. MY becomes OPPONENT
			// through reflection, then MY again through confusion. ALL also becomes OPPONENT here.
			_team_type = (_team_type != eTeamType.OPPONENT) ? eTeamType.OPPONENT : eTeamType.MY;
		}

		List<Battle_StageUnit>		tmp_all;

		//対象を取得
		if(_team_type == eTeamType.ALL) {
			// For ALL, the opponent list is appended to the list GetBattleUnitList returned for
			// the caster's team.
			tmp_all = m_StageUnit.GetPlayer().GetMyTeam().GetBattleUnitList();
			tmp_all.AddRange(m_StageUnit.GetPlayer().GetOpponentTeam().GetBattleUnitList());
		}else {
			if(_team_type == eTeamType.MY) {
				// The single-team lists come from GetBattleUnitListPlusConfusion, not from
				// GetBattleUnitList as in the ALL case.
				tmp_all = m_StageUnit.GetPlayer().GetMyTeam().GetBattleUnitListPlusConfusion();
			}else {
				tmp_all = m_StageUnit.GetPlayer().GetOpponentTeam().GetBattleUnitListPlusConfusion();
			}
		}

		List<Battle_StageUnit>	m_SkillUnit = null;

		//対象を選ばない場合
		if(_select_type == eUnitSelectType.UNSELECT) {
			// UNSELECT returns an empty list, so the finish and periodic handlers run for no unit.
			// Only the per-skill last-exec functions still run.
			m_SkillUnit = new List<Battle_StageUnit>();

		}else
		//指定しない場合
		if( _targettype != eTargetType.NONE ||
			_omit_type != eOmitType.NONE ||
			_select_type != eUnitSelectType.NONE) {
			m_SkillUnit = new List<Battle_StageUnit>();

			// Starts at a very large sentinel so that the first in-range unit always becomes the
			// nearest candidate for RANGE_NEAR.
			float		tmp_len_min = 99999.9f;
			Vector2		tmp_vec;
			Battle_StageUnit	tmp_near_exist_unit = null;

			//幅指定判定用の計算
			Vector2 a = Vector2.Min(m_Pos_Start, m_NowPos);
			Vector2 b = Vector2.Max(m_Pos_Start, m_NowPos);
			// Half of the tap width, in view units, widens the box on x only. For example, with a
			// width of 2 and a grid size of 1, w is 1: the box reaches one unit left and right of
			// the segment's x-range.
			float	w = GetUnitParamCalc().m_TapSkillAttackDamageWidth * AppManager.Instance.OneGridSize * 0.5f;
			a.x -= w;
			b.x += w;

			if(_select_type == eUnitSelectType.RANGE_FIRST_TIME) {
				// The interval timers are aged only when a RANGE_FIRST_TIME query runs, so the
				// interval is measured in queries, not in wall time.
				DamageUnitListUpdate();
			}

			//指定判定
			int		i, cnt = tmp_all.Count;
			for(i = 0; i < cnt; ++i) {
				Battle_StageUnit	unit = tmp_all[i];

				//目標タイプが地上・マスター
				if(_targettype == eTargetType.MASTER) {
					// MASTER skips flying units only when the caster attacks land. Otherwise it
					// allows both.
					if(m_StageUnit.GetAttackType()	== Battle_StageUnit.ATTACK_TYPE.LAND &&
						unit.IsFlyUnit() == true) {
						continue;
					}
				}
				//目標タイプが地上
				if(_targettype == eTargetType.LAND) {
					if(unit.IsFlyUnit() == true) {
						continue;
					}
				}
				//目標タイプが空中
				if(_targettype == eTargetType.SKY) {
					if(unit.IsFlyUnit() != true) {
						continue;
					}
				}
				//除外がキング
				if(_omit_type == eOmitType.OMIT_KING) {
					if(unit.IsKing() == true) {
						continue;
					}
				}
				//除外がスペシャル
				if(_omit_type == eOmitType.OMIT_SPECIAL) {
					if(unit.IsKing() == true || unit.IsGuard() || unit.IsHealer()) {
						continue;
					}
				}
				//除外がキングと自分
				if(_omit_type == eOmitType.OMIT_KING_AND_MY) {
					if( unit.IsKing() == true ||
						unit == m_StageUnit) {
						continue;
					}
				}
				//除外（スペシャル）と自分
				if(_omit_type == eOmitType.OMIT_SPECIAL_AND_MY) {
					if( unit.IsKing() == true ||
						unit.IsGuard() ||
						unit.IsHealer() ||
						unit == m_StageUnit) {
						continue;
					}
				}
				//除外がデフォルト
				if(_omit_type == eOmitType.OMIT_DEFAULT_UNIT) {
					// Keeps only kings, guards and healers; every ordinary unit is skipped.
					if(unit.IsKing() == false && !unit.IsGuard() && !unit.IsHealer()) {
						continue;
					}
				}
				//除外が自分
				if(_omit_type == eOmitType.OMIT_MY) {
					if(unit == m_StageUnit) {
						continue;
					}
				}
				//指定なし
				if(_select_type == eUnitSelectType.NONE) {
					m_SkillUnit.Add(unit);
				}else
				//指定が対象
				if(_select_type == eUnitSelectType.TARGET) {
					if(unit != m_TargetUnit) {
						continue;
					}
					m_SkillUnit.Add(unit);
				}else
				//指定が範囲
				if(_select_type == eUnitSelectType.RANGE) {
					tmp_vec = (Vector2)unit.GetViewPosition() - m_NowPos;
					// The unit's collision size is subtracted, so a large unit is hit earlier.
					// With m_Range 3, a distance of 3.5 and a collision size of 0.6, 3.5 - 0.6 =
					// 2.9 passes.
					if(tmp_vec.magnitude - unit.GetUnitParamCalc().m_HitCollisionSize > m_Range) {
						continue;
					}
					m_SkillUnit.Add(unit);
				}else
				//指定が範囲（インターバルあり）
				if(_select_type == eUnitSelectType.RANGE_FIRST_TIME) {
					// A unit still inside its interval is skipped. A unit that passes is recorded
					// again, so the same unit is hit at most once per m_Interval.
					if(CheckDamageUnitList(unit) == true) {
						continue;
					}
					tmp_vec = (Vector2)unit.GetViewPosition() - m_NowPos;
					if(tmp_vec.magnitude - unit.GetUnitParamCalc().m_HitCollisionSize > m_Range) {
						continue;
					}
					m_SkillUnit.Add(unit);
					AddDamageUnitList(unit);
				}else
				//指定が幅を取った範囲
				if(_select_type == eUnitSelectType.RANGE_WIDTH_AREA) {
					Vector2		view_pos = unit.GetViewPosition();
					tmp_vec = view_pos - m_NowPos;

					// The bounds are strict, so a unit exactly on an edge of the box is not
					// selected. The collision size is not used here.
					if(a.x < view_pos.x && b.x > view_pos.x &&
						a.y < view_pos.y && b.y > view_pos.y) {
						m_SkillUnit.Add(unit);
					}
				}else
				//指定が範囲（一番近い敵）
				if(_select_type == eUnitSelectType.RANGE_NEAR) {
					tmp_vec = (Vector2)unit.GetViewPosition() - m_NowPos;
					float tmp_len = tmp_vec.magnitude - unit.GetUnitParamCalc().m_HitCollisionSize;
					// Keeps the smallest collision-adjusted distance within range. On a tie, the
					// earlier unit in the list wins because the comparison is strict.
					if(tmp_len <= m_Range && tmp_len < tmp_len_min) {
						tmp_len_min = tmp_len;
						tmp_near_exist_unit = unit;
					}
				}
			}
			//指定が範囲（一番近い敵）
			if(	_select_type == eUnitSelectType.RANGE_NEAR &&
				tmp_near_exist_unit != null) {
				m_SkillUnit.Add(tmp_near_exist_unit);
			}
		}else
		{
			// With no target, omit or select filter, the team list itself is returned unfiltered.
			m_SkillUnit = tmp_all;
		}
		return m_SkillUnit;
	}

	//親階層を決めるメソッド
	private Transform GetSkillParentTransform(int _id) {
		// Maps the parent_index from the effect data to a scene node. Index 0 and any unknown
		// index give null, and SkillCreateEffect then uses the stage effect node.
		Transform	ret_par = null;
		{
			switch (_id) {
				case 0://SCREEN
					ret_par	= null;
					break;
				case 1://PLAYER
					ret_par	= this.transform;
					break;
				case 2://UNIT
					ret_par = m_StageUnit.gameObject.transform;
					break;
				case 3://BG
					ret_par = SingletonSceneBase<Scene_Battle>.Instance.GetNode_BackGround().transform;
					break;
				case 4://ZOOM
					ret_par	= SingletonSceneBase<Scene_Battle>.Instance.GetNode_Zoom().transform;
					break;
				case 5://INFO
					ret_par	= SingletonSceneBase<Scene_Battle>.Instance.GetNode_MainCanvasUI().transform;
					break;
			}
		}
		return ret_par;
	}

	//エフェクトの配置を決めるメソッド
	private Vector3 GetSkillCreatePos(EffectInfo _effect_info, Vector3 _target_pos1, Vector3 _target_pos2){
		//演出の生成位置を決める
		int		pos_index = _effect_info.createpos_index;
		// The caller chooses the meaning of the two target positions. MakeSkill passes zero and
		// the start target. Hit effects pass the unit's body and base positions. Landing passes
		// m_NowPos twice.
		Vector3 vec = Vector3.zero;
		switch (pos_index) {
			case 0://ZERO
				vec = Vector3.zero;
				break;
			case 1://STARTPOINT
				vec = m_StartTargetPos;
				break;
			case 2://UNIT_BASE
				vec = m_StageUnit.GetViewPosition();
				break;
			case 3://UNIT_BODY
				Vector3		tmp1 = m_StageUnit.GetViewPosBody();
				vec = new Vector3(tmp1.x, tmp1.y, m_Player.CalcPriorityZ(tmp1.y));
				break;
			case 4://UNIT_BODYOFS
				vec = new Vector3(0, m_StageUnit.GetPosBodyOfs(), 0);
				break;
			case 5://KING_BASE
				vec = m_Player.GetKingViewPosition();
				break;
			case 6://UPDATE_POS
				vec = new Vector3(m_NowPos.x, m_NowPos.y, m_Player.CalcPriorityZ(m_NowPos.y));
				break;
			case 7://TARGET_UNIT
				// TARGET_UNIT and TARGET give the same result: both take the first target
				// position.
				vec = _target_pos1;
				break;
			case 8://TARGET
				vec = _target_pos1;
				break;
			case 9://TARGET_CHILD
				vec = _target_pos2;
				break;
			case 10://TARGET_CHILD_Y
				vec = new Vector3(_target_pos2.x, m_StageUnit.GetViewPosition().y, m_StageUnit.GetViewPosition().z); 
				break;
		}

		//高さのオフセットを設定されていたら
		if(_effect_info.height_offset == true) {
			// m_HeightOffset comes from SetTarget: the target's body offset, or zero when there is
			// no target.
			vec.y += m_HeightOffset;
		}

		return vec;
	}

	//スキルのエフェクトを生成するメソッド
	private GameObject SkillCreateEffect(string _name, Transform _parent, Vector3 _create_pos, float _scale, bool _pos_flg, bool _oneshot_flg, bool _scale_flg, EffectInfo _effect_info){
		AppManager.Instance.AddLog(LogType.EFFECT, "CreateEffect[" + _name + "]");
		//エフェクトのオブジェクトを生成
		GameObject		effect = AppManager.Resource.Scene_Effect(_name);
		// A failed load is only logged. The following lines still use the effect object.
		if(effect == null) {
			Debug.Log("Load failed Effect file : " + _name); 
		}

		//親を設定。無い場合はStageEffectを入れる
		if(_parent == null) {
			// Effects without a parent go under the battle scene's stage effect node.
			_parent = SingletonSceneBase<Scene_Battle>.Instance.GetNode_StageEffect().transform;
		}

		//スケールを1=等倍にする
		if(_scale == 0.0f) {
			// A range of zero would give a zero scale. Zero is treated as 1 here, and the value
			// arrives as m_Range from the callers.
			_scale = 1.0f;
		}
		Util.SetParentAndLayer(effect,_parent.gameObject);

		//直接位置を存在位置に設定
		if(_pos_flg == true) {
			// posset decides whether the computed position is used. Without it, the effect sits at
			// its parent's origin.
			effect.transform.localPosition = _create_pos;
		}else {
			effect.transform.localPosition = new Vector3(0, 0, 0);
		}

		//スケールを調整
		if(_scale_flg == true) {
			effect.transform.localScale = new Vector3(_scale, _scale, _scale);
		}

		//一定時間で削除するフラグの場合は、スクリプトを追加する
		if(_oneshot_flg == true) {
			// Only one-shot effects get Effect_Script attached at creation. Managed effects get it
			// later in DelLoopEffectDelay or when FinishExec fades them out.
			effect.AddComponent<Effect_Script>();
		}

		//再生
		ParticleSystem	particle = effect.GetComponentInChildren<ParticleSystem>();
		if(particle != null) {
			particle.Play();
		}

		//ターゲットの移動に追従させるフラグがたっていたら
		if(_effect_info.continuationPos == 10) {
			// Mode 10 sets the world position, not the local one, to the current skill point with
			// z fixed at -10. This overrides the local position set above.
			Vector3	v	= m_NowPos;
			v.z	= -10.0f;
			effect.transform.position	= v;
		}

		//ターゲットの回転に追従させるフラグがたっていたら
		if(_effect_info.continuationRot == 1) {
			// The rotation modes face the effect along the unit's rotation (1), against the move
			// direction (2) or along it (3). All angles are negated for 1 and 2.
			effect.transform.rotation = Quaternion.Euler(0, 0, -m_StageUnit.GetRotate());
		}
		if(_effect_info.continuationRot == 2) {
			effect.transform.rotation = Quaternion.Euler(0, 0, -Util.Vector2Rot(m_MoveVec));
		}
		if(_effect_info.continuationRot == 3) {
			effect.transform.rotation = Quaternion.Euler(0, 0, +Util.Vector2Rot(m_MoveVec));
		}

		//エフェクトを配置
		return effect;
	}
	//自分のスキルかどうかを判定するメソッド
	public bool IsMyUnit() {
		// A CPU-controlled player never counts as "my side", even when its player number equals
		// the scene's.
		if( m_Player.GetPlayerType() != eGameMode.CPU &&
			SingletonSceneBase<Scene_Battle>.Instance.GetPlayerNo() == m_Player.GetPlayerNo()) {
			return true;
		}
		return false;
	}

	//エフェクト管理リストに追加するメソッド
	public void EffectManageAdd(EffectInfo _effect_info, GameObject _effect)
	{
		//制御情報を生成
		EffectObjectInfo	info = new EffectObjectInfo();

		// Only effects that are registered here are moved, rotated, stopped or deleted by the
		// skill later. Unregistered effects are left alone once created.
		info.m_Object			= _effect;						//エフェクト物
		info.m_ContinuationPos	= _effect_info.continuationPos;	//位置要素をターゲットに追従させるかどうか
		info.m_ContinuationRot	= _effect_info.continuationRot;	//回転要素をターゲットに追従させるかどうか
		info.m_AutoDelete		= _effect_info.auto_delete;		//制御を終了した際、スキル終了時に消去するかどうか
		info.m_FinishStop		= _effect_info.finish_stop;		//アニメーションを停止して待つかどうか

		//管理リストに追加
		m_Effect.Add(info);
	}

	//スキルを生成するメソッド
    public void MakeSkill(SkillType skillType, Battle_StageUnit stageUnit, Vector3 _target_pos, float _range, bool _se_flg = true) {
		// Captures the caster's attack values at creation time. Later damage can still use them if
		// the unit on the stage changes identity. The SE flag lets rapid-fire skills be created
		// silent.
		m_SkillType		= skillType;
        m_Player		= stageUnit.GetPlayer();
        m_StageUnit		= stageUnit;
		if(stageUnit != null) {
			m_StageUnitID		= stageUnit.GetUnitParamCalc().m_UnitID;
			m_MasterAttack		= stageUnit.GetUnitInfo().Attack;
			m_MasterTapDamage	= (int)stageUnit.GetUnitParamCalc().m_TapSkillDamageValue;
			m_MasterUnitParam	= stageUnit.GetUnitParamCalc();
			m_UnitAttribute		= M_COMPATIBILITY_DICT.Instance.GetUnitAttribute(m_StageUnitID);
		}
		m_SupportUnit		= null;
		m_SupportLineRate	= 0.0f;
		m_SupportAliveTime	= 0.0f;

		// The range comes in grid units and is converted to view units once here.
		m_Range							= _range * AppManager.Instance.OneGridSize;
		m_StartTargetPos				= _target_pos;
		m_IsMySkill						= IsMyUnit();

		//スキルマスターデータを引く
		m_SkillData = AppManager.GameData.GetSkillData(m_SkillType);
		// Missing master data is replaced by an empty record with only the skill ID set, so the
		// later loops see the default arrays and flags of that record.
		if(m_SkillData == null) {
			m_SkillData				= new M_SKILL_DATA();
			m_SkillData.m_SkillID	= m_SkillType;
		}
		//生成ログ
		AppManager.Instance.AddLog(LogType.SKILL, "CreateSkill[" + m_StageUnit.GetUnitParamCalc().m_Name_JP + ":" + m_SkillType + "]");


		// One flag switches every common parameter between the tap and the normal set. The bomb
		// damage reads the same field in both branches.
		bool	tapflg		= (m_SkillData.m_eSkillMode == eSkillMode.TAP) ? true : false;
		m_CommonReactionTime			= (tapflg) ? GetUnitParamCalc().m_TapSkillReactionTime				: GetUnitParamCalc().m_SkillReactionTime;
		m_CommonReactionValue			= (tapflg) ? GetUnitParamCalc().m_TapSkillReactionValue				: GetUnitParamCalc().m_SkillReactionValue;
		m_CommonDamageTiming			= (tapflg) ? GetUnitParamCalc().m_TapSkillDamageTiming				: GetUnitParamCalc().m_SkillDamageTiming;
		m_CommonDamageValue				= (tapflg) ? GetUnitParamCalc().m_TapSkillDamageValue				: GetUnitParamCalc().m_SkillDamageValue;
		m_CommonKingDamageValue			= (tapflg) ? GetUnitParamCalc().m_TapSkillDamageValue				: GetUnitParamCalc().m_SkillDamageValue;
		m_CommonKingReactionValue		= (tapflg) ? GetUnitParamCalc().m_TapSkillReactionValue				: GetUnitParamCalc().m_SkillReactionValue;
		m_CommonAttackBombDamage		= (tapflg) ? GetUnitParamCalc().m_SecondAttackBombDamage			: GetUnitParamCalc().m_SecondAttackBombDamage;
		m_CommonAttackDamageRange		= (tapflg) ? GetUnitParamCalc().m_TapSkillAttackDamageRange			: GetUnitParamCalc().m_AttackDamageRange;
		m_CommonAttackThrowSpeed		= (tapflg) ? GetUnitParamCalc().m_TapSkillAttackThrowSpeed			: GetUnitParamCalc().m_AttackThrowSpeed;
		m_CommonAttackNockBackPower		= (tapflg) ? GetUnitParamCalc().m_TapSkillAttackNockBackPower		: GetUnitParamCalc().m_AttackNockBackPower;

		//スキルのSEを取得
		if ((m_StageUnit != null) && _se_flg) {
			// GUARD skills skip SE lookup, so their arrays keep empty strings and play nothing.
			if (skillType != SkillType.GUARD) {
				GetSkillSE();
				GetSkillLoopSE();
			}
		}

		//生成演出の作成
		int			working;
		working = 0;
		for(int cnt=0;cnt < m_SkillData.m_StartEffect.Length; ++cnt) {
			EffectInfo		info = m_SkillData.m_StartEffect[cnt];
			// Filtered-out effects do not count toward working, so the first effect actually
			// created sets the skill position.
			if(IsEffectCreate(info) == false) {
				continue;
			}
			//親を決める
			Transform parent_obj = GetSkillParentTransform(info.parent_index);
			//演出の生成位置を決める
			Vector3 vec = GetSkillCreatePos(info, Vector3.zero, m_StartTargetPos);

			//演出を生成
			GameObject effect = SkillCreateEffect(info.name, parent_obj, vec, m_Range, info.posset, info.oneshot, info.scale, info);

			//自由設定要素
			Animator effect_animator = effect.GetComponent<Animator>();
			// An animator that defines damage_timing overrides m_AliveTime. SetTarget can
			// overwrite it again later through m_AliveTimeType.
			if(effect_animator != null && IsAnimatorParameter(effect_animator, "damage_timing")) {
				m_AliveTime = effect_animator.GetFloat("damage_timing");
			}
			if(info.direct_pos == true) {
				effect.transform.localPosition = vec;
			}
			if(info.manage == true) {
				EffectManageAdd(info, effect);
			}
			// SetPosition also sets m_Pos_Start, so the first start effect fixes the skill's
			// origin until SetTarget changes it.
			if(working == 0) {
				//Battle_StageUnitとの共通位置を設定
				SetPosition(vec);
			}
			working++;
		}

		// The attack-phase SE and loop SE start right after the start effects have been created.
		PlaySkillSE(eSkillSE.ATTACK);		//Play起動音
		PlaySkillLoopSE(eSkillSE.ATTACK);	//ループ再生音

		//放物線軌道を使用する場合
		m_Parabora = m_SkillData.m_Parabora;

		//演出が終わってから削除するフラグ
		m_FadeEnd = m_SkillData.m_FadeEnd;

		//影の調整
		SetShadowEnable(m_SkillData.m_ShadowEnable);
		SetShadowSize(m_SkillData.m_ShadowSize);
	}

	//パラメータ計算済みマスターの取得
	public M_UNIT_PARAM GetUnitParamCalc() { return m_StageUnit.GetUnitParamCalc(); }
	//ユニット情報
	public UNIT_INFO GetUnitInfo() { return m_StageUnit.GetUnitInfo(); }

	//座標設定
    public void SetPosition(Vector3 pos) {
		// The transform position and the logical origin are kept in step. Callers that only move
		// the transform would desynchronise m_NowPos on the next SyncUpdate.
		transform.localPosition = pos;
        m_Pos_Start = pos;
    }
	//座標取得
	public Vector3 GetPosition() {
		return transform.localPosition;
	}

	//移動スキル用の目標座を設定
    public void SetTarget(Battle_StageUnit _target_unit, Vector3 pos, float speed) {
		// The origin is taken from the current transform, which MakeSkill's first effect set. The
		// special skill types below may replace it.
		m_Pos_Start = GetPosition();

		m_TargetUnit = _target_unit;
		if(m_TargetUnit != null) {
			m_LastTargetPos	= m_TargetUnit.GetViewPosition();
			m_HeightOffset	= m_TargetUnit.GetPosBodyOfs();
		}else {
			m_LastTargetPos	= pos;
			m_HeightOffset	= 0.0f;
		}

		Vector2 vec = pos;
		Vector2	start_pos = m_Pos_Start;
		m_MoveVec	= vec - start_pos;
		m_MoveLen	= m_MoveVec.magnitude;
		m_MoveVec	= m_MoveVec.normalized;
		//弾速 = 設定値 ｘ 1グリッド単位 ｘ 「ワールド加速」
		m_MoveSpeed	= speed * AppManager.Instance.OneGridSize * AppManager.Instance.m_ThrowSpeedAdjust;
		m_MoveAdd	= 0.0f;

		//生存時間をここで設定
		switch(m_SkillData.m_AliveTimeType)	{
		// Type 0 gives 1/30 of a second; types 1 to 3 read the skill data, the common reaction
		// time or the tap bomb lifetime. Any other type keeps the previous m_AliveTime.
		case 0:		m_AliveTime	= 1.0f/30.0f;							break;
		case 1:		m_AliveTime	= m_SkillData.m_AliveTime;				break;
		case 2:		m_AliveTime	= m_CommonReactionTime;					break;
		case 3:		m_AliveTime	= GetUnitParamCalc().m_TapSkillBombAliveTime;	break;
		}

		//特殊な処理の場合
		if(m_SkillType == SkillType.EF_TAP_SKILL_COST) {
			// These tap skills start from the caster's base position (or its body position, for
			// the boomerang and the dragons), whatever the current transform is.
			m_Pos_Start	= m_StageUnit.GetViewPosition();
		}
		if(m_SkillType == SkillType.EF_TAP_SKILL_ZANTETSU_KEN) {
			m_Pos_Start	= m_StageUnit.GetViewPosition();
		}
		if(m_SkillType == SkillType.EF_TAP_SKILL_BOOMERANG) {
			// For the boomerang and the dragons, the tap throw-speed value is used as a duration.
			// The matching Update routine counts it down to zero.
			m_BoomerangTimeMax	= GetUnitParamCalc().m_TapSkillAttackThrowSpeed;
			m_BoomerangTime		= m_BoomerangTimeMax;
			m_Pos_Start	= m_StageUnit.GetViewPosBody();
		}
		if(m_SkillType == SkillType.EF_TAP_SKILL_DRAGON1) {
			m_DragonTimeMax	= GetUnitParamCalc().m_TapSkillAttackThrowSpeed;
			m_DragonTime	= m_DragonTimeMax;
			// The five dragon types differ only in this sideways factor. UpdateSkillDragon
			// multiplies it into the lateral offset, so the sign picks the side of the curve.
			m_DragonAng		=  0.7f;
			m_Pos_Start	= m_StageUnit.GetViewPosBody();
		}
		if(m_SkillType == SkillType.EF_TAP_SKILL_DRAGON2) {
			m_DragonTimeMax	= GetUnitParamCalc().m_TapSkillAttackThrowSpeed;
			m_DragonTime	= m_DragonTimeMax;
			m_DragonAng		= -0.7f;
			m_Pos_Start	= m_StageUnit.GetViewPosBody();
		}
		if(m_SkillType == SkillType.EF_TAP_SKILL_DRAGON3) {
			m_DragonTimeMax	= GetUnitParamCalc().m_TapSkillAttackThrowSpeed;
			m_DragonTime	= m_DragonTimeMax;
			m_DragonAng		= -0.3f;
			m_Pos_Start	= m_StageUnit.GetViewPosBody();
		}
		if(m_SkillType == SkillType.EF_TAP_SKILL_DRAGON4) {
			m_DragonTimeMax	= GetUnitParamCalc().m_TapSkillAttackThrowSpeed;
			m_DragonTime	= m_DragonTimeMax;
			m_DragonAng		=  0.3f;
			m_Pos_Start	= m_StageUnit.GetViewPosBody();
		}
		if(m_SkillType == SkillType.EF_TAP_SKILL_DRAGON5) {
			m_DragonTimeMax	= GetUnitParamCalc().m_TapSkillAttackThrowSpeed;
			m_DragonTime	= m_DragonTimeMax;
			m_DragonAng		=  0.0f;
			m_Pos_Start	= m_StageUnit.GetViewPosBody();
		}

		//開始後に一度だけ実行する機能（移動スキルを途中から始める場合に使用）
		for(int cnt = 0; cnt < m_SkillData.m_StartExecFunc.Length; ++cnt) {
			// Each start function receives a null unit argument, which the SkillExec* handlers get
			// as their parameter.
			m_SkillData.m_StartExecFunc[cnt].m_Func.Invoke(this, new object[] { null });
		}

		//終了時の情報を一度だけ登録
		m_NowPos				= m_Pos_Start;
		// m_NowPos is seeded from the origin, and then one full update pass runs at once. A skill
		// whose lifetime ends immediately can finish and be deleted inside SetTarget.
		MoveExec();
		ContinuationExec();
		FinishExec();
		DeleteExec();

		//開始時のヒット演出を生成
		if(m_SkillData.m_StartHitEffect.Length > 0) {
			// Start hit effects use the same unit selection as the damage logic. With
			// RANGE_FIRST_TIME this query also ages and fills the interval list.
			List<Battle_StageUnit> unit_list = GetUnitList(m_SkillData.m_eTargetTeam, m_SkillData.m_eTargetType, m_SkillData.m_eOmitType, m_SkillData.m_eSelectType);
			for(int cnt = 0; cnt < unit_list.Count; ++cnt) {
				Battle_StageUnit		hit_unit = unit_list[cnt];
				for(int num = 0; num < m_SkillData.m_StartHitEffect.Length; ++num) {
					EffectInfo				info = m_SkillData.m_StartHitEffect[num];
					if(IsEffectCreate(info) == false) {
						continue;
					}
					//親を決める
					Transform parent_obj = GetSkillParentTransform(info.parent_index);
					//演出の生成位置を決める
					Vector3 hit_vec = GetSkillCreatePos(info, hit_unit.GetViewPosBody(), hit_unit.GetViewPosition());

					//演出を生成
					SkillCreateEffect(info.name, parent_obj, hit_vec, m_Range, info.posset, info.oneshot, info.scale, info);
				}
			}
		}
    }

	//体力割合と着弾回数を設定する場合
	public void SetAdvanceInfo(float _rate, int _hop_count) {
		// Used by SkillExecTAP_DIVE as the HP rate and the count passed to the spawned clone.
		m_HpRate	= _rate;
		m_TapCount	= _hop_count;
	}

	//敵から奪った生命力
	public void SetDrainInfo(float _value) {
		m_DrainValue	= _value;
	}

	//スキル発動ユニットに送来する情報を保存しておく場合
	public void SetCostPlusPlayer(Battle_Player _player, int _value) {
		// Stores what SkillExecGUARD later sends through PushMessage_PlusCost.
		m_CostPlusPlayer	= _player;
		m_CostPlusValue		= _value;
	}

	//ギミックの情報を設定する場合
	public void SetGimmickInfo(Battle_StageUnit _unit,
								float _damage,
								float _nockBack,
								float _reactionTime,
								float _reactionValue,
								float _damageTiming,
								float _damageValue) {
		// Replaces the owning unit, so gimmick damage is attributed to the given unit while the
		// gimmick values stay separate from the common ones.
		m_StageUnit					= _unit;
		m_GimmickDamage				= _damage;
		m_GimmickNockBack			= _nockBack;
		m_GimmickReactionTime		= _reactionTime;
		m_GimmickReactionValue		= _reactionValue;
		m_GimmickDamageTiming		= _damageTiming;
		m_GimmickDamageValue		= _damageValue;
	}

	//インターバルリストを更新する場合
	public void DamageUnitListUpdate() {
		// Removal is done in a second pass, so the list is not changed while it is being walked.
		// An entry is dropped once its time goes below zero.
		List<DamageUnitBuf>		del_bufs = new List<DamageUnitBuf>();
		for(int cnt = 0; cnt < m_DamageUnitBuf.Count; ++cnt) {
			DamageUnitBuf	buf = m_DamageUnitBuf[cnt];
			buf.m_Time				-= AppManager.Instance.FixedDeltaTime;
			if(buf.m_Time < 0.0f) {
				del_bufs.Add(buf);
			}
		}
		for(int cnt = 0; cnt < del_bufs.Count; ++cnt) {
			m_DamageUnitBuf.Remove(del_bufs[cnt]);
		}
	}

	//インターバルをチェックする場合
	public bool CheckDamageUnitList(Battle_StageUnit _unit) {
		// A unit still in the list is treated as already hit. Matching is by reference.
		for(int cnt = 0; cnt < m_DamageUnitBuf.Count; ++cnt) {
			if(m_DamageUnitBuf[cnt].m_Unit == _unit) {
				return true;
			}
		}
		return false;
	}

	//インターバルリスト登録する場合
	public void AddDamageUnitList(Battle_StageUnit _unit) {
		// Duplicates are ignored, so an existing entry keeps its remaining time and is not reset.
		for(int cnt = 0; cnt < m_DamageUnitBuf.Count; ++cnt) {
			if(m_DamageUnitBuf[cnt].m_Unit == _unit) {
				return;
			}
		}
		DamageUnitBuf		buf = new DamageUnitBuf();
		buf.m_Unit		= _unit;
		// A fresh entry gets the full m_Interval. If FixedDeltaTime were 1/30 and the interval
		// 0.5, the entry would outlast about fifteen more RANGE_FIRST_TIME queries.
		buf.m_Time		= m_SkillData.m_Interval;
		m_DamageUnitBuf.Add(buf);
	}

	private void Awake() {
		// The shadow starts hidden at unit scale, and MakeSkill later applies the values from the
		// skill data. m_Shadow must be assigned in the inspector or these calls fail.
		SetShadowEnable(false);
		SetShadowSize(1.0f);
		m_DamageUnitBuf.Clear();
	}

	private void Start() {

	}

	private void SetShadowEnable(bool enable) {
		// Only the shadow's active state changes; its scale and position are untouched.
		m_Shadow.SetActive(enable);
	}

	private bool IsShadowEnable() {
		return m_Shadow.GetActive();
	}

	private void SetShadowSize(float size) {
		float		scale = size;
		// Only x and y are scaled; z stays 1.
		m_Shadow.transform.localScale	= new Vector3( scale, scale, 1.0f );
	}
	
	private void SetShadowHeight(float h, float z) {
		// The shadow is placed below the skill by the height gained, at a fixed z of 0.3 passed in
		// by the callers.
		m_Shadow.transform.localPosition = new Vector3(0.0f, -h, z);
	}
	
	//補助系リンク情報
	public void SetSupportUnit(Battle_StageUnit _stageUnit, Battle_StageUnit _unit, float _rate, float _time) {
		// Stores the support link's unit, its rate and its remaining time.
		m_StageUnit			= _stageUnit;
		m_SupportUnit		= _unit;
		m_SupportLineRate	= _rate;
		m_SupportAliveTime	= _time;
	}

	//攻撃力属性補正調査用のID
	public int GetAttributeCheckID(Battle_StageUnit _unit) {
		// The default key is the target's root unit ID. Only the two ORIGINAL_UNIT_ID values are
		// used as they are.
		int	ret_id	= _unit.GetUnitInfo().RootUnitID;
		switch(_unit.GetUnitParamCalc().m_UnitID) {
			case (int)ORIGINAL_UNIT_ID.ROOT_ROCKET:		ret_id = (int)ORIGINAL_UNIT_ID.ROOT_ROCKET;	break;
			case (int)ORIGINAL_UNIT_ID.PIZFER_ROCKET:	ret_id = (int)ORIGINAL_UNIT_ID.PIZFER_ROCKET;	break;
		}
		return ret_id;
	}

	//対象ユニット
	public float GetUnitAttribute(Battle_StageUnit _unit, Battle_StageUnit _target_unit) {
		// With both units present, the attacker's own attribute table is used. With only a target,
		// the table captured in MakeSkill is used. With no target the factor is neutral, 1.
		if(_unit != null && _target_unit != null) {
			int	id = GetAttributeCheckID(_target_unit);
			return _unit.GetUnitAttribute(id);
		}
		else if(_target_unit != null) {
			return GetUnitAttribute(_target_unit);
		}
		return 1.0f;
	}

	//対象ユニット
	public float GetUnitAttribute(Battle_StageUnit _target_unit) {
		// A missing table or key gives 1, so unknown pairings leave damage unchanged.
		if(_target_unit != null) {
			int id = GetAttributeCheckID(_target_unit);
			if(m_UnitAttribute != null && m_UnitAttribute.ContainsKey(id) == true) {
				return m_UnitAttribute[id];
			}
		}
		return 1.0f;
	}

	//ダメージの計算
	private float CalcDamage(Battle_StageUnit _unit, int _ori_attack_power, Battle_StageUnit _target_unit, eSkillMode _mode, bool _item_skill_flg) {
		// Builds a float factor from compatibility, attribute, rush and reflection, then applies
		// each later modifier with a cast to int. Rounding down happens at every step.
		float	feature_adjust = 1.0f;
		float	attribute_adjust = 1.0f;

		//設定された攻撃力を対象ユニットと相性で係数を決定
		M_UNIT_PARAM	attack_unit_param = _unit.GetUnitParamCalc();
		// When the unit's current ID differs from the one stored at creation, its feature
		// compatibility is judged by the stored parameters.
		if(m_StageUnitID != _unit.GetUnitParamCalc().m_UnitID) {
			attack_unit_param = m_MasterUnitParam;
		}
		M_UNIT_PARAM	target_unit_param = _target_unit.GetUnitParamCalc();

		if(_mode == eSkillMode.TAP) {
			// Tap skills use the tap compatibility table and every other mode the normal one; both
			// compare the attacker's and the target's feature.
			attribute_adjust *= m_Player.GetTapFeatureCompatibilityRate(attack_unit_param.m_Feature, target_unit_param.m_Feature);
		}else {
			attribute_adjust *= m_Player.GetFeatureCompatibilityRate(attack_unit_param.m_Feature, target_unit_param.m_Feature);
		}
		attribute_adjust *= GetUnitAttribute( _unit, _target_unit );

		//ラッシュフラグがたっていたら
		if(_unit.m_RushAttackFlag) {
			// The rush bonus is used up here: the flag is cleared and the rush timer restarts, so
			// only the next damage calculation gets it.
			attribute_adjust *= _unit.GetUnitParamCalc(). m_SecondAttackReactionValue;
			_unit.m_RushAttackFlag	= false;
			_unit.m_RushTimming		= _unit.GetUnitParamCalc(). m_SecondAttackTiming;
		}
		//反射された場合
		if(m_ReflectionFlg == true) {
			// Reflected projectiles deal 1.5 times the damage, on top of the team swap in
			// GetUnitList.
			attribute_adjust *= 1.5f;
		}

		//コスト別能力値
		float u = SingletonSceneBase<Scene_Battle>.Instance.GetStageUnitAttrRate(attack_unit_param);

		//総合ダメージ値
		int damage_value = (int)(_ori_attack_power
								* u						//コスト別能力値
								* attribute_adjust		//属性相性
								* feature_adjust);		//フィーチャー相性

		//攻撃力アップ状態なら攻撃値にかける
		if(_unit.IsAttackPowerUp() == true) {
			// At this point damage_value is attack × u × attribute, truncated. For example, 100 ×
			// 1.2 × 1.5 gives 180 before the buff and debuff factors.
			damage_value	= (int)(damage_value * _unit.GetAttackPowerUpCorrectValue());
		}

		//攻撃力ダウン状態なら攻撃値にかける
		if(_unit.IsAttackPowerDown() == true) {
			damage_value	= (int)(damage_value * _unit.GetAttackPowerDownCorrectValue());
		}

		//次の攻撃ダメージアップ
		if(	_unit.GetUnitParamCalc().m_SubSkillType == SubSkillType.EF_SUBATTACK_ADDDAMAGE ||
			_unit.IsAddDamage()) {
			// The bonus grows by m_SubSkillReactionValue for each past attack, up to
			// m_SubSkillThreshold. With count 5, threshold 3 and value 0.1, ch becomes 3,
			// add_damage is 1.3, and 180 becomes 234.
			float	add_damage = 1.0f;
			int	ch = _unit.m_OldAttackCount;
			if(ch > _unit.GetUnitParamCalc().m_SubSkillThreshold) {
				ch = (int)_unit.GetUnitParamCalc().m_SubSkillThreshold;
			}
			add_damage += _unit.GetUnitParamCalc().m_SubSkillReactionValue * ch;
			damage_value	= (int)(damage_value * add_damage);
		}

		// 攻撃力増加（パワーアップアイテム）
		damage_value	= (int)(damage_value * _unit.m_PowerupAdj);

		//タップ
		if(_unit.m_AttackInvinciblePower != 1.0f) {
			// The invincible-power multiplier is used once: it is applied, reset to 1, the impact
			// effect is spawned, and the tap knock-back power replaces the common one.
			damage_value	= (int)(damage_value * _unit.m_AttackInvinciblePower);
			_unit.m_AttackInvinciblePower	= 1.0f;

			//エフェクト
			Vector3	pos = _target_unit.GetViewPosBody();
			m_StageUnit.CreateEffectOneShot(null, "tap_hit_impact01a", new Vector3(pos.x, pos.y, m_Player.CalcPriorityZ(pos.y)));
			m_CommonAttackNockBackPower		= m_StageUnit.GetUnitParamCalc().m_TapSkillAttackNockBackPower;
			//元に戻す
			_unit.AttackPowerUpClear();
		}

		//防御力アップ状態なら、被ダメージ値にかける
		if(_target_unit.IsGuardDefence() == true) {
			// Guard defence and defence-up are applied one after the other, so both factors
			// multiply.
			damage_value	= (int)(damage_value * _target_unit.GetGuardDefence());
		}

		//防御力アップ状態なら、被ダメージ値にかける
		if(_target_unit.IsDefenceUp() == true) {
			damage_value	= (int)(damage_value * _target_unit.GetDefenceUp());
		}

		//回避状態ならダメージをなしにする
		if(_target_unit.IsAvoidance() == true) {
			// Avoidance zeroes the damage after all multipliers. The item attack-down amount below
			// is still added afterwards.
			damage_value	= 0;
		}

		//アイテムによる攻撃力ダウン分を加える
		if(_item_skill_flg == true) {
			// Only item skills add the target's item attack-down value, and it is added rather
			// than multiplied.
			if(_target_unit.IsItemAttackDown() == true) {
				damage_value	= (int)(damage_value + _target_unit.GetItemAttackDown());
			}
		}

		AppManager.Instance.AddLog(LogType.DAMAGE, "Damage:" + _unit.GetUnitParamCalc().m_Name_JP + " -> " + _target_unit.GetUnitParamCalc().m_Name_JP + "[" + damage_value + "]");
        return damage_value;
	}
	
	//ビームとか大槌の生存中の機能を消す場合
	public void DelLoopEffect() {
		// Only LOOP and HATELINE skills react. The effects are only deactivated, and the end flags
		// let DeleteExec remove the skill.
		if(m_SkillData.m_eAliveType == AliveType.LOOP || m_SkillData.m_eAliveType == AliveType.HATELINE) {
			m_IsAlive		= false;
			m_IsLoopEnd		= true;
			for(int cnt = 0; cnt < m_Effect.Count; ++cnt) {
				m_Effect[cnt].m_Object.SetActive(false);
			}
		}
	}

	//ビームとか大槌の生存中の機能を消す。エフェクトのみ遅延させる場合
	public void DelLoopEffectDelay(float _time) {
		// Every managed effect must have an Animator; each gets its end flag and, if missing, an
		// Effect_Script.
		for(int cnt = 0; cnt < m_Effect.Count; ++cnt) {
			//終了フラグを立てる
			m_Effect[cnt].m_Object.GetComponent<Animator>().SetBool("end", true);

			//一定時間で削除させる
			if(m_Effect[cnt].m_Object.GetComponent<Effect_Script>() == null) {
				m_Effect[cnt].m_Object.AddComponent<Effect_Script>();
			}
		}
		// Clearing the list leaves these effects outside the skill's control, so SkillDelete will
		// not destroy them.
		m_Effect.Clear();

		// Runs after the clear, so DelLoopEffect only sets the end flags; its deactivate loop
		// finds no effects left.
		DelLoopEffect();
	}

	//移動軌道の場合
	private void UpdateSkillMove() {
		// Straight travel from m_Pos_Start along m_MoveVec. m_MoveAdd holds the distance covered,
		// and an optional parabolic lift is added to the displayed height.
		if(m_MoveSpeed > 0.0f) {
			float	ppp = 0.0f;
			float	p = 0.0f;
			float	pyy = 0.0f;
			float	pp = 0.0f;

			//移動キャンセル速度
			float frame_spd = m_MoveSpeed * AppManager.Instance.FixedDeltaTime;
			//移動量加算
	        m_MoveAdd += frame_spd;

			//規制が始点終点の間だから
			if(m_MoveAdd >= m_MoveLen) {
				// Reaching the end clamps the distance, stops movement and raises the end flags,
				// so FinishExec can run its landing logic in the same pass.
				m_MoveAdd = m_MoveLen;
				m_MoveSpeed = -1;
				m_IsEnd = true;
				m_IsAlive = false;
			}

			// p0 is the current distance and p1 one step ahead. Both are clamped to the full
			// length so the look-ahead never overshoots.
			float	p0 = m_MoveAdd;
			float	p1 = m_MoveAdd + frame_spd;
			if(p1 >= m_MoveLen) {
				p1 = m_MoveLen;
			}

			if(m_MoveLen > 0) {
				//y = SIN（t／get移動済み総距離×180）
				p = p0/m_MoveLen;
				// The sine argument runs from 0 at launch to 180 at arrival; at the halfway point
				// it is 90. A zero-length move skips this, and the lift stays 0.
				ppp = Util.SinEx(p * 180);
				pyy = Util.SinEx((p1/m_MoveLen) * 180);
			}

			//移動と放物線を求める
			m_NowPos = m_Pos_Start;
			// The ground position is rebuilt from the origin each step, so position errors do not
			// add up over time.
			m_NowPos += m_MoveVec * m_MoveAdd;
			m_FinishPos = m_NowPos;

			//影計算用の高さ
			float		h = m_NowPos.y;

			Vector2		add_p = m_Pos_Start;
			float	parabora_scale = 1.0f;
			// With m_ParaboraAdj the arc height is halved and the effects are turned toward the
			// direction of travel.
			if(m_SkillData.m_ParaboraAdj) { parabora_scale = 0.5f; }
			add_p += m_MoveVec * p1;

			//前後の移動を求める
			if(m_SkillData.m_Flicker == true) {
				float	angle_wave = Mathf.PI * 2.0f;
				float	scale = m_MoveAdd / m_MoveLen;
				float	work = 6.0f;
				// The flicker angle swings with ten sine cycles over the flight and turns the
				// look-ahead point. With work 6 it ranges from -9 to +3 degrees.
				pp = Mathf.Sin(angle_wave * scale * 10.0f) * work - (work * 0.5f);
				Vector2	dir = Quaternion.Euler(0, 0, pp) * (add_p - m_NowPos);
				add_p = m_NowPos + dir;
			}

			//計算を合成して、放物線とする
			add_p.y += pyy * m_Parabora * parabora_scale;
			// These two skill types keep their ground position without the arc. Only the
			// look-ahead point gets the lift.
			if(m_SkillType != SkillType.SPECIAL_HIDING &&
				m_SkillType != SkillType.EF_TAP_SKILL_DIVE) {
				m_NowPos.y += ppp * m_Parabora * parabora_scale;
			}

			//設定をして、最終調整
			transform.localPosition = new Vector3(m_NowPos.x, m_NowPos.y + m_HeightOffset, m_Player.CalcPriorityZ(m_NowPos.y));

			//放物線を使う場合は進む方向にオブジェを向ける
			if(m_SkillData.m_ParaboraAdj) {
				// Rotation stops once the move is complete, so the effect keeps its last heading.
				if(m_MoveAdd / m_MoveLen < 1.0f) {
					//目標への方向で向きを指定する
					for(int cnt = 0; cnt < m_Effect.Count; ++cnt) {
						if(m_Effect[cnt].m_Object) {
							m_Effect[cnt].m_Object.transform.rotation = Quaternion.LookRotation(m_NowPos - add_p);
						}
					}
				}

				//影は地面に引っ付くので、調整
				m_NowPos.y		+= 0.2f;
				// The 0.2 lift is added to m_NowPos itself, so the shadow offset computed below
				// includes it.
				transform.localPosition = new Vector3(m_NowPos.x, m_NowPos.y + m_HeightOffset, m_Player.CalcPriorityZ(m_NowPos.y));
			}

			//高さを調整する場合
			if(m_SkillData.m_HeightAdj) {
				//影は地面に引っ付くので、調整
				m_NowPos.y		+= 0.2f;
				// The same 0.2 lift as with m_ParaboraAdj. When both flags are set, the total lift
				// is 0.4.
				transform.localPosition = new Vector3(m_NowPos.x, m_NowPos.y + m_HeightOffset, m_Player.CalcPriorityZ(m_NowPos.y));
			}
			//影を発生
			SetShadowHeight(m_NowPos.y - h, 0.3f);
		}
	}

	//追尾の場合
	private void UpdateSkillHoming() {
		// Each step moves a distance of frame_spd from the last position toward the target, then
		// makes that position the new origin, so the path bends as the target moves.
		if(m_MoveSpeed > 0.0f) {
			float	h = 0.0f;

			//移動キャンセル速度
			float frame_spd	= m_MoveSpeed * AppManager.Instance.FixedDeltaTime;

			Vector2	start = m_Pos_Start;
			Vector2	last;

			//追尾用の移動計算
			if(m_TargetUnit == null) {
				last	= m_LastTargetPos;
			}else {
				last	= m_TargetUnit.GetViewPosition();
				// If the target has moved more than 1.5 times its size beyond its collision radius
				// since the last step, it is dropped and the skill flies to the last known point.
				if((m_LastTargetPos - last).magnitude - m_TargetUnit.GetUnitParamCalc().m_HitCollisionSize
					> m_TargetUnit.GetUnitParamCalc().m_Size * 1.5f) {
					m_TargetUnit	= null;
					last			= m_LastTargetPos;
				}
			}

			//攻撃対象の更新
			m_LastTargetPos	= last;

			Vector2 diff			= last - start;
			float	difflen			= diff.magnitude;
			m_MoveVec	= diff.normalized;

			//相手に辿りついていたら
			if(frame_spd > difflen) {
				frame_spd		= difflen;
				m_MoveAdd		= m_MoveLen;
				m_MoveSpeed		= -1;
				m_IsEnd			= true;
				m_IsAlive		= false;
			}

			//移動と放物線を求める
			m_NowPos = start + m_MoveVec * frame_spd;

			//影計算用の高さ
			h = m_NowPos.y;

			// The new position becomes the next origin, which turns the straight-line step into
			// homing.
			m_Pos_Start	= m_NowPos;

			//設定をして、最終調整
			transform.localPosition = new Vector3(m_NowPos.x, m_NowPos.y + m_HeightOffset, m_Player.CalcPriorityZ(m_NowPos.y));

			//高さを調整する場合
			if(m_SkillData.m_HeightAdj) {
				//影は地面に引っ付くので、調整
				m_NowPos.y		+= 0.2f;
				transform.localPosition = new Vector3(m_NowPos.x, m_NowPos.y + m_HeightOffset, m_Player.CalcPriorityZ(m_NowPos.y));
			}
			//影を発生
			SetShadowHeight(m_NowPos.y - h, 0.3f);

		}
	}

	//ビームの場合
	private void UpdateSkillBeam() {
		// The first managed effect must contain the children beam1_base and beam2_add with
		// LineRenderers. This runs before any check on the target or the effect.
		GameObject	line_obj1   = m_Effect[0].m_Object.transform.Find("beam1_base").gameObject;//元
		GameObject	line_obj2   = m_Effect[0].m_Object.transform.Find("beam2_add").gameObject;	//薄い層
		LineRenderer	line1		= line_obj1.GetComponent<LineRenderer> ();
		LineRenderer	line2		= line_obj2.GetComponent<LineRenderer> ();
		if(m_MoveSpeed > 0.0f) {
			//移動キャンセル速度
			float frame_spd	= m_MoveSpeed * AppManager.Instance.FixedDeltaTime;

			Vector2	start = m_Pos_Start;
			Vector2	last;

			//追尾用の移動計算
			if(m_TargetUnit == null) {
				last	= m_LastTargetPos;
			}else {
				last	= m_TargetUnit.GetViewPosBody();
				if((m_LastTargetPos - last).magnitude - m_TargetUnit.GetUnitParamCalc().m_HitCollisionSize
					> m_TargetUnit.GetUnitParamCalc().m_Size * 1.5f) {
					m_TargetUnit	= null;
					last			= m_LastTargetPos;
				}
			}

			//攻撃対象の更新
			m_LastTargetPos	= last;

			Vector2	diff		= last - start;
			float	difflen		= diff.magnitude;
			m_MoveVec			= diff.normalized;

			//相手に辿りついていたら
			if(frame_spd > difflen) {
				frame_spd		= difflen;
				m_MoveAdd		= m_MoveLen;
				//ターゲットがいなくなった場合のみ、移動をストップす
				if(m_TargetUnit == null) {
					// On arrival the beam keeps its speed while a target exists, so it follows a
					// moving target. It stops only when the target is gone.
					m_MoveSpeed	= -1;
				}
				//ビームが届いていて、相手が有効ならターゲットを相手に移す
				if( m_BeamHitFlg == false && m_TargetUnit != null) {
					// On the first arrival at a live target, the first extended effect is created
					// once as the hit marker, and m_BeamHitFlg starts the damage ticks.
					if(m_SkillData.m_ExtEffect.Length > 0) {
						EffectInfo				info = m_SkillData.m_ExtEffect[0];

						Transform	parent		= GetSkillParentTransform(info.parent_index);
						Vector3		vec			= GetSkillCreatePos(info, m_TargetUnit.GetViewPosBody(), m_TargetUnit.GetViewPosition());
						GameObject	create		= SkillCreateEffect(info.name, parent, vec, m_Range, info.posset, info.oneshot, info.scale, info);
						if(info.manage == true) {
							EffectManageAdd(info, create);
						}
						m_BeamHitEffect		= create;
						m_BeamHitFlg		= true;
					}
				}
				//ビームが届いていて、相手が有効なら相手に配置
				if(m_BeamHitEffect != null && m_TargetUnit != null) {
					m_BeamHitEffect.transform.localPosition	= m_TargetUnit.GetViewPosBody();
				}
			}

			//移動と放物線を求める
			m_NowPos = start + m_MoveVec * frame_spd;
			m_Pos_Start	= m_NowPos;
		}

		//ビーム着弾にあたる場合
		if(m_TargetUnit != null && m_BeamHitFlg == true) {
			//ヒットタイミングを更新
			m_BeamHitTiming	-= AppManager.Instance.FixedDeltaTime;
			// Damage ticks once a second after the timer runs out. The timer starts at zero, so
			// the first tick falls on the first step after the hit.
			if(m_BeamHitTiming < 0.0f) {
				//ダメージ計算
				int		atk			= GetAttackPower(m_StageUnitID, m_StageUnit);
				int		attackvalue = (int)(CalcDamage(m_StageUnit, atk, m_TargetUnit, m_SkillData.m_eSkillMode, m_SkillData.m_ItemSkill) * m_BeamHitMagnification);
				AppManager.Instance.AddLog(LogType.DAMAGE 
										, "ビーム最終Damage:" + m_StageUnit.GetUnitParamCalc().m_Name_JP + " -> " + m_TargetUnit.GetUnitParamCalc().m_Name_JP + "[" + attackvalue + "]");

				m_TargetUnit.SetDamage(attackvalue, true, false, false, true, true, m_StageUnit, m_StageUnitID);
				//次の加算は20%大きくなる
				m_BeamHitMagnification	+= 0.2f;
				// Each tick's damage is CalcDamage times the current magnification, truncated to
				// int.
				m_BeamHitTiming			= 1.0f;
			}
		}

		//攻撃側と相手の距離が離れすぎた場合、攻撃側の攻撃ターゲットを無しにして、消滅
		if(m_StageUnit != null && m_TargetUnit != null && m_BeamHitFlg == true) {
			// When the caster and the target move further apart than the caster's search range,
			// corrected by the collision size, the beam lets go and sends the caster back to its
			// move state.
			float tmp_max_len = m_StageUnit.GetUnitParamCalc().m_AttackSearchRange * AppManager.Instance.OneGridSize;
			Vector2		a = m_StageUnit.GetViewPosition();
			Vector2		b = m_TargetUnit.GetViewPosition();
			Vector2		t = a - b;
			float tmp_len = t.magnitude - m_TargetUnit.GetUnitParamCalc().m_HitCollisionSize;
			if(tmp_len > tmp_max_len) {
				//移動状態に強制的に戻す
				m_StageUnit.m_TargetUnit	= null;
				m_StageUnit.SetMoveState();
				m_TargetUnit				= null;
				m_MoveSpeed					= -1;
			}
		}

		//終了時
		if(m_StageUnit == null || (m_TargetUnit == null && m_MoveSpeed < 0)) {
			// The skill ends when it has no owning unit, or when it has no target and has stopped
			// moving.
			m_IsEnd		= true;
			m_IsAlive	= false;
			return;
		}

		Vector3			vec1	= new Vector3(m_NowPos.x, m_NowPos.y + m_HeightOffset, m_Player.CalcPriorityZ(m_NowPos.y));
		Vector3			vec2	= m_StageUnit.GetViewPosBody();
		//ターゲットがいる場合は、高さをオフセット
		if(m_TargetUnit != null) {
			vec1.y	+= m_TargetUnit.GetPosBodyOfs();
		}
		vec2.y			+= m_StageUnit.GetPosBodyOfs();

		// Both ends of the line get the larger of their two z values, so the line is drawn on one
		// depth plane.
		if(vec1.z > vec2.z) {
			vec2.z	= vec1.z;
		}else {
			vec1.z	= vec2.z;
		}
		Vector3	vec3 = vec1;
		Vector3 vec4 = vec2;

		// The base layer sits 0.3 behind the add layer on z, so the add layer draws on top of it.
		vec1.z += 90.0f;
		vec2.z += 90.0f;
		vec3.z += 89.7f;
		vec4.z += 89.7f;

		if(m_TargetUnit == null) {
			// Without a target, all four points move 10 further back on z.
			vec1.z += 10.0f;
			vec2.z += 10.0f;
			vec3.z += 10.0f;
			vec4.z += 10.0f;
		}

		line1.SetPosition(0, vec1 );
		line1.SetPosition(1, vec2 );
		line2.SetPosition(0, vec3 );
		line2.SetPosition(1, vec4 );
	}
	
	//にらみつけるビームの場合
	private void UpdateSkillHateLine() {
		// Homes in the same way as the beam but deals no damage. Only the first managed effect's
		// beam1_base line is drawn.
		GameObject	line_obj1   = m_Effect[0].m_Object.transform.Find("beam1_base").gameObject;		//元

		LineRenderer	line1		= line_obj1.GetComponent<LineRenderer> ();
		if(m_MoveSpeed > 0.0f) {
			//移動キャンセル速度
			float frame_spd	= m_MoveSpeed * AppManager.Instance.FixedDeltaTime;

			Vector2	start = m_Pos_Start;
			Vector2	last;

			//追尾用の移動計算
			if(m_TargetUnit == null) {
				last	= m_LastTargetPos;
			}else {
				last	= m_TargetUnit.GetViewPosBody();
				if((m_LastTargetPos - last).magnitude - m_TargetUnit.GetUnitParamCalc().m_HitCollisionSize
					> m_TargetUnit.GetUnitParamCalc().m_Size * 1.5f) {
					m_TargetUnit	= null;
					last			= m_LastTargetPos;
				}
			}

			//攻撃対象の更新
			m_LastTargetPos	= last;

			Vector2	diff		= last - start;
			float	difflen		= diff.magnitude;
			m_MoveVec			= diff.normalized;

			//相手に辿りついていたら
			if(frame_spd > difflen) {
				frame_spd		= difflen;
				m_MoveAdd		= m_MoveLen;
				// Arrival here only stops movement. The skill ends through the check below once it
				// has no target, or through DelLoopEffect.
				m_MoveSpeed		= -1;
			}

			//移動と放物線を求める
			m_NowPos = start + m_MoveVec * frame_spd;
			m_Pos_Start	= m_NowPos;
		}

		//終了時
		if(m_StageUnit == null || (m_TargetUnit == null && m_MoveSpeed < 0)) {
			m_IsEnd		= true;
			m_IsAlive	= false;
			return;
		}

		Vector3		vec1	= new Vector3(m_NowPos.x, m_NowPos.y + m_HeightOffset, m_Player.CalcPriorityZ(m_NowPos.y));
		// The caster end is converted to world coordinates through the scene. The target end uses
		// the skill's own computed position.
		Vector3		vec2	= SingletonSceneBase<Scene_Battle>.Instance.GetStageLocalPosToWorld(m_StageUnit.GetViewPosition());

		if(vec1.z > vec2.z) {
			vec2.z	= vec1.z;
		}else {
			vec1.z	= vec2.z;
		}
		// The screen adjustment is subtracted from the target end and added to the caster end.
		vec1	-= SingletonSceneBase<Scene_Battle>.Instance.GetScreenAdj();
		vec2	+= SingletonSceneBase<Scene_Battle>.Instance.GetScreenAdj();

		// Both ends are then forced to z 100, which overrides the alignment done above.
		vec1.z = 100.0f;
		vec2.z = 100.0f;

		line1.SetPosition(1, vec1 );
		line1.SetPosition(0, vec2 );
	}
	
	//戻ってくる軌道の場合
	private void UpdateSkillBoomerang() {
		// The timer counts down from m_BoomerangTimeMax, so p rises from 0 to 1 over the flight.
		m_BoomerangTime	-= AppManager.Instance.FixedDeltaTime;
		if(m_BoomerangTime <= 0.0f) {
			m_BoomerangTime = 0.0f;
			m_IsEnd		= true;
			m_IsAlive	= false;
		}
		// A zero m_BoomerangTimeMax would divide by zero here.
		float	p = 1.0f - (m_BoomerangTime / m_BoomerangTimeMax);
		Vector2	vec = m_Pos_Start;
		Vector2 diff = (Vector2)(m_LastTargetPos - vec);
		float hl = diff.magnitude * 0.5f;
		float	rad = Mathf.PI * 2.0f;
		Vector2	plot = new Vector2(0,0); 
		// Along the target axis the offset is cos(-π + 2πp)·hl + hl. It is 0 at p=0, the full
		// distance 2·hl at p=0.5, and 0 again at p=1, so the skill returns to its origin.
		plot.y	= Mathf.Cos(-Mathf.PI + rad * p) * hl + hl;
		float r = plot.y / (hl*2.0f);
		float sc = 1.0f;
		// The sideways offset is sin(-π + 2πp) times 0.7·hl times (0.5 + r). At p=0.25 this gives
		// r=0.5 and x = -0.7·hl, the widest point of the loop.
		plot.x	= Mathf.Sin(-Mathf.PI + rad * p * sc) * hl * 0.7f * (0.5f + r);
		// The angle is taken with atan2(x, y), measured from the y axis, so rotating by -ang turns
		// the local +y axis toward the target.
		float	ang = (Mathf.Atan2(diff.x, diff.y) * 180.0f / Mathf.PI);
		plot	= Quaternion.Euler(0,0,-ang) * plot;
		m_NowPos	= vec + plot;
		transform.localPosition = new Vector3(m_NowPos.x, m_NowPos.y + m_HeightOffset, m_Player.CalcPriorityZ(m_NowPos.y));
	}
	
	//ドラゴン軌道の場合
	private void UpdateSkillDragon() {
		// The same curve as the boomerang, but p only goes from 0 to 0.5. The flight ends at the
		// target distance and does not come back.
		m_DragonTime	-= AppManager.Instance.FixedDeltaTime;
		if(m_DragonTime <= 0.0f) {
			m_DragonTime = 0.0f;
			m_IsEnd		= true;
			m_IsAlive	= false;
		}
		// At the end, p is 0.5, so the along-axis offset is 2·hl, the full distance to
		// m_LastTargetPos.
		float	p = (1.0f - (m_DragonTime / m_DragonTimeMax)) * 0.5f;
		Vector2	vec = m_Pos_Start;
		Vector2 diff = (Vector2)(m_LastTargetPos - vec);
		float hl = diff.magnitude * 0.5f;
		float	rad = Mathf.PI * 2.0f;
		Vector2	plot = new Vector2(0,0);
		plot.y	= Mathf.Cos(-Mathf.PI + rad * p) * hl + hl;
		float r = plot.y / (hl*2.0f);
		float sc = 1.0f;
		// m_DragonAng replaces the boomerang's fixed 0.7 width. Its sign mirrors the curve and 0
		// gives a straight line.
		plot.x	= Mathf.Sin(-Mathf.PI + rad * p * sc) * hl * m_DragonAng * (0.5f + r);
		float	ang = (Mathf.Atan2(diff.x, diff.y) * 180.0f / Mathf.PI);
		plot	= Quaternion.Euler(0,0,-ang) * plot;
		m_NowPos	= vec + plot;
		transform.localPosition = new Vector3(m_NowPos.x, m_NowPos.y + m_HeightOffset, m_Player.CalcPriorityZ(m_NowPos.y));
	}
	
	//時間生成の場合
	private void UpdateSkillTime() {
		//スキルの生存時間
		if(m_AliveTime > 0.0f) {
			// The countdown stops at zero. An alive time that is already zero or negative ends the
			// skill on its first step.
			m_AliveTime -= AppManager.Instance.FixedDeltaTime;
		}
		if(m_AliveTime <= 0) {
			m_MoveSpeed = -1;
			m_IsEnd = true;
			m_IsAlive = false;
		}
		// The skill stays at its origin. Only z is recomputed from the y position.
		transform.localPosition = new Vector3(m_Pos_Start.x, m_Pos_Start.y, m_Player.CalcPriorityZ(m_Pos_Start.y));
	}
	
	//ループ生成の場合
	private void UpdateSkillLoop() {
		// LOOP skills never end on their own; they wait for DelLoopEffect to set m_IsLoopEnd.
		if(m_IsLoopEnd == true) {
			m_IsEnd			= true;
			m_IsAlive		= false;
		}
	}

	//パーティクルシュミュレーター
	private void ParticleSimulateUpdate() {
		// Above normal game speed, each managed effect's particles are advanced by the extra
		// simulated time; at speed 1 or below the particles run as they are.
		if(SimpleSyncManager.Instance.GetGameSpeed() > 1.0f) {
			for(int cnt = 0; cnt < m_Effect.Count; ++cnt) {
				if(m_Effect[cnt].m_Object == null) {
					continue;
				}
				ParticleSystem		particle = m_Effect[cnt].m_Object.GetComponentInChildren<ParticleSystem>();
				if(particle != null) {
					particle.Simulate( AppManager.Instance.FixedDeltaTime * SimpleSyncManager.Instance.GetGameSpeed(), true, false, true );
				}
			}
		}
	}

	//移動更新
	private void MoveExec() {
		// Called once from SetTarget and then on every SyncUpdate step, before ContinuationExec
		// and FinishExec read the new position and end flags.
		switch(m_SkillData.m_eAliveType) {
		case AliveType.MOVE:		UpdateSkillMove();			break;
		case AliveType.HOMING:		UpdateSkillHoming();		break;
		case AliveType.BOOMERANG:	UpdateSkillBoomerang();		break;
		case AliveType.TIME:		UpdateSkillTime();			break;
		case AliveType.LOOP:		UpdateSkillLoop();			break;
		case AliveType.BEAM:		UpdateSkillBeam();			break;
		case AliveType.HATELINE:	UpdateSkillHateLine();		break;
		case AliveType.DRAGON:		UpdateSkillDragon();		break;
		}
		ParticleSimulateUpdate();
	}

	//ギミックの床のダメージの場合
	public void SkillExecGimmickFloorDamageA(Battle_StageUnit _unit) {
		if(m_Effect.Count > 0) {
			// Floor gimmicks check a bool on the first managed effect's Animator each time they
			// are called. Damage only applies while that bool is set.
			if(m_Effect[0].m_Object.GetComponent<Animator>().GetBool("toge") == true) {
				_unit.SetContinuationDamage(true, 1.0f, m_GimmickDamage, m_StageUnit);
			}
		}
	}
	
	//ギミックの床のダメージの場合
	public void SkillExecGimmickFloorDamageB(Battle_StageUnit _unit) {
		if(m_Effect.Count > 0) {
			if(m_Effect[0].m_Object.GetComponent<Animator>().GetBool("dark") == true) {
				_unit.SetPoisonTime(m_GimmickReactionTime, m_GimmickDamageTiming, m_GimmickDamageValue, m_StageUnit);
				_unit.SetContinuationDamage(true, 1.0f, m_GimmickDamage, m_StageUnit);
			}
		}
	}
	
	//ギミックの床のダメージの場合
	public void SkillExecGimmickFloorDamageC(Battle_StageUnit _unit) {
		if(m_Effect.Count > 0) {
			if(m_Effect[0].m_Object.GetComponent<Animator>().GetBool("hole") == true) {
				// The unit is put into the black-hole state and given a path from its current
				// position to the skill's position.
				_unit.SetStateBlackHole();
				_unit.m_StartPos				= _unit.GetPosition();
				_unit.m_TargetPos				= m_NowPos;
			}
		}
	}
	
	//ギミックの床のダメージの場合
	public void SkillExecGimmickFloorDamageD(Battle_StageUnit _unit) {
		if(m_Effect.Count > 0) {
			if(m_Effect[0].m_Object.GetComponent<Animator>().GetBool("ice") == true) {
				_unit.SetSpeedDownTime(m_GimmickReactionTime, m_GimmickReactionValue);
				_unit.SetContinuationDamage(true, 1.0f, m_GimmickDamage, m_StageUnit);
			}
		}
	}

	//スキルの効果を追加する場合 :m_CommonDamageValue => m_CommonReactionTime
	public void SkillExecSetPoisonTime(Battle_StageUnit _unit) {
		// Poison takes its duration, tick interval and tick damage from the common parameters
		// chosen in MakeSkill.
		_unit.SetPoisonTime(m_CommonReactionTime, m_CommonDamageTiming, m_CommonDamageValue, m_StageUnit);
	}
	
	//ボウガンマルチを単発で実行する
	public void SkillExecMultipleBow(Battle_StageUnit _unit) {
		//弾が１つ以下なら
		if(m_SkillData.m_LinkSkill.Length < 2) {
			// At least two linked skills are needed: the first is fired at once, the second is
			// used for the delayed extra shots.
			Debug.Log("MultipleBow define Error");
			return;
		}

		//最初にかけられたスキルをそのまま設定して投げる
		m_StageUnit.CreateSkill(m_SkillData.m_LinkSkill[0].m_SkillID, m_StageUnit, m_TargetUnit, m_LastTargetPos, m_CommonAttackDamageRange, m_CommonAttackThrowSpeed);

		//追加弾の判定用
		float	range = m_CommonAttackDamageRange * AppManager.Instance.OneGridSize;
		// Four extra shots follow, each with a random delay and scattered around the target. Each
		// axis offset is rand_f32_clamp(0.2r, r) - 0.5r; draws of 0.2r and r give -0.3r and +0.5r.
		for(int cnt = 0; cnt < 4; ++cnt) {
			Vector2	vec = m_LastTargetPos;
			vec.x	+= ssRandom.rand_f32_clamp(range * 0.2f, range) - range * 0.5f;
			vec.y	+= ssRandom.rand_f32_clamp(range * 0.2f, range) - range * 0.5f;
			m_StageUnit.CreateSkillDelay(
				ssRandom.rand_f32_clamp(0.1f, 0.7f),			//発動のウエイト
				m_SkillData.m_LinkSkill[1].m_SkillID,				//スキルの種類
				m_StageUnit,										//生成者
				m_TargetUnit,										//追従ターゲットユニット
				vec,													//目標座標（グリッドベース)
				m_CommonAttackDamageRange,									//攻撃着弾判定範囲（グリッドベース）
				m_CommonAttackThrowSpeed,									//弾速（グリッドベース）
				false);//連射はサウンド再生をカット
		}
	}

	//アイテムのボウガンマルチの場合
	public void SkillExecItemMultipleBow(Battle_StageUnit _unit) {
		//弾が１つ以下なら
		if(m_SkillData.m_LinkSkill.Length < 2) {
			Debug.Log("MultipleBow define Error");
			return;
		}

		//スキルを設定して投げる
		Battle_StageUnit	unit = m_Player.GetKing();
		//キングが死んだ場合は処理しない
		if(unit == null) {
			// The item volley is fired from the king, so a dead king cancels it.
			return;
		}

		Battle_StageSkill	skill = unit.CreateSkill(m_SkillData.m_LinkSkill[0].m_SkillID, unit, m_TargetUnit, m_LastTargetPos, m_CommonAttackDamageRange, m_CommonAttackThrowSpeed);
		// The king fires the first shot, but the shot takes the item owner's identity and attack
		// values, so its damage is calculated as the owner's.
		skill.m_StageUnit					= m_StageUnit;
		skill.m_StageUnitID					= m_StageUnitID;
		skill.m_MasterAttack				= m_MasterAttack;
		skill.m_MasterTapDamage				= m_MasterTapDamage;
		skill.m_MasterUnitParam				= m_MasterUnitParam;
		skill.m_UnitAttribute				= M_COMPATIBILITY_DICT.Instance.GetUnitAttribute(m_StageUnitID);

		//追加弾の判定用
		float	range = m_CommonAttackDamageRange * AppManager.Instance.OneGridSize;
		// Ten delayed extra shots are fired from the king. Unlike the first shot, their attack
		// values are not replaced by the owner's.
		for(int cnt = 0; cnt < 10; ++cnt) {
			Vector2	vec = m_LastTargetPos;
			vec.x	+= ssRandom.rand_f32_clamp(range * 0.2f, range) - range * 0.5f;
			vec.y	+= ssRandom.rand_f32_clamp(range * 0.2f, range) - range * 0.5f;
			unit.CreateSkillDelay(
				ssRandom.rand_f32_clamp(0.1f, 0.7f),			//発動のウエイト
				m_SkillData.m_LinkSkill[1].m_SkillID,				//スキルの種類
				unit,										//生成者
				m_TargetUnit,										//追従ターゲットユニット
				vec,													//目標座標（グリッドベース)
				m_CommonAttackDamageRange,									//攻撃着弾判定範囲（グリッドベース）
				m_CommonAttackThrowSpeed,									//弾速（グリッドベース）
				false);//連射はサウンド再生をカット
		}
	}

	//五連ドラゴンを実行する
	public void SkillExecFiveDragon(Battle_StageUnit _unit) {
		//弾が１つ以下なら
		if(m_SkillData.m_LinkSkill.Length < 1) {
			Debug.Log("FiveDragon define Error");
			return;
		}

		//追加弾の判定用
		float	range = m_CommonAttackDamageRange * AppManager.Instance.OneGridSize;
		// Uses linked skills 0 to 4, so the data needs five entries. The length check above only
		// requires one.
		for(int cnt = 0; cnt < 5; ++cnt) {
			Vector2	vec = m_LastTargetPos;
			vec.x	+= ssRandom.rand_f32_clamp(range * 0.2f, range) - range * 0.5f;
			vec.y	+= ssRandom.rand_f32_clamp(range * 0.2f, range) - range * 0.5f;
			m_StageUnit.CreateSkillDelay(
				ssRandom.rand_f32_clamp(0.01f, 0.1f),			//発動のウエイト
				m_SkillData.m_LinkSkill[cnt].m_SkillID,				//スキルの種類
				m_StageUnit,										//生成者
				m_TargetUnit,										//追従ターゲットユニット
				vec,													//目標座標（グリッドベース)
				m_CommonAttackDamageRange,									//攻撃着弾判定範囲（グリッドベース）
				m_CommonAttackThrowSpeed,									//弾速（グリッドベース）
				false);//連射はサウンド再生をカット
		}
	}

	//スキルの効果を追加する場合
	public void SkillExecSetSleepTime(Battle_StageUnit _unit) {
		_unit.SetSleepTime(m_CommonReactionTime);
	}

	//スキルの効果を追加する場合
	public void SkillExecSetParalysisTime(Battle_StageUnit _unit) {
		_unit.SetParalysisTime(m_CommonReactionTime);
	}

	//スキルの効果を追加する場合
	public void SkillExecSetConfusionTime(Battle_StageUnit _unit) {
		_unit.SetConfusionTime(m_CommonReactionTime);
	}

	public void SkillExecSetItemConfusionTime(Battle_StageUnit _unit) {
		//混乱耐性持ちは弾く
		if(_unit.GetUnitParamCalc().m_ResistanceAttr.HasFlag(ResistanceAttr.CONFUSION)) {
			// Units with confusion resistance take neither the HP cut nor the confusion.
			return;
		}

		//カットする
		float	dmg = _unit.m_HpNow;
		dmg	*= m_CommonReactionValue;
		// The cut is a share of the current HP but never leaves less than 1. For HP 50 and value
		// 0.5 it is 25; for HP 1.5 and value 0.9 it shrinks from 1.35 to 0.5.
		if(_unit.m_HpNow - dmg < 1.0f) {
			dmg	= _unit.m_HpNow - 1.0f;
		}
		_unit.SetDamage(dmg, true, false, false, true, true, m_StageUnit, m_StageUnitID);
		_unit.SetConfusionTime(m_CommonReactionTime);
	}


	//スキルの効果を追加する場合
	public void SkillExecSetSpeedDownTime(Battle_StageUnit _unit)
    {
		_unit.SetSpeedDownTime(m_CommonReactionTime, m_CommonReactionValue);
	}
	//スキルの効果を追加する場合
	public void SkillExecSetStunTime(Battle_StageUnit _unit)
    {
		_unit.SetStunTime(m_CommonReactionTime);
	}

	//ダメージを発生させるメソッド
	public void SkillExecDamageSpearB(Battle_StageUnit _unit) {
		//パーティクルの終了までに時間がかかるので、更新を続ける
		EffectObjectInfo		info	= m_Effect[0];
		if(info.m_Object != null) {
			//パーティクルシステムが生きているか調査
			ParticleSystem			particle = info.m_Object.GetComponentInChildren<ParticleSystem>();

			//アニメーションが終了しているかを見る
			Animator	animator = info.m_Object.GetComponent<Animator>();
			// The start trigger is set only once, and only on effects that have both particles and
			// a start parameter. The damage_timing value then replaces m_AliveTime.
			if(particle != null && animator != null && IsAnimatorParameter(animator, "start") == true) {
				if(animator.GetBool("start") == false) {
					animator.SetBool("start", true);
					if(IsAnimatorParameter(animator, "damage_timing") == true) {
						m_AliveTime = animator.GetFloat("damage_timing");
					}
				}
			}
		}
	}

	//スキルに使われる攻撃力の計算
	public int GetAttackPower(int _master_id, Battle_StageUnit _unit) {
		// The live unit's attack is used while its ID still matches _master_id; otherwise the
		// attack captured at creation is used. Tap mode and the pending tap flag switch to the tap
		// damage.
		int		ret = 0;
		//攻撃する場合は、ステージに残ったユニットの情報を使わずに、開始時に設定したマスター情報を使う
		if(_master_id != _unit.GetUnitParamCalc().m_UnitID) {
			ret	= m_MasterAttack;
		}else {
			ret = m_StageUnit.GetUnitInfo().Attack;
			//もし次のタップ攻撃なら、再計算して出す
			if(m_StageUnit.m_TapAttackAndNockBackFlg == true) {
				ret	= (int)(m_StageUnit.GetUnitParamCalc().m_TapSkillDamageValue);
			}
			//タップスキル攻撃の値を使用する場合はここで差し替える
			if(m_SkillData.m_eSkillMode == eSkillMode.TAP) {
				// The tap-mode check comes last, so tap skills always use the tap damage value
				// when the IDs match.
				ret	= (int)(m_StageUnit.GetUnitParamCalc().m_TapSkillDamageValue);
			}
		}
		//混乱補正
		if(_unit.IsConfusion() == true) {
			// Confusion lowers the attack by the global factor, cast to int.
			ret = (int)(ret * AppGlobalParam.m_ConfusionAdjust);
		}
		return ret;
	}

	//スキルを使わないダメージ発生
	public void SkillExecDamage(Battle_StageUnit _unit) {
		// The standard hit: attack power, full damage calculation, an optional special-unit
		// factor, then knock-back and the sub-skill hook.
		int		atk			= GetAttackPower(m_StageUnitID, m_StageUnit);
		float	attackvalue = CalcDamage(m_StageUnit, atk, _unit, m_SkillData.m_eSkillMode, m_SkillData.m_ItemSkill);

		//たまに、ボス戦で威力が半分
		if(m_SkillData.m_SpecialValue == true) {
			// The special-unit factor applies only to kings, healers and guards, and it reuses
			// m_CommonReactionValue as the multiplier.
			if(_unit.IsKing() == true || _unit.IsHealer() == true || _unit.IsGuard() == true) {
			attackvalue *= m_CommonReactionValue;
			}
		}

		_unit.SetDamage(attackvalue, true, false, false, true, true, m_StageUnit, m_StageUnitID);


		//タップ攻撃で、吹っ飛ばす場合
		if(m_StageUnit.m_TapAttackAndNockBackFlg == true) {
			//マルチショットのエフェクト用SE
			string		tmp_se = m_StageUnit.GetSkillSE(1, 1);
			// An empty SE id means none is set, and nothing plays.
			if(tmp_se != "") {
				PlaySE(tmp_se);
			}

			// A pending tap knock-back uses the tap knock-back power, spawns the impact effect and
			// clears the caster's flag, so it fires only once.
			_unit.SetNockBack(m_StageUnit.GetViewPosition(), m_StageUnit.GetUnitParamCalc().m_TapSkillAttackNockBackPower );

			//エフェクト
			Vector3	pos = _unit.GetViewPosBody();
			m_StageUnit.CreateEffectOneShot(null, "tap_hit_impact01a", new Vector3(pos.x, pos.y, m_Player.CalcPriorityZ(pos.y)));
			m_StageUnit.TapAttackAndNockBackClear();
		}else {
			// Otherwise the common knock-back power applies. CalcDamage may already have replaced
			// it with the tap value.
			_unit.SetNockBack(m_StageUnit.GetViewPosition(), m_CommonAttackNockBackPower );
		}

		//TapスキルならTap攻撃によるスキルが出せるようになる
		if(m_StageUnit != null && m_SkillData.m_eSkillMode == eSkillMode.NORMAL) {
			// Only normal-mode skills enable the sub-skill on the hit unit.
			_unit.SetSubSkill(m_StageUnit);
		}
	}

	//タップボムの場合
	public void SkillExecDamageTapBomb(Battle_StageUnit _unit) {
		// Starts from the tap bomb damage, not the attack stat; the rest of the flow is the same
		// as SkillExecDamage.
		float	attackvalue = m_StageUnit.GetUnitParamCalc().m_TapSkillBombDamage;
		attackvalue = CalcDamage(m_StageUnit, (int)attackvalue, _unit, m_SkillData.m_eSkillMode, m_SkillData.m_ItemSkill);

		//たまに、ボス戦で威力が半分
		if(m_SkillData.m_SpecialValue == true) {
			if(_unit.IsKing() == true || _unit.IsHealer() == true || _unit.IsGuard() == true) {
			attackvalue *= m_CommonReactionValue;
			}
		}

		_unit.SetDamage(attackvalue, true, false, false, true, true, m_StageUnit, m_StageUnitID);
		//タップ攻撃で、吹っ飛ばす場合
		if(m_StageUnit.m_TapAttackAndNockBackFlg == true) {
			//マルチショットのエフェクト用SE
			string		tmp_se = m_StageUnit.GetSkillSE(1, 1);
			if(tmp_se != "") {
				PlaySE(tmp_se);
			}


			//エフェクト
			Vector3	pos = _unit.GetViewPosBody();
			m_StageUnit.CreateEffectOneShot(null, "tap_hit_impact01a", new Vector3(pos.x, pos.y, m_Player.CalcPriorityZ(pos.y)));

			_unit.SetNockBack(m_StageUnit.GetViewPosition(), m_StageUnit.GetUnitParamCalc().m_TapSkillAttackNockBackPower );
			m_StageUnit.TapAttackAndNockBackClear();
		}else {
			_unit.SetNockBack(m_StageUnit.GetViewPosition(), m_CommonAttackNockBackPower );
		}

		//TapスキルならTap攻撃によるスキルが出せるようになる
		if(m_StageUnit != null && m_SkillData.m_eSkillMode == eSkillMode.NORMAL) {
			_unit.SetSubSkill(m_StageUnit);
		}
	}

	//スリープが起動しないタイプ
	public void SkillExecDamageNoWake(Battle_StageUnit _unit) {
		float	attackvalue	= CalcDamage(m_StageUnit, (int)(m_StageUnit.GetUnitInfo().Attack), _unit, m_SkillData.m_eSkillMode, m_SkillData.m_ItemSkill);

		//たまに、ボス戦で威力が半分
		if(m_SkillData.m_SpecialValue == true) {
			if(_unit.IsKing() == true || _unit.IsHealer() == true || _unit.IsGuard() == true) {
			attackvalue *= m_CommonReactionValue;
			}
		}

		// The only difference from SkillExecDamage is the fifth flag, passed as false, and the use
		// of the unit's plain attack stat.
		_unit.SetDamage(attackvalue, true, false, false, true, false, m_StageUnit, m_StageUnitID);
		//タップ攻撃で、吹っ飛ばす場合
		if(m_StageUnit.m_TapAttackAndNockBackFlg == true) {
			//マルチショットのエフェクト用SE
			string		tmp_se = m_StageUnit.GetSkillSE(1, 1);
			if(tmp_se != "") {
				PlaySE(tmp_se);
			}

			//エフェクト
			Vector3	pos = _unit.GetViewPosBody();
			m_StageUnit.CreateEffectOneShot(null, "tap_hit_impact01a", new Vector3(pos.x, pos.y, m_Player.CalcPriorityZ(pos.y)));

			_unit.SetNockBack(m_StageUnit.GetViewPosition(), m_StageUnit.GetUnitParamCalc().m_TapSkillAttackNockBackPower );
			m_StageUnit.TapAttackAndNockBackClear();
		}else {
			_unit.SetNockBack(m_StageUnit.GetViewPosition(), m_CommonAttackNockBackPower );
		}

		//TapスキルならTap攻撃によるスキルが出せるようになる
		if(m_StageUnit != null && m_SkillData.m_eSkillMode == eSkillMode.NORMAL) {
			_unit.SetSubSkill(m_StageUnit);
		}
	}

	//ノックバックが起動しないタイプ
	public void SkillExecDamageNoNockBack(Battle_StageUnit _unit) {
		float	attackvalue	= CalcDamage(m_StageUnit, (int)(m_StageUnit.GetUnitInfo().Attack), _unit, m_SkillData.m_eSkillMode, m_SkillData.m_ItemSkill);

		//たまに、ボス戦で威力が半分
		if(m_SkillData.m_SpecialValue) {
			if(_unit.IsKing() == true || _unit.IsHealer() == true || _unit.IsGuard() == true) {
			attackvalue *= m_CommonReactionValue;
			}
		}

		// Unlike the other damage handlers, there is no else branch: without a pending tap
		// knock-back the hit unit is not pushed.
		_unit.SetDamage(attackvalue, true, false, false, true, true, m_StageUnit, m_StageUnitID);
		//タップ攻撃で、吹っ飛ばす場合
		if(m_StageUnit.m_TapAttackAndNockBackFlg == true) {
			//マルチショットのエフェクト用SE
			string		tmp_se = m_StageUnit.GetSkillSE(1, 1);
			if(tmp_se != "") {
				PlaySE(tmp_se);
			}

			//エフェクト
			Vector3	pos = _unit.GetViewPosBody();
			m_StageUnit.CreateEffectOneShot(null, "tap_hit_impact01a", new Vector3(pos.x, pos.y, m_Player.CalcPriorityZ(pos.y)));

			_unit.SetNockBack(m_StageUnit.GetViewPosition(), m_StageUnit.GetUnitParamCalc().m_TapSkillAttackNockBackPower );
			m_StageUnit.TapAttackAndNockBackClear();
		}

		//TapスキルならTap攻撃によるスキルが出せるようになる
		if(m_StageUnit != null && m_SkillData.m_eSkillMode == eSkillMode.NORMAL) {
			_unit.SetSubSkill(m_StageUnit);
		}
	}

	//死亡時スキルを発動するメソッド
	public void SkillExecDeadDamage(Battle_StageUnit _unit) {
		// The base value is the caster's dead-skill damage. Pending tap knock-back is still used
		// up, but no SE plays.
		float	attackvalue	= CalcDamage(m_StageUnit, (int)(m_StageUnit.GetUnitParamCalc().m_DeadSkillDamageValue), _unit, m_SkillData.m_eSkillMode, m_SkillData.m_ItemSkill);

		//たまに、ボス戦で威力が半分
		if(m_SkillData.m_SpecialValue == true) {
			if(_unit.IsKing() == true || _unit.IsHealer() == true || _unit.IsGuard() == true) {
			attackvalue *= m_CommonReactionValue;
			}
		}

		_unit.SetDamage(attackvalue, true, false, false, true, true, m_StageUnit, m_StageUnitID);

		//タップ攻撃で、吹っ飛ばす場合
		if(m_StageUnit.m_TapAttackAndNockBackFlg == true) {
			//エフェクト
			Vector3	pos = _unit.GetViewPosBody();
			m_StageUnit.CreateEffectOneShot(null, "tap_hit_impact01a", new Vector3(pos.x, pos.y, m_Player.CalcPriorityZ(pos.y)));

			//吹っ飛ばし（全体攻撃も自分のノックバック設定値優先）
			_unit.SetNockBack(m_StageUnit.GetViewPosition(), m_StageUnit.GetUnitParamCalc().m_TapSkillAttackNockBackPower );
			m_StageUnit.TapAttackAndNockBackClear();
		}else {
			_unit.SetNockBack(m_StageUnit.GetViewPosition(), m_CommonAttackNockBackPower );
		}

		//TapスキルならTap攻撃によるスキルが出せるようになる
		if(m_StageUnit != null && m_SkillData.m_eSkillMode == eSkillMode.NORMAL) {
			_unit.SetSubSkill(m_StageUnit);
		}
	}

	//反射データ
	public void SkillExecReflection(Battle_StageUnit _unit) {
		//反射フラグが立っていなくて
		if(m_ReflectionFlg == false) {
			//反射フラグが立っているなら
			if( _unit.GetUnitParamCalc().m_ResistanceAttr.HasFlag(ResistanceAttr.REFLECTION) == true ||
				_unit.IsReflection() == true) {

				//エフェクト
				if(m_SkillData.m_ExtEffect.Length > 0) {
					EffectInfo				info = m_SkillData.m_ExtEffect[0];

					Transform	parent		= GetSkillParentTransform(info.parent_index);
					Vector3		eff_vec		= GetSkillCreatePos(info, _unit.GetViewPosBody(), _unit.GetViewPosition());
					GameObject	create		= SkillCreateEffect(info.name, parent, eff_vec, m_Range, info.posset, info.oneshot, info.scale, info);
					if(info.manage == true) {
						EffectManageAdd(info, create);
					}
				}

				// The reflection happens only once per skill: the flag blocks a second bounce and
				// inverts the team choice and damage from now on.
				m_ReflectionFlg				= true;

				//初期位置として設定
				m_Pos_Start					= m_NowPos;

				//移動情報の更新
				Vector2 diff				= m_LastTargetPos - m_NowPos;
				// Negating y mirrors the rest of the path. A remaining vector of (2, 5) becomes
				// (2, -5), and the movement restarts from the current point.
				diff.y	*= -1.0f;
				float	difflen				= diff.magnitude;
				m_LastTargetPos				= m_NowPos + diff.normalized * difflen;
				Vector2	vec					= m_LastTargetPos;
				Vector2	start				= m_Pos_Start;
				m_MoveVec					= vec - start;
				m_MoveLen					= m_MoveVec.magnitude;
				m_MoveVec					= m_MoveVec.normalized;
				m_MoveAdd					= 0.0f;
			}
		}
	}

	//ドレイン攻撃の場合
	public void SkillExecDrain(Battle_StageUnit _unit) {
		// The drained amount is a share of the target's current HP. For HP 80 and value 0.25, 20
		// is dealt and then healed back through the EF_DRAIN skill.
		float atk	= _unit.m_HpNow * m_CommonReactionValue;

		//エフェクトを流しこむ
		_unit.SetDamage(atk, true, false, false, true, true, m_StageUnit, m_StageUnitID);
		_unit.SetNockBack(m_StageUnit.GetViewPosition(), m_CommonAttackNockBackPower);
		// The drain skill is created with the hit unit as its owner and the caster as its target.
		// SetDrainInfo hands over the amount, which SkillExecDRAIN later heals.
		Battle_StageSkill	skill = m_StageUnit.CreateSkill(SkillType.EF_DRAIN, _unit, m_StageUnit, m_StageUnit.GetViewPosition(), m_CommonAttackDamageRange, m_CommonAttackThrowSpeed);
		skill.SetDrainInfo(atk);
	}

	//対象を無しにする
	public void SkillExecResetTarget(Battle_StageUnit _unit)
    {
		// Clears the caster's own target; the _unit argument is not used.
		m_StageUnit.m_TargetUnit = null;
	}

	//補助スキルによる効果
	public void SkillExecSetAttackPowerUpTime(Battle_StageUnit _unit)
    {
		_unit.SetAttackPowerUpTime(m_CommonReactionTime, m_CommonReactionValue);
	}

	//補助スキルによる効果
	public void SkillExecSetDefencePowerUpTime(Battle_StageUnit _unit)
    {
		_unit.SetDefenceUpTime(m_CommonReactionTime, m_CommonReactionValue);
	}
	//補助スキルによる効果
	public void SkillExecSetAttackPowerUpTimeOneShot(Battle_StageUnit _unit)
    {
		// The same buff as the timed version, but with a fixed 0.2 duration.
		_unit.SetAttackPowerUpTime(0.2f, m_CommonReactionValue);
	}

	//補助スキルによる効果
	public void SkillExecSetStoneTime(Battle_StageUnit _unit)
    {
		_unit.SetStoneTime(m_CommonReactionTime);
	}

	//補助スキルによる効果
	public void SkillExecSetContinuationDamageTime(Battle_StageUnit _unit)
    {
		_unit.SetContinuationDamageTime(m_CommonReactionTime, m_CommonDamageTiming, m_CommonDamageValue, m_StageUnit);
	}

	//補助スキルによる効果
	public void SkillExecSetAttackPowerDownTime(Battle_StageUnit _unit)
    {
		_unit.SetAttackPowerDownTime(m_CommonReactionTime, m_CommonReactionValue);
	}

	//補助スキルによる効果
	public void SkillExecSetTapAttackSpeedUpTime(Battle_StageUnit _unit)
    {
		_unit.SetAttackSpeedUpTime(m_CommonReactionTime, m_CommonReactionValue);
	}

	//補助スキルによる効果
	public void SkillExecSetTapAttackSpeedDownTime(Battle_StageUnit _unit)
    {
		_unit.SetAttackSpeedDownTime(m_CommonReactionTime, m_CommonReactionValue);
	}

	//補助スキルによる効果
	public void SkillExecSetContinuationSpeedUp(Battle_StageUnit _unit)
    {
		_unit.SetContinuationSpeedUp(true, m_CommonReactionValue );
	}

	//補助スキルによる効果
	public void SkillExecSetContinuationSpeedDown(Battle_StageUnit _unit)
    {
		_unit.SetContinuationSpeedDown(true, m_CommonReactionValue);
	}

	//補助スキルによる効果
	public void SkillExecSetContinuationAttackSpeedUp(Battle_StageUnit _unit)
    {
		_unit.SetContinuationAttackSpeedUp(true, m_CommonReactionValue );
	}

	//補助スキルによる効果
	public void SkillExecSetContinuationAttackSpeedDown(Battle_StageUnit _unit)
    {
		_unit.SetContinuationAttackSpeedDown(true, m_CommonReactionValue);
	}

	//補助スキルによる効果
	public void SkillExecSetContinuationAttackPowerUp(Battle_StageUnit _unit)
    {
		_unit.SetContinuationAttackPowerUp(true, m_CommonReactionValue);
	}

	//補助スキルによる効果
	public void SkillExecSetContinuationAttackPowerDown(Battle_StageUnit _unit)
    {
		_unit.SetContinuationAttackPowerDown(true, m_CommonReactionValue);
	}

	//補助スキルによる効果
	public void SkillExecSetAttackSpeedUpTime(Battle_StageUnit _unit)
    {
		_unit.SetAttackSpeedUpTime(m_CommonReactionTime, m_CommonReactionValue);
	}

	//補助スキルによる効果
	public void SkillExecSetAttackSpeedDownTime(Battle_StageUnit _unit)
    {
		_unit.SetAttackSpeedDownTime(m_CommonReactionTime, m_CommonReactionValue);
	}

	//補助スキルによる効果
	public void SkillExecSetMoveSpeedUpTime(Battle_StageUnit _unit)
    {
		_unit.SetSpeedUpTime(m_CommonReactionTime, m_CommonReactionValue);
	}

	//爆発させる場合
	public void SkillExecBomb(Battle_StageUnit _unit) {
		//第一弾のようなスキルにATTACKを列挙しておくことで、
		//まとめてヒットしたユニット全員に適応される
	}

	//第一弾のような、隠れ身スキル
	public void SkillExecHiding(Battle_StageUnit _unit) {
		Battle_Player		player				= m_StageUnit.GetPlayer();
		UNIT_INFO			tmp_unit_inf		= m_StageUnit.GetUnitInfo().CreateSubUnitInfo(null);

		// In the reversed view both coordinates are negated before the unit is spawned. This
		// changes m_NowPos only for the rest of this step.
		if(SingletonSceneBase<Scene_Battle>.Instance.GetReverseFlg()) {
			m_NowPos.x = m_NowPos.x * -1;
			m_NowPos.y = m_NowPos.y * -1;
		}

		//消滅までの時間
		m_EndTime						= 2.0f;
		// Sets a 2-second wind-down; SyncUpdate then only counts it down before deletion.
		m_IsEnd							= false;

		//消滅のエフェクトを生成する
		m_StageUnit.CreateEffectOneShot(null, "warp_out01a", new Vector3(m_NowPos.x, m_NowPos.y, m_Player.CalcPriorityZ(m_NowPos.y)));

		//相手にばれたユニットを生成【召喚方法】
		player.SyncAddStageUnit(tmp_unit_inf.ID, m_NowPos, true, true, 1.0f, 0, true, null, -1);
	}

	//弓の貫通スキル
	public void SkillExecBowThrough(Battle_StageUnit _unit) {

	}


	//リカバリー
	public void SkillExecSetContinuationHeal(Battle_StageUnit _unit) {
		_unit.SetContinuationHeal(true, m_CommonDamageTiming, m_CommonReactionValue);
	}

	//コストプラス機能
	public void SkillExecSetContinuationCost(Battle_StageUnit _unit) {
		//自分の陣地にガードスキルを生成し
		float		y = -6.0f;
		// The guard skill spawns at a fixed y of -6, negated for the BACK field side.
		if(m_Player.GetFieldSide() == eFieldSide.BACK) {
			y *= -1;
		}

		PlaySE("SE_BT_skill_731");
		Battle_StageSkill skill = m_StageUnit.CreateSkill(SkillType.GUARD, _unit, null, new Vector3(0, y, 0), m_CommonAttackDamageRange, m_CommonAttackThrowSpeed);

		//ガードの情報を登録
		skill.SetCostPlusPlayer(m_Player, (int)m_CommonReactionValue);
		// The first effect of the new guard skill must have an Animator; small units switch it
		// with the small flag.
		if(_unit.GetUnitParamCalc().m_SizeType == SizeType.SMALL) {
			skill.GetEffect(0).GetComponent<Animator>().SetBool("small", true);
		}
	}

	public void SkillExecSetContinuationPoison(Battle_StageUnit _unit)
    {
		_unit.SetContinuationPoison(true, m_CommonDamageTiming, m_CommonDamageValue, m_StageUnit);
	}

	//パワーアップアイテム処理用
	public void SkillExecHealTargetClear(Battle_StageUnit _unit) {
		// Clears the heal-target flag on every unit of this player, whichever unit was hit.
		List<Battle_StageUnit>		tmp_unit_list = m_Player.GetBattleUnitList();
		for(int cnt = 0; cnt < tmp_unit_list.Count; ++cnt) {
			tmp_unit_list[cnt].m_HealTargetFlg	= false;
		}
	}

	public void SkillExecSetSigaHeal(Battle_StageUnit _unit) {
		_unit.SetSigaHeal(m_CommonReactionValue);
	}

	//回復
	public void SkillExecSetHeal(Battle_StageUnit _unit) {
		_unit.SetHeal(m_CommonReactionValue);
	}

	//時間回復
	public void SkillExecSetHealTime(Battle_StageUnit _unit) {
		_unit.SetHealTime(m_CommonReactionTime, m_CommonDamageTiming, m_CommonReactionValue);
	}

	//ガードを発動するメソッド
	public void SkillExecGUARD(Battle_StageUnit _unit) {
		// Sends the stored cost to the player recorded by SetCostPlusPlayer. Guards created any
		// other way do nothing.
		Vector3		vec = m_NowPos;
		vec.z	= -10.0f;
		if(m_CostPlusPlayer != null) {
			m_CostPlusPlayer.PushMessage_PlusCost(m_StageUnit.GetViewPosition(), m_CostPlusValue);
		}
	}

	//斬鉄剣を発動するメソッド
	public void SkillExecTAP_ZANTETSU_KEN(Battle_StageUnit _unit) {
		// Halves the current HP, and only when it is at least 2.
		if(_unit.m_HpNow >= 2.0f) {				//一瞬の間は無効
			float		dam = _unit.m_HpNow*0.5f;
			_unit.SetDamage(dam, true, false, false, true, true, m_StageUnit, m_StageUnitID);
		}
	}

	//忍者の術を発動するメソッド
	public void SkillExecTAP_DIVE(Battle_StageUnit _unit) {
		Battle_Player		player				= m_StageUnit.GetPlayer();
		// The clone spawns at the skill's position with the HP rate and count stored by
		// SetAdvanceInfo, then gets the timed attack-up buff.
		UNIT_INFO			tmp_unit_inf		= m_StageUnit.GetUnitInfo().CreateCloneUnitInfo();

		if(SingletonSceneBase<Scene_Battle>.Instance.GetReverseFlg()) {
			m_NowPos.x = m_NowPos.x * -1;
			m_NowPos.y = m_NowPos.y * -1;
		}

		float		hp_rate = m_HpRate;

		Battle_StageUnit		su = player.CmdAddStageUnit(tmp_unit_inf, m_NowPos, false, false, hp_rate, m_TapCount, true, null);

		//エフェクトを流しこむ
		m_StageUnit.CreateEffectOneShot(null, "attack_up01a", su.GetViewPosBody());
		SkillExecSetAttackPowerUpTime(su);
	}

	//スプリンクラースキルの場合
	public void SkillExecTAP_SPRINKLER(Battle_StageUnit _unit) {


	}

	/// <summary>
	/// Heals by the amount that SkillExecDrain stored through SetDrainInfo.
	/// </summary>
	public void SkillExecDRAIN(Battle_StageUnit _unit) {
		//エフェクトを流しこむ
		_unit.SetHeal(m_DrainValue);
	}

	//巡回兵側ニ生成用
	public void SkillExecAPPEAR_ATTACK(Battle_StageUnit _unit) {
		// Spawns a sub-unit copy at the skill position, negated in the reversed view, like
		// SkillExecHiding.
		Battle_Player		player				= m_StageUnit.GetPlayer();
		UNIT_INFO			tmp_unit_inf		= m_StageUnit.GetUnitInfo().CreateSubUnitInfo(null);

		if(SingletonSceneBase<Scene_Battle>.Instance.GetReverseFlg()) {
			m_NowPos.x = m_NowPos.x * -1;
			m_NowPos.y = m_NowPos.y * -1;
		}
		player.SyncAddStageUnit(tmp_unit_inf, m_NowPos, true, true, 1.0f, 0, true, null);
	}

	//足場からのビーム
	public void SkillExecGIMMICK_BEAM(Battle_StageUnit _unit) {

	}

	//鉄球の爆発
	public void SkillExecIronExp(Battle_StageUnit _unit) {
		// The first managed effect's Animator state integer picks which explosion skill to create.
		// Any state outside 1 to 5 falls back to the A explosion.
		int		state = m_Effect[0].m_Object.GetComponent<Animator>().GetInteger("state");
		SkillType	m_SkillType = SkillType.GIMMICK_IRON_BALL_A_EXP;
		switch(state) {
			case 1:		m_SkillType = SkillType.GIMMICK_IRON_BALL_A_EXP;	break;
			case 2:		m_SkillType = SkillType.GIMMICK_IRON_BALL_B_EXP;	break;
			case 3:		m_SkillType = SkillType.GIMMICK_IRON_BALL_C_EXP;	break;
			case 4:		m_SkillType = SkillType.GIMMICK_IRON_BALL_D_EXP;	break;
			case 5:		m_SkillType = SkillType.GIMMICK_IRON_BALL_E_EXP;	break;
		}

		Vector3		vec = new Vector3(m_NowPos.x, m_NowPos.y, SingletonSceneBase<Scene_Battle>.Instance.CalcPriorityZ(m_NowPos.y));
		m_StageUnit.CreateSkill(m_SkillType, m_StageUnit, m_StageUnit, vec, m_Range, 0.0f);
	}

	//鉄球のダメージ
	public void SkillExecGimmickDamageA(Battle_StageUnit _unit) {
		// Gimmick damage ignores the attack calculations and passes 0 as the source unit ID.
		_unit.SetDamage(m_GimmickDamage, true, false, false, true, true, m_StageUnit, 0);
	}
	//鉄球のダメージ
	public void SkillExecGimmickDamageB(Battle_StageUnit _unit) {
		_unit.SetDamage(m_GimmickDamage, true, false, false, true, true, m_StageUnit, 0);
		_unit.SetNockBack(m_NowPos, m_GimmickNockBack);
	}
	//鉄球のダメージ
	public void SkillExecGimmickDamageC(Battle_StageUnit _unit) {
		_unit.SetDamage(m_GimmickDamage, true, false, false, true, true, m_StageUnit, 0);
		_unit.SetSpeedDownTime(m_GimmickReactionTime, m_GimmickReactionValue);
	}
	//鉄球のダメージ
	public void SkillExecGimmickDamageD(Battle_StageUnit _unit) {
		_unit.SetDamage(m_GimmickDamage, true, false, false, true, true, m_StageUnit, 0);
		_unit.SetStunTime(m_GimmickReactionTime);
	}
	//鉄球のダメージ
	public void SkillExecGimmickDamageE(Battle_StageUnit _unit) {
		_unit.SetDamage(m_GimmickDamage, true, false, false, true, true, m_StageUnit, 0);
		_unit.SetPoisonTime(m_GimmickReactionTime, m_GimmickDamageTiming, m_GimmickDamageValue, m_StageUnit);
	}
	//鉄球の爆発
	public void SkillExecIronExpA(Battle_StageUnit _unit) {
		EffectObjectInfo	info = m_Effect[0];
		// Each explosion variant creates its fixed explosion skill at the current position with
		// zero speed and plays its own BTSE.
		Vector3		vec = new Vector3(m_NowPos.x, m_NowPos.y, SingletonSceneBase<Scene_Battle>.Instance.CalcPriorityZ(m_NowPos.y));
		m_StageUnit.CreateSkill(SkillType.GIMMICK_IRON_BALL_A_EXP, m_StageUnit, m_StageUnit, vec, m_Range, 0.0f);
		PlayBTSE(eBTSEID.SE_GMK_ironball_iron_dmg);
	}

	//鉄球の爆発
	public void SkillExecIronExpB(Battle_StageUnit _unit) {
		EffectObjectInfo	info = m_Effect[0];
		Vector3		vec = new Vector3(m_NowPos.x, m_NowPos.y, SingletonSceneBase<Scene_Battle>.Instance.CalcPriorityZ(m_NowPos.y));
		m_StageUnit.CreateSkill(SkillType.GIMMICK_IRON_BALL_B_EXP, m_StageUnit, m_StageUnit, vec, m_Range, 0.0f);
		PlayBTSE(eBTSEID.SE_GMK_ironball_bomb_dmg);
	}

	//鉄球の爆発
	public void SkillExecIronExpC(Battle_StageUnit _unit) {
		EffectObjectInfo	info = m_Effect[0];
		Vector3		vec = new Vector3(m_NowPos.x, m_NowPos.y, SingletonSceneBase<Scene_Battle>.Instance.CalcPriorityZ(m_NowPos.y));
		m_StageUnit.CreateSkill(SkillType.GIMMICK_IRON_BALL_C_EXP, m_StageUnit, m_StageUnit, vec, m_Range, 0.0f);
		PlayBTSE(eBTSEID.SE_GMK_ironball_blizzard_dmg);
	}

	//鉄球の爆発
	public void SkillExecIronExpD(Battle_StageUnit _unit) {
		EffectObjectInfo	info = m_Effect[0];
		Vector3		vec = new Vector3(m_NowPos.x, m_NowPos.y, SingletonSceneBase<Scene_Battle>.Instance.CalcPriorityZ(m_NowPos.y));
		m_StageUnit.CreateSkill(SkillType.GIMMICK_IRON_BALL_D_EXP, m_StageUnit, m_StageUnit, vec, m_Range, 0.0f);
		PlayBTSE(eBTSEID.SE_GMK_ironball_thunder_dmg);
	}

	//鉄球の爆発
	public void SkillExecIronExpE(Battle_StageUnit _unit) {
		EffectObjectInfo	info = m_Effect[0];
		Vector3		vec = new Vector3(m_NowPos.x, m_NowPos.y, SingletonSceneBase<Scene_Battle>.Instance.CalcPriorityZ(m_NowPos.y));
		m_StageUnit.CreateSkill(SkillType.GIMMICK_IRON_BALL_E_EXP, m_StageUnit, m_StageUnit, vec, m_Range, 0.0f);
		PlayBTSE(eBTSEID.SE_GMK_ironball_poison_dmg);
	}

	//スキルを強制的に終了モードにする場合
	private void SetSkillEnd() {
		// Zeroes the lifetime, stops movement and raises both end flags, so FinishExec runs later
		// in the same step.
		m_AliveTime	= 0.0f;
		m_MoveSpeed	= -1;
		m_IsEnd		= true;
		m_IsAlive	= false;
	}

	//エフェクトの座標と回転を発生時にセットさせる
	public void EffectPosRotUpdate() {
		// Runs every step after the periodic damage. It keeps following effects on the unit, on
		// m_NowPos and on the move direction.
		for(int cnt = 0; cnt < m_Effect.Count; ++cnt) {
			EffectObjectInfo	info = m_Effect[cnt];
			// Mode 1 moves the whole skill to the unit. SetPosition also resets m_Pos_Start, so
			// the next step starts from the unit as well.
			if(info.m_ContinuationPos == 1) {
				SetPosition(m_StageUnit.GetViewPosition());
			}
			//ターゲットの移動に追従させるフラグがたっていたら
			if(info.m_ContinuationPos == 10 && info.m_Object) {
				Vector3	v	= m_NowPos;
				v.z	= -10.0f;
				info.m_Object.transform.position	= v;
			}
			//ターゲットの回転に追従させるフラグがたっていたら
			if(info.m_ContinuationRot == 1 && info.m_Object) {
				info.m_Object.transform.rotation = Quaternion.Euler(0, 0, -m_StageUnit.GetRotate());
			}
			if(info.m_ContinuationRot == 2 && info.m_Object) {
				info.m_Object.transform.rotation = Quaternion.Euler(0, 0, -Util.Vector2Rot(m_MoveVec));
			}
		}
	}

	//ユニットへの効果発生更新
	private void ContinuationExec() {
		// Periodic hits fire whenever the timer goes below zero. With m_ContinuationDamageTimming
		// off it reloads to 0 and fires on every step.
		if(m_SkillData.m_ContinuationExec) {
			//一定の浸透でパーティクル座標を変更するためのタイミング
			m_DamageTimmingTime	-= AppManager.Instance.FixedDeltaTime;
			// The timer starts at zero, so the first negative value comes on the first step and
			// the first round fires at once.
			if(m_DamageTimmingTime < 0.0f) {
				for(int cnt = 0; cnt < m_SkillData.m_ContinuationExecInitFunc.Length; ++cnt) {
					m_SkillData.m_ContinuationExecInitFunc[cnt].m_Func.Invoke(this, new object[] { m_StageUnit });
				}

				// The init functions receive the owning unit, not a hit unit, and run once per
				// round even when no unit is selected.
				m_DamageTimmingTime	= (m_SkillData.m_ContinuationDamageTimming == true) ? m_CommonDamageTiming : 0.0f;

				//実際のダメージ処理
				List<Battle_StageUnit> unit_list = GetUnitList(m_SkillData.m_eTargetTeam, m_SkillData.m_eTargetType, m_SkillData.m_eOmitType, m_SkillData.m_eSelectType);
				for(int cnt = 0; cnt < unit_list.Count; ++cnt) {
					Battle_StageUnit		hit_unit = unit_list[cnt];
					// The hit SE plays once for each unit hit, not once per round.
					PlaySkillSE(eSkillSE.HIT);
					for(int num = 0; num < m_SkillData.m_ContinuationExecFunc.Length; ++num) {
						m_SkillData.m_ContinuationExecFunc[num].m_Func.Invoke(this, new object[] { hit_unit });
					}

					//ダメージを受けた際の演出
					for(int num = 0; num < m_SkillData.m_HitEffect.Length; ++num) {
						EffectInfo				info = m_SkillData.m_HitEffect[num];
						// Hit effects must also have continuationExec set to appear here;
						// FinishExec creates them without that check.
						if(IsEffectCreate(info)  == true && info.continuationExec == true) {
							//親を決める
							Transform parent_obj = GetSkillParentTransform(info.parent_index);
							//演出の生成位置を決める
							Vector3 vec = GetSkillCreatePos(info, hit_unit.GetViewPosBody(), hit_unit.GetViewPosition());

							//演出を生成
							SkillCreateEffect(info.name, parent_obj, vec, m_Range, info.posset, info.oneshot, info.scale, info);
						}
					}

					//一人でもかするとそこで停止するので、通常ユニットにダメージを与えても終了になる仕様
					if(m_SkillData.m_ContinuationHitStop == true) {
						// With hit-stop, the first unit processed ends the skill and the remaining
						// units in the list are skipped.
						SetSkillEnd();
						break;
					}
				}
			}
		}

		// Effect following runs even for skills without periodic execution.
		EffectPosRotUpdate();
	}

	//スキルに使われるSE
	private void PlaySkillSE(eSkillSE _mode) {
		// Plays the entry for this phase from the array that matches the skill's mode; an empty id
		// plays nothing.
		string	id = "";
		switch(m_SkillData.m_eSkillMode) {
		case eSkillMode.NORMAL:		id = m_SkillSE[(int)_mode];			break;
		case eSkillMode.TAP:		id = m_TapSkillSE[(int)_mode];		break;
		case eSkillMode.DEAD:		id = m_DeadSkillSE[(int)_mode];		break;
		}
		if(id != "") {
			PlaySE(id);
		}
	}

	//スキルに使われるループSE
	private void PlaySkillLoopSE(eSkillSE _mode) {
		// Each mode has its own loop handle. Starting a loop first stops the one already playing
		// in that mode, so at most three loops can be active.
		string	id = "";
		switch(m_SkillData.m_eSkillMode) {
		case eSkillMode.NORMAL:
			id = m_SkillLoopSE[(int)_mode];
			if(id != "") {
				if(m_SkillLoopSEBuf != null) {
					m_SkillLoopSEBuf.Stop();
				}
				m_SkillLoopSEBuf	= PlayLoopSE(id);
			}
			break;
		case eSkillMode.TAP:
			id = m_TapSkillLoopSE[(int)_mode];
			if(id != "") {
				if(m_TapSkillLoopSEBuf != null) {
					m_TapSkillLoopSEBuf.Stop();
				}
				m_TapSkillLoopSEBuf	= PlayLoopSE(id);
			}
			break;
		case eSkillMode.DEAD:
			id = m_DeadSkillLoopSE[(int)_mode];
			if(id != "") {
				if(m_DeadSkillLoopSEBuf != null) {
					m_DeadSkillLoopSEBuf.Stop();
				}
				m_DeadSkillLoopSEBuf	= PlayLoopSE(id);
			}
			break;
		}
	}

	//スキルに使われるループSEをすべて消す場合
	public void LoppSEAllStop() {
		// Each handle is stopped and cleared, so calling this twice does nothing the second time.
		if(m_SkillLoopSEBuf != null) {
			m_SkillLoopSEBuf.Stop();
			m_SkillLoopSEBuf = null;
		}
		if(m_TapSkillLoopSEBuf != null) {
			m_TapSkillLoopSEBuf.Stop();
			m_TapSkillLoopSEBuf = null;
		}
		if(m_DeadSkillLoopSEBuf != null) {
			m_DeadSkillLoopSEBuf.Stop();
			m_DeadSkillLoopSEBuf = null;
		}
	}

	//スキルに使われるSE取得
	private void GetSkillSE() {
		// The first argument selects normal, tap or dead and the second the phase, matching the
		// layout of the arrays.
		if(m_SkillData.m_SEPlay) {
			m_SkillSE[0]		= m_StageUnit.GetSkillSE(0, 0);
			m_SkillSE[1]		= m_StageUnit.GetSkillSE(0, 1);
			m_SkillSE[2]		= m_StageUnit.GetSkillSE(0, 2);

			m_TapSkillSE[0]		= m_StageUnit.GetSkillSE(1, 0);
			m_TapSkillSE[1]		= m_StageUnit.GetSkillSE(1, 1);
			m_TapSkillSE[2]		= m_StageUnit.GetSkillSE(1, 2);

			m_DeadSkillSE[0]	= m_StageUnit.GetSkillSE(2, 0);
			m_DeadSkillSE[1]	= m_StageUnit.GetSkillSE(2, 1);
			m_DeadSkillSE[2]	= m_StageUnit.GetSkillSE(2, 2);
		}
	}

	//スキルに使われるループSE取得
	private void GetSkillLoopSE() {
		if(m_SkillData.m_SEPlay) {
			m_SkillLoopSE[0]	= m_StageUnit.GetSkillLoopSE(0, 0);
			m_SkillLoopSE[1]	= m_StageUnit.GetSkillLoopSE(0, 1);
			m_SkillLoopSE[2]	= m_StageUnit.GetSkillLoopSE(0, 2);

			m_TapSkillLoopSE[0]	= m_StageUnit.GetSkillLoopSE(1, 0);
			m_TapSkillLoopSE[1]	= m_StageUnit.GetSkillLoopSE(1, 1);
			m_TapSkillLoopSE[2]	= m_StageUnit.GetSkillLoopSE(1, 2);

			m_DeadSkillLoopSE[0]	= m_StageUnit.GetSkillLoopSE(2, 0);
			m_DeadSkillLoopSE[1]	= m_StageUnit.GetSkillLoopSE(2, 1);
			m_DeadSkillLoopSE[2]	= m_StageUnit.GetSkillLoopSE(2, 2);
		}
	}

	//フィルタリングのチェック
	public bool IsEffectCreate(EffectInfo _effect_info) {
		//無所属なら、常に生成する
		if(_effect_info.e_side == eEffectViewSide.EVERY) {
			// EVERY shows on both sides. MY shows only for the local player's own skills, and
			// OPPONENT only for the other side's skills.
			return true;
		}
		//味方で自分の所属がマイ
		if(m_IsMySkill && (_effect_info.e_side == eEffectViewSide.MY) ) {
			return true;
		}
		//味方で自分の所属が相手
		if(m_IsMySkill == false && (_effect_info.e_side == eEffectViewSide.OPPONENT) ) {
			return true;
		}
		//上記以外は生成しない
		return false;
	}

	//終了時の処理
	private void FinishExec() {

		// Runs once when the end flag first goes up. The guard flag is cleared right away and set
		// again below by any effect that is not finish-stop.
		if(m_IsEnd == true && m_IsFinishExec) {
			//移動を停止
    		m_MoveSpeed = -1;
			//生存を停止
			m_IsAlive	= false;
			m_IsFinishExec = false;

			//エフェクトのタイプによって、調整を行う
			for(int cnt = 0; cnt < m_Effect.Count; ++cnt) {
				EffectObjectInfo		info = m_Effect[cnt];
				if(info.m_Object != null) {
					if(info.m_FinishStop == true) {
						ParticleSystem		particle = info.m_Object.GetComponentInChildren<ParticleSystem>();

						//アニメーションが終了しているかを見る
						Animator	animator = info.m_Object.GetComponent<Animator>();
						if(particle != null && animator != null) {
							// Finish-stop effects play their end animation and lose auto-delete,
							// so SkillDelete leaves them in place.
							info.m_AutoDelete = false;
							animator.enabled = true;

							//停止中
							if(IsAnimatorParameter(animator, "end") == true) {
								animator.SetBool("end", true);
							}
						}
					}else {
						// A managed effect that is not finish-stop clears the end flag and sets a
						// 3-second lifetime, but this call still goes on with the hit logic below.
						m_IsFinishExec = true;
						m_IsEnd = false;
						m_AliveTime = 3.0f;
					}
				}
			}


			//ダメージ計算
			List<Battle_StageUnit> unit_list = GetUnitList(m_SkillData.m_eTargetTeam, m_SkillData.m_eTargetType, m_SkillData.m_eOmitType, m_SkillData.m_eSelectType);
			// Landing targets are selected before any landing effects or sounds, using the same
			// selection as the periodic hits.
			PlaySkillSE(eSkillSE.LANDING);
			PlaySkillLoopSE(eSkillSE.LANDING);

			//揺れが設定されている場合
			if(m_SkillData.m_Tremor > 0.0f) {
				// Any positive tremor value gives the same fixed 0.1 shake.
				m_Player.GetScene().SetTremor(0.1f);
			}

			//着弾の演出
			for(int cnt = 0; cnt < m_SkillData.m_LandingEffect.Length; ++cnt) {
				EffectInfo				info = m_SkillData.m_LandingEffect[cnt];
				if(IsEffectCreate(info) == true) {
					//親を決める
					Transform parent_obj = GetSkillParentTransform(info.parent_index);
					//演出の生成位置を決める
					Vector3 vec = GetSkillCreatePos(info, m_NowPos, m_NowPos);

					//演出を生成
					SkillCreateEffect(info.name, parent_obj, vec, m_Range, info.posset, info.oneshot, info.scale, info);
				}
			}

			//当たった相手に着弾演出
			for(int cnt = 0; cnt < unit_list.Count; ++cnt) {
				Battle_StageUnit		hit_unit = unit_list[cnt];
				PlaySkillSE(eSkillSE.HIT);

				//設定されたダメージを与える
				for(int num = 0; num < m_SkillData.m_FinishExecFunc.Length; ++num) {
					// Each finish function is called with the unit that was hit, in data order,
					// before that unit's hit effects are created.
					m_SkillData.m_FinishExecFunc[num].m_Func.Invoke(this, new object[] { hit_unit });
				}

				//ダメージを受けた際の演出
				for(int num = 0; num < m_SkillData.m_HitEffect.Length; ++num) {
					EffectInfo				info = m_SkillData.m_HitEffect[num];
					if(IsEffectCreate(info) == true) {
						//親を決める
						Transform parent_obj = GetSkillParentTransform(info.parent_index);
						//演出の生成位置を決める
						Vector3 vec = GetSkillCreatePos(info, hit_unit.GetViewPosBody(), hit_unit.GetViewPosition());

						//演出を生成
						SkillCreateEffect(info.name, parent_obj, vec, m_Range, info.posset, info.oneshot, info.scale, info);
					}
				}
			}
			//スキルの設定した最後の効果を実行する場合
			for(int cnt = 0; cnt < m_SkillData.m_LastExecFunc.Length; ++cnt) {
				// The last-exec functions run once with the owning unit, after all units have been
				// hit.
				m_SkillData.m_LastExecFunc[cnt].m_Func.Invoke(this, new object[] { m_StageUnit });
			}

			//次にスキルが生成せれる場合
			for(int cnt = 0; cnt < m_SkillData.m_NextLinkSkill.Length; ++cnt) {
				// Follow-up skills inherit the target, the last known target point and the common
				// range and speed.
				m_StageUnit.CreateSkill(m_SkillData.m_NextLinkSkill[cnt].m_SkillID, m_StageUnit, m_TargetUnit, m_LastTargetPos, m_CommonAttackDamageRange, m_CommonAttackThrowSpeed);
			}

			//発動後、残像を残して終了したい意外の場合
			if(m_FadeEnd) {
				// With fade-end, the skill waits 2 seconds in SyncUpdate while the managed effects
				// play their end animation. Each of those effects must have an Animator.
				m_EndTime		= 2.0f;
				m_IsEnd			= false;

				//フェードアウトしてから、削除のラメ
				for(int cnt = 0; cnt < m_Effect.Count; ++cnt) {
					m_Effect[cnt].m_Object.GetComponent<Animator>().SetBool("end", true);
					if(m_Effect[cnt].m_Object.GetComponent<Effect_Script>() == null) {
						m_Effect[cnt].m_Object.AddComponent<Effect_Script>();
					}
				}
			}
		}
	}

	//消滅させる場合
	public void SkillDelete() {
		// Destroys only auto-delete effects. When a player exists it removes the skill; otherwise
		// the skill destroys its own object.
		AppManager.Instance.AddLog(LogType.SKILL, "DeleteSkill[" + m_SkillType + "]");

		for(int cnt = 0; cnt < m_Effect.Count; ++cnt) {
			EffectObjectInfo		info = m_Effect[cnt];
			if(info.m_AutoDelete == true) {
				Destroy(info.m_Object);
			}
		}

		//ループSEを消す
		LoppSEAllStop();

		// The player is asked to remove this skill instead of destroying it directly.
		if(m_Player != null) {
			m_Player.DelStageSkill(this);
		}else {
			Destroy(gameObject);
		}
	}

	//スキルを削除させるタイミング
	private void DeleteExec() {
		// alive stays true unless some active managed effect still has a living particle system.
		if(m_IsEnd) {
			bool	alive = true;
			for(int cnt = 0; cnt < m_Effect.Count; ++cnt) {
				EffectObjectInfo		info = m_Effect[cnt];
				if(info.m_Object != null && info.m_Object.GetActive()) {
					//生存確認
					ParticleSystem		particle = info.m_Object.GetComponentInChildren<ParticleSystem>();
					if(particle != null && particle.IsAlive() == true) {
						alive = false;
					}
				}
			}
			// Appear-attack skills are deleted as soon as they end, whatever their particles are
			// doing.
			if(m_SkillType == SkillType.SPECIAL_APPEAR_ATTACK) {
				if(m_IsEnd == true) {
					SkillDelete();
				}
			}else {
				// This test already covers every case where m_IsAlive is false or no particle is
				// still playing. Otherwise the loop-end flag decides.
				if(alive == true || m_IsAlive == false) {
					SkillDelete();
				}else if(m_IsLoopEnd == true) {
					SkillDelete();
				}else if(m_IsEnd == true && alive) {
					SkillDelete();
				}
			}
		}
	}

	/// <summary>
	/// This is the per-step entry point. It always returns true, even on the step in which the
	/// skill deletes itself.
	/// </summary>
	public bool SyncUpdate () {
		SingletonSceneBase<Scene_Battle>.Instance.StepLog("Skill Log [ " + m_SkillType + " ]");

		//終了フラグを毎回クリアしておく
		m_NowPos	= m_Pos_Start;
		// The end flag is cleared each step, so only the routines of the current step can trigger
		// finish and delete.
		m_IsEnd		= false;

		//スキル終了時のソフト側後処理専用
		if(m_EndTime > 0.0f) {
			// During the wind-down the movement, periodic and landing logic is skipped. When the
			// timer expires, only DeleteExec runs.
			m_EndTime -= AppManager.Instance.FixedDeltaTime;
			if(m_EndTime <= 0.0f) {
				m_IsEnd = true;
				DeleteExec();
			}
		}else {
			//まずは移動処理
			MoveExec();
			//移動処理に伴い、ユニットにダメージを与える処理
			ContinuationExec();
			//着弾時の演出
			FinishExec();
			//削除タイミング
			DeleteExec();
		}

        return true;
    }
}
