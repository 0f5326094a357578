/*
 * Shows a notice node for two seconds of unscaled time after each SetDisp call, and each call
 * restarts the countdown; Setup hides the node and zeroes the timer.
 */
using UnityEngine;

//--------------------------------------------------------------------------------
//	戻るボタンが使えない時の表示
//--------------------------------------------------------------------------------
public class AppBackKeyUnable : MonoBehaviour
{
	private const float DISP_TIME = 2.0f;

	[SerializeField] private GameObject m_Node;		// 表示ノード
	private float m_DispTime;

	public void Setup()
	{
		m_DispTime = 0.0f;
		m_Node.SetActive( false );
	}

	//	一定時間表示 (表示中に押されたら延長)
	public void SetDisp()
	{
		m_DispTime = DISP_TIME;
		m_Node.SetActive( true );
	}

	void Update()
	{
		if( m_DispTime > 0.0f )
		{
			// Unscaled time keeps the countdown running while Time.timeScale is zero.
			m_DispTime -= Time.unscaledDeltaTime;
			if( m_DispTime <= 0.0f )
			{
				m_Node.SetActive( false );
			}
		}
	}
}
