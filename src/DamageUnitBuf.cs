using UnityEngine;

/// <summary>
/// ダメージを受けたユニット管理用
/// </summary>
public class DamageUnitBuf
{
    /// <summary>
    /// 対象
    /// </summary>
    public Battle_StageUnit m_Unit;

    /// <summary>
    /// 戦闘開始からの時間
    /// </summary>
	public float m_Time = 0.0f;
}
