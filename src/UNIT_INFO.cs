/*
 * Holds one unit's saved data and master parameters, and derives its battle stats by cloning the
 * master entry and applying class, level and skill growth through StepupData. SetDataParam must
 * run first. The BattleCalcSetup variants replace the data with a clone before editing it, then
 * recompute. Sub and clone units are built from the current data and carry the root ID. The
 * remaining methods read step-up patterns from M_STEP_PTN_LIST and check or simulate upgrades
 * against the user's coin and item counts.
 */
using System.Collections.Generic;
using UnityEngine;

//ユニット管理用データ
[System.Serializable]
public class UNIT_INFO
{
	/// <summary>
	/// Zero means no root has been set, and RootUnitID then falls back to the master unit ID.
	/// </summary>
	private int		m_RootUnitID;		//全宇宙で一意な数字

	private T_UNIT_DATA	m_UnitData;		//サーバ保存
	private M_UNIT_PARAM m_UnitParam_Base;	//マスター基本
	private M_UNIT_PARAM m_UnitParam_Calc;	//育成反映後

	//-----------------------
	//	SubUnit継承処理
	//-----------------------
	//	Rootユニットを取得
	public int		RootUnitID { get {
		if( m_RootUnitID == 0 )
		{
			//即時設定
			return m_UnitParam_Base.m_UnitID;
		}
		return m_RootUnitID;
	}}
		public bool	IsRootUnitID()
		{
			// True for a unit with no inherited root, or one whose root is its own master ID.
			return (RootUnitID == m_UnitParam_Base.m_UnitID);
		}

	//データパラメータ
	public T_UNIT_DATA	Data	{ get { return m_UnitData; } }
	//マスターデータ
	public M_UNIT_PARAM ParamBase { get { return m_UnitParam_Base; } }
	//育成反映後
	public M_UNIT_PARAM ParamCalc { get { return m_UnitParam_Calc; } }


	//マスターから生成
	public void	SetDataParam(T_UNIT_DATA unitData,M_UNIT_PARAM unitParam=null)
	{
		// When no master entry is passed, it is looked up by the data's unit ID. The calculated
		// stats are then rebuilt at once, so ParamCalc is valid after this call.
		m_UnitData = unitData;

		if (unitParam == null)
		{
			unitParam = M_UNIT_PARAM_DICT.Instance.Find(m_UnitData.m_UnitID);
		}
		m_UnitParam_Base  = unitParam;

		//育成反映追加
		UnitParamCalc();
	}

	public void BattleCalcSetup(int addLevel = 0)
	{
		// m_UnitData is swapped for its Clone before the level changes. An addLevel of 0 just
		// recomputes stats on the copy.
		UnitDataClone();

		m_UnitData.m_Level += addLevel;

		UnitParamCalc();
	}
	public void BattleCalcSetupLevelFix(int _level)
	{
		UnitDataClone();

		m_UnitData.m_Level = _level;

		UnitParamCalc();
	}

	public void BattleCalcSetupLevel(int _class,int _level, int _skill)
	{
		UnitDataClone();

		m_UnitData.m_ClassID = _class;
		m_UnitData.m_Level = _level;
		m_UnitData.m_Skill = _skill;

		UnitParamCalc();
	}

	private void UnitDataClone()
	{
		m_UnitData = m_UnitData.Clone();
	}

	public void UnitParamCalc()
	{
		// Starts from a fresh clone of the master on every call, so repeated calls do not stack
		// growth. Class growth uses the step difference from the master class: master class 1 and
		// data class 3 apply 2. Level and skill pass their absolute values.
		m_UnitParam_Calc = m_UnitParam_Base.Clone();

		m_UnitParam_Calc.m_ClassID = m_UnitData.m_ClassID;

		//育成反映
		StepupData.CalcUpdate_UnitParam_FromClass(m_UnitParam_Calc,m_UnitData.m_ClassID - m_UnitParam_Base.m_ClassID);
		StepupData.CalcUpdate_UnitParam_FromLevel(m_UnitParam_Calc,m_UnitData.m_Level);
		StepupData.CalcUpdate_UnitParam_FromSkill(m_UnitParam_Calc,m_UnitData.m_Skill);
	}

	public void UnitAIParamCalc(float _ai_level)
	{
		float enemy_hp = 0.8f;
		float enemy_attack = 0.8f;
		
		// Scales HP and attack by 0.8 with truncation, so 1000 HP becomes 800 and 55 attack
		// becomes 44. A second call compounds the scaling, and UnitParamCalc undoes it.
		m_UnitParam_Calc.m_HPMaster     = (int)(m_UnitParam_Calc.m_HPMaster* enemy_hp);

		m_UnitParam_Calc.m_AttackPower  = (int)(m_UnitParam_Calc.m_AttackPower*enemy_attack);
	}


	//-----------------------
	//	サブユニット操作
	//-----------------------
	//サブユニット生成/同名は注意！
	public UNIT_INFO CreateSubUnitInfo(string member_name=null)
	{
		// member_name names the member read through GetMemberValue_Int from the calculated params
		// to get the sub unit ID; it falls back to "m_SubUnitID".
		if(string.IsNullOrEmpty(member_name))
		{
			member_name = "m_SubUnitID";
		}

		UNIT_INFO unitinfo = new UNIT_INFO();
		//Data
		T_UNIT_DATA data = m_UnitData.Clone();
		//ID
		data.m_UnitID = m_UnitParam_Calc.GetMemberValue_Int(member_name);
		//Level
		data.m_Level = m_UnitParam_Base.CalcSubUnitLevel(member_name,data);
		//セットアップ
		unitinfo.SetDataParam(data);
		// The root ID is assigned after setup because SetDataParam and BattleCalcSetup do not
		// touch it, and a new UNIT_INFO starts at zero.
		unitinfo.BattleCalcSetup(0);
		//SubUnitはRootIDを踏襲
		unitinfo.m_RootUnitID = RootUnitID;
		return unitinfo;
	}
	//分裂による複製
	public UNIT_INFO CreateCloneUnitInfo()
	{
		UNIT_INFO unitinfo = new UNIT_INFO();
		//Data
		T_UNIT_DATA data = m_UnitData.Clone();
		//ID
		data.m_UnitID = m_UnitParam_Calc.m_UnitID;
		//セットアップ
		unitinfo.SetDataParam(data);
		unitinfo.BattleCalcSetup(0);
		//SubUnitはRootIDを踏襲
		unitinfo.m_RootUnitID = m_RootUnitID;
		return unitinfo;
	}

	//-----------------------
	//	ヘルパー
	//-----------------------
	//ID
	public int ID
	{
		get { return m_UnitData.m_UnitID; }
	}
	//ステップアップレベル
	public int Level
	{
		get { return m_UnitData.m_Level; }
	}
	//キングユニット
	public bool IsKing
	{
		get { return (ParamCalc.m_KingUnit != 0); }
	}
	//スキルユニット
	public bool IsSkillUnit
	{
		get { return (ParamCalc.m_UnitType == UnitType.SKILL); }
	}
	//HP
	public int HpMax
	{
		get { return ParamCalc.m_HPMaster; }
	}
	//攻撃力
	public int Attack
	{
		get { return ParamCalc.m_AttackPower; }
	}
	//攻撃速度
	public float AttackSec
	{
		get
		{
			// Returns attack divided by speed, with a speed of zero or below treated as 1: attack
			// 100 and speed 2 give 50.
			float attack = Attack;
			float speed = ParamCalc.m_AttackSpeed;
			if(speed<=0.0f)
			{
				speed = 1.0f;
			}
			return attack / speed;
		}
	}

	//クラスランク
	public M_STEP_PTN GetStepPtnClass()
	{
		return M_STEP_PTN_LIST.Instance.FindStep_Class
			(
				ParamCalc.m_PTN_ID_Class,
				m_UnitData.m_ClassID,
				m_UnitData.m_Overlap
			);
	}
	public int GetStepPtnClass_Num()
	{
		M_STEP_PTN stepPtn = GetStepPtnClass();

		int[] list_item_id = JsonHelper.ArryFromJson<int>( stepPtn.m_Material_ItemIDJson );
		int[] list_item_num = JsonHelper.ArryFromJson<int>( stepPtn.m_Material_ItemNumJson );

		// When there are more IDs than counts the result is 0; otherwise it is the first
		// material's count.
		if(list_item_id.Length > list_item_num.Length )
		{
			return 0;
		}

		return list_item_num[0];
	}
	//レベルランク
	public M_STEP_PTN GetStepPtnLevel()
	{
		// m_Feature is cast to int as the third lookup key for level patterns.
		return M_STEP_PTN_LIST.Instance.FindStep_Level
			(
				ParamCalc.m_PTN_ID_Level,
				Level,
				(int)ParamCalc.m_Feature 
			);
	}
	//スキルランク
	public M_STEP_PTN GetStepPtnSkill()
	{
		return M_STEP_PTN_LIST.Instance.FindStep_Skill
			(
				ParamCalc.m_PTN_ID_Skill,
				m_UnitData.m_Skill
			);
	}

	//現在可能なレベル最大ステップを取得
	public M_STEP_PTN GetStepPtnMaxLevel(ref int upLevel)
	{
		// Merges consecutive level steps, starting at the current level, into stepPtn. It sums
		// coin, reward and per-slot item counts, and stops at the first step the user cannot
		// afford alone or in total. upLevel counts the merged steps. The slot arrays hold up to
		// four materials.
		M_STEP_PTN stepPtn = new M_STEP_PTN();
		int[] stepArrayID = { 0, 0, 0, 0 };
		int[] stepArrayNum = { 0, 0, 0, 0 };
		upLevel = 0;

		// Steps run from the current level up to the max step, excluding the max step itself.
		int step = M_STEP_PTN_LIST.Instance.GetMaxStep_Level( ParamCalc.m_PTN_ID_Level );
		int nowLevel = Level;

		for ( int i=nowLevel; i<step; i++ )
		{
			M_STEP_PTN pattern = M_STEP_PTN_LIST.Instance.FindStep_Level
						(
							ParamCalc.m_PTN_ID_Level,
							i,
							(int)ParamCalc.m_Feature
						);

			if ( !CheckStepPtn_Core(pattern) )
			{
				break;
			}
			// A snapshot is taken before merging so the running total can be restored if adding
			// this step makes it unaffordable.
			M_STEP_PTN patternRollBack = stepPtn.Clone();

			//素材リスト取得
			GetStepPtnMaxCore(stepPtn, pattern, ref stepArrayID, ref stepArrayNum);

			if ( CheckStepPtn_Core( stepPtn) )
			{
				upLevel += (1);
				continue;
			}

			stepPtn = patternRollBack;
			break;
		}
		// If not even one step could be merged, upLevel is reported as 1 and the plain next-level
		// pattern is returned, so the caller still gets a pattern.
		if ( upLevel == 0 )
		{
			upLevel = 1;
			return GetStepPtnLevel();
		}

		return stepPtn;
	}
	//現在可能なスキル最大ステップを取得
	public M_STEP_PTN GetStepPtnMaxSkill(ref int upLevel)
	{
		// Same merging as GetStepPtnMaxLevel, but over skill steps starting at the current skill
		// value.
		M_STEP_PTN stepPtn = new M_STEP_PTN();
		int[] stepArrayID = { 0, 0, 0, 0 };
		int[] stepArrayNum = { 0, 0, 0, 0 };
		upLevel = 0;

		int step = M_STEP_PTN_LIST.Instance.GetMaxStep_Skill(ParamCalc.m_PTN_ID_Skill);
		int nowLevel = m_UnitData.m_Skill;
		for ( int i = nowLevel; i < step; i++ )
		{
			M_STEP_PTN pattern = M_STEP_PTN_LIST.Instance.FindStep_Skill
				(
					ParamCalc.m_PTN_ID_Skill,
					i
				);

			if ( !CheckStepPtn_Core(pattern) )
			{
				break;
			}

			M_STEP_PTN patternRollBack = stepPtn.Clone();

			//素材リスト取得
			GetStepPtnMaxCore(stepPtn, pattern, ref stepArrayID, ref stepArrayNum);

			if ( CheckStepPtn_Core(stepPtn) )
			{
				upLevel += (1);
				continue;
			}

			stepPtn = patternRollBack;
			break;
		}

		if ( upLevel == 0 )
		{
			upLevel = 1;
			return GetStepPtnSkill();
		}

		return stepPtn;
	}


	//最大ステップ 数値 取得　
	private void GetStepPtnMaxCore(
		M_STEP_PTN stepPtn,
		M_STEP_PTN step,
		ref int[] stepArrayID,
		ref int[] stepArrayNum)
	{
		// IDs overwrite their slot by position while counts add up, so the totals only mean
		// something when every step lists the same item in the same slot. Steps needing ID 5 x2
		// and then ID 5 x3 leave slot 0 as ID 5 x5.
		int[] list_itemID = JsonHelper.ArryFromJson<int>(step.m_Material_ItemIDJson);
		int[] list_itemNum = JsonHelper.ArryFromJson<int>(step.m_Material_ItemNumJson);

		for ( int i = 0; i < list_itemID.Length; i++ )
		{
			stepArrayID[i] = list_itemID[i];
		}
		for ( int i = 0; i < list_itemNum.Length; i++ )
		{
			stepArrayNum[i] += list_itemNum[i];
		}

		//ステップアップ情報更新
		stepPtn.m_Ptn = step.m_Ptn;
		stepPtn.m_Step = step.m_Step;
		stepPtn.m_Reward_Num       += step.m_Reward_Num;
		stepPtn.m_Material_Coin_Num += step.m_Material_Coin_Num;

		List<int> listID = new List<int>(stepArrayID);
		List<int> listNum = new List<int>(stepArrayNum);
		// Zero entries are dropped before writing back, so unused slots are left out. IDs and
		// counts are filtered separately.
		listID.RemoveAll(item => item == 0);
		listNum.RemoveAll(item => item == 0);

		stepPtn.m_Material_ItemIDJson = JsonHelper.ArryToJson(listID.ToArray());
		stepPtn.m_Material_ItemNumJson = JsonHelper.ArryToJson(listNum.ToArray());
	}

	////最大ステップ 必要素材情報 取得
	private bool CheckStepPtn_Core(M_STEP_PTN stepPtn)
	{
		// A null pattern is not affordable.
		if ( stepPtn == null ) return false;

		T_USER_DATA userData = AppManager.GameData.GetUserData();
		//コイン
		if ( userData.GetCoin() < stepPtn.m_Material_Coin_Num )
		{
			return false;
		}

		//アイテム

		int[] list_itemID = JsonHelper.ArryFromJson<int>(stepPtn.m_Material_ItemIDJson);
		int[] list_itemNum = JsonHelper.ArryFromJson<int>(stepPtn.m_Material_ItemNumJson);

		// More IDs than counts counts as not affordable. Otherwise every listed item's held count
		// must reach its paired count, after the coin check.
		if ( list_itemID.Length > list_itemNum.Length )
		{
			return false;
		}

		for ( int i = 0; i < list_itemID.Length; i++ )
		{
			int itemHaveNum = userData.GetHaveItemNum(list_itemID[i]);

			if ( itemHaveNum < list_itemNum[i] )
			{
				return false;
			}
		}
		return true;
	}

	//レベルステップアップ可能か
	public bool CheckStepPtnLevel()
	{
		return CheckStepPtn_Core(GetStepPtnLevel());
	}
	//スキルステップアップ可能か
	public bool CheckStepPtnSkill()
	{
		//スキルステップアップが無い
		if ( !m_UnitParam_Calc.IsSkillUp() )
		{
			// Units whose calculated params report no skill step-up are never eligible.
			return false;
		}
		return CheckStepPtn_Core(GetStepPtnSkill());
	}
	//クラスランクアップ可能か
	public bool CheckStepPtnClass()
	{
		return CheckStepPtn_Core(GetStepPtnClass());
	}

	//ステップアップ最大ユニットか
	public bool IsLevelMax()
	{
		// Reached or passed the pattern's max level step.
		if (   M_STEP_PTN_LIST.Instance.GetMaxStep_Level( ParamCalc.m_PTN_ID_Level )
			<= m_UnitData.m_Level )
		{
			return true;
		}
		return false;
	}
	public bool IsSkillMax()
	{
		return M_STEP_PTN_LIST.Instance.GetMaxStep_Skill( ParamCalc.m_PTN_ID_Skill )
			<= m_UnitData.m_Skill;
	}

	//クラスランク最大ユニットか
	public bool IsRankMax()
	{
		// Reached or passed the pattern's max class step.
		if (	M_STEP_PTN_LIST.Instance.GetMaxStep_Class( ParamCalc.m_PTN_ID_Class )
			<= m_UnitData.m_ClassID )
		{
			return true;
		}
		return false;
	}

	//クラスランク
	public int CalcTotalRankUp()
	{
		// Simulates successive class rank-ups from the current class, spending coin and the
		// overlap count before items. It returns how many ranks in a row could be paid for.
		int count = 0;
		T_USER_DATA userData = AppManager.GameData.GetUserData();
		int haveCoin = userData.GetCoin();
		int upOverlap = Data.m_Overlap;

		// Indexed by class rank up to the max class step.
		int[] haveItemArray = new int[M_STEP_PTN_LIST.Instance.GetMaxStep_Class( ParamCalc.m_PTN_ID_Class ) + 1];

		//プレイヤー所持情報格納
		for ( int i = 1; i <= M_STEP_PTN_LIST.Instance.GetMaxStep_Class( ParamCalc.m_PTN_ID_Class ); i++ )
		{
			M_STEP_PTN stepPattern = M_STEP_PTN_LIST.Instance.FindStep_Class(
										ParamCalc.m_PTN_ID_Class,
										i,
										0
								   );
			if ( stepPattern == null ) break;

			int[] itemList = JsonHelper.ArryFromJson<int>(stepPattern.m_Material_ItemIDJson);

			// Only the first material per class step is stored, looked up with overlap 0 and
			// indexed by step rather than by item ID.
			haveItemArray[i] = userData.GetHaveItemNum(itemList[0]);
		}

		for (int i = Data.m_ClassID; i <= M_STEP_PTN_LIST.Instance.GetMaxStep_Class( ParamCalc.m_PTN_ID_Class ); i++)
		{
			M_STEP_PTN p = M_STEP_PTN_LIST.Instance.FindStep_Class(
				ParamCalc.m_PTN_ID_Class,
				i,
				upOverlap
				);

			if (p == null) break;
			if (haveCoin < p.m_Material_Coin_Num) break;

			int[] list_ItemID = JsonHelper.ArryFromJson<int>(p.m_Material_ItemIDJson);
			int[] list_ItemNum = JsonHelper.ArryFromJson<int>(p.m_Material_ItemNumJson);

			if (list_ItemID.Length > list_ItemNum.Length) break;

			//重複計算
			upOverlap -= list_ItemNum[1];
			if ( upOverlap < 0 )
			{
				upOverlap = 0;

				haveItemArray[i] -= list_ItemNum[0];
				if ( haveItemArray[i] < 0 ) break;
			}

			// Coin is only spent once the step passes every check, so the count matches the coin
			// deducted.
			haveCoin -= p.m_Material_Coin_Num;
			count++;
		}
		return count;
	}

	//一括レベルアップ最大デッキコスト計算
	public int CalcTotalLevelUp()
	{
		// Counts how many consecutive level steps from the current level the user could pay for,
		// deducting coin and per-item stock as it goes and stopping at the first shortfall.
		int count = 0;
		T_USER_DATA userData = AppManager.GameData.GetUserData();
		int haveCoin = userData.GetCoin();

		Dictionary<int, int> haveItemArray = new Dictionary<int, int>();

		//プレイヤー所持情報格納
		for (int i = 1; i <= M_STEP_PTN_LIST.Instance.GetMaxStep_Level( ParamCalc.m_PTN_ID_Level ); i++)
		{
			M_STEP_PTN stepPattern = M_STEP_PTN_LIST.Instance.FindStep_Level(
				ParamCalc.m_PTN_ID_Level,
				i,
				(int)ParamCalc.m_Feature
				);


			if (stepPattern == null) break;

			int[] itemList = JsonHelper.ArryFromJson<int>(stepPattern.m_Material_ItemIDJson);
			for (int j = 0; j < itemList.Length; j++)
			{
				int itemHaveNum = userData.GetHaveItemNum(itemList[j] );
				// Stored by item ID, so each item keeps its own stock.
				haveItemArray[itemList[j]] = itemHaveNum;
			}
		}

		// The upper bound includes the max step; a null pattern ends the loop early.
		for ( int i = Level; i <= M_STEP_PTN_LIST.Instance.GetMaxStep_Level( ParamCalc.m_PTN_ID_Level ); i++ )
		{
			M_STEP_PTN p = M_STEP_PTN_LIST.Instance.FindStep_Level(
										ParamCalc.m_PTN_ID_Level,
										i,
										(int)ParamCalc.m_Feature
								   );

			if ( p == null ) break;
			if ( haveCoin < p.m_Material_Coin_Num ) break;

			int[] list_ItemID = JsonHelper.ArryFromJson<int>(p.m_Material_ItemIDJson);
			int[] list_ItemNum = JsonHelper.ArryFromJson<int>(p.m_Material_ItemNumJson);

			if ( list_ItemID.Length > list_ItemNum.Length ) break;

			for ( int j = 0; j < list_ItemID.Length; j++ )
			{
				// IDs not seen during the pre-fill are read on first use, so each item's stock is
				// fetched once and then only decreases.
				if ( !haveItemArray.ContainsKey(list_ItemID[j]) )
				{
					haveItemArray[list_ItemID[j]] = userData.GetHaveItemNum(list_ItemID[j]);
				}
				// Running out of one item ends the count at once, and earlier items in the same
				// step stay deducted.
				if ( haveItemArray[list_ItemID[j]] < list_ItemNum[j] )
				{
					return count;
				}
				haveItemArray[list_ItemID[j]] -= list_ItemNum[j];
			}

			haveCoin -= p.m_Material_Coin_Num;
			count++;
		}
		return count;
	}

	//一括スキルレベルアップ最大デッキコスト計算
	public int CalcTotalSkillLevelUp()
	{
		// Same simulation as CalcTotalLevelUp, walking skill steps from the current skill value.
		int count = 0;
		T_USER_DATA userData = AppManager.GameData.GetUserData();
		int haveCoin = userData.GetCoin();

		Dictionary<int, int> haveItemArray = new Dictionary<int, int>();

		//プレイヤー所持情報格納
		for ( int i = 1; i <= M_STEP_PTN_LIST.Instance.GetMaxStep_Skill( ParamCalc.m_PTN_ID_Skill ); i++ )
		{
			M_STEP_PTN stepPattern = M_STEP_PTN_LIST.Instance.FindStep_Skill(
										ParamCalc.m_PTN_ID_Skill,
										i
								   );


			if ( stepPattern == null ) break;

			int[] itemList = JsonHelper.ArryFromJson<int>(stepPattern.m_Material_ItemIDJson);
			for ( int j = 0; j < itemList.Length; j++ )
			{
				int itemHaveNum = userData.GetHaveItemNum(itemList[j]);
				haveItemArray[itemList[j]] = itemHaveNum;
			}
		}

		for ( int i = Data.m_Skill; i <= M_STEP_PTN_LIST.Instance.GetMaxStep_Skill( ParamCalc.m_PTN_ID_Skill ); i++ )
		{
			M_STEP_PTN p = M_STEP_PTN_LIST.Instance.FindStep_Skill(
										ParamCalc.m_PTN_ID_Skill,
										i
								   );

			if ( p == null ) break;
			if ( haveCoin < p.m_Material_Coin_Num ) break;

			int[] list_ItemID = JsonHelper.ArryFromJson<int>(p.m_Material_ItemIDJson);
			int[] list_ItemNum = JsonHelper.ArryFromJson<int>(p.m_Material_ItemNumJson);

			if ( list_ItemID.Length > list_ItemNum.Length ) break;

			for ( int j = 0; j < list_ItemID.Length; j++ )
			{
				if ( !haveItemArray.ContainsKey(list_ItemID[j]) )
				{
					haveItemArray[list_ItemID[j]] = userData.GetHaveItemNum(list_ItemID[j]);
				}
				if ( haveItemArray[list_ItemID[j]] < list_ItemNum[j] )
				{
					return count;
				}
				haveItemArray[list_ItemID[j]] -= list_ItemNum[j];
			}

			haveCoin -= p.m_Material_Coin_Num;
			count++;
		}
		return count;
	}

	// ステップアップ ユニットに使用するアイテム数 を取得
	public bool GetUseStepPtnMaterial( M_STEP_PTN stepPtn, int item_id, ref int useNum )
	{
		if(stepPtn == null )
		{
			return false;
		}

		int[] list_itemID = JsonHelper.ArryFromJson<int>(stepPtn.m_Material_ItemIDJson);
		int[] list_itemNum = JsonHelper.ArryFromJson<int>(stepPtn.m_Material_ItemNumJson);
		// More IDs than counts is treated as not using the item.
		if ( list_itemID.Length > list_itemNum.Length )
		{
			return false;
		}

		// Writes the item's count into useNum and returns true; false when the pattern does not use it.
		for(int i = 0;i < list_itemID.Length;i++)
        {
			// Only the first matching ID is used; useNum is untouched when false is returned.
			if(list_itemID[i] == item_id)
            {
				useNum = list_itemNum[i];
				return true;
			}
        }

		return false;
	}
}
