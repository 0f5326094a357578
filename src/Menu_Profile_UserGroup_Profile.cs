/*
 * Shows one user's profile card: name, ID code, emblem, title, arena rank, deck and social links,
 * plus the friend and inquiry buttons. Setup takes a PROFILE_USER and keeps it in m_ProfileUser,
 * and every click handler later reads that stored copy, so Setup must run before any button is
 * used. Whether the profile belongs to the signed-in user, found by comparing
 * AppManager.GameData.UserID with the profile's user ID, decides which groups and buttons are
 * shown. Friend actions go through SERVER_TASK_FRIEND_CTRL and also change the cached friend
 * status at once, so the button updates without reloading the profile.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu_Profile_UserGroup_Profile : MonoBehaviour
{
	//  ユーザー問い合わせウィンドウ
	[SerializeField] private Menu_Profile_UserPopInquiry m_PopInquiry;
	//  ユーザー
	[SerializeField] private GameObject m_Group_User;
	//  ユーザー：名前変更ボタン.
	[SerializeField] private GameObject m_Btn_NameChange;
	//  ユーザー：アイコン.
	[SerializeField] private GameObject m_Image_UserEmblem;
	//  ユーザー：ユーザー名.
	[SerializeField] private GameObject m_Text_UserName;
	//  ユーザー：ユーザーID.
	[SerializeField] private GameObject m_Text_UserId;
	//  ユーザー：肩書.
	[SerializeField] private GameObject m_Text_TacName;
	//  ユーザー：総合戦力.
	[SerializeField] private GameObject m_Text_TotalPoint;
	//  ユーザー：ユニット人数.
    [SerializeField]private GameObject m_Text_UserUnit;
	//  ユーザー：貢献度.
	[SerializeField] private GameObject m_Text_UserKifu;
	//  自分：フレンドボタン
	[SerializeField]private GameObject m_Btn_Friend;
	//  自分：問い合わせボタン
	[SerializeField]private GameObject m_Btn_Inquiry;
	//  開発者ボタンをオンにしているか
	[SerializeField]private GameObject m_GroupDevelopCheck;
	//  開発者ボタン
	[SerializeField]private GameObject m_Img_Check;
	// 各ポイント情報
	[SerializeField]private GameObject m_GroupPointAll;
	//  エネルギー
	[SerializeField] private GameObject m_Group_Energy;
	//  コイン
	[SerializeField] private GameObject m_Text_UserCoin;
	//  無料ジェム
	[SerializeField] private GameObject m_Text_UserEnergy_Free;
	//  有償ジェム
	[SerializeField] private GameObject m_Text_UserEnergy_Pay;
	//  紹介コード
	[SerializeField] private GameObject m_Group_SNS;
	//  紹介コード：各ボタン
	[SerializeField] private GameObject m_Btn_TwitterSetting;
	[SerializeField] private GameObject m_Btn_YoutubeSetting;
	[SerializeField] private GameObject m_Btn_TwitterLink;
	[SerializeField] private GameObject m_Btn_YoutubeLink;
	//  アリーナ情報.
	[SerializeField] private GameObject m_Group_Arena;                      //  アリーナ情報グループ
	[SerializeField] private GameObject m_ArenaPoint_Root;
	[SerializeField] private GameObject m_Image_ArenaRank;      //  アリーナランク
	[SerializeField] private GameObject m_Text_ArenaRanking;            //  アリーナ順位
	[SerializeField] private GameObject m_Text_ArenaPoint;      //  アリーナポイント
	[SerializeField] private GameObject m_ArenaPoint_Max_Root;
	[SerializeField] private GameObject m_Image_ArenaRank_Max;      //  アリーナランク
	[SerializeField] private GameObject m_Text_ArenaRanking_Max;            //  アリーナ順位
	[SerializeField] private GameObject m_Text_ArenaWin_Total;  //  総合勝利数
	//  デッキ.
	[SerializeField] private GameObject m_Group_Deck;                       //  使用デッキグループ
	[SerializeField] private Text       m_Text_DeckName;            // デッキ名
	[SerializeField] private GameObject m_Text_Cost;                // コスト
	[SerializeField] private GameObject m_Node_DeckKHG;                     //  デッキ：イミナ
	[SerializeField] private GameObject m_Node_DeckUnit;                    //  デッキ：ユニット画像
	// 各種の設定ポップアップ
	[SerializeField] private GameObject m_SettingBG;
	[SerializeField] private GameObject m_SNSWindow;

	/// <summary>
	/// Set by Setup and read by every click handler and by UpdateEmblem; it stays null until Setup
	/// has run.
	/// </summary>
	private PROFILE_USER m_ProfileUser;

	/// <summary>
	/// リクエスト
	/// </summary>
	public void Request()
	{

	}


	/// <summary>
	/// フレンドボタンのセットアップ
	/// </summary>
	/// <param name="label"></param>
	/// <param name="enable"></param>
	private void SetupBtnFriend(string label, bool enable)
	{
		// The label is a message key, looked up through M_MESSAGE_MULTI_DICT, so callers pass keys
		// and not display text.
		Util.GetComponentFirst<Text>(m_Btn_Friend).text = M_MESSAGE_MULTI_DICT.GetText(label);
		Util.SetBtnEnable(m_Btn_Friend, enable);
	}
	/// <summary>
	/// 各SNSボタンのセットアップ
	/// </summary>
	/// <param name="btn"></param>
	/// <param name="enable"></param>
	private void SetupButtonSNS(GameObject btn, bool enable)
	{
		// A disabled link is grayed and stops taking raycasts, so taps on it do nothing while it
		// stays visible; the label must be a child named "text".
		Color btnColor = enable ? Color.white : Color.gray;
		btn.GetComponent<Image>().raycastTarget = enable;
		btn.GetComponent<Image>().color = btnColor;
		btn.transform.Find("text").GetComponent<Text>().color = btnColor;
	}

	/// <summary>
	/// セットアップ
	/// </summary>
	/// <param name="profileUser"></param>
	public void Setup(PROFILE_USER profileUser)
    {
		//  自分の設定か.
		bool isMyMenu = false;
		// Stored before any branch so the click handlers see the same profile that was drawn.
		m_ProfileUser = profileUser;
		// The null check comes first, so a missing profile record is treated as someone else's
		// profile.
		if (m_ProfileUser.m_T_USER_PROFILE != null && AppManager.GameData.UserID == profileUser.m_T_USER_PROFILE.m_UserID)
		{
			isMyMenu = true;
			// The developer toggle row appears only when the profile has a nonzero developer ID.
			m_GroupDevelopCheck.SetActive(profileUser.m_T_USER_PROFILE.m_DeveloperID != 0);
			m_GroupPointAll.SetActive(true);
			// Image index 1 shows the saved developer flag as on and 0 as off, matching
			// ClickDeveloperCheck.
			m_Img_Check.GetComponent<Image_Change>().ChangeIndex(AppPlayerPrefs.Data.m_IsDeveloperCheckOn ? 1 : 0);
			m_Btn_Friend.SetActive(false);
			m_Btn_Inquiry.SetActive(true);
			// The inquiry popup is filled now but stays hidden until ClickInquiry opens it.
			m_PopInquiry.Setup();
		}
		else
		{
			m_GroupDevelopCheck.SetActive(false);
			m_GroupPointAll.SetActive(false);
			m_Btn_Friend.SetActive(true);
			m_Btn_Inquiry.SetActive(false);
			//  プロフィール情報が無いことがある
			if (profileUser.m_T_FRIEND == null)
			{
				// With no friend record the button shows the "send request" label but cannot be
				// pressed.
				SetupBtnFriend("btnFriend_Search_Result_01", false);
			}
			else
			{
				switch (profileUser.m_T_FRIEND.m_Status)
				{
					// A request can be sent only when the other user's pending list is not full
					// and the viewer's own friend slots are not full, the same test ClickFriend
					// repeats.
					case T_FRIEND.eStatus.NONE:
						//  自分の申請中の数がMAXではなく、自分の申請人数がMAXでなければ
						if (profileUser.m_FRIEND_INFO.IsPendingMax() == false && AppManager.GameData.GetUserData().m_FRIEND_INFO.IsWakuMax() == false)
						{
							// Even when both lists have room, a user with ID at most 10000 and
							// arena rank ID 1 gets the button disabled; a missing arena record
							// makes the rank test false, so the button stays enabled.
							if (profileUser.m_T_USER_PROFILE.m_UserID <= 10000 && profileUser.m_T_ARENA_RANK?.m_RankID == 1)
							{
								SetupBtnFriend("btnFriend_Search_Result_01", false);
							}
							else
							{
								SetupBtnFriend("btnFriend_Search_Result_01", true);
							}
						}
						else
						{
							SetupBtnFriend("btnFriend_Search_Result_01", false);
						}
						break;
					case T_FRIEND.eStatus.PENDING:
						// A request already sent is shown as a disabled "pending" label.
						SetupBtnFriend("tabFriend_List_01_02", false);
						break;
					case T_FRIEND.eStatus.APPLYING:
						// The other user has asked first, so the button accepts, and it is usable
						// only while the viewer has a free friend slot.
						SetupBtnFriend("btnFriend_TimeLine_02_05", AppManager.GameData.GetUserData().m_FRIEND_INFO.IsWakuMax() == false);
						break;
					case T_FRIEND.eStatus.FRIEND:
						SetupBtnFriend("tabFriend_List_01_01", false);
						break;
					default:
						// Any other status hides the button completely instead of disabling it.
						m_Btn_Friend.SetActive(false);
						break;
				}
			}
		}

		//  名前.
		m_Text_UserName.GetComponent<Text>().text = profileUser.m_T_USER_PROFILE.m_DisplayName;
        //  ユーザーID.
        m_Text_UserId.GetComponent<Text>().text = profileUser.m_UserCode;
        //  名前変更
        m_Btn_NameChange.GetComponent<Image>().enabled = isMyMenu;
        //  エンブレムアイコン.
        if(isMyMenu)
        {
            // On one's own profile the emblem is set up with this component passed in, the same
            // call UpdateEmblem repeats; other users get the display-only setup.
            m_Image_UserEmblem.GetComponent<Menu_EmblemContent>().SetupForOpenList(profileUser.m_T_USER_PROFILE,this);
        }
        else
        {
            m_Image_UserEmblem.GetComponent<Menu_EmblemContent>().Setup(profileUser.m_T_USER_PROFILE);
        }
        //  肩書.
        m_Text_TacName.GetComponent<Text>().text = profileUser.GetTacName();
        //  総合戦力.
        m_Text_TotalPoint.GetComponent<Text>().text = profileUser.m_T_USER_PROFILE.m_TotalArenaPoint.ToString();
        //  ユニット数.
        m_Text_UserUnit.GetComponent<Text>().text = profileUser.m_UnitNum.ToString() + "/" + M_UNIT_PARAM_DICT.Instance.GetUnitMax();
        //  貢献度.
        m_Text_UserKifu.GetComponent<Text>().text = profileUser.m_T_USER_PROFILE.m_Donation_Num.ToString();
		//  エネルギー
		m_Group_Energy.SetActive(isMyMenu);
        // Coins and both kinds of energy are filled only for one's own profile; for others the
        // group is hidden and the texts keep their old values.
        if(isMyMenu)
        {
			m_Btn_Friend.SetActive(false);
			m_Text_UserCoin.GetComponent<Text>().text = profileUser.m_Coin.ToString();
            m_Text_UserEnergy_Free.GetComponent<Text>().text = profileUser.m_EnergyFree.ToString();
            m_Text_UserEnergy_Pay.GetComponent<Text>().text = profileUser.m_EnergyPay.ToString();
        }

		//  各ボタンの設定
		m_Btn_TwitterSetting.SetActive(isMyMenu);
		// The setting buttons get their labels even when hidden, so the text is ready if the same
		// card later shows one's own profile.
		m_Btn_TwitterSetting.GetComponentInChildren<Text>().text = M_MESSAGE_MULTI_DICT.GetText("btnPlayer_05_01");
		m_Btn_YoutubeSetting.SetActive(isMyMenu);
		m_Btn_YoutubeSetting.GetComponentInChildren<Text>().text = M_MESSAGE_MULTI_DICT.GetText("btnPlayer_05_01");
		m_Btn_TwitterLink.GetComponentInChildren<Text>().text = M_MESSAGE_MULTI_DICT.GetText("mesPlayer_05_13");
		m_Btn_YoutubeLink.GetComponentInChildren<Text>().text = M_MESSAGE_MULTI_DICT.GetText("mesPlayer_05_14");
		//  紹介
		//  自分のみアカウント紹介が見えるように
		if (AppManager.GameData.UserID == profileUser.m_T_USER_PROFILE.m_UserID)
		{
			// The owner always sees their own links, enabled only when the stored handle is
			// non-empty.
			SetupButtonSNS(m_Btn_TwitterLink, profileUser.m_T_USER_SNS.m_URL_Twitter?.Length > 0);
			SetupButtonSNS(m_Btn_YoutubeLink, profileUser.m_T_USER_SNS.m_URL_Youtube?.Length > 0);
		}
		else
		{
			//  ツイッター
			if(profileUser.m_T_USER_SNS?.m_ReleaseSetting_Twitter == 0 || 
				profileUser.m_T_USER_SNS?.m_ReleaseSetting_Twitter == 1 && profileUser.m_T_FRIEND.m_Status == T_FRIEND.eStatus.FRIEND)
			{
				// Another user's link shows when the release setting is 0, or when it is 1 and the
				// viewer is a friend; any other value, or a null SNS record, leaves it disabled.
				SetupButtonSNS(m_Btn_TwitterLink, profileUser.m_T_USER_SNS?.m_URL_Twitter?.Length > 0);
			}
			else
			{
				SetupButtonSNS(m_Btn_TwitterLink, false);
			}
			//  ユーチューブ
			if (profileUser.m_T_USER_SNS?.m_ReleaseSetting_Youtube == 0 ||
				profileUser.m_T_USER_SNS?.m_ReleaseSetting_Youtube == 1 && profileUser.m_T_FRIEND.m_Status == T_FRIEND.eStatus.FRIEND)
			{
				SetupButtonSNS(m_Btn_YoutubeLink, profileUser.m_T_USER_SNS?.m_URL_Youtube?.Length > 0);
			}
			else
			{
				SetupButtonSNS(m_Btn_YoutubeLink, false);
			}
		}


		//  アリーナ情報.
		if (profileUser.m_T_ARENA_RANK != null)
        {
            // The arena group is hidden only for rank ID 1; when there is no arena record at all
            // it is shown.
            m_Group_Arena.SetActive(profileUser.m_T_ARENA_RANK.m_RankID != 1);
            //  ランク画像.
            m_Image_ArenaRank.GetComponent<Image>().sprite = AppManager.Resource.GetResAtlasSpr(eAtlas.ARENA_RANK, profileUser.m_T_ARENA_RANK.m_RankID);
            //  ランキング.
            m_Text_ArenaRanking.GetComponent<Text>().text = profileUser.m_T_ARENA_RANK.Ranking_ToString();
            //  アリーナポイント.
            m_Text_ArenaPoint.GetComponent<Text>().text = profileUser.m_T_ARENA_RANK.m_Point.ToString();
			//  桁数必要なのでここで処理
			Vector3 pos = m_ArenaPoint_Root.transform.localPosition;
            // The point block moves left by its own width once for each digit of the ranking, for
            // example width 20 and ranking 123 give 3 digits and a shift of 60.
            pos.x -= m_ArenaPoint_Root.GetComponent<RectTransform>().sizeDelta.x * Digit(profileUser.m_T_ARENA_RANK.m_Ranking);
            m_ArenaPoint_Root.transform.localPosition = pos;

			//  総合勝利数.
			m_Text_ArenaWin_Total.GetComponent<Text>().text = profileUser.m_T_BATTLE_ARENA.m_Win.ToString();
            //  ランク画像.
            m_Image_ArenaRank_Max.GetComponent<Image>().sprite = AppManager.Resource.GetResAtlasSpr(eAtlas.ARENA_RANK, profileUser.m_T_ARENA_RANK.GetMaxRankID());
            //  最高ランキング.
            m_Text_ArenaRanking_Max.GetComponent<Text>().text = profileUser.m_T_ARENA_RANK.MaxRanking_ToString();
			//  桁数必要なのでここで処理
			pos = m_ArenaPoint_Max_Root.transform.localPosition;
			// The same digit shift for the best-ranking block, based on m_MaxRanking.
			pos.x -= m_ArenaPoint_Max_Root.GetComponent<RectTransform>().sizeDelta.x * Digit(profileUser.m_T_ARENA_RANK.m_MaxRanking);
			m_ArenaPoint_Max_Root.transform.localPosition = pos;
		}
        else
        {
            // Without arena data the group stays visible with whatever values it already held.
            m_Group_Arena.SetActive(true);
        }

		//  使用ユニット.
		GameObject[] unitObjectList = {
            Util.FindObject(m_Group_Deck, "unit_plate"),        //  クラス枠.
            Util.FindObject(m_Group_Deck, "unit_frame"),        //  クラス枠.
			Util.FindObject(m_Group_Deck, "unit_cost"),         //  コスト.
			Util.FindObject(m_Group_Deck, "unit_feature"),      //  特性.
			Util.FindObject(m_Group_Deck, "unit_level"),        //  レベル情報.
		};

        //  デッキ.
		if (profileUser.m_T_KHG_UNIT != null)
        {
            // The first three slots are filled in the order KHG[1], KHG[0], KHG[2], so the first
            // two entries swap places on screen.
            CreateUnit(unitObjectList, 0, profileUser.m_T_KHG_UNIT[1]);
            CreateUnit(unitObjectList, 1, profileUser.m_T_KHG_UNIT[0]);
            CreateUnit(unitObjectList, 2, profileUser.m_T_KHG_UNIT[2]);
        }
		// デッキ名
		m_Text_DeckName.text = profileUser.m_T_DECK.GetName();
        // 平均コスト
        float cost = 0;
        // Deck units go to slots 3 and up, and each one's master cost is added for the average.
        for (int i = 0; i < profileUser.m_T_DECK_UNIT.Length; ++i)
        {
            cost += AppManager.GameData.GetUnitParam(profileUser.m_T_DECK_UNIT[i].m_UnitID).m_Cost;
            CreateUnit(unitObjectList, 3 + i, profileUser.m_T_DECK_UNIT[i]);
        }
        //  コスト.
        if (profileUser.m_T_DECK_UNIT.Length > 0)
        {
            // The division is skipped for an empty deck, so the cost stays 0 instead of dividing
            // by zero.
            cost /= profileUser.m_T_DECK_UNIT.Length;
        }
		// "#.##" drops trailing zeros, so an average of 4 prints "4" and an average of 3.5 prints
		// "3.5".
		m_Text_Cost.GetComponent<Text>().text = string.Format("{0:#.##}", cost);
    }

	/// <summary>
	/// 桁数の取得
	/// </summary>
	/// <param name="num"></param>
	/// <returns></returns>
	private int Digit(int num)
	{
		// Counts decimal digits by way of the base-10 logarithm, with 0 handled apart because
		// Log10(0) is negative infinity: 0 and 5 give 1, 42 gives 2, 999 gives 3 (Log10 is about
		// 2.9996), and 1000 gives 4.
		return num == 0 ? 1 : (int)Mathf.Log10(num) + 1;
	}

	/// <summary>
	/// ユニット情報のセットアップ.
	/// </summary>
	/// <param name="unitObjectList">ユニットの要素一覧.</param>
	/// <param name="index">ユニット位置.</param>
	/// <param name="unitData">ユニット情報.</param>
	private void CreateUnit(GameObject[] unitObjectList, int index, T_UNIT_DATA unitData)
    {
        //  ユニットパラメータ.
        M_UNIT_PARAM unitParam = M_UNIT_PARAM_DICT.Instance.Find(unitData.m_UnitID);

        //  クラス枠.
        Transform trans = unitObjectList[0].transform.GetChild(index);
        // Plate and frame children are indexed by the slot itself, 0–2 for KHG units and 3 and up
        // for deck units, and both sprites are chosen by the unit's class ID.
        AppManager.Resource.SetResAtlasSpr(trans.gameObject, eAtlas.UNIT_CLASS_PLATE, unitData.m_ClassID);
        trans.Find("Mask/icon_unit").GetComponent<Image>().sprite = AppManager.Resource.LoadUnitIcon(unitParam.m_UnitID);

        // The frame list uses the same slot index as the plate list, so both lists must hold one
        // child per slot.
        AppManager.Resource.SetResAtlasSpr(unitObjectList[1].transform.GetChild(index).gameObject, eAtlas.UNIT_CLASS_FRAME, unitData.m_ClassID);

        // 使用ユニットとイビルナイト
        if (index < 3)
        {
            //  レベル.
            trans = unitObjectList[4].transform.GetChild(index).Find("Text_LV");
            // KHG slots have no cost, feature or skill display, only a level text found directly
            // under the slot.
            trans.GetComponent<Text>().text = unitData.m_Level.ToString();
        }
        //  使用ユニット.
        else
        {
            //  コスト.
            AppManager.Resource.SetResAtlasSpr(unitObjectList[2].transform.GetChild(index - 3).gameObject, eAtlas.NUMBER_G, unitParam.m_Cost);
            //  特性.
            AppManager.Resource.SetResAtlasSpr(unitObjectList[3].transform.GetChild(index - 3).gameObject, eAtlas.UNIT_ICON_FEATURE, (int)unitParam.m_Feature);
            //  レベル.
            trans = unitObjectList[4].transform.GetChild(index).Find("level_plate/Text_LV");
            // For deck slots the level text sits one level deeper, under level_plate.
            trans.GetComponent<Text>().text = unitData.m_Level.ToString();
            //  スキルレベル.
            if (unitParam.IsSkillUp() == true)
            {
                // The skill level is written only for units whose parameters allow skill-up.
                trans = unitObjectList[4].transform.GetChild(index).Find("skilllevel_plate/Text_SLV");
                trans.GetComponent<Text>().text = unitData.m_Skill.ToString();
            }
            else
            {
                // Otherwise the skill plate is hidden, and it stays hidden on later calls because
                // nothing here turns it back on.
                unitObjectList[4].transform.GetChild(index).Find("skilllevel_plate").gameObject.SetActive(false);
            }
        }
    }

	/// <summary>
	/// ユニットクリック.
	/// </summary>
	/// <param name="index">ユニットのインデックス.</param>
	public void ClickDeckUnit(int index)
	{
		T_UNIT_DATA unitData;
		//  KHGかデッキか.
		if (index < 3)
		{
			// Indexes 0–2 read the KHG array directly and 3 and up read the deck array at index -
			// 3, the same split CreateUnit uses.
			unitData = m_ProfileUser.m_T_KHG_UNIT[index];
		}
		else
		{
			unitData = m_ProfileUser.m_T_DECK_UNIT[index - 3];
		}
		// The unit window is opened in view mode with the chosen unit's data.
		SingletonSceneBase<Scene_MenuCube>.Instance.PopupCreate("Menu_Profile_UnitWindow").GetComponent<Menu_Profile_UnitWindow>().SetUnitDataViewMode(unitData);
	}
	/// <summary>
	/// 　ユーザー問い合わせ
	/// </summary>
	public void ClickInquiry()
	{
		//  SE再生
		AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
		// Opens the popup that Setup prepared for one's own profile.
		m_PopInquiry.Open();
	}

	/// <summary>
	/// ランキングボタン.
	/// </summary>
	public void ClickRanking()
	{
		// All open popups are closed before either window is created.
		SingletonSceneBase<Scene_MenuCube>.Instance.PopupNode_CloseAll();
		// アリーナランクがSランク以上ならここで昇格
		if (AppManager.UserData.m_T_ARENA_RANK.m_RankID <= 2)
		{
			// The rank tested here is the signed-in user's, not the viewed profile's; at rank ID 2
			// or lower the promotion reward window opens and the ranking window does not.
			SingletonSceneBase<Scene_MenuCube>.Instance.PopupCreate("Menu_PromotionRewardWindow")
						.GetComponent<Menu_PromotionRewardWindow>().Setup();
			return;
		}

		GameObject rankingWindow = SingletonSceneBase<Scene_MenuCube>.Instance.PopupCreate("Menu_RankingWindow");
		//  自分はプレイヤー画面表示されているので閉じる
		if (m_ProfileUser.m_T_USER_PROFILE != null && AppManager.GameData.UserID == m_ProfileUser.m_T_USER_PROFILE.m_UserID)
		{
			// For one's own profile a fixed return string is passed, while another user's profile
			// passes that user's arena rank ID in the middle field.
			rankingWindow.GetComponent<Menu_RankingWindow>().SetupReturn("-1:-1:0");
		}
		else
		{
			rankingWindow.GetComponent<Menu_RankingWindow>().SetupReturn("-1:" + m_ProfileUser.m_T_ARENA_RANK.m_RankID + ":1");
		}
	}


	/// <summary>
	/// フレンドボタンを押したとき
	/// </summary>
	public void ClickFriend()
    {
        // The request task is created for each click and is sent only in the two branches that
        // call RequestPush.
        SERVER_TASK_FRIEND_CTRL task = new SERVER_TASK_FRIEND_CTRL();
        Menu_FriendWindow window = Util.GetComponentFirst<Menu_FriendWindow>(SingletonSceneBase<Scene_MenuCube>.Instance.GetPopupNode());
        // Reads the same cached status that Setup used to label the button.
        switch (m_ProfileUser.m_T_FRIEND.m_Status)
        {
            case T_FRIEND.eStatus.NONE:
                if (m_ProfileUser.m_FRIEND_INFO.IsPendingMax() == false && AppManager.GameData.GetUserData().m_FRIEND_INFO.IsWakuMax() == false) // 申請中がMAXではなく
                {
                    // 申請出す
                    task.RequestPush(m_ProfileUser.m_T_USER_PROFILE.m_UserID);
					// The local pending count and the cached status change at once, so a second
					// tap finds PENDING and does nothing.
					AppManager.GameData.GetUserData().m_FRIEND_INFO.m_NumApplying++;
                    m_ProfileUser.m_T_FRIEND.m_Status = T_FRIEND.eStatus.PENDING;
                    // Applyingに
                    SetupBtnFriend("tabFriend_List_01_02", false);  //  申請中に変更
                    if (window != null)
                    {
                        // 再度申請中を開かせる
                        window.TaskReload();
                    }
                }
                break;
            // Accepting uses the same RequestPush call and sets the cached status to FRIEND.
            case T_FRIEND.eStatus.APPLYING:
                if (AppManager.GameData.GetUserData().m_FRIEND_INFO.IsWakuMax() == false) // 上限じゃなければ
                {
                    // 承認
                    task.RequestPush(m_ProfileUser.m_T_USER_PROFILE.m_UserID);
					AppManager.GameData.GetUserData().m_FRIEND_INFO.m_NumApplying++;
                    m_ProfileUser.m_T_FRIEND.m_Status = T_FRIEND.eStatus.FRIEND;
                    // Friendに
                    SetupBtnFriend("tabFriend_List_01_01", false);  //  フレンドに変更
                    if (window != null)
                    {
                        // 再度受信中を開かせる
                        window.TaskReload();
                    }
                }
                break;
        }
        // The confirm sound plays on every tap, even when no branch sent a request.
        AppManager.Audio.PlaySE(eResSE.SE_OK);
    }

    /// <summary>
    /// ユーザーIDのコピー.
    /// </summary>
    public void ClickCopy()
    {
        //  SE再生
        AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);

        // Copies the profile's user code, the same value shown in m_Text_UserId, to the system
        // clipboard.
        GUIUtility.systemCopyBuffer = m_ProfileUser.m_UserCode;
        //  ポップアップ作成.
        SingletonMonoBehaviour<AppManager>.Instance
            .PopupMessage(Menu_MessagePopup.eMode.OK_TAP, M_MESSAGE_MULTI_DICT.GetText("mesPlayer_01_IdCopied"), null);

    }

	/// <summary>
	/// 紹介コード設定決定.
	/// </summary>
	public void ClickSNSSettingOK()
	{
		// OK and Close differ only in the sound played; both ask the parent user window to
		// Reflash.
		m_SNSWindow.GetComponent<PresetAnimWindow>().ActiveClose(eResSE.SE_OK);
		GetComponentInParent<Menu_Profile_UserWindow>().Reflash();
	}
	/// <summary>
	/// 紹介コード設定閉じる
	/// </summary>
	public void ClickSNSSettingClose()
	{
		m_SNSWindow.GetComponent<PresetAnimWindow>().ActiveClose(eResSE.SE_WIN_CLOSE);
		GetComponentInParent<Menu_Profile_UserWindow>().Reflash();
	}


	/// <summary>
	/// ツイッターウィンドウ開く
	/// </summary>
	public void ClickTwitterOpen()
	{
		//  SE再生
		AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
		// The background and window are turned on before ReStart so the open animation plays from
		// the beginning.
		m_SettingBG.SetActive(true);
		m_SNSWindow.SetActive(true);
		m_SNSWindow.GetComponent<PresetAnimWindow>().ReStart();
		// One settings window serves both services; the eType passed here selects which one it
		// edits.
		m_SNSWindow.GetComponent<Menu_Profile_User_SNS_Setting>().Setup(Menu_Profile_User_SNS_Setting.eType.Twitter);
	}


	/// <summary>
	/// ユーチューブウィンドウのオープン
	/// </summary>
	public void ClickYoutubeOpen()
	{
		//  SE再生
		AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
		m_SettingBG.SetActive(true);
		m_SNSWindow.SetActive(true);
		m_SNSWindow.GetComponent<PresetAnimWindow>().ReStart();
		m_SNSWindow.GetComponent<Menu_Profile_User_SNS_Setting>().Setup(Menu_Profile_User_SNS_Setting.eType.Youtube);
	}

	/// <summary>
	/// ツイッターを開く
	/// </summary>
	public void ClickTwitterLink()
	{
		// The stored value is a handle appended to a fixed base address, not a full link.
		Application.OpenURL("https://twitter.com/" + m_ProfileUser.m_T_USER_SNS.m_URL_Twitter);
	}

	/// <summary>
	/// ユーチューブを開く
	/// </summary>
	public void ClickYoutubeLink()
	{
		// The stored value is a channel ID appended to a fixed base address.
		Application.OpenURL("https://www.youtube.com/channel/" + m_ProfileUser.m_T_USER_SNS.m_URL_Youtube);
	}

	/// <summary>
	/// エンブレムの更新
	/// </summary>
	public void UpdateEmblem()
    {
        // Rebuilds the emblem from the stored profile and refreshes the title; it needs Setup to
        // have run first.
        m_Image_UserEmblem.GetComponent<Menu_EmblemContent>().SetupForOpenList(m_ProfileUser.m_T_USER_PROFILE,this);
		//  肩書.
		m_Text_TacName.GetComponent<Text>().text = m_ProfileUser.GetTacName();
    }

	/// <summary>
	/// 開発者チェックをクリック
	/// </summary>
	public void ClickDeveloperCheck()
	{
		// SE再生
		AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);

		// The developer flag is saved to player prefs right away, so it lasts between sessions.
		AppPlayerPrefs.Data.m_IsDeveloperCheckOn = !AppPlayerPrefs.Data.m_IsDeveloperCheckOn;
		AppPlayerPrefs.SaveData();

		// The check image and the title are both updated after the toggle.
		m_Img_Check.GetComponent<Image_Change>().ChangeIndex(AppPlayerPrefs.Data.m_IsDeveloperCheckOn ? 1 : 0);
		//  肩書.
		m_Text_TacName.GetComponent<Text>().text = m_ProfileUser.GetTacName();
	}
}
