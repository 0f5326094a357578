using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 動作負荷軽減するためにフレームレートを落とす
/// </summary>
public class FrameRateControlComponent : MonoBehaviour
{
	/// <summary>
	/// 数値管理用
	/// </summary>
	struct FrameControl
	{
		public float wait;      // 減衰に必要な待ち時間
		public int frameRate;   // フレームレート
	}



	float m_Timer;              // 待ち時間管理
	int m_Index;                // テーブル管理用インデックス
	int m_TableNum;             // テーブルの数
	int m_DefaultFrameRate = 30;// 操作してない時のFrameRate

	// フレーム 減衰テーブル
	// 30秒なにもなかったら 15fps
	// 60秒なにもなかったら 10fps
	// 300秒なにもなかったら 5fps		 ユーザーなし判定
	//
	FrameControl[] m_FrameControl = new FrameControl[]
	{		
		new FrameControl(){ wait=30.0f ,   frameRate=15  },
		new FrameControl(){ wait=60.0f ,   frameRate=10  },
		new FrameControl(){ wait=300.0f ,   frameRate=5   },
	};

	void Start()
	{
		m_TableNum = m_FrameControl.Length;

		// スリープまでの時間を設定しておく.
		Screen.sleepTimeout = 300;	// 5分
	}

	void Update()
	{
		// 何か操作があったら戻す
		if (AppManager.Input.IsOn())
		{
			ResetData();
			return;
		}

		// Once the last step, 5 fps, is reached, the timer stops advancing until input resets it.
		if(m_TableNum <= m_Index)
		{
			return;
		}

		// カウンターを進めておく
		m_Timer += Time.deltaTime;

		// 管理時間を経過したかどうか
		if (m_FrameControl[m_Index].wait < m_Timer)
		{
			Application.targetFrameRate = m_FrameControl[m_Index].frameRate;

			m_Index++;
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	void ResetData()
	{
		m_Timer = 0;
		m_Index = 0;
		Application.targetFrameRate = m_DefaultFrameRate;
	}

	private void OnDestroy()
	{
		// 元に戻しておく
		ResetData();
		// -1 is SleepTimeout.NeverSleep, so the screen is kept awake after this component is
		// destroyed.
		Screen.sleepTimeout = -1;
	}
}
