/*
 * Sets this object's SpriteRenderer to a sprite loaded into the temporary cache from the given
 * file.
 */
using UnityEngine;

public class Stage_BattleSprite : MonoBehaviour
{
	public void	LoadSprite( string sprFile )
	{
		GetComponent<SpriteRenderer>().sprite = AppManager.Resource.LoadSprite_Single( AssetBundleSystem.eCacheType.Temp,  sprFile );
	}
}
