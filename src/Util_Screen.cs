using UnityEngine;

/// <summary>
/// Screen helpers for the 2D cameras, which work at 100 pixels per unit on the base screen
/// (AppManager.BASE_SCREEN_SIZE).
/// </summary>
public static class Util_Screen
{
	/// <summary>
	/// Orthographic size (half the view height in units) that keeps the base screen's width in view.
	/// A negative baseSize means the base screen's own (half of 1360 pixels: 6.8). A screen taller
	/// than the base gets a larger size; a wider one keeps baseSize.
	/// </summary>
	public static float CalcOrthographicSize( float baseSize )
	{
		if( baseSize < 0.0f )
		{
			baseSize = AppManager.BASE_SCREEN_SIZE.y * 0.5f * 0.01f;
		}
		float baseAspect = AppManager.BASE_SCREEN_SIZE.y / AppManager.BASE_SCREEN_SIZE.x;
		float aspect = (float)Screen.height / (float)Screen.width;
		if( aspect > baseAspect )
		{
			return baseSize * aspect / baseAspect;
		}
		return baseSize;
	}
}
