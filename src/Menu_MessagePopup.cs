/*
 * Message popup whose layout is picked by a mode: SetMode shows the one node matching the mode and
 * decides whether a tap outside the window may close it. Callers queue text with AddMessage, and
 * Start shows the first entry through PushMessage. Each tap shows the next entry until the list is
 * used up, then the OK button replaces the tap button. OK runs the end callback and closes, while
 * cancel, close and the Android back key run the cancel callback before the base class handles
 * them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

// メッセージ用ポップアップ
public class Menu_MessagePopup : Menu_PopupWindowBase 
{
	/// <summary>
	/// The order matters: each value is an index into m_Nodes, and NUM sizes that array.
	/// </summary>
	public enum eMode
	{
		OK_TAP , 
		OK_CANCEL , 
		YES_NO , 
		BUTTON_2 , 
		MAINTENANCE ,   // メンテナンス用
		UPDATE ,		// アップデート用

		NUM ,
	}

	/// <summary>
	/// One layout node per mode, indexed by eMode; SetMode activates only the node for the current
	/// mode.
	/// </summary>
	[SerializeField] GameObject[] m_Nodes = new GameObject[(int)eMode.NUM] ;

	// メッセージ
	[SerializeField] GameObject	m_ButtonOK ;
	[SerializeField] GameObject	m_ButtonTap ;
	[SerializeField] GameObject	m_Message ;
	/// <summary>
	/// Messages shown one per tap, in the order they were added.
	/// </summary>
	List<string>	m_MessageList = new List<string>() ;

	// メッセージタップテキスト式
	int	m_PushCount;

	System.Action	m_EndCallback;      // OK押された時呼ばれるコールバック
	System.Action	m_CancelCallback;	// キャンセル押された時呼ばれるコールバック

	/// <summary>
	/// When false, ClickOk plays the OK sound but does not call AnimClose.
	/// </summary>
	bool m_CloseAnim = true;
	/// <summary>
	/// Gates ClickCloseOutWindow; SetMode overwrites it, so call SetCloseEnable after SetMode for
	/// the value to stick.
	/// </summary>
	bool m_CloseEnable = true;

	/// <summary>
	/// When false, AndroidBack returns false without calling the base handler, so the back key does
	/// nothing here.
	/// </summary>
	bool m_AndroidBackEnable = true;

	// MessagePopup用のOK時のSE
	eResSE m_Ok_SE = eResSE.SE_OK;

	// モード
	eMode	m_Mode ;

	///////////////////////////////
	// 生成
	///////////////////////////////

	protected override void Awake() 
	{
		base.Awake();

		// みんなはタスクブロックしない
		TaskBlock(false);

		// 初期化
		SetMode(eMode.OK_TAP);
	}

	/// <summary>
	/// メッセージ画面を表示中にActivityボタンで終了しない仕様のため、引数で切り替えられるようにする
	/// </summary>
	/// <param name="enable"></param>
	public void SetAndroidBackEnable(bool enable)
	{
		m_AndroidBackEnable = enable;
	}

	// 戻る
	protected override bool AndroidBack()
	{
		if( m_AndroidBackEnable && base.AndroidBack() )
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// OKのSEを変更
	/// </summary>
	/// <param name="se"></param>
	public void SetOk_SE(eResSE se)
	{
		m_Ok_SE = se;
	}

	/// <summary>
	/// モード設定
	/// </summary>
	/// <param name="mode"></param>
	public void SetMode( eMode mode )
	{
		// Awake calls this with OK_TAP, so a popup that is never given a mode behaves as OK_TAP.
		m_Mode = mode ;

		// Every node except the one at the mode's index is deactivated, so only one layout is
		// visible.
		for( int i = 0 ; i < m_Nodes.Length ; i++ )
		{
			m_Nodes[i].SetActive( i == (int)m_Mode ) ;
		}

		// Single-button, maintenance and update popups ignore taps outside the window; the
		// two-button modes, and any other value, allow them.
		switch( mode )
		{
			case eMode.OK_TAP:
			case eMode.MAINTENANCE:
			case eMode.UPDATE:
				// タップへの説明
				m_CloseEnable = false ;
				break;

			case eMode.OK_CANCEL:
			case eMode.YES_NO:
			case eMode.BUTTON_2:
			default:
				// タップへの説明
				m_CloseEnable = true ;
				break;
		}
	}

	// ボタンテキストを変更
	public void SetButton2Label( string L_str , string R_str )
	{
		// Assumes the first two children of the BUTTON_2 node are the left and right buttons, each
		// with a Text among its children.
		Transform button_2_root = m_Nodes[(int)eMode.BUTTON_2].transform ;

		button_2_root.GetChild(0).GetComponentInChildren<Text>().text = L_str ;
		button_2_root.GetChild(1).GetComponentInChildren<Text>().text = R_str ;
	}

	/// <summary>
	/// コールバック設定
	/// </summary>
	/// <param name="endFunc"></param>
	/// <param name="closeAnim"></param>
	public void SetFunc( System.Action endCallback , bool closeAnim = true )
	{
		// Replaces any earlier callback; only one end callback is kept.
		m_EndCallback = endCallback ;
		m_CloseAnim = closeAnim ;
	}

	/// <summary>
	/// コールバックを登録（キャンセル選択時）
	/// </summary>
	/// <param name="cancelCallback"></param>
	public void SetCancelFunc( System.Action cancelCallback )
	{
		m_CancelCallback = cancelCallback ;
	}

	/// <summary>
	/// メッセージを登録
	/// </summary>
	/// <param name="message"></param>
	public void AddMessage( string message )
	{
		m_MessageList.Add( message ) ;
	}

	// メッセージタップテキスト式
	public void PushMessage()
	{
		// Past the end of the list, for example on an empty list, a fixed fallback text is shown
		// instead.
		if( m_PushCount < m_MessageList.Count )
		{
			m_Message.GetComponent<Text>().text = m_MessageList[m_PushCount] ;
		}
		else
		{
			m_Message.GetComponent<Text>().text = "メッセージないよ" ;
		}
		// Example with two messages: Start shows message 0 and the count becomes 1, so the tap
		// button shows; a tap shows message 1, the count becomes 2, and OK appears.
		m_PushCount++;

		if( m_MessageList.Count <= m_PushCount )
		{
			m_ButtonOK.SetActive( true ) ;
		}
		else
		{
			m_ButtonOK.SetActive( false ) ;
		}
		// The tap and OK buttons are always shown one at a time.
		m_ButtonTap.SetActive( m_ButtonOK.GetActive() == false ) ;
	}

	/// <summary>
	/// Messages must be added before Start runs, or the first one shown is the fallback text.
	/// </summary>
	void Start()
	{
		PushMessage();
	}

	/// <summary>
	/// OK押した
	/// </summary>
	public void ClickOk()
	{
		// The callback runs before the close animation starts.
		if( m_EndCallback != null )
		{
			m_EndCallback();
		}

		if( m_CloseAnim )
		{
			AnimClose( m_Ok_SE ) ;
		}
		else
		{
			AppManager.Audio.PlaySE(m_Ok_SE);
		}
	}

	public override void ClickCancel()
	{
		// The cancel callback runs before the base class handles the cancel.
		if (m_CancelCallback != null)
		{
			m_CancelCallback();
		}

		// 基底クラスのキャンセル押した
		base.ClickCancel() ;
	}

	// ゲーム終了
	public void Click_Quit()
	{
		AppManager.Server.TaskForceQuit();
	}

	// 更新情報
	public void Click_Maintenance()
	{
		// WEBビューポップアップを立てて渡す
		WebViewPopup.CreateWebViewPopup(transform.parent.gameObject, M_MESSAGE_MULTI_DICT.FindUrl("webView_News"));
	}


	// タップ
	public void ClickTap() 
	{
		// Each tap advances one message; see PushMessage.
		AppManager.Audio.PlaySE( eResSE.SE_CLICK ) ;
		PushMessage();
	}

	// アップデート先へ移動
	public void ClickUpdate()
	{
		AppManager.Audio.PlaySE( eResSE.SE_CLICK );

		Util.OpenWeb(M_MESSAGE_MULTI_DICT.FindUrl("appURL_Android"));
	}


	/// <summary>
	/// 戻るボタンが押された
	/// </summary>
	public override void ClickClose() 
	{
		// Shares the cancel callback with ClickCancel, so both paths notify the caller the same
		// way.
		if (m_CancelCallback != null)
		{
			m_CancelCallback();
		}

		// 基底クラスの戻るボタンが押された
		base.ClickClose() ;
	}

	public void ClickCloseOutWindow()
	{
		// Taps outside the window close it only when SetMode or SetCloseEnable has allowed it.
		if(m_CloseEnable)
		{
			ClickClose();
		}
	}

	/// <summary>
	/// 外側クリックで閉じるかどうか
	/// </summary>
	/// <param name="enable"></param>
	public void SetCloseEnable( bool enable )
	{
		m_CloseEnable = enable;
	}

}
