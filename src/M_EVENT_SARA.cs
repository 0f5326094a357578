/*
 * Describes one event battle setup: stage, levels, bosses, spawned units and overrides for king,
 * healer and guard. Setup replaces null arrays with empty ones, so code that runs after it can
 * loop over BOSS, UNIT and START_UNIT without null checks.
 */
using System.Collections.Generic;
/// <summary>
/// マスタールーレット：イベントバトル設定データ(サラ用)
/// </summary>
[System.Serializable]
public class	M_EVENT_SARA
{
	public int				No;			//	配置番号(主に開催機関).

	public int				StageID = 1;//	ステージ番号.
	public int				BaseLV;		//	味方レベル.
	public float			AILV = 0.1f;//	敵ＡＩ強さ(LV).

	public BossInfo[]		BOSS;		//	ボスデータ.
	public UnitInfo[]		UNIT;		//	出現ユニットのリスト.

	public UnitInfo			KING = new UnitInfo { LV = 1, CLASS_LV = 1, SKILL_LV = 1, }; //	キング上書き設定.
	public UnitInfo			HEALER = new UnitInfo { LV = 1, CLASS_LV = 1, SKILL_LV = 1, }; //	ヒーラー上書き設定.
	public UnitInfo			GUARD = new UnitInfo { LV = 1, CLASS_LV = 1, SKILL_LV = 1, }; //	ガード上書き設定.
	public UnitInfo[]		START_UNIT;	//	出現ユニットのリスト.

	public float			CostSpeed = 1.0f; //	コスト回復速度(1.0でデフォルト).

	public void Setup()
	{
		if (UNIT == null)
		{
			UNIT = new UnitInfo[0];
		}
		if (BOSS == null)
		{
			BOSS = new BossInfo[0];
		}
		if (START_UNIT == null)
		{
			START_UNIT = new UnitInfo[0];
		}
	}

	/// <summary>
	/// 敵が持つ特性の量を確認します.
	/// </summary>
	public Dictionary<FeatureType, int> GetUnitFeatureList()
	{
		// Counts UNIT entries per feature of their parameter row; three units whose features are
		// A, A and B give A to 2 and B to 1, and no units give an empty map.
		Dictionary<FeatureType , int> map = new Dictionary<FeatureType , int>();
		FeatureType type = FeatureType.NONE;

		if (UNIT != null)
		{
			foreach (UnitInfo ui in UNIT)
			{
				type = M_UNIT_PARAM_DICT.Instance.Find(ui.ID).m_Feature;
				if (!map.ContainsKey(type))
				{
					map.Add(type, 1 );
				}
				else
				{
					map[type]++;
				}
			}
		}
		return map;
	}
	public int GetBossNum()
	{
		if (BOSS != null)
		{
			return BOSS.Length;
		}
		return 0;
	}
}
