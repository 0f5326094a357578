/*
 * Defines a unit's master parameters and a keyed table of them loaded from the server.
 * ResponseJson parses the table JSON, and InitList fills a dictionary keyed by m_UnitID while
 * building a bit set of the feature types present. Lookups, counts and index-based walks then read
 * that dictionary. M_UNIT_PARAM itself adds classification checks, localized text lookups and
 * reflection helpers that read a field by name; the sub-unit level calculation uses these with the
 * skill-up status table.
 */
using System.Collections.Generic;
using UnityEngine;

//=================================================================
[System.Serializable]
public class M_UNIT_PARAM
{
	// Names for DisposeType values
	public static class eDisposeType
	{
		/// <summary>
		/// Lets code write the value as M_UNIT_PARAM.eDisposeType.TITLE; TITLE is the only value
		/// given this alias.
		/// </summary>
		public const DisposeType TITLE = DisposeType.TITLE;
	}

	public int m_UnitID;
	public int m_SubUnitID;
	public string m_Name_JP = "****";
	public string m_Name_EN = "****";
	public int m_ClassID;
	public int m_StageID;
	public PersonalityType m_PersonalityType;
	public DisposeType m_DisposeType;
	public FeatureType m_Feature;
	public int m_PTN_ID_Class;
	public int m_PTN_ID_Level;
	public int m_PTN_ID_Skill;
	/// <summary>
	/// GetUnitMax counts a unit only when AppDateTime.CheckInTime_FromString accepts this value.
	/// </summary>
	public string m_OpenDatetime = string.Empty;

	public UnitType m_UnitType;
	public int m_BossUnit;
	public int m_KingUnit;
	/// <summary>
	/// IsTowerUnit tests for exactly 1, whereas IsBoss and IsKing treat any nonzero value in their
	/// fields as set.
	/// </summary>
	public int m_TowerUnit;
	public int m_AttackNearEnemyResearch;							// 近い敵を優先して攻撃するか
	public int m_Cost;
	public int m_PutCount;
	/// <summary>
	/// GetSpriteSize returns this value either as is or doubled, depending on a player option.
	/// </summary>
	public float m_Size;                                            // 基準100
	public float m_Weight;                                          // 基準100
	public float m_CollisionSize;                                   // 基準1.0
	public float m_HitCollisionSize;                                // 基準1.0

	public SizeType m_SizeType;
	public StatePosType m_StatePosType;
	public MoveType m_MoveType;
	public float m_WindSensitive;                                   // 基準100%
	public float m_MoveSpeed;                                       // 1秒間の移動距離 基準 1.75f
	public float m_MoveWaitTime;                                    // 0.0f
	public int m_HPMaster;
	public float m_LifeSub;
	public float m_LifeSubTimming;

	// 受動スキル
	public SkillType m_SkillType;                                   // SkillType
	public float m_SkillReactionValue;
	public float m_SkillReactionTime;
	public float m_SkillContinuationTime;
	public float m_SkillDamageTiming;
	public float m_SkillDamageValue;

	public AttackType m_AttackType;                                 // AttackType 攻撃方法
	public int m_AttackPower;                                       // 攻撃力 基準 20
	public float m_AttackSpeed;                                     // 基準 1.0秒
	public float m_KingRange = 3.0f;                                // キングユニット被ダメージ距離
	public float m_AttackSearchRange;                               // 基準 3.0
	public float m_AttackRange;                                     // 攻撃範囲（何マス前まで攻撃できるか）0.01=1マス, 射程 基準1.0f
	public float m_AttackAnimTime = 1.0f;                           // 基準 1.0
	public float m_AttackDamageRange;                               // ダメージ判定 基準2.9
	public float m_AttackThrowSpeed;                                // 投擲速度   基準 5.0
	public float m_AttackNockBackPower;                             // ノックバック 基準 0.0

	// 被動（迎撃）スキル
	public SubSkillType m_SubSkillType;                             // SubSkillType
	public float m_SubSkillReactionValue;
	public float m_SubSkillReactionTime;
	public float m_SubSkillDamageTiming;
	public float m_SubSkillDamageValue;
	public float m_SubSkillRange;
	public float m_SubSkillThreshold;

	// 2段攻撃
	public SecondAttackType m_SecondAttackType;                     // SecondAttackType
	public float m_SecondAttackReactionValue;
	public float m_SecondAttackReactionTime;
	public float m_SecondAttackDamageTiming;
	public float m_SecondAttackDamageValue;
	public float m_SecondAttackRange;
	public float m_SecondAttackThreshold;
	public int m_SecondAttackAttribute;    // 特攻
	public float m_SecondAttackDeadSpeed;
	public float m_SecondAttackLifeSub;
	public float m_SecondAttackReturnHealValue;
	public float m_SecondAttackReturnHealTime;
	public float m_SecondAttackReturnHealTiming;
	public float m_SecondAttackReturnPowerupValue;
	public float m_SecondAttackReturnPowerupTime;
	public int m_SecondAttackBombCount;
	public float m_SecondAttackBombTimming;
	public float m_SecondAttackBombAreaAng;
	public float m_SecondAttackBombLength;
	public float m_SecondAttackBombRange;
	public float m_SecondAttackBombAliveTime;
	public float m_SecondAttackBombDamage;
	public float m_SecondAttackTiming;
	public float m_SecondAttackSpeedValue;
	public int m_SecondAttackSubUnitID;
	public int m_SecondAttackSubUnitCount;

	// 発生スキル
	public SkillType m_BornSkillType;                               // BornSkillType
	public float m_BornSkillThreshold;
	public float m_BornSkillReactionValue;
	public float m_BornSkillReactionTime;
	public float m_BornSkillDamageTiming;
	public float m_BornSkillDamageValue;
	public float m_BornSkillRange;

	// 消滅スキル
	public DeadSkillType m_DeadSkillType;                           // DeadSkillType
	public float m_DeadSkillThreshold;
	public float m_DeadSkillReactionValue;
	public float m_DeadSkillReactionTime;
	public float m_DeadSkillDamageTiming;
	public float m_DeadSkillDamageValue;
	public float m_DeadSkillRange;
	public int m_DeadSkillSubUnitID;
	public int m_DeadSkillSubUnitCount;

	// アクティブスキル
	public TapSkillType m_TapSkillType;                             // TapSkillType タップ時にどんな動作ステート（モード）になるのか
	public int m_TapSkillMax = 1;                                   // アクティブスキルを使用できる最大回数
	public float m_TapSkillDelayTime = 0.4f;                        // タップ開始してから、スキル動作するまでの遅延時間
	public float m_TapSkillTapTiming = 3.0f;                        // タップ開始してから最大発動時間

	public AttackType m_TapSkillAttackType;                         // TapSkillAttackType 攻撃方法
	public float m_TapSkillAttackNockBackPower;
	public float m_TapSkillContinuationTime;                        // 効力持続時間
	public float m_TapSkillAttackDamageRange = 5.0f;                // ダメージ判定
	public float m_TapSkillDamageValue;                             // 効力数値
	public float m_TapSkillAttackDamageWidth = 3.0f;                // ダメージ判定(幅) 基準3.0
	public float m_TapSkillAttackThrowSpeed = 20f;                  // 投擲速度
	public float m_TapSkillAttackThrowRange = 30f;                  // 射程

	public float m_TapSkillReactionValue =1.5f;                     // 反応時に掛ける値
	public float m_TapSkillReactionTime = 3.0f;                     // 反応時にかける時間
	public float m_TapSkillDamageTiming = 1.0f;                     // 反撃遅延時間
	public float m_TapSkillRange = 3.0f;                            // 範囲

	public int m_TapSkillSubUnitID;                                 // 子供ユニットID
	public int m_TapSkillSubUnitCount;                              // 子供ユニットを何体召喚するか
	public int m_TapSkillSubUnitLevel = 1;                          // 子供ユニットのレベル

	public int m_TapSkillBombCount = 3;                             // 投擲時に飛ぶ数
	public float m_TapSkillBombAreaAng = 45.0f;                     // 飛び地点のブレ角度
	public float m_TapSkillBombLength = 1.5f;                       // 生成位置の間隔
	public float m_TapSkillBombRange = 2.0f;                        // 爆発範囲
	public float m_TapSkillBombAliveTime = 1.0f;
	public float m_TapSkillBombDamage = 5.0f;
	public float m_TapSkillBombThrowSpeed = 3.0f;                   // 飛距離

	// レジスト率
	public ResistanceAttr m_ResistanceAttr;

	// ステータス
	public STAttr m_STAttr;

	/// <summary>
	/// IsLevelUp and IsSkillUp only test these strings for null or empty. CalcTapSkillSubUnitLevel
	/// parses the skill-up string with StepupData.MakeStepupDataList.
	/// </summary>
	public string m_ClassUp_StatusTable;                            // クラスアップ時のステータス加算式情報
	public string m_LevelUp_StatusTable;                            // レベルアップ時のステータス加算式情報
	public string m_SkillUp_StatusTable;                            // スキルレベルアップ時のステータス加算式情報
	public int m_StatusDispPtn;										// ステータス表示パターン番号
	public string m_TapSkill_ShortInfo_JP;
	public string m_TapSkill_ShortInfo_EN;
	public string m_Ability_ShortInfo_JP;
	public string m_Ability_ShortInfo_EN;

	// 真のユニット番号を取得
	public static int GetOriginUnitID(int unit_id)
	{
		// Keeps only the remainder below 10000000, so 10000003 and 3 both give 3; IDs below that
		// bound come back unchanged.
		return unit_id % 10000000;
	}

	// 名称取得
	public string GetName()
	{
		// Passes the prefix shared by m_Name_JP and m_Name_EN. GetTapSkillShortInfo and
		// GetAbilityShortInfo follow the same pattern with their own prefixes.
		return AppManager.Instance.GetLanguageName(this, "m_Name");
	}

	// メンバ名があるかどうか
	public bool IsMember(string fieldName)
	{
		var type = this.GetType();
		// GetField with only a name searches public fields, so private fields and properties
		// report false.
		if(type.GetField(fieldName) != null)
		{
			return true;
		}
		return false;
	}
	// メンバがint型かどうか
	public bool IsMemberType_Int(string fieldName)
	{
		var type = this.GetType();
		// fieldName must name an existing public field, because GetField returns null otherwise.
		// Check it with IsMember first when the name comes from data.
		return (type.GetField(fieldName).FieldType == typeof(int));
	}

	// メンバの値をintで取得
	public int GetMemberValue_Int(string fieldName)
	{
		var fieldInfo = this.GetType().GetField(fieldName);

		int ret = 0;
		// The cast truncates float fields toward zero, so 2.9f reads as 2 and -1.5f as -1. Any
		// other field type is unboxed as int.
		if (fieldInfo.FieldType == typeof(float))
		{
			ret = (int)((float)fieldInfo.GetValue(this));
		}
		else
		{
			ret = (int)(fieldInfo.GetValue(this));
		}

		return ret;
	}

	// メンバの値をfloatで取得
	public float GetMemberValue_Float(string fieldName)
	{
		var fieldInfo = this.GetType().GetField(fieldName);

		float ret = 0.0f;
		// Int fields are widened to float, so an m_AttackPower of 20 reads as 20.0f. The same
		// field-name rules as GetMemberValue_Int apply.
		if (fieldInfo.FieldType == typeof(float))
		{
			ret = (float)fieldInfo.GetValue(this);
		}
		else
		{
			ret = (int)(fieldInfo.GetValue(this));
		}

		return ret;
	}


	// レベルアップ項目を持っているかどうか
	public bool IsLevelUp()
	{
		return !(string.IsNullOrEmpty(m_LevelUp_StatusTable));
	}
	// スキルアップ項目を持っているかどうか
	public bool IsSkillUp()
	{
		return !(string.IsNullOrEmpty(m_SkillUp_StatusTable));
	}

	// 子供ユニット情報でのレベルの計算
	public int CalcSubUnitLevel(string fieldName_SubUnitID, T_UNIT_DATA unitData)
	{
		int level = unitData.m_Level;

		// Only the active-skill sub-unit field has its own level rule. Any other field name, such
		// as m_DeadSkillSubUnitID, keeps the owning unit's level.
		if (fieldName_SubUnitID == "m_TapSkillSubUnitID")
		{
			level = CalcTapSkillSubUnitLevel(unitData);
		}

		return level;
	}


	// アクティブスキル子供ユニット情報でのレベルの計算
	public int CalcTapSkillSubUnitLevel(T_UNIT_DATA unitData)
	{
		int level = unitData.m_Level;

		// スキルアップを持っている
		if (IsSkillUp() && m_SkillUp_StatusTable.IndexOf("m_TapSkillSubUnitLevel") != -1)
		{
			var stepupDataList = StepupData.MakeStepupDataList(m_SkillUp_StatusTable);
			var data = stepupDataList.Find(x => x.m_StatsuStr == "m_TapSkillSubUnitLevel");
			if (data != null)
			{
				// Passes m_Skill - 1, so a unit at m_Skill 1 is passed 0 and one at m_Skill 3 is
				// passed 2.
				level = data.CalcInt32(this, unitData.m_Skill - 1);
			}
		}

		return level;
	}

	// ユニットのスプライトのサイズを取得（DLC版しだいで変わる）
	public float GetSpriteSize()
	{
		// With the option on, the stored size is used directly; otherwise it is doubled, so an
		// m_Size of 100 becomes 200.
		if (AppPlayerPrefs.Data.m_Option_UnitBandle)
		{
			return m_Size;
		}
		else
		{
			return m_Size * 2;
		}
	}

	// 初期ユニットかどうか
	public bool IsStartUnit()
	{
		return (m_StageID == 0);
	}

	// 秘密の神殿ユニットかどうか
	public bool IsSecretUnit()
	{
		return (m_StageID == 2);
	}

	// ボスかどうか
	public bool IsBoss()
	{
		return (m_BossUnit != 0);
	}

	// キングかどうか
	public bool IsKing()
	{
		return (m_KingUnit != 0);
	}

	// ３大兵科（弓戦車モデスト）かどうか
	public bool Is3Roles()
	{
		// Compares the raw m_UnitID, not GetOriginUnitID, so only the IDs 1, 3 and 5 themselves
		// match.
		if(m_UnitID == 1 || m_UnitID == 3 || m_UnitID == 5)
		{
			return true;
		}
		return false;
	}

	// 通常ユニットかどうか
	public bool IsNormalUnit()
	{
		return (m_UnitType == UnitType.UNIT);
	}
	// スキルユニットかどうか
	public bool IsSkillUnit()
	{
		return (m_UnitType == UnitType.SKILL);
	}
	// タワーユニットかどうか
	public bool IsTowerUnit()
	{
		return (m_TowerUnit == 1);
	}
	// 地上ユニットかどうか
	public bool IsGroundUnit()
	{
		return (m_MoveType == MoveType.GROUND);
	}
	// 空中ユニットかどうか
	public bool IsFlyUnit()
	{
		return (m_MoveType == MoveType.SKY);
	}

	// 攻撃方法
	public AttackType GetAttackType()
	{
		return (AttackType)(m_AttackType);
	}

	// 主ターゲットが相手チームかどうか
	public bool IsMainTargetOpponentTeam()
	{
		// 主にスキルユニットの回復は自ユニットを範囲検索するので false とする
		bool isMainTargetOpponentTeam = true;
		// Units that are not skill units always report true. Skill units report false only for the
		// four heal skill types listed, and true for every other skill.
		if (IsSkillUnit())
		{
			switch((SkillType)m_SkillType)
			{
				case SkillType.ATTACK_HEAL_RANGE:
				case SkillType.ATTACK_HEAL:
				case SkillType.ITEM_HEAL_A:
				case SkillType.ITEM_HEAL_B:
					isMainTargetOpponentTeam = false;
					break;
			}
		}
		return isMainTargetOpponentTeam;
	}


	// アクティブスキルの短い説明文を取得
	public string GetTapSkillShortInfo()
	{
		return AppManager.Instance.GetLanguageName(this, "m_TapSkill_ShortInfo");
	}

	// アビリティの短い説明文を取得
	public string GetAbilityShortInfo()
	{
		return AppManager.Instance.GetLanguageName(this, "m_Ability_ShortInfo");
	}


	// データをクローンして返す
	public M_UNIT_PARAM Clone()
	{
		return Util.DeepCopy<M_UNIT_PARAM>(this);
	}
}

//=================================================================

public class M_UNIT_PARAM_DICT : DB_TASK_TEMPLATE
{
	// シングルトン
	protected static M_UNIT_PARAM_DICT s_Instance = null;
	/// <summary>
	/// The instance is created lazily on first access, with no locking. The public constructor
	/// still allows separate instances that do not share this data.
	/// </summary>
	public static M_UNIT_PARAM_DICT Instance
	{
		get
		{
			if( s_Instance == null )
			{
				s_Instance = new M_UNIT_PARAM_DICT();
			}
			return s_Instance;
		}
	}

	/// <summary>
	/// Bit n is set when at least one loaded unit has m_Feature equal to n. For example, units with
	/// features 1 and 3 give binary 1010, which is 10.
	/// </summary>
	protected uint m_FeatureTypeFlag;
	/// <summary>
	/// Stays null until InitList runs, so IsID, Find and the index walks need InitList first; only
	/// GetIndexMax checks for null.
	/// </summary>
	protected Dictionary<int, M_UNIT_PARAM> m_Dictionary;

	//-----------------------
	// コンストラクタ
	public M_UNIT_PARAM_DICT() : base("M_UNIT_PARAM") {}

	//-----------------------
	// データインスタンスを取得
	public Dictionary<int, M_UNIT_PARAM> GetDictionary()
	{
		return m_Dictionary;
	}

	// ID存在判定
	public bool IsID(int id)
	{
		return m_Dictionary.ContainsKey(id);
	}

	// 特徴タイプ存在判定
	public bool IsFeatureType(FeatureType type)
	{
		// C# masks a uint shift count to its low five bits, so feature values must stay in 0 to 31
		// to get separate bits; 33 would test the same bit as 1.
		var val = 1u << (int)type;
		// 指定したビットが立っているかどうか
        return ((m_FeatureTypeFlag & val) != 0u);
	}

	// 検索
	public M_UNIT_PARAM Find(int id)
	{
		// A missing ID logs an error and returns null, so callers must handle null.
		if( IsID(id) )
		{
			return m_Dictionary[id];
		}
		Debug.LogError("M_UNIT_PARAM Find = "+id);
		return null;
	}

	// ID検索→インデックスを返す
	public int FindIdToIndex(int id)
	{
		// Scans values in the dictionary's enumeration order, comparing m_UnitID, and returns the
		// position of the first match or -1. FindIndex walks the same order, so each reverses the
		// other while the dictionary is unchanged.
		int index = 0;
		foreach ( var pair in m_Dictionary )
		{
			if ( pair.Value.m_UnitID == id )
			{
				return index;
			}
			index ++;
		}
		return -1;
	}

	// インデックスで検索
	public M_UNIT_PARAM FindIndex(int index)
	{
		// Counts down once per entry. An index at or past the count, or any negative index, never
		// reaches zero and yields null.
		foreach ( var pair in m_Dictionary )
		{
			if( index == 0 )
			{
				return pair.Value;
			}
			index --;
		}
		return null;
	}

	// 要素数Max
	public int GetIndexMax()
	{
		if( m_Dictionary == null )
		{
			Debug.LogError("m_Dictionary is null");
			return 0;
		}
		return m_Dictionary.Count;
	}

	// ユニット最大数
	public int GetUnitMax()
	{
		int count = 0;
		foreach ( var pair in m_Dictionary )
		{
			M_UNIT_PARAM param = pair.Value;
			// A unit is counted only when its dispose type is not PROGRAM and
			// AppDateTime.CheckInTime_FromString accepts its opening time.
			if ( param.m_DisposeType != DisposeType.PROGRAM &&
				 AppDateTime.CheckInTime_FromString( param.m_OpenDatetime ) )
			{
				count ++;
			}
		}
		return count;
	}

	// 読み込んだパラメータエラーチェック
	public void CheckUnitParam(M_UNIT_PARAM _loadParam)
	{
		// Enum.IsDefined checks the stored value against the enum's declared members. An undefined
		// skill is logged and set to ATTACK_ACHRO, and an undefined tap skill to TAP_SKILL_NONE,
		// so later switches see a declared value.
		if (System.Enum.IsDefined(typeof(SkillType), _loadParam.m_SkillType) == false)
		{
			Debug.LogError("[" + _loadParam.m_Name_JP + "] Not defined skill : " + _loadParam.m_SkillType);
			_loadParam.m_SkillType = SkillType.ATTACK_ACHRO;
		}
		if (System.Enum.IsDefined(typeof(TapSkillType), _loadParam.m_TapSkillType) == false)
		{
			Debug.LogError("[" + _loadParam.m_Name_JP + "] Not defined TapSkill : " + _loadParam.m_TapSkillType);
			_loadParam.m_TapSkillType = TapSkillType.TAP_SKILL_NONE;
		}

		// A missing class-up table is only logged; the parameter is left as loaded.
		if (string.IsNullOrEmpty(_loadParam.m_ClassUp_StatusTable))
		{
			Debug.LogError("[" + _loadParam.m_Name_JP + "] Not m_ClassUp_StatusTable: ");
		}
	}
	//-----------------------
	// リスト登録
	public void InitList(List<M_UNIT_PARAM> list)
	{
		// The flag is reset here and rebuilt from the feature type of each loaded unit.
		m_FeatureTypeFlag = 0;
		// A new dictionary replaces the old one, so loading again discards earlier entries rather
		// than merging them.
		m_Dictionary = new Dictionary<int, M_UNIT_PARAM>();
		foreach ( M_UNIT_PARAM param in list )
		{
			// Dictionary.Add throws ArgumentException when two rows share an m_UnitID, which stops
			// the load before SetStateOK.
			m_Dictionary.Add( param.m_UnitID, param );
			m_FeatureTypeFlag |= 1u << (int)param.m_Feature;
		}
		SetStateOK();
	}

	//-----------------------
	// サーバレスポンス
	public override void ResponseJson(string json)
	{
		// Parses the table JSON into a list and hands it to InitList, which fills the dictionary
		// and marks the task ready.
		InitList( JsonHelper.TableListFromJson<M_UNIT_PARAM>(json) );
	}
}
