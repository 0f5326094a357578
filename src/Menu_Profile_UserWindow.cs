/*
 * Drives the profile popup. On Start it shows only the current tab's canvas group. It then either
 * fills the profile from the local user data through Reflash or, when RequestUser has already
 * started a server task, hides the tab bar and waits. Update reveals the scroll view once the open
 * animation ends and, when the task finishes, pushes the received profile into the first canvas
 * group. ClickTab cross-fades between canvas groups through the attached CanvasGroupChange and
 * keeps the tab button images in step, while SetupReturn replays a stored tab index without the
 * select sound.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// プロフィールページの管理クラス
/// </summary>
public class Menu_Profile_UserWindow : Menu_PopupWindowBase
{
	/// <summary>
	/// One canvas group per tab, indexed by tab number: index 0 carries the
	/// Menu_Profile_UserGroup_Profile that Reflash and Update fill, 1 the replay window and 2 the
	/// item list, as ClickTab uses them.
	/// </summary>
	[SerializeField] private CanvasGroup[]	m_CanvasGroup = new CanvasGroup[0];
	[SerializeField] private GameObject		m_ScrollView = null;
	[SerializeField] private GameObject		m_TabRoot = null;

	/// <summary>
	/// Tab requested from outside before Start; 0 means no request, so Start falls back to
	/// m_CurrentTab, which is still 0 at that point.
	/// </summary>
	public int CurrentTab{ get; set; }

	/// <summary>
	/// Profile shown in tab 0; Reflash rebuilds it from local user data, and a finished m_Task
	/// replaces it as a whole.
	/// </summary>
	private PROFILE_USER	m_ProfileUser = new PROFILE_USER();
	/// <summary>
	/// Becomes true once the open animation has ended, so Update shows the scroll view and checks
	/// the tutorial only once.
	/// </summary>
	private bool			m_OpenWait = false;
	/// <summary>
	/// True only while SetupReturn calls ClickTab, which keeps the select sound from playing for a
	/// restored tab.
	/// </summary>
	private bool			m_InitTab = false;
	private int				m_CurrentTab = 0;
	private int				m_FollowToNum = 0;
	private int				m_FollowToMax = 0;
	private int				m_FollowFromNum = 0;

	/// <summary>
	/// Pending profile request from RequestUser; if it is non-null at Start, the tab bar is hidden.
	/// Update clears it once the result has been applied.
	/// </summary>
	private SERVER_TASK_PROFILE m_Task = null;
/* ----------------------------------------------------------------------------------------- */
/* ----------------------------------- ゲッター/セッター ----------------------------------- */
/* ----------------------------------------------------------------------------------------- */

	/// <summary>
	/// フォロー数ゲッター
	/// </summary>
	public int FollowToNum{
		get{ return m_FollowToNum; }
		set{ m_FollowToNum = value; }
	}

	/// <summary>
	/// フォロー限界数ゲッター
	/// </summary>
	public int FollowToMax{
		get{ return m_FollowToMax; }
		set{ m_FollowToMax = value; }
	}

	/// <summary>
	/// フォロワー数ゲッター
	/// </summary>
	public int FollowFromNum{
		get{ return m_FollowFromNum; }
		set{ m_FollowFromNum = value; }
	}


	/// <summary>
	/// フォロー数が限界を超えているかチェック
	/// </summary>
	public bool IsFollowLimit(){
		// Reaching the limit counts as limited: with 50 followed out of 50 this returns true, with
		// 49 it returns false.
		if (m_FollowToNum < m_FollowToMax){
			return false;
		}
		return true;
	}
	/* --------------------------------------------------------------------------------------- */
	/* ----------------------------------- コールバック関数 ----------------------------------- */
	/* --------------------------------------------------------------------------------------- */

	/// <summary>
	/// ユーザ情報を受信
	/// </summary>
	public void RequestUser(int user_id){
		// The request is sent here and then polled in Update, which applies the received profile
		// to tab 0 and clears the task.
		m_Task = new SERVER_TASK_PROFILE(user_id);
		m_Task.Request();
		TaskBlock(true);
	}


	public void SetupReturn(string returnString){
		m_InitTab = true;
		// Setting and clearing m_InitTab around the call keeps ClickTab from playing the select
		// sound for this restored tab.
		ClickTab(Util.IntTryParseDef(returnString, 0));
		m_InitTab = false;
	}
	/* ----------------------------------------------------------------------------------------- */
	/* ---------------------------------- MonoBehaviour継承 ------------------------------------ */
	/* ----------------------------------------------------------------------------------------- */
	/// <summary>
	/// 初期化
	/// </summary>
	private void Start(){
		// The scroll view stays hidden until Update sees the open animation finish.
		m_ScrollView.SetActive(false);

		// Only the current tab's group is active, opaque and receiving raycasts; every other group
		// is deactivated and made transparent, so ClickTab's cross-fade starts from a consistent
		// state.
		for(int i=0; i<m_CanvasGroup.Length; i++){
			if (i == m_CurrentTab){
				m_CanvasGroup[i].gameObject.SetActive(true);
				m_CanvasGroup[i].alpha = 1;
				m_CanvasGroup[i].blocksRaycasts = true;
			}else{
				m_CanvasGroup[i].gameObject.SetActive(false);
				m_CanvasGroup[i].alpha = 0;
				m_CanvasGroup[i].blocksRaycasts = false;
			}
		}

		// With no pending request, the window shows the local user: it switches to the requested
		// tab and then fills the profile. With a request pending, the tab bar is hidden and the
		// profile arrives through Update.
		if (m_Task == null){
			// When the target equals m_CurrentTab (0 here), ClickTab skips the cross-fade and only
			// sets the tab button images.
			ClickTab(CurrentTab == 0 ? m_CurrentTab : CurrentTab);
			Reflash();
		}else{
			m_TabRoot.SetActive(false);
		}
	}

	public void Reflash()
	{
		// Copies the logged-in user's data into m_ProfileUser field by field and hands it to the
		// tab 0 profile group. The three main units fill slots 0 King, 1 Healer and 2 Guard. The
		// deck array is sized from GetDeckNum, and each slot receives the owned unit found for
		// that slot's selected ID.
		GameData gameData = AppManager.GameData;
		T_USER_DATA userData = AppManager.GameData.GetUserData();
		m_ProfileUser.m_UserCode = userData.m_UserCode;
		m_ProfileUser.m_T_USER_PROFILE = userData.m_T_USER_PROFILE;
		m_ProfileUser.m_T_ARENA_RANK = userData.m_T_ARENA_RANK;
		m_ProfileUser.m_T_BATTLE_ARENA = userData.GetBattleData(eBattleType.ARENA);
		m_ProfileUser.m_T_KHG_UNIT = new T_UNIT_DATA[3];
		m_ProfileUser.m_T_DECK_UNIT = new T_UNIT_DATA[gameData.GetDeckNum()];
		m_ProfileUser.m_FRIEND_INFO = userData.m_FRIEND_INFO;
		m_ProfileUser.m_T_DECK = userData.GetDeckSelect();
		m_ProfileUser.m_T_KHG_UNIT[0] = gameData.FindHaveUnitID(userData.GetMainUnitID(eMainUnit.King));
		m_ProfileUser.m_T_KHG_UNIT[1] = gameData.FindHaveUnitID(userData.GetMainUnitID(eMainUnit.Healer));
		m_ProfileUser.m_T_KHG_UNIT[2] = gameData.FindHaveUnitID(userData.GetMainUnitID(eMainUnit.Guard));
		for (int i = 0; i < gameData.GetDeckNum(); i++)
		{
			m_ProfileUser.m_T_DECK_UNIT[i] = gameData.FindHaveUnitID(userData.GetSelectedDeckUnitID(i));
		}

		m_ProfileUser.m_UnitNum = userData.GetHaveUnitNum();
		
		m_ProfileUser.m_WinPoint = userData.GetHaveItemNum(ITEM_ID.ARENA_POINT);
		m_ProfileUser.m_Coin = userData.GetCoin();
		m_ProfileUser.m_EnergyPay = userData.GetEnergyPay();
		m_ProfileUser.m_EnergyFree = userData.GetEnergyFree();
		m_ProfileUser.m_T_USER_SNS = userData.m_T_USER_SNS;
		
		m_CanvasGroup[0].GetComponent<Menu_Profile_UserGroup_Profile>().Setup(m_ProfileUser);
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void Update(){
		// Runs once, after the popup's open animation: it shows the scroll view and triggers the
		// one-shot profile tutorial only when the shown profile belongs to the logged-in user. The
		// null check covers a profile that has not been filled yet.
		if (!m_OpenWait){
			if (IsOpenEnd()){
				m_OpenWait = true;
				m_ScrollView.SetActive(true);

				if (m_ProfileUser.m_T_USER_PROFILE != null && AppManager.GameData.UserID == m_ProfileUser.m_T_USER_PROFILE.m_UserID)
				{
					Menu_OneshotTutorial.Create(Menu_OneshotTutorial.EMessageType.eProfile001);
				}
			}
		}

		// Polls the request every frame. When it ends, the received profile replaces the local one
		// and is pushed to tab 0, and clearing m_Task stops further polling.
		if (m_Task != null){
			if (m_Task.IsExecEnd()){
				m_ProfileUser = m_Task.m_ProfileUser;
				m_CanvasGroup[0].GetComponent<Menu_Profile_UserGroup_Profile>().Setup(m_ProfileUser);

				m_Task = null;
			}
		}
	}
	/* ----------------------------------------------------------------------------------------- */
	/* ------------------------------------ コールバック関数 ----------------------------------- */
	/* ----------------------------------------------------------------------------------------- */
	public void ClickTab(int tab){
		// Tab changes are ignored while a server task is running or a cross-fade is still in
		// progress, so a quick second tap is dropped.
		if (!AppManager.Server.IsTaskEnd()) return;

		if (this.GetComponent<CanvasGroupChange>().IsExec())
		{
			return;
		}

		// Only a real change fades from the old group to the new one and prepares the incoming
		// tab: the replay tab receives this popup's window, and the item tab is set up in display
		// mode.
		if (m_CurrentTab != tab)
		{
			if (!m_InitTab)
			{
				AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
			}
			this.GetComponent<CanvasGroupChange>().ChangeStart(m_CanvasGroup[m_CurrentTab], m_CanvasGroup[tab]);
			m_CurrentTab = tab;
			switch(m_CurrentTab){
			case 1:
				m_CanvasGroup[m_CurrentTab].GetComponent<Menu_ReplayWindow>().SetWindow(m_Window);
				break;

			case 2:
				m_CanvasGroup[m_CurrentTab].GetComponent<Menu_ItemListWindow>().Setup(Menu_ItemListWindow.eListType.DISP, true);
				break;
			}
		}


		// Tab buttons are matched to tabs by child order under m_TabRoot; the selected button
		// shows image index 1 and the rest show index 0. This runs even when the tab did not
		// change.
		for(int i=0; i<m_TabRoot.transform.childCount; i++){
			GameObject tabObj = m_TabRoot.transform.GetChild(i).gameObject;
			if (i == m_CurrentTab){
				tabObj.GetComponent<Image_Change>().ChangeIndex(1);
			}else{
				tabObj.GetComponent<Image_Change>().ChangeIndex(0);
			}
		}
	}

	/// <summary>
	/// Opens the emblem list popup from the menu scene and passes this window to it.
	/// </summary>
	public void ClickEmblem()
	{
		AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);

		Scene_MenuCube scene = SingletonSceneBase<Scene_MenuCube>.Instance;
		GameObject obj = scene.PopEmblemList();
		obj.GetComponent<Menu_EmblemListWindow>().Setup(this);
	}

	public void ClickNameChange()
	{
		AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);

		Scene_MenuCube scene = SingletonSceneBase<Scene_MenuCube>.Instance;
		GameObject obj = scene.PopupCreate("Menu_NameChangePopup");
		obj.GetComponent<Menu_NameChangePopup>().Setup(this);
	}

	public void ClickTestShareData()
	{
	}
}
