/*
 * Gives each type T its own static Instance, which returns the cached object or, when none is
 * cached, searches the scene with FindObjectOfType and caches the result.
 */
using UnityEngine;

/// <summary>
/// シングルトンなMonoBehaviour
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    // 外部に公開しないstatic変数
    protected static T s_Instance = null;

    // static変数へのアクセスはPropertyかメソッドで。
    public static T Instance
    {
        get
        {
			if (IsInstance() == false)
			{
				// FindObjectOfTypeで探してみる
				s_Instance = (T)FindObjectOfType(typeof(T));
				// A failed search leaves the cache null, so the next access searches and logs
				// again.
				if (IsInstance() == false)
				{
					Debug.LogError(typeof(T) + " is needed.");
				}
			}
            return s_Instance;
        }
    }

	//実体を持っているかどうか
    public static bool IsInstance()
    {
        return (null != SingletonMonoBehaviour<T>.s_Instance);
    }
}
