using UnityEngine;

/// <summary>
/// GameObject shortcuts, callable as obj.GetActive() too.
/// </summary>
public static class GameObjectExtensions
{
	/// <summary>
	/// The object's own active flag (the counterpart of SetActive).
	/// </summary>
	public static bool GetActive( this GameObject obj )
	{
		return obj.activeSelf;
	}
}
