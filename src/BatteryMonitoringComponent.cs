/*
 * Checks the battery about once a minute and, when the device is discharging or not charging at
 * 30% or less, shows a tap-to-close popup through AppManager. After that it stops checking.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// バッテリー低下監視処理
/// </summary>
public class BatteryMonitoringComponent : MonoBehaviour
{
	float m_Timer;
	float m_WaitTimer = 60.0f;	// 監視間隔の計算に使う時間

	// 監視の実行を停止する値
	private static bool m_IsCaution = false;

	void Start()
	{
	}

	void Update()
	{
		// すでに低下検知しているので動作させない
		if(m_IsCaution)
		{
			// The flag is static, so once any instance has shown the warning, every instance skips
			// the check for the rest of the run.
			return;
		}

		// 監視間隔の時間計算
		m_Timer += Time.deltaTime;
		// Strict less-than means the check runs on the first frame after more than 60 seconds have
		// built up.
		if(m_WaitTimer < m_Timer)
		{
			// The timer restarts from zero, so any time past 60 seconds is dropped rather than
			// carried into the next interval.
			m_Timer = 0;

			// バッテリー監視を行う
			if(SystemInfo.batteryStatus == BatteryStatus.Discharging ||
				SystemInfo.batteryStatus == BatteryStatus.NotCharging)
			{
				// 残りバッテリーが30%を切っているか
				if(SystemInfo.batteryLevel <= 0.30f)
				{
					// メッセージウィンドウを表示
					string message = "@バッテリーに残り容量が30%を切っています";
					AppManager.Instance.PopupMessage(Menu_MessagePopup.eMode.OK_TAP, message, null);

					// 実行を停止する
					m_IsCaution = true;
				}
			}
		}
	}

}
