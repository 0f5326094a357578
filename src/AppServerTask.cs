/*
 * Represents one server API call. A task holds an API name, a string parameter map and a state.
 * The state moves from NONE to READY when Request passes the task to AppManager.Server.TaskReq, to
 * REQ when SetStateReq is called, and to OK or ERROR when Response arrives. Subclasses override
 * ResponseJson to parse a successful reply. APP_NET_CHECK_TASK is a check request that turns the
 * mask off and ignores the body.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System;

//	送受信タスク制御

[Serializable]
public class AppServerTask
{
	//	実行状態
	private enum eState
	{
		NONE,
		READY,
		REQ,
		OK,
		ERROR
	};

	//	パラメータ
	private eState m_state;
	private string m_api;
	private Dictionary<string,string> m_param = new Dictionary<string,string>();
	public bool m_MaskOn = true;

	/********************************************************************************/
	/* 生成 */
	/********************************************************************************/
	public AppServerTask( string api )
	{
		SetApi( api );
	}

	/********************************************************************************/
	/* 問い合わせ状態情報取得 */
	/********************************************************************************/
	public bool IsUsed()
	{
		return( m_state != eState.NONE );
	}
	public bool IsStateOK()
	{
		return( m_state == eState.OK );
	}
	protected void SetStateOK()
	{
		this.m_state = eState.OK;
	}
	/// <summary>
	/// Both end checks are true only in OK, so a task that ended in ERROR never reports itself
	/// finished here.
	/// </summary>
	public bool IsAsyncEnd()
	{
		return( IsStateOK() );
	}
	public bool IsExecEnd()
	{
		return( IsStateOK() );
	}

	/********************************************************************************/
	/* API系 */
	/********************************************************************************/
	public string GetApi()
	{
		return( m_api );
	}
	/// <summary>
	/// Changing the API resets the state to NONE and discards all parameters, so the API must be
	/// set before parameters are added.
	/// </summary>
	public void SetApi(string api)
	{
		this.m_api = api;
		this.m_state = eState.NONE;
		ClearParam();
	}

	/********************************************************************************/
	/* パラメータ操作系 */
	/********************************************************************************/
	public Dictionary<string,string> GetParam()
	{
		return( m_param );
	}
	public void ClearParam()
	{
		// A new dictionary is created, so a map obtained earlier from GetParam keeps its old
		// entries.
		m_param = new Dictionary<string,string>();
	}
	public void SetParam( string key, string value )
	{
		m_param[key] = value;
	}
	public void SetKeyValue( string key, int value )
	{
		SetParam( AppConfigParam.TYPE, key );
		SetParam( AppConfigParam.ID, value.ToString() );
	}

	/********************************************************************************/
	/* 問い合わせ制御 */
	/********************************************************************************/
	public bool Request()
	{
		m_state = eState.READY;
		return( AppManager.Server.TaskReq( this ) );
	}
	public bool SetStateReq()
	{
		m_state = eState.REQ;
		// Returns m_MaskOn, which APP_NET_CHECK_TASK sets to false.
		return( m_MaskOn );
	}
	public void Response( RESPONSE_STATUS resStatus, string json, UnityWebRequest www )
	{
		// Status code 0 means success. ResponseJson runs before the state becomes OK, so if
		// parsing throws, the state stays REQ.
		if( resStatus.statusCode == 0 )
		{
			ResponseJson( json );
			m_state = eState.OK;
		}
		else
		{
			Debug.Log(resStatus.dispMessage);
			m_state = eState.ERROR;
		}
	}
	public virtual void ResponseJson(string json)
	{
	}
};

//	通信確認
public class APP_NET_CHECK_TASK : AppServerTask
{
	public APP_NET_CHECK_TASK() : base( "LoadUser" )
	{
		m_MaskOn = false;
		SetParam( AppConfigParam.MODE, "Check" );
	}
	public override void ResponseJson(string json)
	{
	}
};

///////////////////////////////////////////////////////////////////
/// <summary>
/// デジタル署名出力情報
/// </summary>
[Serializable]
public class JSON_OUTPUT
{
  public string digest = "";          // メッセージダイジェスト
  public string assignOutput = "";    // 添付ファイル情報
}
