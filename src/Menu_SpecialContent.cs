using UnityEngine;

/// <summary>
/// One event banner row; its ID picks the badge rule and the click action, and only open banners
/// take clicks.
/// </summary>
public class Menu_SpecialContent : MonoBehaviour
{
	[SerializeField] private GameObject m_Image_Banner;
	[SerializeField] private GameObject m_Batch;

	private Menu_SpecialWindow m_Parent;

	private int m_ID;
	private int m_SubID;
	private enum EState
	{
		None,
		Planned,
		Open,
		End
	}
	private EState m_State;

	private int m_SubState;

	private string m_BannerLink = "";

	public string BannerLink {
		get {
			return m_BannerLink;
		}
	}

	// Use this for initialization
	void Start()
	{
		
	}
	
	// Update is called once per frame
	void Update()
	{
		
	}

	public void Setup( M_EVENT_BANNER_PLUS data, Menu_SpecialWindow parent )
	{
		m_ID				= data.m_ID;
		m_SubID				= data.m_SubID;
		m_BannerLink		= data.m_BannerLink;
		// Server state values are M_EVENT_BANNER.eState's, so 1 is Planned, 2 Open, 3 End.
		m_State				= (EState)data.m_State;
		m_SubState			= data.m_SubState;
		m_Parent			= parent;

		// The banner image is chosen by ID, sub ID and raw state.
		m_Image_Banner.GetComponent<UnityEngine.UI.Image>().sprite = AppManager.Resource.LoadEventBannerImage( m_ID, data.m_SubID, data.m_State );

		bool enable		= (m_State == EState.Open) ? true : false;
		m_Image_Banner.GetComponent<UnityEngine.UI.Image>().raycastTarget	= enable;
		m_Image_Banner.GetComponent<PresetAnimButton>().enabled				= enable;

		SetBatch( data );
	}

	private void SetBatch( M_EVENT_BANNER_PLUS data )
	{
		bool is_batch		= false;

		//他の広告でサーバーから情報を取ってきた時に行う処理
		switch ( data.m_ID ) {
			// Badge shows until the Sara episode has been read.
			case 1://サラエンカウント実装
				is_batch	= !( AppPlayerPrefs.Data.m_IsReadSara );
			break;
			case 2://コンペ実装
				switch ( data.m_SubState ) {
					case 0: // 開催期間外
						is_batch	= false;
						break;
					case 1: // 開催期間内で報酬未受取
						is_batch	= AppPlayerPrefs.Data.m_ReadCompetitions == 0;
						break;
					case 2: // 開催期間内で報酬受取済み
						is_batch	= true;
						break;
					// Clears the saved competition flag so a stale value from the previous period
					// does not carry over.
					case 3: // 開催期間が終了した＆報酬未受取の状態でゲームを起動
						is_batch = false;
						// Saveに以前のSubState情報が残っているため
						//一旦SubStateの値を 0 に更新した後、is_batch の取得処理を実行
						AppPlayerPrefs.Data.m_ReadCompetitions = 0;
						AppPlayerPrefs.SaveData ();
						break;
				}
				break;
			case 100://劇場チーム戦実装
				is_batch	= false;
				break;
			case 101://期間限定イベント
				// Badge shows while the event's sub ID is newer than the last one seen.
				is_batch =	( AppPlayerPrefs.Data.m_ReadEventBattleID < data.m_SubID );
				break;
			default:
			break;
		}

		//共通のリンク設定
		if ( data.m_State != 2 ) {
			is_batch	= false;
		}

		m_Batch.SetActive( is_batch );
	}

	public void ClickBanner()
	{
		if (m_State == EState.Open) {

			switch (m_ID) {
				//サラエンカウント実装
				case 1:
					ClickSaraEncounter();
					break;
				//コンペ実装
				case 2:
					ClickCompetitions();
					break;
				//劇場（シアター）
				case 100:
					ClickMultiBattle();
					break;
				//期間限定イベントステージバナー
				case 101:
					ClickLimitedEventBattle();
					break;
				//こちらへ：リンク処理
				case 1000:
					ClickLinkBanner();
					break;
			};
		}
	}

	// サラエンカウント
	public void ClickSaraEncounter()
	{
		AppManager.Audio.PlaySE( eResSE.SE_SELECT_SIMPLE );
		// Delayed by name so the select sound starts first; renaming the method breaks this
		// Invoke.
		Invoke("EpisodeTB2", 0.05f);
	}

	private void EpisodeTB2()
	{
		AppPlayerPrefs.Data.m_IsReadSara = true;
		AppPlayerPrefs.SaveData();
		m_Batch.SetActive( false );
		//スペシャルチェック
		m_Parent.SetSpecialBatch();
		Scene_MenuCube.Instance.UpdateUserInfo();

		var obj = Scene_MenuCube.Instance.PopupCreate( "Menu_EpisodeTB2Window" );
	}

	// 劇場
	public void ClickMultiBattle()
	{
		Scene_MenuCube.Instance.FuncBattleStart( 12, "Pop:SpecialWindow" );
	}

	// コンペ
	public void ClickCompetitions()
	{
		AppManager.Audio.PlaySE( eResSE.SE_SELECT_SIMPLE );
		// Same name-based delayed call as the Sara handler.
		Invoke("Competitions", 0.05f);
	}

	private void Competitions()
	{
		// 開催期間内かつ、報酬未取得
		if ( m_SubState == 1 ) {
			// バッチ処理を報酬獲得まで消す
			AppPlayerPrefs.Data.m_ReadCompetitions	= 1;
			AppPlayerPrefs.SaveData();
			m_Batch.SetActive( false );
			//スペシャルチェック
			m_Parent.SetSpecialBatch();
			Scene_MenuCube.Instance.UpdateUserInfo();
		}

		var obj = Scene_MenuCube.Instance.PopupCreate ("Menu_GameCompetitions_window");
		obj.GetComponent<Menu_GameCompetitions_window>().SetSpecialContent(this);
	}

	// 劇場チーム戦
	public void ClickLimitedEventBattle()
	{
		// Stored ID only moves forward, so opening an older event never lowers it.
		if (AppPlayerPrefs.Data.m_ReadEventBattleID < m_SubID) {
			AppPlayerPrefs.Data.m_ReadEventBattleID = m_SubID;
		}
		AppPlayerPrefs.SaveData();
		m_Batch.SetActive( false );
		//スペシャルチェック
		m_Parent.SetSpecialBatch();
		Scene_MenuCube.Instance.UpdateUserInfo();

		var	obj	= Scene_MenuCube.Instance.PopupCreate("Menu_EventBattle_window");
		var window = obj.GetComponent<Menu_EventBattle_window>();

		window.SetSpecialContent( this );
	}

	public void ClickLinkBanner()
	{
		//webviewを開く、添付型URLが空の場合information画面展開
		if (!string.IsNullOrEmpty(m_BannerLink)) {
			// 添付型URLにhtmlが含まれている場合、webviewを開く
			if (m_BannerLink.IndexOf (".html") != -1) {
				var url	= M_MESSAGE_MULTI_DICT.FindUrl("webView_News") + m_BannerLink;
				Scene_MenuCube.Instance.PopupWebView(url, null);
			} else {
				Scene_MenuCube.Instance.Queue_Push (m_BannerLink);
			}
		} else {
			Scene_MenuCube.Instance.PopInformationWindow ();
		}
	}

	public void CompetitionsImmediatelyStart()
	{
		// すぐ開始したい！
		AppPlayerPrefs.Data.m_ReadCompetitions = 1;
		AppPlayerPrefs.SaveData();
	}

	public void CompetitionsGetReward()
	{
		// 報酬受け取り
		AppPlayerPrefs.Data.m_ReadCompetitions = 0;
		AppPlayerPrefs.SaveData();
		m_Batch.SetActive( false );
		//スペシャルチェック
		m_Parent.SetSpecialBatch();
		Scene_MenuCube.Instance.UpdateUserInfo();

		m_Parent.CompetitionsGetReward();
	}

	/// <summary>
	/// Switches the banner to its ended look and stops it taking clicks.
	/// </summary>
	public void EventEnd()
	{
		// 開催期間終了したらまたリロードしてくれ
		m_State = EState.End;
		m_Image_Banner.GetComponent<UnityEngine.UI.Image>().sprite = AppManager.Resource.LoadEventBannerImage( m_ID, m_SubID, (int)m_State );
		m_Image_Banner.GetComponent<UnityEngine.UI.Image>().raycastTarget = false;
		m_Image_Banner.GetComponent<PresetAnimButton>().enabled = false;
	}

}
