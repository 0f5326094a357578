/*
 * Holds the signed-in player's account, profile, decks, units, items and shop state, fills it from
 * server JSON, and sends changes back through T_USER_DATA_TASK requests. ResponseJson overwrites
 * the fields from a JSON reply. A second pass then lets each nested object turn its JSON strings
 * into arrays, and the deck and unit getters read those arrays. Each account, Send and Update
 * method builds a fresh task in m_LastTask, sets its parameters and calls Request, so the
 * IsLastTask checks report only on the most recent task. Most Send methods change the local copy
 * first and return true only when a request was issued. The read helpers and shop checks work on
 * the loaded arrays plus master dictionaries such as M_ITEM_DICT.
 */
using UnityEngine;
using System;

//--------------------------------------------------.
// ユーザーデータ.
//--------------------------------------------------.
[System.Serializable]
public class T_USER_DATA
{
//-------------------------------------------------------------------------.
// ユーザー情報.
//-------------------------------------------------------------------------.
	// ユーザーコード.
	public string		m_UserCode			= "";
	// 問い合わせコード.
	public string 		m_InquiryID			= "";
	// 紹介者のユーザーコード.
	public string		m_IntroducerUserCode= "";
	// ユーザーID.
	public int			m_UserID			=  0;
	// インフォメーションID（購読ニュースID）.
	public string		m_ConnectionID		= "";
	// ソーシャID（SNS名＋SNS_UserID）.
	public string		m_SSID				= "---";
	// Firebase - トークンID（プッシュ通知登録識別ID）.
	public string		m_FirebaseTokenID		= "";
	// 接続情報.
	public CMS_REDIRECT	m_RedirectData		= new CMS_REDIRECT();
	// アクセスタイプ.
	public eAccess		m_Access;
	// NG禁止ワードコード.
	public int			m_NGWordCode		=  1;
	// 招待者数.
	public int			m_InviteCount		=  0;
	// ダイナミックリンク文字列.
	public string		m_DynamicLink		= "";
	// ダイナミックリンク文字列（クエストチャンス）.
	public string		m_DynamicLink_ChanceBattle = "";


	// 最後に送信したタスク.
	private T_USER_DATA_TASK	m_LastTask;


	/// <summary>
	/// 最終タスク情報リセット.
	/// </summary>
	public void LastTask_Reset() { m_LastTask = null; }
	/// <summary>
	/// 最終タスク関数処理が完了.
	/// </summary>
	/// <returns></returns>
	public bool IsLastTask_End() { return m_LastTask != null && m_LastTask.IsAsyncEnd(); }
	/// <summary>
	/// 最終タスクステータスが正常終了しているか.
	/// </summary>
	/// <returns></returns>
	public bool IsLastTask_StateOK() { return m_LastTask != null && m_LastTask.IsStateOK(); }


//-------------------------------------------------------------------------.
// JSON関係.
//-------------------------------------------------------------------------.
	/// <summary>
	/// 配列要素のJSON変換
	/// </summary>
	/// <param name="json">送信するJSON変数.</param>
	public void ResponseJson(string json)
	{
		// JSON変数から自身に設定.
		JsonUtility.FromJsonOverwrite(json, this);
		// Runs after the overwrite because the nested objects' JSON string fields only hold the
		// new reply at this point; without it their array forms stay out of step with the
		// response.
		MemberJsonToArray();
	}
	/// <summary>
	/// 配列要素のJSON変換
	/// </summary>
	public void MemberJsonToArray()
	{
		// The profile and every deck are converted unconditionally, while story battle, matching
		// and capsule data are converted only when their reference is not null.
		MainUnitJsonToArray();

		DeckJsonToArray();

		if (m_T_STORY_BATTLE != null)
		{
			m_T_STORY_BATTLE.JsonToArray();
		}
		if (m_T_MATCHING != null)
		{
			m_T_MATCHING.JsonToArray();
		}
		if (m_T_CAPSULE != null)
		{
			m_T_CAPSULE.JsonToArray();
		}
	}
	/// <summary>
	/// 配列要素のJSON変換
	/// </summary>
	public void DeckJsonToArray()
	{
		//--------------.
		// デッキ情報.
		//--------------.
		foreach (var data in this.m_T_DECK)
		{
			// Each deck converts its own JSON; an empty deck array makes this loop do nothing.
			data.JsonToArray();
		}
	}
	/// <summary>
	/// 配列要素のJSON変換
	/// </summary>
	public void MainUnitJsonToArray()
	{
		//--------------.
		// メインユニット情報.
		//--------------.
		if (m_T_USER_PROFILE != null)
		{
			m_T_USER_PROFILE.JsonToArray();
		}
	}


//-------------------------------------------------------------------------.
// 通信関係.
//-------------------------------------------------------------------------.
	/// <summary>
	/// サインアップ
	/// </summary>
	public void SingUp()
	{
		// ユーザー.
		m_LastTask = new T_USER_DATA_TASK( this, "Signup" );
		// All four account calls post to the same Signup task and differ by MODE; Check sends the
		// stored user ID and connection ID from AppPlayerPrefs.
		m_LastTask.SetParam( AppConfigParam.MODE,      "Check" );
		m_LastTask.SetParam( AppConfigParam.USER_ID,   AppPlayerPrefs.UserID.ToString() );
		m_LastTask.SetParam( AppConfigParam.CNET_ID,   AppPlayerPrefs.ConnectionID );
		// OS and build type are sent as the constant string "1" by all four Signup-mode calls;
		// Login does not send them.
		m_LastTask.SetParam( AppConfigParam.OS_TYPE,   1.ToString() );
		m_LastTask.SetParam( AppConfigParam.BD_TYPE,   1.ToString() );
		// The social service user ID is attached only while that service reports a login;
		// otherwise the parameter is left out rather than sent empty.
		if(AppManager.SocialServices.LoggedIn()) {
			m_LastTask.SetParam(AppConfigParam.SOCIAL_ID, AppManager.SocialServices.UserID);
		}
		m_LastTask.Request();
	}

	/// <summary>
	/// 登録
	/// </summary>
	/// <param name="name">名前.</param>
	public void Regist( string name = null)
	{
		// ユーザー.
		m_LastTask = new T_USER_DATA_TASK( this, "Signup" );
		m_LastTask.SetParam( AppConfigParam.MODE,      "Regist" );
		m_LastTask.SetParam( AppConfigParam.CNET_ID,   AppPlayerPrefs.ConnectionID );
		// Language is sent as the integer value of AppManager's eLanguage, so an enum member with
		// value 2 goes out as "2".
		m_LastTask.SetParam( AppConfigParam.TYPE,      ((int)AppManager.Instance.Language).ToString() );
		m_LastTask.SetParam( AppConfigParam.OS_TYPE,   1.ToString() );
		m_LastTask.SetParam( AppConfigParam.BD_TYPE,   1.ToString() );

		//-----.
		// 名前.
		//-----.
		if( !string.IsNullOrEmpty( name ) )
		{
			// The name parameter is skipped for null or empty input, so Regist() with no argument
			// registers without a name.
			m_LastTask.SetParam( AppConfigParam.ID, name);
		}
		if(AppManager.SocialServices.LoggedIn()) {
			m_LastTask.SetParam(AppConfigParam.SOCIAL_ID, AppManager.SocialServices.UserID);
		}
		m_LastTask.Request();
	}

	/// <summary>
	/// 引継ぎ.
	/// </summary>
	public void Transfer(string id, string pass )
	{
		// ユーザー.
		m_LastTask = new T_USER_DATA_TASK( this, "Signup" );
		m_LastTask.SetParam( AppConfigParam.MODE,      "Transfer" );
		// Transfer takes its credentials from the caller instead of AppPlayerPrefs; the password
		// travels in the CNET_ID slot that Check and Regist fill with the connection ID.
		m_LastTask.SetParam( AppConfigParam.USER_ID,   id );
		m_LastTask.SetParam( AppConfigParam.CNET_ID,   pass );
		m_LastTask.SetParam( AppConfigParam.OS_TYPE,   1.ToString() );
		m_LastTask.SetParam( AppConfigParam.BD_TYPE,   1.ToString() );
		if(AppManager.SocialServices.LoggedIn()) {
			m_LastTask.SetParam(AppConfigParam.SOCIAL_ID, AppManager.SocialServices.UserID);
		}
		m_LastTask.Request();
	}
	/// <summary>
	/// 引継ぎ（紐づけ）.
	/// </summary>
	public void Linkage()
	{
		// ユーザー.
		m_LastTask = new T_USER_DATA_TASK( this, "Signup" );
		// Linkage sends the stored user ID, the fixed types and the optional social ID, with no
		// connection ID.
		m_LastTask.SetParam( AppConfigParam.MODE,      "Linkage" );
		m_LastTask.SetParam( AppConfigParam.USER_ID,   AppPlayerPrefs.UserID.ToString() );
		m_LastTask.SetParam( AppConfigParam.OS_TYPE,   1.ToString() );
		m_LastTask.SetParam( AppConfigParam.BD_TYPE,   1.ToString() );
		if(AppManager.SocialServices.LoggedIn()) {
			m_LastTask.SetParam(AppConfigParam.SOCIAL_ID, AppManager.SocialServices.UserID);
		}
		m_LastTask.Request();
	}

	/// <summary>
	/// ログイン.
	/// </summary>
	public void Login()
	{
		// m_UserID is copied from AppPlayerPrefs before the request, so it holds the stored ID
		// while the Login reply is pending.
		m_UserID		= AppPlayerPrefs.UserID;
		m_LastTask = new T_USER_DATA_TASK( this, "Login" );
		if(AppManager.SocialServices.LoggedIn()) {
			m_LastTask.SetParam(AppConfigParam.SOCIAL_ID, AppManager.SocialServices.UserID);
		}
		m_LastTask.Request();
	}

	/// <summary>
	/// ユーザーデータのロード.
	/// </summary>
	public void LoadUserData()
	{
		// LoadUser is requested with no parameters set here.
		m_LastTask = new T_USER_DATA_TASK( this, "LoadUser" );
		m_LastTask.Request();
	}


	/// <summary>
	/// 表示名を送信.
	/// </summary>
	public bool		SendDisplayName( string value ){
		// An unchanged name returns false with no request; a changed name is stored locally before
		// sending, so the local profile shows it whatever the server answers.
		if( this.m_T_USER_PROFILE.m_DisplayName != value )
		{
			this.m_T_USER_PROFILE.m_DisplayName = value;

			m_LastTask = new T_USER_DATA_TASK( this, "UserProfile" );
			m_LastTask.SetParam( AppConfigParam.MODE, "m_DisplayName" );
			// The name is sent Base64Url-encoded, as deck names and the icon URL are, while
			// numeric profile values go as plain decimal strings.
			m_LastTask.SetParam( AppConfigParam.ID,   Base64Url.StrEncode( this.m_T_USER_PROFILE.m_DisplayName ) );
			m_LastTask.Request();
			return true;
		}
		return false;
	}

	/// <summary>
	/// デッキ名を送信.
	/// </summary>
	/// <param name="deckNo">Deck no.</param>
	public bool		SendDeckName( int deckNo ,string value )
	{
		// deckNo indexes m_T_DECK directly, so it must lie between 0 and the deck count minus one.
		if( this.m_T_DECK[ deckNo ].m_Name != value )
		{
			this.m_T_DECK[ deckNo ].m_Name = value;

			m_LastTask = new T_USER_DATA_TASK( this, "UserDeck" );
			m_LastTask.SetParam( AppConfigParam.MODE,     "Name" );	
			m_LastTask.SetParam( AppConfigParam.BTL_DECK, deckNo.ToString() );
			m_LastTask.SetParam( AppConfigParam.ID, Base64Url.StrEncode(this.m_T_DECK[ deckNo ].m_Name ) );
			m_LastTask.Request();
			return true;
		}
		return false;
	}

	/// <summary>
	/// 言語を送信.
	/// </summary>
	public bool		SendLanguage( int value ){
		if( this.m_T_USER_PROFILE.m_Language != value )
		{
			this.m_T_USER_PROFILE.m_Language = value;
			// A changed language is applied to AppManager at once and saved to player prefs before
			// the request, so the local setting holds even if the request fails.
			AppManager.Instance.Language = (eLanguage)value;
			AppPlayerPrefs.Data.m_Language = value;
			AppPlayerPrefs.SaveData();
			m_LastTask = new T_USER_DATA_TASK( this, "UserProfile" );
			m_LastTask.SetParam( AppConfigParam.MODE, "m_Language" );
			m_LastTask.SetParam( AppConfigParam.ID,   ""+this.m_T_USER_PROFILE.m_Language );
			m_LastTask.Request();
			return true;
		}
		return false;
	}

	/// <summary>
	/// 選択されたデッキを送信.
	/// </summary>
	public bool		SendDeckSelected( int value ){
		// Selecting the deck that is already selected returns false without a request.
		if( this.m_T_USER_PROFILE.m_DeckSelected != value )
		{
			this.m_T_USER_PROFILE.m_DeckSelected = value;

			m_LastTask = new T_USER_DATA_TASK( this, "UserProfile" );
			m_LastTask.SetParam( AppConfigParam.MODE, "m_DeckSelected" );
			m_LastTask.SetParam( AppConfigParam.ID,   ""+this.m_T_USER_PROFILE.m_DeckSelected );
			m_LastTask.Request();
			return true;
		}
		return false;
	}

	/// <summary>
	/// 所有しているエンブレムID.
	/// </summary>
	public bool		SendEmblem( int value ){
		if( this.m_T_USER_PROFILE.m_Emblem != value )
		{
			this.m_T_USER_PROFILE.m_Emblem = value;

			m_LastTask = new T_USER_DATA_TASK( this, "UserProfile" );
			m_LastTask.SetParam( AppConfigParam.MODE, "m_Emblem" );
			m_LastTask.SetParam( AppConfigParam.ID,   ""+this.m_T_USER_PROFILE.m_Emblem );
			m_LastTask.Request();
			return true;
		}
		return false;
	}

	/// <summary>
	/// チュートリアルのフラグ.
	/// </summary>
	public bool		SendTutorialFlag( int value ){
		if( this.m_T_USER_PROFILE.m_TutorialFlag != value )
		{
			this.m_T_USER_PROFILE.m_TutorialFlag = value;

			m_LastTask = new T_USER_DATA_TASK( this, "UserProfile" );
			m_LastTask.SetParam( AppConfigParam.MODE, "m_TutorialFlag" );
			m_LastTask.SetParam( AppConfigParam.ID,   ""+this.m_T_USER_PROFILE.m_TutorialFlag );
			m_LastTask.Request();
			return true;
		}
		return false;
	}

	/// <summary>
	/// ワンショットチュートリアルのフラグ.
	/// </summary>
	public bool		SendOneshotTutorialFlag( Menu_OneshotTutorial.EMessageType messageType ){
		// This method sends every time and always returns true; the message type's enum value is a
		// bit position, so value 4 ORs 1 << 4 = 16 into the mask.
		int shiftNum = (int)messageType;
		this.m_T_USER_PROFILE.m_OneshotTutorialFlag = AppManager.UserData.m_T_USER_PROFILE.m_OneshotTutorialFlag | (1 << shiftNum);

		m_LastTask = new T_USER_DATA_TASK( this, "UserProfile" );
		m_LastTask.SetParam( AppConfigParam.MODE, "m_OneshotTutorialFlag" );
		// The server receives the bit number, not the combined mask.
		m_LastTask.SetParam( AppConfigParam.ID,   ""+shiftNum );
		m_LastTask.Request();
		return true;
	}

	/// <summary>
	/// 所有しているエンブレムID.
	/// </summary>
	public bool		SendDeckSelect( int emblem ){
		if( this.m_T_USER_PROFILE.m_Emblem != emblem )
		{
			this.m_T_USER_PROFILE.m_Emblem = emblem;

			m_LastTask = new T_USER_DATA_TASK( this, "UserProfile" );
			m_LastTask.SetParam( AppConfigParam.MODE, "m_Emblem" );
			m_LastTask.SetParam( AppConfigParam.ID,   ""+this.m_T_USER_PROFILE.m_Emblem );
			m_LastTask.Request();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Firebase - プッシュ通知登録識別IDを送信.
	/// </summary>
	public bool		SendFirebaseTokenID( string token ){
		// The token is compared with and stored in this object's own field, not the profile, and
		// is sent unencoded.
		if( m_FirebaseTokenID != token )
		{
			this.m_FirebaseTokenID = token;

			m_LastTask = new T_USER_DATA_TASK( this, "UserProfile" );
			m_LastTask.SetParam( AppConfigParam.MODE, "m_FirebaseTokenID" );
			m_LastTask.SetParam( AppConfigParam.ID,   this.m_FirebaseTokenID );
			m_LastTask.Request();
			return true;
		}
		return false;
	}


	/// <summary>
	/// ダイナミックリンク文字列を更新.
	/// </summary>
	public bool UpdateDynamicLink(){
		// The link is requested only while empty; once m_DynamicLink holds a value, later calls
		// return false. Only the MODE naming the field is sent, with no ID.
		if( string.IsNullOrEmpty(m_DynamicLink) )	// 設定されていない
		{
			m_LastTask = new T_USER_DATA_TASK( this, "UserProfile" );
			m_LastTask.SetParam( AppConfigParam.MODE, "m_DynamicLink" );
			m_LastTask.Request();
			return true;
		}
		return false;
	}

	/// <summary>
	/// ダイナミックリンク文字列を更新.
	/// </summary>
	public bool UpdateDynamicLink_ChanceBattle(){
		// Same rule for the chance-battle link, tracked in its own field.
		if( string.IsNullOrEmpty(m_DynamicLink_ChanceBattle) )	// 設定されていない
		{
			m_LastTask = new T_USER_DATA_TASK( this, "UserProfile" );
			m_LastTask.SetParam( AppConfigParam.MODE, "m_DynamicLink_ChanceBattle" );
			m_LastTask.Request();
			return true;
		}
		return false;
	}


	/// NEWSフラグ確認.
	public bool IsNewsFlag( int newsFlag )
	{
		// Each news flag is one bit of the profile's unsigned mask, cast to int for the test;
		// newsFlag 3 tests mask 8, so a stored value of 12 reports true.
		if( ((int)m_T_USER_PROFILE.m_NewsFlag & (1<<newsFlag)) != 0 ){
			return true;
		}
		return false;
	}

	/// NEWSフラグ確認.
	public bool SetNewsFlag( int newsFlag, bool on_off )
	{
		// Returns true only when the bit changes state; asking for its current value leaves the
		// mask as it is and returns false, which SendNewsFlag uses to skip the request.
		if( IsNewsFlag( newsFlag ) != on_off )
		{
			if( on_off == false ){
				// OFFの場合はビットをクリア.
				m_T_USER_PROFILE.m_NewsFlag &= ~((uint)(1<<newsFlag));
			}else{
				// ONの場合はビットを立てる.
				m_T_USER_PROFILE.m_NewsFlag |= (uint)(1<<newsFlag);
			}
			return true;
		}
		return false;
	}

	/// NEWSフラグ確認.
	public bool SendNewsFlag( int newsFlag, bool on_off = false )
	{
		// With the default on_off of false, SendNewsFlag(n) clears bit n and reports it only if it
		// was set.
		if( SetNewsFlag( newsFlag, on_off ) ){
			m_LastTask = new T_USER_DATA_TASK( this, "UserProfile" );
			m_LastTask.SetParam( AppConfigParam.MODE, "m_NewsFlag" );
			m_LastTask.SetParam( AppConfigParam.ID, ""+newsFlag );
			// The change goes out as the bit number in ID and the new state in TYPE, not as the
			// whole mask.
			if( on_off == true )	m_LastTask.SetParam( AppConfigParam.TYPE, "1" );
			else					m_LastTask.SetParam( AppConfigParam.TYPE, "0" );	// OFFの場合は0.
			m_LastTask.Request();
			return true;
		}
		return false;
	}

	/// <summary>
	/// 保有ユニット情報を送信.
	/// </summary>
	public bool		SendDeck( int deckNo )
	{
		// Jsonに変換.
		m_T_DECK[ deckNo ].ArrayToJson();

		// ArrayToJson runs first so m_UnitIDJson reflects the current unit array; this method
		// sends unconditionally and always returns true.
		m_LastTask = new T_USER_DATA_TASK( this, "UserDeck" );
		m_LastTask.SetParam( AppConfigParam.MODE,     "Change" );	
		m_LastTask.SetParam( AppConfigParam.BTL_DECK, deckNo.ToString() );
		m_LastTask.SetParam( AppConfigParam.ID, m_T_DECK[ deckNo ].m_UnitIDJson );
		m_LastTask.Request();
		return true;
	}

	/// <summary>
	/// 選択されているデッキ編成.
	/// </summary>
	/// <param name="index">選択しているデッキの配列要素.</param>
	/// <param name="unit_id">入れ替えたユニットID.</param>
	public bool		SendSelectedDeckUnitID( int index, int unit_id	)
	{
		// Works on the currently selected deck; index is the slot to fill and unit_id the unit to
		// put there.
		int now_deck_id = m_T_USER_PROFILE.m_DeckSelected;

		// 選択中のデッキの中から、unit_idを検索.
		int swap_index = Array.FindIndex( m_T_DECK[ now_deck_id ].m_UnitID, (int x) => x == unit_id );
		// If the unit already sits at index, nothing changes and false is returned without a
		// request.
		if( swap_index != index )
		{
			// When the unit sits elsewhere in the deck, the two slots swap: with [10,20,30], index
			// 0 and unit 30, swap_index is 2, giving [30,20,10]. A unit not in the deck simply
			// overwrites the slot.
			if( swap_index != -1 )	// 存在した場合.
			{
				// 交換前の配列とIDを交換する.
				m_T_DECK[ now_deck_id ].m_UnitID[ swap_index ] = m_T_DECK[ now_deck_id ].m_UnitID[ index		];
			}
			// 指定された配列に設定.
			m_T_DECK[ now_deck_id ].m_UnitID[ index ]       = unit_id;

			// The whole deck is then resent through SendDeck, and its true result is returned.
			return SendDeck( now_deck_id );
		}
		return false;
	}

	/// <summary>
	/// ユニットを触ったらNEWソース画像を消す.
	/// </summary>
	public bool		SendUnitNewsFlag_Off( int unit_id ){
		// Returns false both for a unit not held and for one whose flag is already 0; only a
		// nonzero flag is cleared and sent by unit ID.
		var data = FindHaveUnitID( unit_id );
		if( data != null ){
			if( data.m_Flag != 0 ){
				data.m_Flag = 0;

				m_LastTask = new T_USER_DATA_TASK( this, "UserUnit" );
				m_LastTask.SetParam( AppConfigParam.MODE, "Flag" );
				m_LastTask.SetParam( AppConfigParam.ID,   unit_id.ToString() );
				m_LastTask.Request();
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// TwitterアイコンのURLを送信.
	/// </summary>
	/// <param name="value">URL.</param>
	public bool		SendTwitterURLIcon( string value ){
		if( this.m_T_USER_PROFILE.m_TwitterProfileImageURL != value )
		{
			this.m_T_USER_PROFILE.m_TwitterProfileImageURL = value;

			m_LastTask = new T_USER_DATA_TASK( this, "UserProfile" );
			m_LastTask.SetParam( AppConfigParam.MODE, "m_TwitterProfileImageURL" );
			m_LastTask.SetParam( AppConfigParam.ID,   Base64Url.StrEncode( this.m_T_USER_PROFILE.m_TwitterProfileImageURL ) );
			m_LastTask.Request();
			return true;
		}
		return false;
	}

	/// <summary>
	/// チュートリアル中か.
	/// </summary>
	public bool IsTutorial()
	{
		return m_Access == eAccess.ADMIN;
	}

	/// <summary>
	/// 管理者ユーザーか.
	/// </summary>
	public bool IsAdminUser()
	{
		return m_Access == eAccess.ADMIN;
	}

//-------------------------------------------------------------------------.
// バトル情報 関係.
//-------------------------------------------------------------------------.
	/// <summary>
	/// ログイン情報.
	/// </summary>
	public T_USER_LOGIN		m_T_USER_LOGIN		= new T_USER_LOGIN();
	/// <summary>
	/// ユーザー情報.
	/// </summary>
	public T_USER_PROFILE	m_T_USER_PROFILE	= new T_USER_PROFILE();
	/// <summary>
	/// ユーザー個人情報.
	/// </summary>
	public T_USER_PERSONAL	m_T_USER_PERSONAL	= new T_USER_PERSONAL();

	/// <summary>
	/// デッキ情報　（６体✕１０デッキ）配列.
	/// </summary>
	public T_DECK[]				m_T_DECK			= new T_DECK[ 0 ];
	/// <summary>
	/// 保持ユニット情報　配列.
	/// </summary>
	public T_UNIT_DATA[]		m_T_UNIT			= new T_UNIT_DATA[0];
	/// <summary>
	/// バトル情報.
	/// </summary>
	public T_BATTLE[]			m_T_BATTLE			= new T_BATTLE[0];


//-------------------------------------------------------------------------.
// アイテム情報.
//-------------------------------------------------------------------------.
	/// <summary>
	/// 商品情報　配列.
	/// </summary>
	public T_ITEM[]				m_T_ITEM			= new T_ITEM[0];

//-------------------------------------------------------------------------.
// エンブレム情報.
//-------------------------------------------------------------------------.
	/// <summary>
	/// 商品情報　配列.
	/// </summary>
	public T_EMBLEM[]			m_T_EMBLEM			= new T_EMBLEM[0];


//-------------------------------------------------------------------------.
// プレゼント情報.
//-------------------------------------------------------------------------.
	/// <summary>
	/// プレゼントアイテム.
	/// </summary>
	public T_REQUEST_ITEM		m_T_REQUEST_ITEM	= new T_REQUEST_ITEM ();
	/// <summary>
	///	ボーナス.
	/// </summary>
	public T_REQUEST_BATTLE		m_T_REQUEST_BATTLE	= new T_REQUEST_BATTLE ();


//-------------------------------------------------------------------------.
// ガチャ情報.
//-------------------------------------------------------------------------.
	/// <summary>
	///	ガチャデータ .
	/// </summary>
	public T_CAPSULE		m_T_CAPSULE	= new T_CAPSULE();
	/// <summary>
	///	マッチングデータ 
	/// </summary>
	public T_MATCHING		m_T_MATCHING	= new T_MATCHING ();


//-------------------------------------------------------------------------.
// アリーナデータ (t_arena_rank).
//-------------------------------------------------------------------------.
	/// <summary>
	///アリーナランク情報 .
	/// </summary>
	public T_ARENA_RANK		m_T_ARENA_RANK	= new T_ARENA_RANK();
	/// <summary>
	///アリーナランキング情報.
	/// </summary>
	public RANK_ARENA_RANK		m_RANK_ARENA_RANK	= new RANK_ARENA_RANK();


//-------------------------------------------------------------------------.
// ストーリー対戦データ (t_story_battle).
//-------------------------------------------------------------------------.
	/// <summary>
	///ストーリー対戦情報 .
	/// </summary>
	public T_STORY_BATTLE	m_T_STORY_BATTLE	= new T_STORY_BATTLE();


//-------------------------------------------------------------------------.
// フレンド.
//-------------------------------------------------------------------------.
	/// <summary>
	/// フレンド情報.
	/// </summary>
	public FRIEND_INFO		m_FRIEND_INFO	= new FRIEND_INFO();

	/// SNS.
	/// <summary>
	/// SNS 情報.
	/// </summary>
	public T_USER_SNS		m_T_USER_SNS	= new T_USER_SNS();

	/// <summary>
	/// 表示名を取得.
	/// </summary>
	/// <returns>表示名.</returns>
	public string GetTacName()
	{
		// The title comes from the master name list, keyed by the arena rank's name ID and rank ID
		// together with the profile.
		return M_TAC_NAME_LIST.Instance.FindName( m_T_ARENA_RANK.m_TacNameID, m_T_USER_PROFILE, m_T_ARENA_RANK.m_RankID );
	}

	/// <summary>
	/// メインユニットIDを取得.
	/// </summary>
	/// <param name="unit_type">Unit_type.</param>
	public int GetMainUnitID(eMainUnit unit_type)
	{
		// The eMainUnit value is used directly as the index into the profile's main unit array.
		return m_T_USER_PROFILE.m_MainUnitID[(int)unit_type];
	}

//-------------------------------------------------------------------------.
// デッキ情報 取得.
//-------------------------------------------------------------------------.
	/// <summary>
	/// デッキチップ所有ユニット 取得.
	/// </summary>
	public int GetDeckSlotSelectID()
	{
		return m_T_USER_PROFILE.m_DeckSelected;
	}
	/// <summary>
	/// デッキチップ所有ユニットID 取得.
	/// </summary>
	public int GetDeckSlotUnitID( int slot, int index )
	{
		return m_T_DECK[slot].m_UnitID[index];
	}
	/// <summary>
	/// 選択中デッキ編成ユニットID 取得.
	/// </summary>
	public int GetSelectedDeckUnitID( int index )
	{
		// Same as GetDeckSlotUnitID with the selected deck as slot; both throw on an index out of
		// range.
		return GetDeckSlotUnitID( m_T_USER_PROFILE.m_DeckSelected, index );
	}
	/// <summary>
	/// デッキチップ数 取得.
	/// </summary>
	/// <returns></returns>
	public int GetDeckSlotNum()
	{
		return m_T_DECK.Length;
	}
	/// <summary>
	/// デッキチップ 取得.
	/// </summary>
	/// <returns></returns>
	public T_DECK GetDeckSlot(int index )
	{
		return m_T_DECK[index];
	}
	/// <summary>
	/// 選択中のデッキチップ 取得.
	/// </summary>
	/// <returns></returns>
	public T_DECK GetDeckSelect()
	{
		return GetDeckSlot( GetDeckSlotSelectID () );
	}
	/// <summary>
	/// 編成ユニット数 取得.
	/// </summary>
	/// <returns></returns>
	public int GetDeckNum()
	{
		// Deck 0's length is taken as the unit count of every deck, so at least one deck must be
		// loaded, which IsLoad reports.
		return m_T_DECK[0].m_UnitID.Length;
	}
	/// <summary>
	/// 読み込んでる？.
	/// </summary>
	/// <returns></returns>
	public bool	IsLoad()
	{
		// The deck array starts empty, so this stays false until a response has filled at least
		// one deck.
		return GetDeckSlotNum() != 0;
	}



	/// <summary>
	/// 現在の戦闘タイプ情報 取得.
	/// </summary>
	public T_BATTLE GetBattleData(eBattleType battleType)
	{
		// Finds the first battle entry of the given type. When none exists, a new T_BATTLE with
		// that type is returned but not added to m_T_BATTLE, so changes to it are not kept.
		T_BATTLE result = System.Array.Find (m_T_BATTLE, (T_BATTLE x) => x.m_BattleType == battleType );
		if (result == null) {
			result = new T_BATTLE ();
			result.m_BattleType = battleType;
		}
		return result;
	}
	/// <summary>
	/// デッキチームパワー取得
	/// </summary>
	/// <returns>The deck team power.</returns>
	public int GetDeckTeamPower( int slot )
	{
		// トータル数.
		int[] id_list = new int [ GetDeckNum() + (int)eMainUnit.MAX ];
		//
		id_list[(int)eMainUnit.King]	= GetMainUnitID(eMainUnit.King	);
		id_list[(int)eMainUnit.Healer]	= GetMainUnitID(eMainUnit.Healer);
		id_list[(int)eMainUnit.Guard]	= GetMainUnitID(eMainUnit.Guard	);

		// The first eMainUnit.MAX entries hold the main units at their enum positions, and the
		// deck's units follow from that offset; if MAX is 3 and a deck has six units, the list has
		// nine IDs.
		for( int i = 0; i < GetDeckNum(); i++ )
		{
			id_list[ (int)eMainUnit.MAX + i ] = GetDeckSlotUnitID( slot, i );
		}

		int level_total  = 0;
		int skill_total  = 0;
		int rarity_total = 0;

		// Level and skill come only from units the player holds, while rarity is summed for every
		// ID through the master table, so IDs not held still add their class.
		for( int i = 0; i < id_list.Length; i++ )
		{
			// id_listというので、協力ユニット対策
			T_UNIT_DATA unit_data = FindHaveUnitID( id_list[i] );
			if( unit_data != null )
			{
				level_total  += unit_data.m_Level;
				skill_total  += unit_data.m_Skill;
			}
			//
			rarity_total += M_UNIT_PARAM_DICT.Instance.Find(id_list[i]).m_ClassID;
		}

		// レベル補正.
		float level_coefficient = 1f;
		// スキルレベル補正.
		float skill_coefficient = 1f;
		// レアリティ補正.
		float rarity_coefficient = 1f;

		// レベル合計　✕　補正　+　スキルレベル合計　✕　補正　+　レアリティ合計　✕　補正.
		float level_value  = ( level_total  * level_coefficient  );
		float skill_value  = ( skill_total  * skill_coefficient  );
		float rarity_value = ( rarity_total * rarity_coefficient );
		// All coefficients are 1, so the result is the plain sum: levels 10 and 20, skills 1 and 2
		// and classes 3 and 4 give 40.
		int ans = (int)( level_value + skill_value + rarity_value );

		// 結果を帰す.
		return ans;
	}


//-------------------------------------------------------------------------.
// ユニット情報.
//-------------------------------------------------------------------------.
	/// <summary>
	/// 現在のユニット所有数 取得.
	/// </summary>
	public int GetHaveUnitNum()
	{
		return m_T_UNIT.Length;
	}
	/// <summary>
	/// 現在のユニット情報 取得.
	/// </summary>
	public T_UNIT_DATA GetHaveUnitIndex(int index)
	{
		return m_T_UNIT[index];
	}
	/// <summary>
	/// 指定したユニットID　の　ユニット情報 取得.
	/// </summary>
	public T_UNIT_DATA FindHaveUnitID(int id)
	{
		// Returns the first held unit with that ID, or null when none matches; the ownership and
		// flag helpers build on this.
		return System.Array.Find(m_T_UNIT, (T_UNIT_DATA x) => x.m_UnitID == id );
	}
	/// <summary>
	/// 指定したユニットID　の　ユニット所持 取得.
	/// </summary>
	public bool IsHaveUnitID(int id)
	{
		return FindHaveUnitID(id) != null;
	}

//-------------------------------------------------------------------------.
// アイテム情報.
//-------------------------------------------------------------------------.
	/// <summary>
	/// 指定index　の　アイテム情報 取得.
	/// </summary>
	public T_ITEM GetHaveItemIndex(int index)
	{
		return m_T_ITEM[index];
	}
	/// <summary>
	/// 指定したアイテムID　の　アイテム情報 取得.
	/// </summary>
	public T_ITEM FindHaveItemID(int id)
	{
		return System.Array.Find(m_T_ITEM, (T_ITEM x) => x.m_ItemID == id );
	}
	/// <summary>
	/// 指定したアイテムID　の　アイテム所持 取得.
	/// </summary>
	public bool IsHaveItemID(int id)
	{
		return FindHaveItemID(id) != null;
	}
	/// <summary>
	/// Swaps the have item.
	/// </summary>
	/// <param name="item">Item.</param>
	public void SwapHaveItem( T_ITEM item )
	{
		// An existing entry with the same item ID is replaced in place; otherwise the item is
		// handed to Util.Push, which receives the array by ref.
		int now = Array.FindIndex( m_T_ITEM, (T_ITEM x) => x.m_ItemID == item.m_ItemID );
		if ( now != -1 ){
			m_T_ITEM[now] = item;
		}else{
			Util.Push( ref m_T_ITEM, item );
		}
	}
	/// <summary>
	/// 指定したアイテムID　の　アイテム数 取得.
	/// </summary>
	public int GetHaveItemNum(int item_id )
	{
		return GetHaveItemNum( (ITEM_ID)item_id );
	}
	/// <summary>
	/// 指定したアイテムID　の　アイテム数 取得.
	/// </summary>
	public int GetHaveItemNum( ITEM_ID item_id )
	{
		// ENERGY is not looked up as an item: it is the sum of the paid and free counts, each read
		// by a recursive call.
		if( ITEM_ID.ENERGY == item_id)
		{
			return GetEnergyPay () + GetEnergyFree ();
		}
		else if( ITEM_ID.ENERGY_PAY == item_id)
		{
			// The paid balance is read from the ENERGY_PAY_NOW item rather than from ENERGY_PAY
			// itself.
			item_id = ITEM_ID.ENERGY_PAY_NOW;
		}
		T_ITEM data = FindHaveItemID( (int)item_id );
		// An item not held counts as 0.
		if ( data == null )	return 0;
		return data.m_Num;
	}
	/// <summary>
	/// 所持コイン 取得.
	/// </summary>
	/// <returns></returns>
	public int GetCoin()
	{
		return GetHaveItemNum(ITEM_ID.COIN);
	}
	/// <summary>
	/// スタミナ（有料ポイント） 取得.
	/// </summary>
	/// <returns></returns>
	public int GetEnergyPay() 
	{
		return GetHaveItemNum(ITEM_ID.ENERGY_PAY);
	}
	/// <summary>
	/// スタミナ（無料ポイント） 取得.
	/// </summary>
	/// <returns></returns>
	public int GetEnergyFree() 
	{
		return GetHaveItemNum(ITEM_ID.ENERGY_FREE);
	}

	/// <summary>
	/// スタミナ 取得.
	/// </summary>
	/// <returns></returns>
	public int GetEnergy() 
	{
		return GetHaveItemNum( ITEM_ID.ENERGY );
	}

//-------------------------------------------------------------------------.
// エンブレム情報.
//-------------------------------------------------------------------------.
	/// <summary>
	/// 現在のアイテム所有数 取得.
	/// </summary>
	public int GetHaveEmblemNum()
	{
		return m_T_EMBLEM.Length;
	}


//-------------------------------------------------------------------------.
// ショップチェック.
//-------------------------------------------------------------------------.
	/// <summary>
    /// デイズパック チェック.
    /// </summary>
    /// <returns></returns>
    public T_ITEM CheckShopDaysPack( SHOP_DATA shopData )
    {
        // リスト内に報酬としてデイズパックが含まれているか確認
        for (int i = 0; i < shopData.m_M_SHOP.m_ApplyTypeArray.Length; i++)
        {
            // Scans the shop reward entries in order and stops at the first item whose master type
            // is DAYSPACK.
            eApplyType type = shopData.m_M_SHOP.m_ApplyTypeArray[i];
            if (type == eApplyType.ITEM)
            {
                var tempItem = M_ITEM_DICT.Instance.Find(shopData.m_M_SHOP.m_ApplyIDArray[i]);
                if (tempItem.GetItemType() == ITEM_TYPE.DAYSPACK)
                {
					// Returns the player's held entry for that pack, which is null if the pack is
					// not owned; null also comes back when no reward is a days pack.
					return FindHaveItemID(tempItem.m_ItemID);
                }
            }
        }

		return null;
    }
	/// <summary>
    /// デイズパック 購入可能チェック.
    /// </summary>
	/// <param name="itemData">DB参照の所持数+期限データ</param>
	/// <param name="itemParam">itemDataがnullではないならnull可</param>
    /// <returns>購入出来る場合 true</returns>
    public bool CheckDaysPackBuy(T_ITEM itemData, M_ITEM itemParam = null)
    {
        // デイズパック情報がNULLではない　かつ　期限が切れていない場合
		if (itemData != null) 
		{
			// マスターデータ取得.
			if (itemParam == null)
			{
				// The master record is fetched only when the caller did not pass one.
				itemParam = M_ITEM_DICT.Instance.Find(itemData.m_ItemID);
			}
			
			// 所持数確認.
			if (itemData.m_Num >= itemParam.m_Max)
			{
				// Holding the master maximum already blocks purchase, e.g. 3 held with m_Max 3.
				return false;
			}

			// 残り日数確認.
			if (GetDaysPackRemain(itemData, itemParam) > itemParam.m_TypeValue)
			{
				// Purchase is also refused while the days remaining exceed m_TypeValue; 10 days
				// left against 7 returns false, while 7 or fewer allows it.
				return false;
			}
        }
        // A null itemData means the pack is not held, which always allows purchase.
        return true;
    }
    /// <summary>
    /// デイズパック 残り日数取得.
    /// </summary>
	/// <param name="itemData">DB参照の所持数+期限データ</param>
	/// <param name="itemParam">itemDataがnullではないならnull可</param>
	/// <returns>残り日数</returns>
    public int GetDaysPackRemain(T_ITEM itemData, M_ITEM itemParam = null)
    {
		// マスターデータ取得.
		if (itemParam == null)
		{
			itemParam = M_ITEM_DICT.Instance.Find(itemData.m_ItemID);
		}

		// -1 is returned for a null itemData or an empty expiry string.
		int num = -1;
        if (itemData != null && !String.IsNullOrEmpty(itemData.m_ExpireDatetime))
        {
            // 残り日数算出.
			num = (int)-AppDateTime.GetTimeSpan_FromString(itemData.m_ExpireDatetime).TotalDays 
				  + itemData.m_Num * itemParam.m_Request_Num;
			
			// Days remaining are the negated span truncated to whole days plus the held count
			// times m_Request_Num: a span of -3.5 days with 2 held and m_Request_Num 1 gives 3 + 2
			// = 5. Any negative result is clamped to 0.
			if (num < 0)
            {
				num = 0;
            }
		}

		return num;
    }


	/// <summary>
	/// 購入できるかチェックする.
	/// </summary>
	/// <param name="shopData">Shop data.</param>
	public SHOP_DATA_CHECK CheckShopBuy( SHOP_DATA shopData )
	{	
		// After the price division sets m_BuyMax, every later step only lowers it or records a
		// reason in m_Check.
		SHOP_DATA_CHECK checkData = new SHOP_DATA_CHECK ();
		
		// 値段.
		checkData.m_HavePrice	= 999999;
		checkData.m_BuyMax		= 1;

		// アイテム数の配列作成.
		int apply_num = shopData.m_M_SHOP.m_ApplyTypeArray.Length;
		// One count slot per reward entry, parallel to m_ApplyTypeArray; entries never filled stay
		// 0.
		checkData.m_HaveItem	= new int[apply_num];

		// アイテム消費タイプによって変化.
		ITEM_ID id = (ITEM_ID)shopData.m_M_SHOP.m_ConsumeItem;
		// For the two NOT_COIN consume types the preset 999999 stays as the held amount; any other
		// consume item uses the player's current count of it.
		switch(id) {
		case ITEM_ID.NOT_COIN:		// 無料コイン.
		case ITEM_ID.NOT_COIN_IOS:	// 無料コイン.
			break;
		default:
			// 現金（有料）.
			checkData.m_HavePrice	= GetHaveItemNum( (ITEM_ID)shopData.m_M_SHOP.m_ConsumeItem );
			break;
		}

		// 個数ではなく、倍率でしか減らない現金ぞ..
		// 値段と、持っている値段から最大購入数を求める.
		checkData.m_BuyMax		= checkData.m_HavePrice / shopData.m_M_SHOP.m_ConsumeNum;
		// Maximum purchases are the held amount divided by the unit cost, truncated: 250 held at
		// 100 each gives 2, which drops to 1 unless the shop allows bulk; less than 100 gives 0
		// and NOT_PRICE.
		if (checkData.m_BuyMax == 0)
		{
			checkData.m_Check = eShopCheck.NOT_PRICE;
		}
		else if (checkData.m_BuyMax > 1 && !shopData.m_M_SHOP.IsAttr_Bluk())
		{
			// １つしか買えない物は制約する.
			checkData.m_BuyMax = 1;
		}

		// ブロック数.
		if (shopData.m_M_SHOP.m_BlockNum > 0)
		{
			// Remaining stock is m_BlockNum minus the count recorded in m_T_BLOCK, or the full
			// m_BlockNum when there is no record.
			int blockNum = shopData.m_M_SHOP.m_BlockNum;
			if (shopData.m_T_BLOCK != null) {
				blockNum -= shopData.m_T_BLOCK.m_Value;
			}
			if (blockNum <= 0)
			{
				// Sold-out stock becomes BLOCK, or RESET_BLOCK when the shop has a nonzero
				// m_ResetEnergy.
				if (shopData.m_M_SHOP.m_ResetEnergy == 0)
				{
					checkData.m_Check = eShopCheck.BLOCK;
				}
				else
				{
					checkData.m_Check = eShopCheck.RESET_BLOCK;
				}

				blockNum = 0;
				checkData.m_BuyMax = 0;
			}
			else if (blockNum < checkData.m_BuyMax)
			{
				// Otherwise the remaining stock caps purchases: 2 left with m_BuyMax 5 gives 2.
				checkData.m_BuyMax = blockNum;
			}
		}

		// 配列タイプ数分.
		for (int i = 0; i < apply_num; i++) {
			// Once purchases reach 0, this break leaves the whole loop, so later reward entries
			// keep a count of 0.
			if (checkData.m_BuyMax == 0) break;

			eApplyType apply_type = shopData.m_M_SHOP.m_ApplyTypeArray [i];
			switch (apply_type)	{
			case eApplyType.ITEM:
				int id_temp  = shopData.m_M_SHOP.m_ApplyIDArray [i];
				int num_temp = shopData.m_M_SHOP.m_ApplyNumArray [i];
				// An entry with ID 110 is looked up, counted and capped as ID 111, while its
				// quantity still comes from the entry itself.
				if (110 == id_temp)
				{ // HACK:コイン付与アイテム　（たかが３アイテムなので直値）
					id_temp = 111;
				}

				// アイテム最大数チェック.
				M_ITEM shopItemParam = M_ITEM_DICT.Instance.Find(id_temp);
				if (shopItemParam == null)
				{
					Debug.LogError("Error Shop Not ItemID =" + id_temp);
					checkData.m_Check = eShopCheck.NOT_PRICE;
					// This break leaves only the switch, so the loop moves on to the next reward
					// entry with m_BuyMax unchanged.
					break;
				}

				// The item type is recorded before the GIFTPACK exit, so gift packs still reach
				// SetInItemType even though their count stays 0.
				checkData.SetInItemType(shopItemParam.GetItemType());

				// ギフトパックの場合はチェックせず
				if (shopItemParam.GetItemType() == ITEM_TYPE.GIFTPACK)
					break;

				checkData.m_HaveItem[i] = GetHaveItemNum (id_temp);
				// Purchases are capped by how many batches fit under the master maximum: m_Max 99,
				// 95 held and 2 per purchase give (99 - 95) / 2 = 2; a cap of 0 or less sets
				// OVER_ITEM.
				int buy_max = (shopItemParam.m_Max - checkData.m_HaveItem[i]) / num_temp;
				if( buy_max < checkData.m_BuyMax ) {
					checkData.m_BuyMax = buy_max;
					if( 0 >= checkData.m_BuyMax ) {
						checkData.m_BuyMax = 0;
						checkData.m_Check = eShopCheck.OVER_ITEM;
					}
				}
				// デイズパック期限確認.
				if (checkData.m_BuyMax > 0 && shopItemParam.GetItemType() == ITEM_TYPE.DAYSPACK)
				{
					checkData.m_DaysPack = shopItemParam;

					// Days packs are checked only while a purchase is still possible; a refused
					// pack records the days limit and the days remaining.
					if (!CheckDaysPackBuy(FindHaveItemID(id_temp), shopItemParam))
					{
						checkData.m_BuyMax = 0;
						checkData.m_Check = eShopCheck.TIME_NG;
						checkData.m_FrontDays = shopItemParam.m_TypeValue;
						checkData.m_RemainDays = GetDaysPackRemain(FindHaveItemID(id_temp), shopItemParam);
					}
				}
				break;
			// A unit reward caps purchases at one, or at none with OVER_UNIT when the unit is
			// already held; the ownership test goes through AppManager.UserData.
			case eApplyType.UNIT:
				// 余計な処理を弾く
				if (checkData.m_BuyMax <= 0)
					break;

				// 所持ユニット.
				if (AppManager.UserData.IsHaveUnitID(shopData.m_M_SHOP.m_ApplyIDArray [i])) {
					checkData.m_BuyMax = 0;
					checkData.m_Check = eShopCheck.OVER_UNIT;
				} else {
					checkData.m_BuyMax = 1;
				}
				break;
			default:
				// Other reward types record a count of 0 and do not limit purchases.
				checkData.m_HaveItem [i] = 0;
				break;
			}
		}

		return checkData;
	}


	/// <summary>
	/// Checks the present.
	/// </summary>
	/// <returns><c>true</c>, if present was checked, <c>false</c> otherwise.</returns>
	/// <param name="present">Present.</param>
	public bool CheckPresent(T_PRESENT present)
	{
		// 配列タイプ数分.
		for (int i = 0; i < present.m_ApplyTypeArray.Length; i++) {
			
			// Only item rewards are checked; units and other types fall through the switch and
			// never block the present.
			eApplyType apply_type = present.m_ApplyTypeArray [i];
			switch (apply_type)	{
			case eApplyType.ITEM:
				int id_temp	 = present.m_ApplyIDArray  [i];
				int num_temp = present.m_ApplyNumArray [i];
				// Same 110 to 111 remapping as in CheckShopBuy.
				if (110 == id_temp)
				{ // HACK:コイン付与アイテム　（たかが３アイテムなので直値）
					id_temp = 111;
				}
				
				// アイテム最大数チェック.
				M_ITEM present_item_param = M_ITEM_DICT.Instance.Find(id_temp);
				if (present_item_param == null)
				{
					Debug.LogError("Error Shop Not ItemID =" + id_temp);
					// An item missing from the master table makes the whole present fail.
					return false;
				}

				// ギフトパックの場合はチェックせず
				if (present_item_param.GetItemType() == ITEM_TYPE.GIFTPACK)
					break;

				// Fails when the full quantity does not fit under the maximum: m_Max 99 with 98
				// held rejects a gift of 5, while a gift of 1 passes.
				if ((present_item_param.m_Max - this.GetHaveItemNum (id_temp)) < num_temp) {
					return false;
				}
				break;
			}
		}
		// True means every item entry fits or is a gift pack.
		return true;
	}
}
