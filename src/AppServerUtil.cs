/*
 * Runs server requests one at a time: TaskReq queues tasks, Update starts the next one when none
 * is in flight, and the Send coroutine posts the task's parameters as a form, applies the common
 * response status and hands the JSON back to the task. A generation counter lets Reset discard
 * replies that arrive after it. The first failure (a network error, an HTTP error or a non-zero
 * status code) is recorded and clears the queue, and new requests are refused until Reset. Once
 * the login flag is set, a periodic check request goes out when idle. Image downloads run on their
 * own coroutines, outside the queue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

//--------------------------------------------------------------------------------
//	サーバー通信制御
//	AppServerTask を1つずつ順に送信し、結果をタスクに返す
//--------------------------------------------------------------------------------
public class AppServerUtil : MonoBehaviour
{
	private const float NET_CHECK_INTERVAL	= 60.0f;	// 通信確認の間隔(秒)
	private const float WIFI_LOW_TIME		= 3.0f;		// この秒数応答が無ければ通信が遅い表示

	//	キャッシュ制御 (RESPONSE_STATUS の CASH_CTRL_SRC / CASH_CTRL_VER)
	public static int gCASH_CTRL_SRC = 0;		// サーバーが求めるアプリのリビジョン
	public static int gCASH_CTRL_VER = 0;		// データのバージョン
	public static int gUpdate_CASH_CTRL = 0;	// 1:アプリ更新あり 2:データ更新あり 99:通知済み

	//	リソースのURL
	public static string resourceBase
	{
		get { return( AppConfig.cServerResource ); }
	}
	//	画像URLに付けるキャッシュ制御 (データのバージョンが変わると別URLになる)
	public static string ImageCashControl
	{
		// For example, data version 7 gives ?v=7, while 0 means no version has been seen yet and
		// adds nothing.
		get { return( gCASH_CTRL_VER != 0 ? "?v=" + gCASH_CTRL_VER.ToString() : "" ); }
	}

	private Queue<AppServerTask>	m_TaskQueue = new Queue<AppServerTask>();
	private AppServerTask			m_TaskNow;				// 通信中のタスク
	private int						m_Generation;			// Resetで進め、それより前の通信の結果は捨てる
	private bool					m_MaskPush;				// 通信中のクリックマスクを積んでいる
	private float					m_RequestTime;			// 通信中の経過時間

	private bool	m_TaskLoadMark		= true;		// 通信中マークを出すか
	private bool	m_PopupOff			= false;	// エラーポップアップを出さない(エラーは記録する)
	private bool	m_PopupError		= false;	// エラー発生中 (Resetまで)
	private string	m_PopupErrorCode	= "";

	private bool	m_LoginFlag			= false;	// ログイン済み (通信確認を送れる)
	private float	m_NetCheckTime		= -1.0f;	// 次の通信確認までの秒 (負なら止まっている)
	private bool	m_NetCheckSpeed		= false;	// 通信が遅い表示をするシーンか

	/********************************************************************************/
	/* タスク */
	/********************************************************************************/
	//	タスクを送信待ちに積む。エラー発生中は受け付けない
	public bool TaskReq( AppServerTask task )
	{
		// While an error is pending the task is not kept and false is returned, so it is never
		// sent.
		if( m_PopupError )
		{
			return( false );
		}
		m_TaskQueue.Enqueue( task );
		return( true );
	}

	//	送信待ちも通信中も無い
	public bool IsTaskEnd()
	{
		return( m_TaskNow == null && m_TaskQueue.Count == 0 );
	}

	public void SetTaskLoadMark( bool enable )
	{
		m_TaskLoadMark = enable;
	}

	public void SetLoginFlag( bool login )
	{
		m_LoginFlag = login;
	}

	//	全タスクを破棄して初期状態に戻す
	public void Reset()
	{
		// The generation is advanced first so that any Send still waiting on its reply stops as
		// soon as the reply arrives.
		m_Generation++;
		m_TaskQueue.Clear();
		// This clears the in-flight task and pops the click mask if Send pushed one, which keeps
		// pushes and pops paired.
		EndRequest();
		m_PopupError = false;
		m_PopupErrorCode = "";
		m_LoginFlag = false;
		// Periodic checks stay off until NetwarkCheckTimeCall sets a time and the login flag is
		// set again.
		m_NetCheckTime = -1.0f;
	}

	//	強制リセット (ブートからやり直す)
	public void TaskForceReset()
	{
		Reset();
		SingletonMonoBehaviour<AppManager>.Instance.ReStart();
	}

	//	強制終了
	public void TaskForceQuit()
	{
		Reset();
		Application.Quit();
	}

	/********************************************************************************/
	/* エラーポップアップ */
	/********************************************************************************/
	//	通信エラー (code は AppConfigError.MakeErrorCode)
	public void PushPopupError( string code )
	{
		PopupError( code, null );
	}

	public bool IsPopupError()
	{
		return( m_PopupError );
	}

	public string GetPopupErrorCode()
	{
		return( m_PopupErrorCode );
	}

	public void SetPopupOff( bool off )
	{
		m_PopupOff = off;
	}

	//	最初のエラーだけを記録して表示する。OKでブートからやり直す
	private void PopupError( string code, string message )
	{
		// The queue is cleared even for a later error, so tasks queued after the first failure are
		// dropped as well.
		m_TaskQueue.Clear();
		if( m_PopupError )
		{
			return;
		}
		m_PopupError = true;
		m_PopupErrorCode = code;
		if( !m_PopupOff )
		{
			if( string.IsNullOrEmpty( message ) )
			{
				message = M_MESSAGE_MULTI_DICT.GetText( "mesRetry_ConnectionFailed" );
			}
			// The error code is appended directly after the message text.
			SingletonMonoBehaviour<AppManager>.Instance.ErrorMessage( Menu_MessagePopup.eMode.OK_TAP, message + code, eRecoveryMode.RESET );
		}
	}

	/********************************************************************************/
	/* 通信確認 */
	/********************************************************************************/
	//	time秒後に通信確認を送る (以後は一定間隔)
	public void NetwarkCheckTimeCall( float time )
	{
		m_NetCheckTime = time;
	}

	//	シーンごとの、通信が遅い表示をするか
	public void NetwarkCheckTimeSpeed( bool enable )
	{
		m_NetCheckSpeed = enable;
	}

	/********************************************************************************/
	/* 更新 */
	/********************************************************************************/
	void Update()
	{
		if( m_TaskNow == null )
		{
			if( m_TaskQueue.Count > 0 )
			{
				// Only one task is in flight at a time: the next is dequeued only after EndRequest
				// has cleared m_TaskNow.
				m_TaskNow = m_TaskQueue.Dequeue();
				StartCoroutine( Send( m_TaskNow, m_Generation ) );
			}
		}
		else
		{
			// Time counts only while a task is in flight and restarts in Send; the slow-network
			// sign appears after 3 seconds in scenes that enabled it, and EndRequest hides it
			// again.
			m_RequestTime += Time.unscaledDeltaTime;
			if( m_NetCheckSpeed && m_RequestTime >= WIFI_LOW_TIME )
			{
				SingletonMonoBehaviour<AppManager>.Instance.SetWifiLow( true );
			}
		}

		if( m_LoginFlag && m_NetCheckTime >= 0.0f )
		{
			m_NetCheckTime -= Time.unscaledDeltaTime;
			// If other tasks are queued or in flight, the time stays at or below zero, so the
			// check is tried again on every frame until the queue is idle.
			if( m_NetCheckTime <= 0.0f && IsTaskEnd() && !m_PopupError )
			{
				new APP_NET_CHECK_TASK().Request();
				// Later checks follow every 60 seconds.
				m_NetCheckTime = NET_CHECK_INTERVAL;
			}
		}
	}

	//	1タスクの送信 (POSTのフォームでパラメータを送り、JSONを受け取る)
	private IEnumerator Send( AppServerTask task, int generation )
	{
		m_RequestTime = 0.0f;
		// Only tasks whose SetStateReq returns true block input with the click mask and may show
		// the loading mark.
		if( task.SetStateReq() )
		{
			SingletonMonoBehaviour<AppManager>.Instance.PushClickMask();
			m_MaskPush = true;
			if( m_TaskLoadMark )
			{
				SingletonMonoBehaviour<AppManager>.Instance.SetTaskLoading( true );
			}
		}

		// The task's parameters are copied, so adding USER_ID and CNET_ID leaves the task's own
		// dictionary unchanged.
		Dictionary<string,string> form = new Dictionary<string,string>( task.GetParam() );
		if( !form.ContainsKey( AppConfigParam.USER_ID ) )
		{
			form[ AppConfigParam.USER_ID ] = AppPlayerPrefs.UserID.ToString();
		}
		if( !form.ContainsKey( AppConfigParam.CNET_ID ) )
		{
			form[ AppConfigParam.CNET_ID ] = AppPlayerPrefs.ConnectionID;
		}

		UnityWebRequest www = UnityWebRequest.Post( AppConfig.cServerHost + task.GetApi(), form );
		yield return www.SendWebRequest();

		// Resetされた後に返ってきた結果は捨てる
		if( generation != m_Generation )
		{
			yield break;
		}
		// Clearing the in-flight task here, whatever the result, lets Update start the next queued
		// task on a later frame.
		EndRequest();

		if( www.isNetworkError || www.isHttpError )
		{
			Debug.LogError( "Server " + task.GetApi() + " failed" );
			// A network error gives code N with 3 and an HTTP error gives N with 4; the task's
			// Response is not called in either case.
			PushPopupError( AppConfigError.MakeErrorCode( "N", www.isNetworkError ? 3 : 4 ) );
			yield break;
		}

		string json = www.downloadHandler.text;
		// Every reply is parsed for the common status fields before the task sees the same JSON.
		RESPONSE_STATUS status = JsonUtility.FromJson<RESPONSE_STATUS>( json );
		ResponseStatus( status );
		task.Response( status, json, www );
		// A non-zero status still reaches the task's Response first, and the popup then prefers
		// the server's dispMessage over the default retry text.
		if( status.statusCode != 0 )
		{
			PopupError( AppConfigError.MakeErrorCode( "E", status.statusCode ), status.dispMessage );
		}
	}

	//	通信中の表示を戻す
	private void EndRequest()
	{
		m_TaskNow = null;
		if( m_MaskPush )
		{
			m_MaskPush = false;
			SingletonMonoBehaviour<AppManager>.Instance.PopClickMask();
			SingletonMonoBehaviour<AppManager>.Instance.SetTaskLoading( false );
		}
		SingletonMonoBehaviour<AppManager>.Instance.SetWifiLow( false );
	}

	//	共通ステータスの反映: サーバー時刻、トースト、キャッシュ制御
	private void ResponseStatus( RESPONSE_STATUS status )
	{
		AppDateTime.SetDateTime( status.DateTime );

		if( status.ToastDataList != null && status.ToastDataList.Count > 0 )
		{
			foreach( Menu_ToastData toast in status.ToastDataList )
			{
				AppPlayerPrefs.AddToastData( toast );
			}
			AppPlayerPrefs.SaveData();
		}

		// Detection happens only while the flag is 0: a reply whose CASH_CTRL_SRC is above this
		// build's revision sets 1, otherwise a changed non-zero data version sets 2 (e.g. stored
		// 5, reply 6); once the flag is non-zero, later replies leave it.
		if( gUpdate_CASH_CTRL == 0 )
		{
			if( status.CASH_CTRL_SRC > VersionManager.SVN_REVISION )
			{
				gUpdate_CASH_CTRL = 1;
			}
			else if( gCASH_CTRL_VER != 0 && status.CASH_CTRL_VER != 0 && status.CASH_CTRL_VER != gCASH_CTRL_VER )
			{
				gUpdate_CASH_CTRL = 2;
			}
		}
		// A zero in the reply leaves the stored value unchanged.
		if( status.CASH_CTRL_SRC != 0 )
		{
			gCASH_CTRL_SRC = status.CASH_CTRL_SRC;
		}
		if( status.CASH_CTRL_VER != 0 )
		{
			gCASH_CTRL_VER = status.CASH_CTRL_VER;
		}
	}

	/********************************************************************************/
	/* 画像ダウンロード */
	/********************************************************************************/
	public void Image_DownloderRequest( Image_Downloder obj, string url )
	{
		StartCoroutine( ImageDownload( url, ( Texture2D texture ) =>
		{
			// The target may have been destroyed during the download, and Unity's null check is
			// true for a destroyed object, so the result is dropped.
			if( obj == null )
			{
				return;
			}
			if( texture != null )
			{
				obj.SetTexture( texture );
			}
			// 待ち表示の回転を止める
			obj.enabled = false;
		} ) );
	}

	public void Image_DownloderToMaterialRequest( Image_DownloderToMaterial obj, string url )
	{
		StartCoroutine( ImageDownload( url, ( Texture2D texture ) =>
		{
			if( obj == null )
			{
				return;
			}
			if( texture != null )
			{
				obj.SetTexture( texture );
			}
			else
			{
				obj.Error();
			}
		} ) );
	}

	//	画像を取得してテクスチャにする (失敗ならnull)。相対パスはリソースのURLから
	private IEnumerator ImageDownload( string url, Action<Texture2D> result )
	{
		// A URL that does not start with http is taken as relative, e.g. img/a.png becomes the
		// resource URL followed by img/a.png.
		if( url.IndexOf( "http" ) != 0 )
		{
			url = resourceBase + url;
		}
		UnityWebRequest www = UnityWebRequest.Get( url );
		yield return www.SendWebRequest();

		Texture2D texture = null;
		if( !www.isNetworkError && !www.isHttpError )
		{
			texture = new Texture2D( 0, 0 );
			// LoadImage returns false for data it cannot decode as an image, which gives null just
			// like a failed request.
			if( !texture.LoadImage( www.downloadHandler.data ) )
			{
				texture = null;
			}
		}
		result( texture );
	}
}
