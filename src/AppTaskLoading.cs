/*
 * Holds the in-progress mark and the slow-connection sign, hides both in Awake, and shows or hides
 * each directly through SetLoading and SetWifiLow.
 */
using UnityEngine;

//--------------------------------------------------------------------------------
//	通信中マーク
//--------------------------------------------------------------------------------
public class AppTaskLoading : MonoBehaviour
{
	[SerializeField] private GameObject m_Loading;		// 通信中マーク
	[SerializeField] private GameObject m_WifiLow;		// 通信が遅い表示

	void Awake()
	{
		m_Loading.SetActive( false );
		m_WifiLow.SetActive( false );
	}

	public void SetLoading( bool enable )
	{
		m_Loading.SetActive( enable );
	}

	public void SetWifiLow( bool enable )
	{
		m_WifiLow.SetActive( enable );
	}
}
