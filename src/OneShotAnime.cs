/*
 * Destroys its GameObject once the current state on the first Animator layer has played through
 * once, or immediately if there is no Animator.
 */
using UnityEngine;

/// <summary>
/// ワンショットアニメーション
/// アニメーション再生終了後自爆する
/// </summary>
public class OneShotAnime : MonoBehaviour
{
	public void Update()
	{
		Animator anim = this.GetComponent<Animator>();
		if( anim != null ){
			if( anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f ){
				Destroy( this.gameObject );
			}
		}else{
			Destroy( this.gameObject );
		}
	}
}
