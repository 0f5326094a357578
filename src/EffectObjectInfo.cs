using UnityEngine;

/// <summary>
/// エフェクト
/// </summary>
public class EffectObjectInfo
{
	/// <summary>
	/// エフェクトオブジェクト
	/// </summary>
	public GameObject m_Object = null;

	/// <summary>
	/// 連続座標
	/// </summary>
	public int m_ContinuationPos = 0;

	/// <summary>
	/// 連続回転
	/// </summary>
	public int m_ContinuationRot = 0;

	/// <summary>
	/// 破棄するか
	/// </summary>
	public bool m_AutoDelete = true;

	/// <summary>
	/// 終了すると止めるやつ
	/// </summary>
	public bool m_FinishStop = true;
}
