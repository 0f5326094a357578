/*
 * Provides a lazily created singleton that survives scene loads, so static code can start
 * coroutines. When the component is disabled it destroys its own object, and the next access to
 * instance creates a fresh one.
 */
using System.Collections;
using UnityEngine;
 
public class CoroutineHandler : MonoBehaviour
{
	protected static CoroutineHandler m_Instance;
	public static CoroutineHandler instance
	{
		get
		{
			if (m_Instance == null)
			{
				GameObject obj = new GameObject ("CoroutineHandler");
				DontDestroyOnLoad(obj);
				m_Instance = obj.AddComponent<CoroutineHandler>();
			}
			return m_Instance;
		}
	}

	/// <summary>
	/// コルーチン破棄時に追加でストッパー実行するメソッド。
	/// </summary>
	public void OnDisable()
	{
		//CoroutineHandlerを起動しているオブジェクトが無効になったときに次も起動可能に。（CoroutineHandlerをstatic化してなくてレスポンスとか大事ならDestroyは呼ばないほうが◎）
		if(m_Instance)
		{
			// After destruction the stored reference compares equal to null, so the instance
			// getter builds a new handler on its next use.
			Destroy(m_Instance.gameObject);
		}
	}
		
	public static Coroutine StartStaticCoroutine (IEnumerator coroutine)
	{
		return instance.StartCoroutine (coroutine);
	}
}
