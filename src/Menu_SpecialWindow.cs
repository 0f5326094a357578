/*
 * Special-event window that fetches event banners from the server and lists them. Start sends the
 * EventBanner request once. Update polls until the task reports OK, builds one Menu_SpecialContent
 * per banner, and keeps the task as m_TaskCopy. SetSpecialBatch folds the banners into one flag
 * saved in AppPlayerPrefs for the menu's special button.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[System.Serializable]
internal class SERVER_TASK_EVENT_BANNER : AppServerTask
{
	public List<M_EVENT_BANNER_PLUS>	m_M_EVENT_BANNER_PLUS = new List<M_EVENT_BANNER_PLUS>();

	public	SERVER_TASK_EVENT_BANNER():base("EventBanner") {}


	public	void	RequestData()
	{
		this.Request();
	}

	public	override	void	ResponseJson(string json)
	{
		// The response JSON is written onto this task's fields, which fills the banner list.
		JsonUtility.FromJsonOverwrite(json, this);
	}
}


public class Menu_SpecialWindow : Menu_PopupWindowBase
{
	[SerializeField] private GameObject m_List_ScrollView;
	[SerializeField] private GameObject m_List_Content;

	private SERVER_TASK_EVENT_BANNER m_Task;

	private SERVER_TASK_EVENT_BANNER m_TaskCopy;

	private bool m_CheckOneshotTutorial;

	private void Start()
	{
		if( m_Task == null ) {
			m_Task = new SERVER_TASK_EVENT_BANNER();
			m_Task.RequestData();
		}
	}
	// Update is called once per frame
	private void Update()
	{
		if ( m_Task != null ) {
			if( m_Task.IsStateOK() == false ) {
				return;
			}

			foreach ( M_EVENT_BANNER_PLUS data in m_Task.m_M_EVENT_BANNER_PLUS ) {
				SetContent( data );
			}
			//リロード用にコピー情報を残してく
			m_TaskCopy = m_Task;

			// Clearing m_Task makes the banner list build only once per window.
			m_Task = null;
		}

		if( IsOpenEnd() == false ) {
			// Until the open animation ends, the list is held at the top; after that, the one-shot
			// tutorial is created a single time.
			m_List_ScrollView.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
		} else {
			if ( m_CheckOneshotTutorial == false ) {
				m_CheckOneshotTutorial	= true;
				Menu_OneshotTutorial.Create( Menu_OneshotTutorial.EMessageType.eSpecial001 );
			}
		}
	}

	public void SetContent( M_EVENT_BANNER_PLUS data )
	{
		GameObject obj = AppManager.Resource.Scene_Prefab( "Menu_SpecialContent" );
		obj.transform.SetParent( m_List_Content.transform , false);
		obj.GetComponent<Menu_SpecialContent>().Setup( data, this );
	}

	public override void ClickClose()
	{
		SetSpecialBatch();
		base.ClickClose();
	}

	// スペシャルボタンのバッチ描画用
	public void SetSpecialBatch()
	{
		bool result = true;
		bool batch			= false;

		// Before the response has arrived there is no copy, so the stored flag is left unchanged.
		if ( m_TaskCopy == null ) {
			return;
		}

		foreach ( M_EVENT_BANNER_PLUS data in m_TaskCopy.m_M_EVENT_BANNER_PLUS ) {

			switch ( data.m_ID ) {
				case 1://サラエンカウント実装
					batch = batch || !(AppPlayerPrefs.Data.m_IsReadSara);
					break;
				case 2://コンペ実装
					switch ( data.m_SubState ) {
						case 0: // 開催期間外
							batch	= batch | false;
							break;
						case 1: // 開催期間内で報酬未受取
							batch	= batch | (AppPlayerPrefs.Data.m_ReadCompetitions == 0);
							break;
						case 2: // 開催期間内で報酬受取済み
							// result is always true, so a running competition whose reward was
							// received always sets the badge.
							batch	= batch | result;
							break;
						case 3: // 開催期間が終了した＆報酬未受取の状態でゲームを起動
							batch = batch;
							break;
					}
					break;
				case 101://劇場チーム戦実装
					batch = batch | (AppPlayerPrefs.Data.m_ReadEventBattleID < data.m_SubID);
					break;
				default:
					break;
			}
		}

		//ローカルデータに保存
		AppPlayerPrefs.Data.m_SpecialBatch = batch;
		//スペシャルチェック
		Scene_MenuCube.Instance.UpdateUserInfo();
	}

	public void CompetitionsGetReward()
	{
		foreach ( M_EVENT_BANNER_PLUS data in m_TaskCopy.m_M_EVENT_BANNER_PLUS ) {
			// Only entries with id 2 change; after this, badge checks treat that competition as
			// sub-state 0.
			if ( data.m_ID == 2 ) {
				data.m_SubState = 0;
			}
		}
	}

}
