using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// コルーチン管理クラス.
/// </summary>
public class CoroutineManager : MonoBehaviour
{
	// 1度のループ分の上限時間
	public float m_TargetTime = 0.01f;
	// 稼働中のコルーチン一覧
	private readonly Dictionary<Guid, IEnumerator> m_IteratorList = new Dictionary<Guid, IEnumerator>();

	private int m_TargetCount;

	/// <summary>
	/// コルーチン管理数取得.
	/// </summary>
	/// <returns>現在稼働中のコルーチン数</returns>
	public int GetBusyNum()
	{
		return m_IteratorList.Count;
	}

	/// <summary>
	/// 稼働中かの判定.
	/// </summary>
	/// <returns>true:稼働中 / false:停止中</returns>
	public bool IsBusy()
	{
		if (m_IteratorList.Count <= 0)
		{
			return false;
		}
		return true;
	}

	#region コルーチン実行処理.

	/// <summary>
	/// コルーチン追加.
	/// </summary>
	/// <param name="iterator">追加するコルーチンの処理本体</param>
	/// <returns>コルーチン識別子</returns>
	public Guid AddCoroutine(IEnumerator iterator)
	{
		//NOTE: Guid → 世界で一意な識別子（必ず一致しないID）を返す処理
		Guid guid = Guid.NewGuid();
		m_IteratorList.Add(guid, iterator);
		return guid;
	}

	/// <summary>
	/// 指定コルーチン削除.
	/// </summary>
	/// <param name="guid">コルーチン識別子</param>
	public void RemoveCoroutine(Guid guid)
	{
		if (m_IteratorList.ContainsKey(guid))
		{
			m_IteratorList.Remove(guid);
		}
	}

	/// <summary>
	/// 稼働中の全コルーチンを削除.
	/// </summary>
	public void StopAllCoroutine()
	{
		m_IteratorList.Clear();
	}

	/// <summary>
	/// Actionをコルーチンで遅延実行させる.
	/// </summary>
	/// <param name="act"> Action </param>
	/// <returns> 実行したコルーチン </returns>
	public Guid AddAction(Action act)
	{
		return AddCoroutine(ActionCoroutine(act));
	}

	/// <summary>
	/// Action処理.
	/// </summary>
	/// <param name="act"> Action </param>
	/// <returns> Action処理 </returns>
	public IEnumerator ActionCoroutine(Action act)
	{
		if (act != null)
		{
			act();
		}
		// The action runs on the first MoveNext. The extra yield keeps the entry for one more step
		// before it is removed.
		yield return null;
	}
	#endregion


	#region コルーチン本体処理.

	/// <summary>
	/// 開始.
	/// </summary>
	public void Start()
	{
		StartCoroutine(Coroutine());
	}

	/// <summary>
	/// コルーチン処理本体.
	/// </summary>
	/// <returns></returns>
	private IEnumerator Coroutine()
	{
		while (true)
		{
			// Each frame gets a budget of m_TargetTime seconds, 0.01 s by default. Coroutines keep
			// being stepped until the budget runs out.
			float ts = Time.realtimeSinceStartup;
			m_TargetCount = 0;

			// When the list is empty the loop breaks at once, so an idle manager costs one check
			// per frame.
			do
			{
				if(m_IteratorList.Count <= 0)
				{
					break;
				}

				// The loop iterates over a snapshot, so entries can be removed, or added from
				// inside a step, without breaking enumeration.
				foreach (var pair in m_IteratorList.ToList())
				{
					if (!pair.Value.MoveNext())
					{
						// 稼働終了したコルーチンを削除
						m_IteratorList.Remove(pair.Key);
					}
						
					// When the budget is exceeded mid-pass, the loop yields and then resumes the
					// same snapshot next frame, with ts reset for the new frame.
					if(Time.realtimeSinceStartup - ts > m_TargetTime)
					{
						yield return null;
						ts = Time.realtimeSinceStartup;
					}
					else
					{
						m_TargetCount++;
					}
				}

				// ちょうど終わったパターン
			}while(Time.realtimeSinceStartup - ts <= m_TargetTime);

			yield return null;
		}
	}
	#endregion
}
