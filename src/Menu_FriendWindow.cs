using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

/// <summary>
/// フレンドウインドウの管理クラス
/// </summary>
public class Menu_FriendWindow : Menu_PopupWindowBase
{
	/// <summary>
	/// 対象ユーザのUIDからの立ち位置
	/// </summary>
	public enum eRelation
	{
		MY,		//自分
		FRIEND,	//友達
		OTHER,	//その他
	}

	/// <summary>
	/// タブ
	/// </summary>
	[System.Serializable]
	private class TabGroup
	{
		public GameObject m_Button;
		public CanvasGroup m_Group;
		public Menu_FriendGroup_Base m_Prog;
	}

	/// <summary>
	/// タブ
	/// </summary>
	public enum eTAB_MAIN
	{
		TIME_LINE,
		LIST,
		FIND,
		INVITE,
	}

	/// <summary>
	/// タブメンバ
	/// </summary>
	[SerializeField]
	private TabGroup[] m_TabMain = new TabGroup[4];

	/// <summary>
	/// ヘッダー
	/// </summary>
	[SerializeField]
	private Text m_Header;


	/// <summary>
	/// サブメニュー
	/// </summary>
	[SerializeField]
	private Menu_FriendPop_SubMenu m_PopSubMenu;
	/// <summary>
	/// チャット入力タブ
	/// </summary>
	[SerializeField]
	private Menu_FriendPop_ChatMenu m_PopChatMenu;

	/// <summary>
	/// はい/いいえ
	/// </summary>
	[SerializeField]
	private Menu_FriendPop_OkCancel m_PopOkCance;
	/// <summary>
	/// バトル招待
	/// </summary>
	[SerializeField]
	private Menu_FriendPop_Battle m_PopBattle;

	/// <summary>
	/// トーストバッチ
	/// </summary>
	[SerializeField]
	private GameObject[] m_ToastBatchs;
	private bool m_ToastBatchsEnable;

	/// <summary>
	/// カレントタブ
	/// </summary>
	private int m_CurrentTab = 0;

	/// <summary>
	/// ユーザプロフィール
	/// </summary>
	public List<T_USER_PROFILE> m_ProfileList = new List<T_USER_PROFILE>();

	/// <summary>
	/// ワンショットチュートリアル
	/// </summary>
	private bool m_OneshotTutorial;

	/// <summary>
	/// バトルリクエストタスク
	/// </summary>
	private SERVER_TASK_FRIEND_REQUEST_BATTLE m_Task_BattleRequest;



//## Component #################################################################

	/// <summary>
	/// コンポーネント取得
	/// </summary>
	/// <returns></returns>
	public Menu_FriendGroup_TimeLine GetComponentGroup_TimeLine()
	{
		return m_TabMain[ (int)eTAB_MAIN.TIME_LINE ].m_Prog.GetComponent<Menu_FriendGroup_TimeLine>();
	}

	/// <summary>
	/// コンポーネント取得
	/// </summary>
	/// <returns></returns>
	public Menu_FriendGroup_List GetComponentGroup_List()
	{
		return m_TabMain[ (int)eTAB_MAIN.LIST ].m_Prog.GetComponent<Menu_FriendGroup_List>();
	}

	/// <summary>
	/// コンポーネント取得
	/// </summary>
	/// <returns></returns>
	public Menu_FriendGroup_Invite GetComponentGroup_Invite()
	{
		return m_TabMain[ (int)eTAB_MAIN.INVITE ].m_Prog.GetComponent<Menu_FriendGroup_Invite>();
	}

	/// <summary>
	/// コンポーネント取得
	/// </summary>
	/// <returns></returns>
	public Menu_FriendGroup_Find GetComponentGroup_Find()
	{
		return m_TabMain[ (int)eTAB_MAIN.FIND ].m_Prog.GetComponent<Menu_FriendGroup_Find>();
	}

	/// <summary>
	/// サブメニューを取得
	/// </summary>
	/// <returns></returns>
	public Menu_FriendPop_SubMenu GetComponentPopSubMenu()
	{
		return m_PopSubMenu;
	}

	/// <summary>
	/// チャットメニューを取得
	/// </summary>
	/// <returns></returns>
	public Menu_FriendPop_ChatMenu GetComponentPopChatMenu()
	{
		return m_PopChatMenu;
	}

	/// <summary>
	/// ポップアップ（ＯＫかキャンセル）
	/// </summary>
	/// <param name="okAct"></param>
	/// <param name="message"></param>
	public void Pop_OkCancel( System.Action okAct, string message )
	{
		m_PopOkCance.Open( okAct, message );
	}

	/// <summary>
	/// ポップアップ（バトル招待）
	/// </summary>
	/// <param name="okAct"></param>
	/// <param name="multi">マルチ可能かどうか</param>
	public void Pop_Battle(System.Action<bool> okAct, bool multi)
	{
		m_PopBattle.Open(okAct, multi);
	}

	/// <summary>
	/// 観戦開始
	/// </summary>
	/// <param name="roomName"></param>
	/// <param name="user_id"></param>
	public void GoWatch( string roomName, int user_id )
	{
		SingletonSceneBase<Scene_MenuCube>.Instance.PushBootMenu( "Pop:FriendWindow" );
		AppManager.GameData.SetBattleRoomType( eBattleType.ARENA );
		AppManager.GameData.GetBattleRoom().m_RoomName = roomName;
		int iUser_id = roomName.Length;
		int iWork = int.Parse( roomName.Substring( iUser_id - 8 ) );
		AppGlobalParam.m_WatchingMode = true;
		AppGlobalParam.m_WatchingUserID = user_id;
		AppGlobalParam.m_WatchingReverse = iWork == AppGlobalParam.m_WatchingUserID ? false : true;
		SingletonMonoBehaviour<AppManager>.Instance.ChangeScene( "Matching", false );
	}

	/// <summary>
	/// 自分のユーザーＩＤ判定
	/// </summary>
	/// <param name="user_id"></param>
	/// <returns></returns>
	public bool IsMyUser( int user_id )
	{
		return user_id == AppManager.UserData.m_UserID;
	}

	/// <summary>
	/// ユーザプロフィールの追加
	/// </summary>
	/// <param name="profile"></param>
	public void AddUserProfile( T_USER_PROFILE profile )
	{
		if( FindUserProfile( profile.m_UserID ) == null )
		{
			m_ProfileList.Add( profile );
		}
	}

	/// <summary>
	/// ユーザプロフィールの検索
	/// </summary>
	/// <param name="user_id"></param>
	/// <returns></returns>
	public T_USER_PROFILE FindUserProfile( int user_id )
	{
		if( user_id == 0 )
		{
			//無を指定しているのでヌル
			return null;
		}

		if( user_id == AppManager.UserData.m_UserID )
		{
			//本体と一致はUserDataから取る
			return AppManager.UserData.m_T_USER_PROFILE;
		}

		return m_ProfileList.Find( x => x.m_UserID == user_id );
	}

	/// <summary>
	/// 名前の検索
	/// </summary>
	/// <param name="user_id"></param>
	/// <returns></returns>
	public string FindUserName( int user_id )
	{
		T_USER_PROFILE profile = FindUserProfile( user_id );

		if( profile != null )
		{
			//正常
			return profile.m_DisplayName;
		}
		return string.Format( "未取得(ID:{0:D})", user_id );
	}

	/// <summary>
	/// フレンド関係を判定
	/// </summary>
	/// <param name="user_id"></param>
	/// <param name="status"></param>
	/// <returns></returns>
	public bool IsFriendState( int user_id, T_FRIEND.eStatus status )
	{
		//自分ではなくて
		if( user_id != AppManager.UserData.m_UserID )
		{
			FRIEND_DATA friend_data = GetComponentGroup_List().FindFriendData( user_id );
			//フレンド状態が指定状態？を判定
			if( friend_data != null )
			{
				return friend_data.m_T_FRIEND.m_Status == status;
			}
		}
		return false;
	}

	/// <summary>
	/// フレンド関係を判定
	/// </summary>
	/// <param name="user_id"></param>
	/// <returns></returns>
	public bool IsFriend( int user_id )
	{
		return IsFriendState( user_id, T_FRIEND.eStatus.FRIEND );
	}

	/// <summary>
	/// ユーザIDに対しての関係を取得
	/// </summary>
	/// <param name="user_id"></param>
	/// <returns></returns>
	public eRelation GetUsereRelation( int user_id )
	{
		if( IsMyUser( user_id ) == true )
		{
			return eRelation.MY;
		}
		if( IsFriend( user_id ) == true )
		{
			return eRelation.FRIEND;
		}
		return eRelation.OTHER;
	}

	/// <summary>
	/// トーストフレンドーバッチの設定
	/// </summary>
	/// <param name="enable"></param>
	public void SetToastFriendBatch( bool enable )
	{
		if( m_ToastBatchsEnable != enable )
		{
			m_ToastBatchsEnable = enable;
			for( int i = 0; i < m_ToastBatchs.Length; i++ )
			{
				m_ToastBatchs[ i ].SetActive( m_ToastBatchsEnable );
			}
			//バッチ監視が入っているので、ショートカットする
			if( SingletonSceneBase<Scene_MenuCube>.IsInstance() == true && m_ToastBatchsEnable == false )
			{
				SingletonSceneBase<Scene_MenuCube>.Instance.UpdateMenuBatch();
			}
		}
	}

//## Process ####################################################################

	/// <summary>
	/// タブを設定
	/// </summary>
	/// <param name="tab"></param>
	private void Setup_TabHader( int tab )
	{
		//バッチ非表示        
		for( int i = 0; i < m_ToastBatchs.Length; i++ )
		{
			m_ToastBatchs[ i ].SetActive( false );
		}
		//バッチフレンド情報がある場合は、バッチを設定する
		SetToastFriendBatch( Scene_MenuCube.ToastFriend );
		//トーストフレンドフラグオフ
		Scene_MenuCube.ToastFriend = false;

		//メニューボタン
		for( int i = 0; i < m_TabMain.Length; i++ )
		{
			//タブは表示していいかどうか
			if( i == tab )
			{
				m_TabMain[ i ].m_Group.gameObject.SetActive( true );
				m_TabMain[ i ].m_Group.alpha = 1;
				m_TabMain[ i ].m_Group.blocksRaycasts = true;
				m_TabMain[ i ].m_Button.GetComponent<Image_Change>().ChangeIndex( 1 );
				m_TabMain[ i ].m_Button.GetComponent<Image>().raycastTarget = false;
			}
			else
			{
				m_TabMain[ i ].m_Group.gameObject.SetActive( false );
				m_TabMain[ i ].m_Group.alpha = 0;
				m_TabMain[ i ].m_Group.blocksRaycasts = false;
				m_TabMain[ i ].m_Button.GetComponent<Image_Change>().ChangeIndex( 0 );
				m_TabMain[ i ].m_Button.GetComponent<Image>().raycastTarget = true;
			}

			//プログラムがあるかどうか
			if( m_TabMain[ i ].m_Prog != null )
			{
				//プログラムの設定
				m_TabMain[ i ].m_Prog.Setup();
				//リクエストコール
				if( i == tab )
				{
					m_TabMain[ i ].m_Prog.TaskRequest();
				}
			}
		}
	}

	/// <summary>
	/// タブを判定
	/// </summary>
	/// <param name="tab"></param>
	public bool IsTab( eTAB_MAIN tab )
	{
		return m_CurrentTab == (int)tab;
	}

	/// <summary>
	/// タブボタン
	/// </summary>
	public void Click_TabHader( int tab )
	{
		if( GetComponent<CanvasGroupChange>().IsExec() == true )
		{
			//演出中は受け付けない
		}
		else
		{
			//タブが変更されるかどうか
			if( m_CurrentTab != tab )
			{
				AppManager.Audio.PlaySE( eResSE.SE_SELECT_SIMPLE );
				GetComponent<CanvasGroupChange>().ChangeStart( m_TabMain[ m_CurrentTab ].m_Group, m_TabMain[ tab ].m_Group );
				//カレントタブを変更する
				m_CurrentTab = tab;
				//タブボタン表示の排他
				for( int i = 0; i < m_TabMain.Length; i++ )
				{
					//選んでいるのかどうか
					if( m_CurrentTab == i )
					{
						m_TabMain[ i ].m_Button.GetComponent<Image_Change>().ChangeIndex( 1 );
						m_TabMain[ i ].m_Button.GetComponent<Image>().raycastTarget = false;
						TaskRequest( (eTAB_MAIN)i );
					}
					else
					{
						m_TabMain[ i ].m_Button.GetComponent<Image_Change>().ChangeIndex( 0 );
						m_TabMain[ i ].m_Button.GetComponent<Image>().raycastTarget = true;
					}
				}

				//タイムライン以外のタブなら赤色解除
				if( m_CurrentTab != 0 )
				{
					SetToastFriendBatch( false );
				}
			}
		}
	}

	/// <summary>
	/// IDのコピー
	/// </summary>
	public void Click_Copy()
	{
		GUIUtility.systemCopyBuffer = AppManager.GameData.GetUserData().m_UserCode;
		SingletonMonoBehaviour<AppManager>.Instance.PopupMessage( Menu_MessagePopup.eMode.OK_TAP, M_MESSAGE_MULTI_DICT.GetText( "mesPlayer_01_IdCopied" ), null );
	}

	/// <summary>
	/// 共有ボタン
	/// </summary>
	public void Click_Share()
	{
		AppManager.Audio.PlaySE( eResSE.SE_SELECT_SIMPLE );
#if UNITY_EDITOR
		StartCoroutine( Click_Share_Coroutine() );
#else
		StartCoroutine( Click_Share_Coroutine() );
#endif
	}

	/// <summary>
	/// 共有ボタン
	/// </summary>
	private IEnumerator Click_Share_Coroutine()
	{
		string share_text = "mesFriend_Share_PostMessage_01";
		string share_url = "投稿時のURL(ラベル名：SocialShare_URL) #テラウォーズ";
		if( AppManager.UserData.UpdateDynamicLink() == true )
		{
			//動的リンクを取得する必要がある
			//処理完了を待つ
			yield return new WaitWhile( () => !AppManager.UserData.IsLastTask_End() );
		}
		//メッセージデータが存在する場合
		if( M_MESSAGE_MULTI_DICT.IsText( "mesFriend_Share_PostMessage_01" ) == true )
		{
			share_text = M_MESSAGE_MULTI_DICT.UI.FindText( "mesFriend_Share_PostMessage_01" );
		}
		share_url = AppManager.UserData.m_DynamicLink;
		//共有ボタンコール
		SocialConnector.SocialConnector.Share( share_text, share_url );
		yield return null;
	}

	/// <summary>
	/// アイテムリクエストボタンクリック
	/// </summary>
	public void Click_RequestItem()
	{
		AppManager.Audio.PlaySE( eResSE.SE_SELECT_SIMPLE );
		//アイテムリクエスト処理をコール
		Menu_RequestWindow.Create( this );
	}

	/// <summary>
	/// バトルリクエストボタンをクリック
	/// </summary>
	public void Click_RequestBattle()
	{
		AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
		//マルチ可能
		bool multi = true;
		//フレンド数が3未満なら、相手の数に関らずマルチ選択不可
		if (AppManager.UserData.m_FRIEND_INFO.m_NumFrined < 3)
		{
			multi = false;
		}
		//バトル招待ポップアップの表示
		Pop_Battle(_multi =>
		{
			//誘うタスクの呼び出し
			Call_RequestBattle(_multi,0);
		},multi);
	}

	/// <summary>
	/// バトル招待タスクの生成
	/// </summary>
	/// <param name="multi">マルチ選択ボタンがオンかどうか</param>
	public void Call_RequestBattle( bool multi ,int user_id)
	{
		//サーバータスク生成
		m_Task_BattleRequest = new SERVER_TASK_FRIEND_REQUEST_BATTLE();
		m_Task_BattleRequest.RequestBattle( multi, user_id );

	}

	/// <summary>
	/// チャットボタンクリック
	/// </summary>
	public void Click_Chat()
	{
		AppManager.Audio.PlaySE( eResSE.SE_SELECT_SIMPLE );
		//チャットメニューポップアップを表示
		m_PopChatMenu.Open( M_MESSAGE_MULTI_DICT.GetText( "mesFriend_TimeLine_Chat_ToAll" ),
			_message =>
			{
				//メッセージを送信
				GetComponentGroup_TimeLine().Send_ChatMessage( 0, _message );
			}
		);
	}

	/// <summary>
	/// リストの数字を設定
	/// </summary>
	/// <param name="friendNum"></param>
	/// <param name="applyingNum"></param>
	/// <param name="pendingNum"></param>
	/// <param name="loginNum"></param>
	public void SetFrendListNum( int friendNum, int applyingNum, int pendingNum, int loginNum )
	{
		m_Header.text = string.Format( M_MESSAGE_MULTI_DICT.UI.FindText( "mesFriend_Com_01_01" ), friendNum, AppManager.UserData.m_FRIEND_INFO.m_MaxFriend, loginNum );
		//ココで再度承認待ちタブチェック                
		bool toast = ( pendingNum > 0 );
		m_TabMain[ (int)eTAB_MAIN.LIST ].m_Button.transform.Find( "bikkuri" ).gameObject.SetActive( toast );

		//追加を入れておく
		AppManager.UserData.m_FRIEND_INFO.m_NumFrined = friendNum;
		AppManager.UserData.m_FRIEND_INFO.m_NumApplying = applyingNum;
		AppManager.UserData.m_FRIEND_INFO.m_NumPending = pendingNum;

		//ユーザ情報の更新（メニューカバーの部分だけを反映）
		SingletonSceneBase<Scene_MenuCube>.Instance.UpdateUserInfo();
	}

	/// <summary>
	/// タスクを再読み込み
	/// オブジェクトの生成が完了前の呼出しと、オブジェクトの生成が完了後の処理がかち合うため、
	/// コールを完了以後に統一する
	/// </summary>
	public void TaskReload()
	{
		//全タブを再読み込み
		for( int i = 0; i < m_TabMain.Length; i++ )
		{
			//プログラムがあるかどうか
			if( m_TabMain[ i ].m_Prog != null )
			{
				//プログラムの設定
				m_TabMain[ i ].m_Prog.TaskReload( ( i == m_CurrentTab ) );
			}
		}
	}

	/// <summary>
	/// タスクのリクエスト
	/// </summary>
	private void TaskRequest( eTAB_MAIN tab )
	{
		//プログラムがあるかどうか
		if( m_TabMain[ (int)tab ].m_Prog != null )
		{
			//プログラムの設定
			m_TabMain[ (int)tab ].m_Prog.TaskRequest();
		}
	}

	/// <summary>
	/// Start
	/// </summary>
	private void Start()
	{
		m_OneshotTutorial = false;

		//通常モードのタスク読込み
		TaskRequest( eTAB_MAIN.LIST );
		//メニューを設定
		Setup_TabHader( m_CurrentTab );

		//サブメニューは即時に展開
		m_PopSubMenu.Setup();
		m_PopChatMenu.Setup();

		m_TabMain[ (int)eTAB_MAIN.LIST ].m_Group.gameObject.SetActive( true );
	}

	/// <summary>
	/// Update
	/// </summary>
	private void Update()
	{
		if( IsOpenEnd() == false )
		{
			return;
		}

		//ワンショットチュートリアル
		if( m_OneshotTutorial == false )
		{
			m_OneshotTutorial = true;

			//初めてのフレンドワンショットチュートリアル
			Menu_OneshotTutorial.Create( Menu_OneshotTutorial.EMessageType.eFriend001 );
		}

		//バトルリクエストを依頼したかどうか
		if( m_Task_BattleRequest != null )
		{
			//リクエストが完了しているかどうか
			if( m_Task_BattleRequest.IsStateOK() == true )
			{
				SingletonSceneBase<Scene_MenuCube>.Instance.Click_FriendBattle( true, m_Task_BattleRequest.m_T_TIME_LINE );
				m_Task_BattleRequest = null;
			}
		}


		//全タブを進める
		for( int i = 0; i < m_TabMain.Length; i++ )
		{
			//プログラムがあるかどうか
			if( m_TabMain[ i ].m_Prog != null )
			{
				//プログラムの設定
				m_TabMain[i].m_Prog.Exec();
			}
		}
	}

	/// <summary>
	/// 再生開始
	/// </summary>
	/// <param name="timeLine"></param>
	public void ReplayStart( T_TIME_LINE timeLine )
	{
		string url = AppConfig.GetReplayFileName( timeLine.m_UserID, timeLine.m_String );
		SingletonMonoBehaviour<AppManager>.Instance.PushClickMask();
		StartCoroutine( LoadFile( url, LoadFileOk, LoadFileNg ) );
	}
	/// <summary>
	/// データ読込み成功
	/// </summary>
	/// <returns></returns>
	private void LoadFileOk( string message )
	{
		Debug.Log( message );
		//リプレイデータを展開
		SimpleSync.ReplayUtils.LoadData( message );

		//リプレイ読込みモードをセット
		AppGlobalParam.m_ReplayMode = SimpleSync.ReplayMode.LOAD_REPLAY;
		//ロビー状態から開始するようにしてみたい（シーンの状態も見たい)
		AppManager.GameData.SetBattleRoomType( eBattleType.ARENA );	//アリーナに変更
																		//リプレイファイルからステージ番号を取り出す
		AppManager.GameData.GetBattleRoom().m_GameStage = SimpleSync.ReplayUtils.LoadReplayStageID();
		//戦闘リプレイのシーンをコール
		SingletonSceneBase<Scene_MenuCube>.Instance.PushBootMenu( "Pop:FriendWindow" );	//バトル終了後にこのメニューに戻る
		AppGlobalParam.m_ReplayInType = 1;		//リプレイをフレンド経由で開始した
		SingletonMonoBehaviour<AppManager>.Instance.ChangeScene( "Battle", true );
	}
	/// <summary>
	/// データ読込み失敗
	/// </summary>
	/// <returns></returns>
	private void LoadFileNg( string message )
	{
		Debug.Log( message );
		SingletonMonoBehaviour<AppManager>.Instance.ErrorMessage( Menu_MessagePopup.eMode.OK_TAP, message, eRecoveryMode.NONE );
	}

	/// <summary>
	/// ファイルをロードする
	/// </summary>
	private IEnumerator LoadFile( string filename, System.Action<string> successAct, System.Action<string> failedAct )
	{
		UnityWebRequest request = UnityWebRequest.Get( filename );
		yield return request.SendWebRequest();

		if( request.isHttpError || request.isNetworkError )
		{
			failedAct.Invoke( M_MESSAGE_MULTI_DICT.GetText( "mesReply_Fail" ) );
		}
		else
		{
			successAct.Invoke( request.downloadHandler.text );
		}
		SingletonMonoBehaviour<AppManager>.Instance.PopClickMask();
		yield return 0;
	}
}
