using UnityEngine;
 
/// <summary>
/// Destroys its object once the Animator on it, or if there is none, the child Animator playing the
/// longest current clip on layer 0, has played its current state through once.
/// </summary>
public class DirectionAnim : MonoBehaviour
{
	public void Update()
	{
		Animator animator = this.GetComponent<Animator>();
		if (animator == null)
		{
			// アニメーターがついてない場合は子を見る
			float select_time = -1.0f;
			foreach (Transform obj in this.transform)
			{
				Animator animator_child = obj.gameObject.GetComponent<Animator>();
				if (animator_child != null)
				{
					var info = animator_child.GetCurrentAnimatorClipInfo(0);
					if (info.Length != 0)
					{
						float c_time = info[0].clip.length;
						if (select_time < c_time)
						{
							animator = animator_child;
							select_time = c_time;
						}
					}
				}
			}
		}

		if (animator != null)
		{
			// A normalized time of 1 or more means the state has played to its end at least once.
			if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
			{
				Destroy(this.gameObject);
			}
		}
	}
};
