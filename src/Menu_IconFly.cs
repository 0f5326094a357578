/*
 * Animates one item icon along a quadratic curve from a start point to an end point, then destroys
 * it. Setup hides all children, disables the Animator, and stores a staggered launch time and a
 * random control point. Update then steps through WAIT, START, LOOP and END: it restores the
 * children at launch, moves the icon during LOOP and destroys the object when the Animator's end
 * state finishes.
 */
using UnityEngine;
using UnityEngine.UI;




public class Menu_IconFly : MonoBehaviour
{
	[SerializeField]
	private GameObject		m_Icon;

	private Vector3		m_pos_start;	// 開始地点
	private Vector3		m_pos_end;		// 到着地点
	private Vector3		m_pos_power;	// 媒介地点
	/// <summary>
	/// Records each child's active state before Setup hides it, so launch restores exactly those
	/// children.
	/// </summary>
	private bool[]			m_active;
	private float			m_Time;
	private float			m_WaitTimer;
	private float			m_MaxTime;


	private enum eState : int
	{
		WAIT,
		START,
		LOOP,
		END,
	};

	const float c_DelayTime = 1.0f;
	private eState					m_State;


	public void Setup(	int item_icon_id,
						Vector3 startPos, Vector3 endPos, 
						int index, int count )
	{
		GetComponent<Animator>().enabled = false;
		m_active	= new bool[transform.childCount];
		for ( int i=0; i<transform.childCount; i++ )
		{
			m_active[i]		= transform.GetChild( i ).gameObject.GetActive();
			transform.GetChild( i ).gameObject.SetActive( false );
		}

		// 画像の取得。
		SpriteRenderer image	= m_Icon.GetComponent<SpriteRenderer>();
		image.sprite			= AppManager.Resource.LoadItemIcon( item_icon_id);


		// Launch time is index * 0.25 plus up to 0.15: index 2 launches between 0.5 and 0.65
		// seconds of the eased timeline, and a count of 4 gives m_MaxTime 0.9.
		m_Time		= index * 0.25f + Random.Range( 0, 0.15f );
		m_WaitTimer	= 0.0f;
		m_MaxTime	= (count-1) * 0.25f + 0.15f;


		m_pos_start			= startPos;
		m_pos_end			= endPos;
		m_pos_start.z		= 0.0f;
		m_pos_end.z			= 0.0f;


		// 開始から着弾地点までの線上にあるベクトルと垂直で中途の座標を作る
		Vector3 sa			= m_pos_start - m_pos_end;
		if ( m_pos_start.y > 0.0f )
		{
			m_pos_power.x		= -sa.y;
			m_pos_power.y		= sa.x;
		}
		else
		{
			m_pos_power.x		= sa.y;
			m_pos_power.y		= -sa.x;
		}
		if ( Random.Range( 0, 100 ) < 50 )
		{
			m_pos_power.x		= -m_pos_power.x;
		}
		if ( Random.Range( 0, 100 ) < 50 )
		{
			m_pos_power.y		= -m_pos_power.y;
		}
		float rate			= Random.Range( 0.2f, 0.5f );

		m_pos_power.z		= 0.0f;
		m_pos_power			*= rate;
		m_pos_power			+= (m_pos_start + sa * rate);


		// 現在位置を開始地点に移動
		transform.localPosition	= m_pos_start;


		return;
	}


	private void Update( )
	{
		switch ( m_State )
		{
		// 小さい状態から通知。
		case eState.WAIT:
			m_WaitTimer += AppManager.Instance.DeltaTime;
			if ( m_WaitTimer >= c_DelayTime )
			{
				// 前半はゆっくり、後半は速く
				float per			= ( m_WaitTimer - c_DelayTime ) / m_MaxTime;
				if ( per > 1.0f )			{ per = 1.0f; }
				float now			= Util.easeInOutQuad( per, 0.0f, 1.0f, 1.0f ) * m_MaxTime;
				if ( now >= m_Time )
				{
					Debug.Log( now + " / " + per + " Now" + m_WaitTimer + " Time:" + m_Time + " Max:" + m_MaxTime );
					m_Time		= 0.0f;
					for ( int i=0; i<transform.childCount; i++ )
					{
						transform.GetChild( i ).gameObject.SetActive( m_active[i] );
					}
					GetComponent<Animator>().enabled = true;
					// Updating with zero time applies the Animator's first state in the same frame
					// the children reappear.
					GetComponent<Animator>().Update( 0.0f );

					m_State		= eState.START;
				}
			}
			break;


		// アニメの始り。
		case eState.START:
			if ( GetComponent<Animator>().GetCurrentAnimatorStateInfo( 0 ).IsName( "loop" ) == true )
			{
				m_State		= eState.LOOP;
			}
			break;


		// アニメの流れ。
		case eState.LOOP:
			m_Time		+= AppManager.Instance.DeltaTime;


			// 到着時間ならアニメを終了に変更。
			float ratio	= m_Time / c_DelayTime;
			if ( ratio > 1.0f )
			{
				ratio		= 1.0f;


				GetComponent<Animator>().SetBool( "end", true );
				m_State		= eState.END;
			}


			// ２次曲線で移動する。
			Vector3 pos;
			// Quadratic Bezier: ratio 0 gives the start, 1 gives the end, and 0.5 gives a quarter
			// start, half control point and a quarter end.
			pos.x	= (1.0f - ratio) * (1.0f - ratio) * m_pos_start.x + 2.0f * (1.0f - ratio) * ratio * m_pos_power.x + ratio * ratio * m_pos_end.x;
			pos.y	= (1.0f - ratio) * (1.0f - ratio) * m_pos_start.y + 2.0f * (1.0f - ratio) * ratio * m_pos_power.y + ratio * ratio * m_pos_end.y;
			pos.z	= 0.0f;
			transform.localPosition		= pos;
			break;


		// アニメの終わり。
		case eState.END:
			AnimatorStateInfo info	= GetComponent<Animator>().GetCurrentAnimatorStateInfo( 0 );
			// Destroys the object only after the "end" animation state has played to completion.
			if ( info.IsName( "end" ) == true &&
					info.normalizedTime >= 1.0f )
			{
				GameObject.Destroy( gameObject );
			}
			break;
		}


		return;
	}
}
