/*
 * Drives a profile panel that links or unlinks one social account, Twitter or YouTube as chosen by
 * Setup, and picks who may see it. Update runs a small state machine on m_Mode: the button
 * handlers set a starting mode, then each frame the step for that mode polls the login API or the
 * server task, shows a popup and reloads user data. The IsActive and ReleaseSetting setters keep
 * the toggle images and the three visibility buttons in step with the state. m_isDirty records
 * whether the player changed the visibility, so ClickOK sends it only when needed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Firebase.Analytics;
using System;


public class Menu_Profile_User_SNS_Setting : MonoBehaviour
{
	[SerializeField] private Text textTitle;
	/// <summary>
	/// Two toggle images: the selected one shows index 1 and has raycasts turned off, so only the
	/// other one can still be tapped.
	/// </summary>
	[SerializeField] private GameObject objActive;
	[SerializeField] private GameObject objInactive;
	/// <summary>
	/// Indexed by eReleaseSetting value: element 0 is All, 1 Friend, 2 Close, which SetupWait
	/// labels in that order.
	/// </summary>
	[SerializeField] private GameObject[] buttonReleaseSettings;

	// スクリプト状態
	public enum eMode
	{
		Non = 0,

		Twitter_Init,
		Twitter_OAuth,
		Twitter_Exec,
		Twitter_End,

		Youtube_Init,
		Youtube_Exec,
		Youtube_End,
	}

	/// <summary>
	/// The values are sent to the server as ints by ClickOK and also serve as indices into
	/// buttonReleaseSettings; None (-1) matches no index, so every button shows index 0.
	/// </summary>
	public enum eReleaseSetting
	{
		None = -1,
		All = 0,
		Friend = 1,
		Close = 2,
	}

	public enum eType
	{
		Twitter = 0,
		Youtube = 1,
	}

	private eType m_Type = eType.Twitter;
	private eMode m_Mode = eMode.Non;

	private TwitterAPI m_TwitterAPI = null;
	private YoutubeAPI m_YoutubeAPI = null;
	private SERVER_TASK_SNS m_Task = null;

	private bool IsActive
	{
		get
		{
			return _isActive;
		}
		set
		{
			_isActive = value;

			if ( _isActive )
			{
				objActive.GetComponent<Image>().raycastTarget = false;
				objActive.GetComponent<Image_Change>().ChangeIndex( 1 );

				objInactive.GetComponent<Image>().raycastTarget = true;
				objInactive.GetComponent<Image_Change>().ChangeIndex( 0 );

			} else
			{
				objInactive.GetComponent<Image>().raycastTarget = false;
				objInactive.GetComponent<Image_Change>().ChangeIndex( 1 );

				objActive.GetComponent<Image>().raycastTarget = true;
				objActive.GetComponent<Image_Change>().ChangeIndex( 0 );
			}
		}
	}


	private eReleaseSetting _RereaseSetting = eReleaseSetting.None;

	private eReleaseSetting ReleaseSetting
	{
		get
		{
			return _RereaseSetting;
		}
		set
		{
			// Any change to a known setting marks the panel dirty; SetupWait clears the flag again
			// after assigning the loaded data.
			if ( value != eReleaseSetting.None )
			{
				if ( _RereaseSetting != value )
				{
					m_isDirty = true;
				}
			}

			_RereaseSetting = value;

			// Pairs each button with its position, e.g. Friend (1) sets element 1 to index 1 and
			// elements 0 and 2 to index 0.
			var list = buttonReleaseSettings.Select( ( p, i ) => new { Content = p.GetComponent<Image_Change>(), Index = i } );
			foreach ( var obj in list )
			{
				if ( obj.Index == (int)_RereaseSetting )
				{
					obj.Content.ChangeIndex( 1 );
				} else
				{
					obj.Content.ChangeIndex( 0 );
				}
			}


		}
	}

	/// <summary>
	/// Stays false until SetupWait finds a stored URL for the current type.
	/// </summary>
	private bool _isActive;

	public bool m_isDirty = false;

	void Start()
	{
	}

	void Update()
	{
		// One step runs per frame; modes without a case here do nothing.
		switch ( m_Mode )
		{
			case eMode.Twitter_Init: TwitterInit(); break;
			case eMode.Twitter_OAuth: TwitterOAuth(); break;
			case eMode.Twitter_Exec: TwitterExec(); break;
			case eMode.Twitter_End: TwitterEnd(); break;
			case eMode.Youtube_Exec: YoutubeExec(); break;
			case eMode.Youtube_End: YoutubeEnd(); break;
		}
	}

	// ----------------------------------------------
	// Twitter


	private void TwitterInit()
	{
		// The mode changes before Login, so the next frame polls the result in TwitterOAuth
		// instead of logging in again.
		m_Mode = eMode.Twitter_OAuth;

		// Twitter認可
		m_TwitterAPI = SingletonMonoBehaviour<AppManager>.Instance.GetComponent<TwitterAPI>();
		m_TwitterAPI.Login();

	}

	private void TwitterOAuth()
	{

		// Stays in Twitter_OAuth each frame while neither IsSuccess nor IsFailure is set.
		if ( m_TwitterAPI.IsSuccess )
		{
			m_Mode = eMode.Twitter_Exec;

			// サーバー送信
			m_Task = new SERVER_TASK_SNS( SERVER_TASK_SNS.Mode.SetTwitter, m_TwitterAPI.TwitterSession.userName.ToString(), -1 );
			// Sends the user name, token, secret and Id; Twitter_Exec then waits for this task.
			m_Task.SetAccessToken( m_TwitterAPI.TwitterSession.authToken.token, m_TwitterAPI.TwitterSession.authToken.secret, m_TwitterAPI.Id );
			m_Task.Request();

		} else if ( m_TwitterAPI.IsFailure )
		{
			m_TwitterAPI.ErrorCodePopup();
			m_Mode = eMode.Twitter_End;
		}
	}

	private void TwitterExec()
	{
		// IsActive still holds the state from before the request, so false here means a link has
		// just finished and true an unlink.
		if ( !m_Task.IsStateOK() )
		{
			return;
		}


		if ( !IsActive )
		{
			var objMessage = SingletonMonoBehaviour<AppManager>.Instance.PopupMessage( Menu_MessagePopup.eMode.OK_TAP, M_MESSAGE_MULTI_DICT.GetText( "mesCom_Twitter_Connected" ), () =>
			{
				// The toggle flips only when the player taps the popup, not when the task
				// completes.
				IsActive = true;

			} );

			var objEmblem = AppManager.Resource.Scene_Prefab( "Menu_EmblemContent" );
			objEmblem.transform.localScale = Vector3.one;
			objEmblem.transform.localPosition = new Vector3( 326, -360, 0 );
			objEmblem.GetComponent<Menu_EmblemContent>().Setup( 200000, AppManager.UserData.m_T_USER_PROFILE.m_TwitterProfileImageURL );
			// Places the emblem with the Twitter profile image inside the popup's Window/bg
			// object, at a fixed local position.
			Util.SetParentAndLayer( objEmblem, objMessage.transform.Find( "Window/bg" ).gameObject );
			AppManager.UserData.LoadUserData();


		} else
		{
			IsActive = false;
			AppManager.UserData.LoadUserData();
		}


		// Twitter_End returns the machine to Non on the following frame.
		m_Mode = eMode.Twitter_End;
	}

	private void TwitterEnd()
	{
		m_Mode = eMode.Non;
	}

	private void TwitterActiveEvemt( bool isOn )
	{
		if ( isOn )
		{
			if ( !IsActive )
			{
				m_Mode = eMode.Twitter_Init;
			}

		} else
		{
			if ( IsActive )
			{
				// On confirmation this logs out, sends empty credentials with Id "0", clears the
				// stored icon URL and then reuses Twitter_Exec to finish as an unlink.
				SingletonMonoBehaviour<AppManager>.Instance.PopupMessage( Menu_MessagePopup.eMode.YES_NO, M_MESSAGE_MULTI_DICT.GetText( "mesPlayer_05_10" ), () =>
			   {
				   m_TwitterAPI = SingletonMonoBehaviour<AppManager>.Instance.GetComponent<TwitterAPI>();
				   m_TwitterAPI.Logout();

				   m_Task = new SERVER_TASK_SNS( SERVER_TASK_SNS.Mode.SetTwitter, "", -1 );
				   m_Task.SetAccessToken( "", "", "0" );
				   m_Task.Request();

				   AppManager.GameData.GetUserData().SendTwitterURLIcon( "" );

				   m_Mode = eMode.Twitter_Exec;
			   } );
			}
		}
	}
	// ----------------------------------------------
	// Youtube

	private void YoutubeActiveEvent( bool isOn )
	{
		if ( isOn )
		{
			if ( !IsActive )
			{
				m_YoutubeAPI = new YoutubeAPI( "YOUR_GOOGLE_CLIENT_ID", "YOUR_GOOGLE_CLIENT_SECRET", "terrawars://app/" );

				// On success the channel Id is sent and Youtube_Exec waits for the task; on
				// failure the error is logged, a popup is shown and the mode moves to Youtube_End.
				m_YoutubeAPI.OnSignIn( ( YoutubeChanelList res ) =>
					{
						m_Task = new SERVER_TASK_SNS( SERVER_TASK_SNS.Mode.SetYoutube, res.Id, -1 );
						m_Task.Request();

						m_Mode = eMode.Youtube_Exec;
					},
					( string error ) =>
					{
						Debug.LogError( error );

						SingletonMonoBehaviour<AppManager>.Instance.PopupMessage( Menu_MessagePopup.eMode.OK_TAP, M_MESSAGE_MULTI_DICT.GetText( "mesPlayer_05_15" ), () =>
						{
						} );
						m_Mode = eMode.Youtube_End;
					}
				);
			}
		} else
		{
			if ( IsActive )
			{
				SingletonMonoBehaviour<AppManager>.Instance.PopupMessage( Menu_MessagePopup.eMode.YES_NO, M_MESSAGE_MULTI_DICT.GetText( "mesPlayer_05_10" ), () =>
				{
					// An empty channel Id is sent for the unlink, and Youtube_Exec completes it.
					m_Task = new SERVER_TASK_SNS( SERVER_TASK_SNS.Mode.SetYoutube, "", -1 );
					m_Task.Request();

					m_Mode = eMode.Youtube_Exec;
				} );
			}
		}
	}

	private void YoutubeInit()
	{
	}

	private void YoutubeExec()
	{
		// Follows the same pattern as TwitterExec: wait for the task, then branch on the state
		// from before the request.
		if ( !m_Task.IsStateOK() )
		{
			return;
		}

		if ( !IsActive )
		{
			SingletonMonoBehaviour<AppManager>.Instance.PopupMessage( Menu_MessagePopup.eMode.OK_TAP, M_MESSAGE_MULTI_DICT.GetText( "mesFriend_TLMessage_07_02" ), () =>
			{
				IsActive = true;

			} );

			AppManager.UserData.LoadUserData();

		} else
		{
			IsActive = false;
			AppManager.UserData.LoadUserData();
		}


		m_Mode = eMode.Youtube_End;

	}

	private void YoutubeEnd()
	{

	}

	void OnDestroy()
	{
		// The YouTube API object exists only after a link attempt, so it is disposed only when one
		// was created.
		if ( m_YoutubeAPI != null )
		{
			m_YoutubeAPI.Dispose();
		}
	}


	// ----------------------------------------------

	public void Setup( eType type )
	{
		StartCoroutine( SetupWait( type ) );
	}

	private IEnumerator SetupWait( eType type )
	{
		// Everything below runs on the frame after Setup was called.
		yield return null;

		// Cleared here and again after loading the saved release setting below, so that load
		// cannot count as a player change.
		m_isDirty = false;

		m_Type = type;

		textTitle.text = m_Type == eType.Twitter ? M_MESSAGE_MULTI_DICT.GetText( "mesPlayer_05_02" ) : M_MESSAGE_MULTI_DICT.GetText( "mesPlayer_05_03" );
		buttonReleaseSettings[0].GetComponentInChildren<Text>().text = M_MESSAGE_MULTI_DICT.GetText( "mesPlayer_05_07" );
		buttonReleaseSettings[1].GetComponentInChildren<Text>().text = M_MESSAGE_MULTI_DICT.GetText( "mesPlayer_05_08" );
		buttonReleaseSettings[2].GetComponentInChildren<Text>().text = M_MESSAGE_MULTI_DICT.GetText( "mesPlayer_05_09" );


		var data = AppManager.GameData.GetUserData();

		// When no SNS data is loaded, IsActive and ReleaseSetting keep their previous values.
		if ( data.m_T_USER_SNS != null )
		{
			var url = m_Type == eType.Twitter ? data.m_T_USER_SNS.m_URL_Twitter : data.m_T_USER_SNS.m_URL_Youtube;
			// The link state comes from the stored URL: null or "" counts as unlinked, anything
			// else as linked.
			if ( url == null || url.Length <= 0 )
			{
				IsActive = false;
			} else
			{
				IsActive = true;
			}

			// The stored int is cast straight to the enum, e.g. 2 becomes Close and highlights the
			// third button.
			ReleaseSetting = (eReleaseSetting)( m_Type == eType.Twitter ? data.m_T_USER_SNS.m_ReleaseSetting_Twitter : data.m_T_USER_SNS.m_ReleaseSetting_Youtube );
			m_isDirty = false;
		}

	}

	public void ClickActiveButton( bool isOn )
	{
		AppManager.Audio.PlaySE( eResSE.SE_SELECT_SIMPLE );

		// m_Type is set by SetupWait; until then it keeps its default of Twitter.
		if ( m_Type == eType.Twitter )
		{
			TwitterActiveEvemt( isOn );
		} else if ( m_Type == eType.Youtube )
		{
			YoutubeActiveEvent( isOn );
		}

	}

	public void ClickAllButton()
	{
		AppManager.Audio.PlaySE( eResSE.SE_SELECT_SIMPLE );
		// The three visibility buttons only change local state and the dirty flag; nothing is sent
		// until ClickOK.
		ReleaseSetting = eReleaseSetting.All;
	}

	public void ClickFriendButton()
	{
		AppManager.Audio.PlaySE( eResSE.SE_SELECT_SIMPLE );
		ReleaseSetting = eReleaseSetting.Friend;
	}

	public void ClickCloseButton()
	{
		AppManager.Audio.PlaySE( eResSE.SE_SELECT_SIMPLE );
		ReleaseSetting = eReleaseSetting.Close;
	}

	// サーバー送信
	public void ClickOK()
	{
		if ( m_isDirty == true )
		{
			// Picks the server mode from the panel type, e.g. YouTube with Friend selected sends
			// SetReleaseSettingYoutube with 1.
			var taskMode = (SERVER_TASK_SNS.Mode)( m_Type == eType.Twitter ? SERVER_TASK_SNS.Mode.SetReleaseSettingTwitter : SERVER_TASK_SNS.Mode.SetReleaseSettingYoutube );
			m_Task = new SERVER_TASK_SNS( taskMode, null, (int)this.ReleaseSetting );
			m_Task.Request();

			// LoadUserData is called right after Request, in the same call.
			AppManager.UserData.LoadUserData();
		}

	}


}
