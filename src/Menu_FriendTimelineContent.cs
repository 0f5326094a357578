/*
 * Builds and drives one entry card of the friend timeline: a prefab instance laid out from a
 * single timeline record, showing who acted, on whom, a message, an optional item panel and up to
 * two buttons. Create parents the instance under a Menu_FriendGroup_TimeLine. Setup then reads the
 * record, arranges the user plates, sizes the window and hands off by action to a per-action
 * method. That method fills the message and the two TIME_LINE_BUTTON records, which UpdateButton
 * then paints. Button clicks start server tasks held in fields, and Update polls them each frame,
 * shows rewards or errors and asks the group to refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu_FriendTimelineContent : MonoBehaviour
{
	private enum eButton
	{
		R,
		L,
		NUM
	}

	/// <summary>
	/// The order of these values is the image index passed to the message icon's Image_Change, so
	/// reordering them changes which sprite shows.
	/// </summary>
	private enum eIcon
	{
		FRIEND,
		TOURNAMENT,
		GIFT,
		ITEM,
		BATTLE,
		MENU,
		MESSAGE,
	}

	/// <summary>
	/// ARROW and VS index m_Node_UserConect; NUM matches no index, so passing it to SetupConnect
	/// hides every connector.
	/// </summary>
	private enum eIconConnect
	{
		ARROW,
		VS,
		NUM
	}

	[SerializeField]
	private RectTransform		m_WinRect;

	[SerializeField]
	private Text				m_Datetime;

	[SerializeField]
	private GameObject			m_Node_Header;

	[SerializeField]
	private GameObject			m_Node_UserInfo1;

	[SerializeField]
	private GameObject			m_Node_UserInfo2;

	/// <summary>
	/// Connector nodes between the two user plates, indexed by eIconConnect; the array length
	/// drives SetupConnect's loop.
	/// </summary>
	[SerializeField]
	private GameObject[]		m_Node_UserConect = new GameObject[2];

	[SerializeField]
	private Text				m_Message_Text;

	[SerializeField]
	private Image				m_Message_Icon;

	[SerializeField]
	private Image				m_ChatMenu;

	[SerializeField]
	private GameObject			m_Node_Btn;

	[SerializeField]
	private GameObject			m_Node_Item;

	[SerializeField]
	private GameObject			m_Node_Battle;

	/// <summary>
	/// Owning group, set by Create and used to reach the friend window; Setup and every click
	/// handler dereference it, so Create must run first.
	/// </summary>
	private Menu_FriendGroup_TimeLine	m_GroupRoot;
	/// <summary>
	/// Record passed to Setup; its m_Group supplies the receive state and the grouped entries used
	/// for name lists.
	/// </summary>
	private TIME_LINE_DATA				m_TimeData;
	private T_TIME_LINE					m_TimeLine;

	/// <summary>
	/// Right (main) and left button states, kept and reused on every Setup call; the action
	/// handlers fill them and UpdateButton paints them.
	/// </summary>
	private TIME_LINE_BUTTON				m_ButtonR = new TIME_LINE_BUTTON();
	private TIME_LINE_BUTTON				m_ButtonL = new TIME_LINE_BUTTON();

	/// <summary>
	/// Pending server requests started by Click_Button; each stays non-null until Update sees it
	/// finish, handles the result once and clears it.
	/// </summary>
	SERVER_TASK_FRIEND_REQUEST_ITEM			m_Task_Item	    = null;
	SERVER_TASK_FRIEND_COMEBACK				m_Task_Comeback = null;
	SERVER_TASK_FRIEND_GIFT					m_Task_Gift     = null;
	SERVER_TASK_FRIEND_CTRL					m_Task_Ctrl     = null;

	//----------------------------------------------------------------------
	public static Menu_FriendTimelineContent Create(Menu_FriendGroup_TimeLine groupRoot, GameObject rootObject)
	{
		// Instantiates the shared prefab through the resource manager and takes its component; the
		// group root is assigned afterwards, so Setup must not run before this returns.
		Menu_FriendTimelineContent content = AppManager.Resource.Global_Prefab("Menu_FriendTimelineContent").GetComponent<Menu_FriendTimelineContent>();
		Util.SetParentAndLayer(content.gameObject, rootObject);
		content.m_GroupRoot = groupRoot;
		return(content);
	}

	// ウィンドウの大きさを求める
	public static int GetWindowSizePtn(T_TIME_LINE timeLine, Menu_FriendWindow friendWindow)
	{
		// Returns an index for GetSizeWindowHeight: 2 for gift and item-request actions, 1 for the
		// listed actions and 0 for everything else. Own entries and other users' entries use
		// different sets; for example BATTLE_REQUEST gives 1 only when another user posted it.
		if( AppManager.UserData.m_UserID == timeLine.m_UserID )
		{
			switch( timeLine.m_Action )
			{
				case T_TIME_LINE.eAction.SHOPGIFT_SEND:
				case T_TIME_LINE.eAction.SHOPGIFT_RECEIVE:
				case T_TIME_LINE.eAction.ITEM_REQUEST_START:
				case T_TIME_LINE.eAction.ITEM_DONATION:
				case T_TIME_LINE.eAction.ITEM_REQUEST_END:
				return 2;

				case T_TIME_LINE.eAction.BATTLE_RESULT:
				case T_TIME_LINE.eAction.TOURNAMENT_OPEN:
				case T_TIME_LINE.eAction.TOURNAMENT_CLOSE:
				case T_TIME_LINE.eAction.TOURNAMENT_ENTRY:
				case T_TIME_LINE.eAction.COMEBACK_LOGIN:
				case T_TIME_LINE.eAction.COMEBACK_RECEIVE:
				return 1;
			}
		} else
		{
			switch( timeLine.m_Action )
			{
				case T_TIME_LINE.eAction.SHOPGIFT_SEND:
				case T_TIME_LINE.eAction.SHOPGIFT_RECEIVE:
				case T_TIME_LINE.eAction.ITEM_REQUEST_START:
				case T_TIME_LINE.eAction.ITEM_DONATION:
				case T_TIME_LINE.eAction.ITEM_REQUEST_END:
				return 2;

				case T_TIME_LINE.eAction.FRIEND_APPLYING:
				case T_TIME_LINE.eAction.BATTLE_REQUEST:
				case T_TIME_LINE.eAction.BATTLE_RECEIVE:
				case T_TIME_LINE.eAction.BATTLE_RESULT:
				case T_TIME_LINE.eAction.TOURNAMENT_OPEN:
				case T_TIME_LINE.eAction.TOURNAMENT_CLOSE:
				case T_TIME_LINE.eAction.TOURNAMENT_ENTRY:
				case T_TIME_LINE.eAction.COMEBACK_RECEIVE:
				return 1;

				// For another user's comeback login, size 1 applies only to a system entry (user
				// 0) or when the list group reports an open comeback request for that user;
				// otherwise it falls through to 0.
				case T_TIME_LINE.eAction.COMEBACK_LOGIN:
				{
					if( timeLine.m_UserID == 0 )
					{
						// みんなに
						return 1;
					}
					if(friendWindow.GetComponentGroup_List().IsComeBackRequest(timeLine.m_UserID) == true )
					{
						return 1;
					}
				}
				break;
			}
		}

		return 0;
	}

	// ボタンがあるか
	public static bool IsButton(T_TIME_LINE timeLine)
	{
		// Net effect: isTarget is true only when someone else posted the entry and it names no
		// recipient (m_ToUserID 0).
		bool isTarget = (timeLine.m_UserID != AppManager.UserData.m_UserID);
		if( isTarget == true && timeLine.m_ToUserID != 0 && timeLine.m_UserID != AppManager.UserData.m_UserID )
		{
			isTarget = false;
		}

		// The first group of actions always reports a button; BATTLE_REQUEST and SHOPGIFT_SEND
		// report one only when isTarget holds; every other action reports none.
		switch( timeLine.m_Action )
		{	// 相手へのアクションはすべてボタンあり
			case T_TIME_LINE.eAction.FRIEND_APPLYING:
			case T_TIME_LINE.eAction.BATTLE_RECEIVE:
			case T_TIME_LINE.eAction.BATTLE_RESULT:
			case T_TIME_LINE.eAction.TOURNAMENT_OPEN:
			case T_TIME_LINE.eAction.TOURNAMENT_CLOSE:
			case T_TIME_LINE.eAction.TOURNAMENT_ENTRY:
			case T_TIME_LINE.eAction.ITEM_REQUEST_START:
			case T_TIME_LINE.eAction.COMEBACK_LOGIN:
			return(true);

			case T_TIME_LINE.eAction.BATTLE_REQUEST:
			case T_TIME_LINE.eAction.SHOPGIFT_SEND:
			return isTarget;
		}
		return(false);
	}

	public static float GetSizeWindowHeight(int size_ptn)
	{
		// Heights per size pattern: 0 gives 100, 1 gives 150, 2 gives 200; any other index throws
		// IndexOutOfRangeException.
		float[] h = new float[]{100.0f, 150.0f, 200.0f};
		return(h[size_ptn]);
	}

	public static float GetSizeSpaceHeight(T_TIME_LINE timeLine, Menu_FriendWindow friendWindow)
	{
		// Adds a 20-unit gap and scales by 1/100; for example pattern 2 gives (200 + 20) / 100 =
		// 2.2 and pattern 0 gives 1.2.
		return((GetSizeWindowHeight(GetWindowSizePtn(timeLine, friendWindow))+20.0f)/100.0f);
	}

	private void SetupConnect(eIconConnect icon)
	{
		// Enables only the node whose index equals icon, so exactly one connector shows, or none
		// for eIconConnect.NUM.
		for( int i = 0; i < (int)m_Node_UserConect.Length; i++ )
		{
			m_Node_UserConect[i].SetActive(i == (int)icon);
		}
	}

	private void SetupWindow(bool isMy, int size_ptn)
	{
		// ウインドウの大きさをいじるぜ
		var dele = m_WinRect.sizeDelta;
		// Only the height changes; the width from the prefab is kept.
		dele.y = GetSizeWindowHeight(size_ptn);
		m_WinRect.sizeDelta = dele;

		// 位置も変更するぜ
		Vector3 loca = m_WinRect.localPosition;
		// Own entries sit slightly right with background image 1, other entries slightly left with
		// image 0.
		if( isMy == true )
		{
			loca.x = 0.2f;
			m_WinRect.GetComponent<Image_Change>().ChangeIndex(1);
		} else
		{
			loca.x = -0.2f;
			m_WinRect.GetComponent<Image_Change>().ChangeIndex(0);
		}
		m_WinRect.localPosition = loca;
	}

	/// <summary>
	/// Fills one user plate by child path. plateType picks the plate image: Setup passes 0 for the
	/// local user, 1 for a friend and 2 for anyone else or the system. dispName is the shown name,
	/// and profile_btn sets whether the profile icon is visible.
	/// </summary>
	private void SetupUserInfo(GameObject nodeUser, int plateType, string dispName, bool profile_btn)
	{
		// プレート
		nodeUser.transform.Find("plate").GetComponent<Image_Change>().ChangeIndex(plateType);
		nodeUser.transform.Find("text_usrname").GetComponent<Text>().text = dispName;
		nodeUser.transform.Find("icon_profile").gameObject.SetActive(profile_btn);
	}

	public void SetupItemNode_Icon(int item_id)
	{
		// Sets both the icon sprite and its help popup from the same item ID, so tapping the icon
		// describes the item shown.
		Transform node = m_Node_Item.transform.Find("icon_img");
		node.GetComponent<Image>().sprite = AppManager.Resource.LoadItemIcon(item_id,0);
		node.GetComponent<PresetHelpWindow>().SetItemMessage(item_id);
	}

	private void SetupItemNode_Info(int user_id, string title, int num)
	{
		// The info icon and its name-list popup show only when the entry's user is the local user.
		GameObject node = Util.FindObject(m_Node_Item, "icon_info");
		
		node.SetActive(m_GroupRoot.GetFriendWindow().IsMyUser(user_id));
		if(node.GetActive() == true)
		{
			string nameList = GetGroupUserName(num);
			node.GetComponent<PresetHelpWindow>().SetDirectMessage(title, nameList);
		}
	}

	private string GetGroupUserName(int num)
	{
		// Builds the popup text listing who took part. num 0 yields a fixed text. For a grouped
		// entry (m_GroupID not 0) it lists, one per line, users other than the local user whose
		// entries carry a positive group ID, then appends a count of the rest. For an ungrouped
		// entry only the count line is built.
		string nameList = "";
		int ptn = 0;
		
		if(num == 0)
		{
			nameList = M_MESSAGE_MULTI_DICT.GetText("btnFriend_TimeLine_Sup_03");
		} else
		{
			if(m_TimeData.m_Group.m_TimeLine.m_GroupID != 0)
			{
				if(m_TimeData.m_Group.m_List != null)
				{
					foreach(T_TIME_LINE d in m_TimeData.m_Group.m_List)
					{
						if(d.m_GroupID > 0 && m_GroupRoot.GetFriendWindow().IsMyUser(d.m_UserID) == false)
						{
							if(string.IsNullOrEmpty(nameList) == false)
							{
								nameList += "\n";
							}
							nameList += m_GroupRoot.GetFriendWindow().FindUserName(d.m_UserID);
							ptn++;

							// ptn is incremented before this test, so the loop stops after the
							// 31st name.
							if(ptn > 30)
							{
								break;
							}
						}
					}
				}

				// Shows the difference between num and the names listed; num 40 with 31 names
				// listed adds a line with the count 9.
				if(ptn < num)
				{
					nameList += "\n"+M_MESSAGE_MULTI_DICT.GetText("btnFriend_TimeLine_Sup_04") + " " + string.Format(M_MESSAGE_MULTI_DICT.GetText("mesFriend_TLMessage_03_12"), num - ptn);
				}
			} else if(ptn < num)
			{
				// ptn is still 0 here, so a positive num shows the whole count; num 0 never
				// reaches this branch and a negative num returns an empty string.
				nameList = M_MESSAGE_MULTI_DICT.GetText("btnFriend_TimeLine_Sup_05") + " " + string.Format(M_MESSAGE_MULTI_DICT.GetText("mesFriend_TLMessage_03_12"), num);
			}
		}

		return(nameList);
	}

	/// <summary>
	/// Shows the item panel in its gift layout, with the request bar hidden and the gift count
	/// shown. m_ReID is the item and m_Value the count given, which also feeds the name-list popup.
	/// </summary>
	public void SetupItemNode_Gift()
	{
		m_Node_Item.SetActive(true);

		SetupItemNode_Icon(m_TimeLine.m_ReID);

		// 要求アイテムリセット
		GameObject node_request = Util.FindObject(m_Node_Item, "item_request");
		node_request.SetActive(false);

		// 送ったアイテムを設定する
		GameObject node_gift = Util.FindObject(m_Node_Item, "item_osusowake");
		node_gift.SetActive(true);

		bool isMy  = m_GroupRoot.GetFriendWindow().IsMyUser(m_TimeLine.m_UserID);

		int gift_num = m_TimeLine.m_Value;
		node_gift.transform.Find("text_num").GetComponent<Text>().text = string.Format(M_MESSAGE_MULTI_DICT.GetText("mesFriend_TLMessage_03_12"), gift_num);

		SetupItemNode_Info(m_TimeLine.m_UserID, M_MESSAGE_MULTI_DICT.GetText("btnFriend_TimeLine_Sup_01"), gift_num);
	}

	/// <summary>
	/// Shows the item panel in its request layout: m_Value is the amount gathered and m_Reference
	/// the target.
	/// </summary>
	public void SetupItemNode_Request()
	{
		m_Node_Item.SetActive(true);

		SetupItemNode_Icon(m_TimeLine.m_ReID);

		// 送ったアイテムリセット
		GameObject node_gift = Util.FindObject(m_Node_Item, "item_osusowake");
		node_gift.SetActive(false);

		// 要求アイテムを設定する
		GameObject node_request = Util.FindObject(m_Node_Item, "item_request");
		node_request.SetActive(true);

		M_ITEM item = M_ITEM_DICT.Instance.Find(m_TimeLine.m_ReID);
		// Converts the gathered amount into donation steps: m_Value 6 with a donation size of 2
		// gives 3; an item missing from the table gives 0.
		int have_num = (item != null) ? (m_TimeLine.m_Value / item.GetDonationItemNum()) : 0;
		// Fill ratio is capped at 1 so an over-filled request still draws a full bar; 6 of 10
		// gives 0.6.
		float rate = (float)m_TimeLine.m_Value / (float)m_TimeLine.m_Reference;
		if(rate > 1.0f)
		{
			rate = 1.0f;
		}
		node_request.transform.Find("node_numBar/bar").GetComponent<Image>().fillAmount = rate;
		node_request.transform.Find("node_numBar/num_text").GetComponent<Text>().text = m_TimeLine.m_Value.ToString()+"/"+m_TimeLine.m_Reference.ToString();

		SetupItemNode_Info(m_TimeLine.m_UserID, M_MESSAGE_MULTI_DICT.GetText("btnFriend_TimeLine_Sup_02"), have_num);
	}

	/// <summary>
	/// Same gift layout as SetupItemNode_Gift, but the icon and help always use item ID 100 instead
	/// of m_ReID.
	/// </summary>
	public void SetupItemNode_Comeback()
	{
		m_Node_Item.SetActive(true);

		SetupItemNode_Icon(100);

		// 要求アイテムリセット
		GameObject node_request = Util.FindObject(m_Node_Item, "item_request");
		node_request.SetActive(false);

		// 送ったアイテムを設定する
		GameObject node_gift = Util.FindObject(m_Node_Item, "item_osusowake");
		node_gift.SetActive(true);

		bool isMy  = m_GroupRoot.GetFriendWindow().IsMyUser(m_TimeLine.m_UserID);

		int gift_num = m_TimeLine.m_Value;
		node_gift.transform.Find("text_num").GetComponent<Text>().text = string.Format(M_MESSAGE_MULTI_DICT.GetText("mesFriend_TLMessage_03_12"), gift_num);

		SetupItemNode_Info(m_TimeLine.m_UserID, M_MESSAGE_MULTI_DICT.GetText("btnFriend_TimeLine_Sup_01"), gift_num);
	}

	// セットアップ
	public void Setup(TIME_LINE_DATA timeData)
	{
		// Order matters here. User plates and the date position come first, then connectors, the
		// header offset, the window size and the time text. Defaults and the per-action handler
		// follow, and the button row comes last because it depends on what the handler filled.
		m_TimeData = timeData;
		m_TimeLine = m_TimeData.GetTimeLine();

		bool isMy     = m_GroupRoot.GetFriendWindow().IsMyUser(m_TimeLine.m_UserID);
		bool isTarget = !isMy;

		bool isSystem = false;

		// Both names are looked up before the system check; for user 0 the first name is replaced
		// with a fixed message.
		string dispName0 = m_GroupRoot.GetFriendWindow().FindUserName(m_TimeLine.m_UserID);
		string dispName1 = m_GroupRoot.GetFriendWindow().FindUserName(m_TimeLine.m_ToUserID);

		if(m_TimeLine.m_UserID == 0)
		{
			isSystem  = true;
			dispName0 = M_MESSAGE_MULTI_DICT.GetText("mesFriend_TLMessage_05_06");
		}

		// The chat button appears only on entries posted by another, non-system user.
		if(isSystem == true)
		{
			m_ChatMenu.gameObject.SetActive(false);
		} else
		{
			m_ChatMenu.gameObject.SetActive(!isMy);
		}

		// node_datetime holds the plate used for the target user: UserInfo2 by default, switched
		// to UserInfo1 for own entries.
		GameObject node_datetime = m_Node_UserInfo2;

		Vector3 loca = m_Datetime.rectTransform.GetComponent<RectTransform>().localPosition;

		// Keeps the date text on the side opposite the poster by flipping the sign of its x: left
		// for system and other users, right for own entries. Only the sign changes, so the
		// distance from the centre is kept.
		if( isSystem == true )
		{
			if(loca.x > 0)
			{
				loca.x = -loca.x;
			}

			m_Datetime.alignment = TextAnchor.MiddleLeft;
			m_Node_UserInfo1.SetActive(true);
			SetupUserInfo(m_Node_UserInfo1, 2, dispName0, false);
			Vector3 loca2 = m_Node_UserInfo1.transform.localPosition;
			// System and other-user entries put the poster plate at a fixed x of -164.
			loca2.x = -164.0f;
			m_Node_UserInfo1.transform.localPosition = loca2;
		} else
		if( isMy == true )
		{
			if(loca.x < 0)
			{
				loca.x = -loca.x;
			}

			m_Datetime.alignment = TextAnchor.MiddleRight;
			node_datetime = m_Node_UserInfo1;
			// Own entries show no poster plate; UserInfo2 is hidden and UserInfo1 is reused for
			// the target.
			m_Node_UserInfo2.SetActive(false);

		} else
		{
			if(loca.x > 0)
			{
				loca.x = -loca.x;
			}

			m_Datetime.alignment = TextAnchor.MiddleLeft;
			m_Node_UserInfo1.SetActive(true);
			if( m_GroupRoot.GetFriendWindow().IsFriend(m_TimeLine.m_UserID) == true )
			{
				// 対象がフレンド
				SetupUserInfo(m_Node_UserInfo1, 1, dispName0, true);
			} else
			{
				SetupUserInfo(m_Node_UserInfo1, 2, dispName0, false);
			}
			Vector3 loca2 = m_Node_UserInfo1.transform.localPosition;
			loca2.x = -164.0f;
			m_Node_UserInfo1.transform.localPosition = loca2;
		}

		m_Datetime.rectTransform.GetComponent<RectTransform>().localPosition = loca;

		eIconConnect conn = eIconConnect.NUM;
		// A target plate appears only when the entry names a recipient other than the poster.
		if( m_TimeLine.m_ToUserID != 0 && m_TimeLine.m_UserID != m_TimeLine.m_ToUserID )
		{
			// 対象者
			int kind = 0;
			// Plate type for the target: 0 for the local user, 1 for a friend, 2 for anyone else.
			if( m_GroupRoot.GetFriendWindow().IsMyUser(m_TimeLine.m_ToUserID) == true )
			{
				kind = 0;
			} else
			if( m_GroupRoot.GetFriendWindow().IsFriend(m_TimeLine.m_ToUserID) == true )
			{
				kind = 1;
			} else
			{
				kind = 2;
			}
			node_datetime.SetActive(true);
			SetupUserInfo(node_datetime, kind, dispName1, true);

			// The connector shows only on other users' entries: VS for battle-category entries,
			// ARROW otherwise. Own entries keep NUM and so show none.
			if( isMy == false )
			{
				if( m_TimeLine.IsCategoryCheck(T_TIME_LINE.eCategoryFlag.BATTLE) == true )
				{
					conn = eIconConnect.VS;
				} else
				{
					conn = eIconConnect.ARROW;
				}
			}
		} else
		{
			// 対象者いない
			node_datetime.SetActive(false);
		}

		SetupConnect(conn);
		
		// 自分のときはへっだーのせんたーをうごかす
		if(isMy == true && m_Node_UserInfo1.GetActive() == true)
		{
			// Shifts the header 36 units right for own entries whose first plate is visible, and
			// sets it back to 0 in every other case, since the position stays on the object
			// between Setup calls.
			Vector3 loca2 = m_Node_Header.transform.localPosition;
			loca2.x = 36.0f;
			m_Node_Header.transform.localPosition = loca2;
		} else
		{
			Vector3 loca2 = m_Node_Header.transform.localPosition;
			loca2.x = 0.0f;
			m_Node_Header.transform.localPosition = loca2;
		}

		// タイムラインの時間に合わせてウインドウの大きさを調節する
		SetupWindow(isMy, GetWindowSizePtn(m_TimeLine, m_GroupRoot.GetFriendWindow()));

		// The time text is a relative "time before" string built from the record's datetime
		// string.
		m_Datetime.text = AppDateTime.GetBeforeStringL_FromString(m_TimeLine.m_Datetime);

		// デフォルト設定にしておく
		m_Message_Icon.GetComponent<Image_Change>().ChangeIndex((int)eIcon.MESSAGE);
		// Default icon and text for handlers that write neither; the text is the action's enum
		// name with a prefix.
		m_Message_Text.text = "@未指定+"+m_TimeLine.m_Action.ToString();

		m_Node_Item.SetActive(false);

		// ボタンの情報をクリア
		m_ButtonR.m_Type  = TIME_LINE_BUTTON.eType.NONE;
		m_ButtonR.m_Text  = "";
		m_ButtonR.m_Label = "";

		// Unlike the right button cleared above, the left button only has its type reset, so its
		// enable flag, text and label keep earlier values until a handler sets them.
		m_ButtonL.m_Type = TIME_LINE_BUTTON.eType.NONE;

		// Each handler sets the icon and message and may fill m_ButtonR, m_ButtonL and the item
		// panel; actions not listed keep the default text.
		switch(m_TimeLine.m_Action)
		{
			case T_TIME_LINE.eAction.HIGH_TOUCH:
			{
				Setup_HIGH_TOUCH(isMy, isTarget);
			}
			break;
			case T_TIME_LINE.eAction.CHAT_POST:
			{
				Setup_CHAT_POST(isMy, isTarget);
			}
			break;
			case T_TIME_LINE.eAction.FRIEND_APPLYING:
			case T_TIME_LINE.eAction.FRIEND_OK:
			{
				Setup_FRIEND_XXX(isMy, isTarget);
			}
			break;

			case T_TIME_LINE.eAction.BATTLE_REQUEST:
			case T_TIME_LINE.eAction.BATTLE_RECEIVE:
			case T_TIME_LINE.eAction.BATTLE_RESULT:
			{
				Setup_BATTLE_XXX(isMy, isTarget);
			}
			break;

			case T_TIME_LINE.eAction.TOURNAMENT_OPEN:
			case T_TIME_LINE.eAction.TOURNAMENT_CLOSE:
			case T_TIME_LINE.eAction.TOURNAMENT_ENTRY:
			{
				Setup_TOURNAMENT_XXX(isMy, isTarget);
			}
			break;

			case T_TIME_LINE.eAction.SHOPGIFT_SEND:
			case T_TIME_LINE.eAction.SHOPGIFT_RECEIVE:
			{
				Setup_SHOPGIFT_XXX(isMy, isTarget);
			}
			break;

			case T_TIME_LINE.eAction.ITEM_REQUEST_START:
			case T_TIME_LINE.eAction.ITEM_DONATION:
			case T_TIME_LINE.eAction.ITEM_REQUEST_END:
			{
				Setup_ITEM_XXX(isMy, isTarget);
			}
			break;
			case T_TIME_LINE.eAction.COMEBACK_REQUEST:
			case T_TIME_LINE.eAction.COMEBACK_LOGIN:
			case T_TIME_LINE.eAction.COMEBACK_RECEIVE:
			{
				Setup_COMEBACK_XXX(isMy, isTarget);
			}
			break;
			case T_TIME_LINE.eAction.TWITTER_CONECT:
			case T_TIME_LINE.eAction.TWITTER_POST:
			case T_TIME_LINE.eAction.YOUTUBE_CONECT:
			{
				Setup_SNS(isMy, isTarget);
			}
			break;
			case T_TIME_LINE.eAction.INVITE_POST:
			case T_TIME_LINE.eAction.INVITE_OK:
			{
				Setup_INVITE_XXX(isMy, isTarget);
			}
			break;
			default:
			{
				m_Message_Icon.GetComponent<Image_Change>().ChangeIndex((int)eIcon.MESSAGE);
				m_Message_Text.text = "@未指定+"+m_TimeLine.m_Action.ToString();
			}
			break;
		}

		// The right button's type decides the whole row: with NONE both buttons are hidden, even
		// if the left one has a type.
		if( m_ButtonR.m_Type == TIME_LINE_BUTTON.eType.NONE )
		{
			m_Node_Btn.SetActive(false);
		} else
		{
			m_Node_Btn.SetActive(true);

			UpdateButton(m_ButtonR, true);
			UpdateButton(m_ButtonL, false);
		}

	}

	//---------------------------------------------------------------------

	// ハイタッチしたよ
	private void Setup_HIGH_TOUCH(bool isMy, bool isTarget)
	{
		// The high-touch message is formatted with m_Value.
		m_Message_Icon.GetComponent<Image_Change>().ChangeIndex((int)eIcon.FRIEND);
		m_Message_Text.text = string.Format(M_MESSAGE_MULTI_DICT.GetText("mesFriend_TLMessage_00_01"), m_TimeLine.m_Value);
	}

	// チャットしたよ
	private void Setup_CHAT_POST(bool isMy, bool isTarget)
	{
		m_Message_Icon.GetComponent<Image_Change>().ChangeIndex((int)eIcon.MESSAGE);

		// The chat phrase key is built from m_ReID padded to two digits, so m_ReID 3 reads key
		// mesFriend_TimeLine_Chat_03; the phrase is then wrapped in the chat template.
		string str = M_MESSAGE_MULTI_DICT.GetText(string.Format("mesFriend_TimeLine_Chat_{0:D2}", m_TimeLine.m_ReID));
		m_Message_Text.text = string.Format(M_MESSAGE_MULTI_DICT.GetText("mesFriend_TLMessage_08_01"), str);
	}

	// フレンドだよ
	private void Setup_FRIEND_XXX(bool isMy, bool isTarget)
	{
		m_Message_Icon.GetComponent<Image_Change>().ChangeIndex((int)eIcon.FRIEND);

		switch(m_TimeLine.m_Action)
		{
			case T_TIME_LINE.eAction.FRIEND_APPLYING:
			if(isMy == true)	
			{
				m_Message_Text.text = M_MESSAGE_MULTI_DICT.GetText("mesFriend_TLMessage_01_01");
			} else				
			{
				m_Message_Text.text = M_MESSAGE_MULTI_DICT.GetText("mesFriend_TLMessage_01_02");
			}
			break;

			case T_TIME_LINE.eAction.FRIEND_OK:
			m_Message_Text.text = M_MESSAGE_MULTI_DICT.GetText("mesFriend_TLMessage_01_03");
			break;
		}

		// Only another user's friend application gets buttons, based on the status the list group
		// reports for that user at Setup time.
		if(isTarget == true)
		{
			switch(m_TimeLine.m_Action)
			{
				case T_TIME_LINE.eAction.FRIEND_APPLYING:
				{
					m_ButtonR.m_Type = TIME_LINE_BUTTON.eType.FRIEND_OK;
					switch(m_GroupRoot.GetFriendWindow().GetComponentGroup_List().GetFriendStatus(m_TimeLine.m_UserID))
					{
						case T_FRIEND.eStatus.NONE:
						case T_FRIEND.eStatus.APPLYING:
						{
							m_ButtonR.m_Enable = false;
							m_ButtonR.m_Text   = "@申請されてません";
						}
						break;
						// PENDING is the only state with an active accept button and a reject
						// button. Accept is disabled when the user data's friend info reports
						// IsWakuMax.
						case T_FRIEND.eStatus.PENDING:
						{
							m_ButtonR.m_Enable = !AppManager.GameData.GetUserData().m_FRIEND_INFO.IsWakuMax();
							m_ButtonR.m_Text   = "";

							m_ButtonL.m_Type = TIME_LINE_BUTTON.eType.FRIEND_NG;
							m_ButtonL.m_Enable = true;
							m_ButtonL.m_Text = "";
						}
						break;

						case T_FRIEND.eStatus.FRIEND:
						{
							m_ButtonR.m_Enable = false;
							m_ButtonR.m_Text   = "@すでにフレンド";
						}
						break;
					}
				}
				break;
			}
		}
	}

	// バトルだよ
	private void Setup_BATTLE_XXX(bool isMy, bool isTarget)
	{
		m_Message_Icon.GetComponent<Image_Change>().ChangeIndex((int)eIcon.BATTLE);

		// m_ReID 16 marks a bot battle, which allows up to 3 rooms instead of 1 and uses the bot
		// message texts.
		bool isBot = false;
		int max_room = 1;
		if( m_TimeLine.m_ReID == 16 )
		{
			isBot    = true;
			max_room = 3;
		}

		// Friend data for the poster, null when not in the list; it decides whether the battle can
		// be watched.
		FRIEND_DATA friend = m_GroupRoot.GetFriendWindow().GetComponentGroup_List().FindFriendData(m_TimeLine.m_UserID);
	
		switch(m_TimeLine.m_Action)
		{
			case T_TIME_LINE.eAction.BATTLE_REQUEST:
			if(isBot == false)
			{
				if(isMy == true)
				{
					// 相手を誘った
					m_Message_Text.text = M_MESSAGE_MULTI_DICT.GetText("mesFriend_TLMessage_06_01");
				} else
				{
					// 相手から誘われた
					m_Message_Text.text = M_MESSAGE_MULTI_DICT.GetText("mesFriend_TLMessage_06_02");
				}
			} else
			{
				if(isMy == true)
				{
					m_Message_Text.text = M_MESSAGE_MULTI_DICT.GetText("mesFriend_TLMessage_06_07");
				} else
				{
					m_Message_Text.text = M_MESSAGE_MULTI_DICT.GetText("mesFriend_TLMessage_06_08");
				}
			}
			break;

			case T_TIME_LINE.eAction.BATTLE_RECEIVE:
			if( friend != null && friend.IsWatch() == true )
			{
				if(isBot == false)
				{
					m_Message_Text.text = M_MESSAGE_MULTI_DICT.GetText("mesFriend_TLMessage_06_04");
				} else
				{
					m_Message_Text.text = M_MESSAGE_MULTI_DICT.GetText("mesFriend_TLMessage_06_10");
				}
			} else
			{
				// 相手と対戦中だよ
				if(isBot == false)
				{
					m_Message_Text.text = M_MESSAGE_MULTI_DICT.GetText("mesFriend_TLMessage_06_03");
				} else
				{
					m_Message_Text.text = M_MESSAGE_MULTI_DICT.GetText("mesFriend_TLMessage_06_12");
				}
			}
			// Receive and result entries get a button even on own entries, because isTarget is
			// forced on.
			isTarget = true;
			break;

			case T_TIME_LINE.eAction.BATTLE_RESULT:
			if(isBot == false)
			{
				// 対戦したよ
				m_Message_Text.text = M_MESSAGE_MULTI_DICT.GetText("mesFriend_TLMessage_06_05");
			} else
			{
				// 対戦したよ
				m_Message_Text.text = M_MESSAGE_MULTI_DICT.GetText("mesFriend_TLMessage_06_11");
			}
			isTarget = true;
			break;
		}

		if(isTarget == true)
		{
			switch(m_TimeLine.m_Action)
			{
				case T_TIME_LINE.eAction.BATTLE_REQUEST:		// 申請だよ
				{
					m_ButtonR.m_Type   = TIME_LINE_BUTTON.eType.BATTLE_RECEIVE;
					// A request is full once m_Value reaches max_room: a normal request with
					// m_Value 1 is disabled, a bot request with m_Value 2 is not. Otherwise the
					// request's datetime must still pass IsTimeLineValid.
					if(m_TimeLine.m_Value >= max_room)
					{
						m_ButtonR.m_Enable = false;
						m_ButtonR.m_Label = "btnFriend_TimeLine_02_09";
					} else
					{
						if(T_REQUEST_BATTLE.IsTimeLineValid(m_TimeLine.m_Datetime) == false)
						{
							m_ButtonR.m_Enable = false;
							m_ButtonR.m_Label = "btnFriend_TimeLine_02_09";
						} else
						{
							// No label is set here, so UpdateButton derives it from the button
							// type.
							m_ButtonR.m_Enable = true;
						}
					}
				}
				break;

				case T_TIME_LINE.eAction.BATTLE_RECEIVE:		// 受けだよ
				{
					m_ButtonR.m_Type   = TIME_LINE_BUTTON.eType.BATTLE_RECEIVE;
					// A still-valid receive entry shows the watch label but is enabled only while
					// the friend is watchable.
					if(T_REQUEST_BATTLE.IsRequestValid(m_TimeLine.m_Datetime) == false)
					{
						m_ButtonR.m_Enable = false;
						m_ButtonR.m_Label = "btnFriend_TimeLine_02_09";
					} else
					{
						m_ButtonR.m_Label = "btnFriend_TimeLine_02_11";
						if(friend != null && friend.IsWatch() == true)
						{
							m_ButtonR.m_Enable = true;
						}
						else
						{
							m_ButtonR.m_Enable = false;
						}
					}
				}
				break;

				case T_TIME_LINE.eAction.BATTLE_RESULT:			// リプレイだよ
				{
					m_ButtonR.m_Type   = TIME_LINE_BUTTON.eType.BATTLE_RECEIVE;
					// Replay needs a stored replay string and an m_Value equal to the current
					// replay version; bot battles never enable replay.
					if(string.IsNullOrEmpty(m_TimeLine.m_String) == true ||
					   m_TimeLine.m_Value != AppGlobalParam.m_ReplayVersion)
					{
						m_ButtonR.m_Enable = false;
					} else
					{
						m_ButtonR.m_Enable = !isBot;
					}
					m_ButtonR.m_Label = "btnFriend_TimeLine_02_12";
				}
				break;
			}
		}
	}

	// トーナメントだよ
	private void Setup_TOURNAMENT_XXX(bool isMy, bool isTarget)
	{
		m_Message_Icon.GetComponent<Image_Change>().ChangeIndex((int)eIcon.TOURNAMENT);

		string dispName0 = m_GroupRoot.GetFriendWindow().FindUserName(m_TimeLine.m_UserID);
		string dispName1 = m_GroupRoot.GetFriendWindow().FindUserName(m_TimeLine.m_ToUserID);

		switch(m_TimeLine.m_Action)
		{
			case T_TIME_LINE.eAction.TOURNAMENT_OPEN:
			m_Message_Text.text = string.Format(M_MESSAGE_MULTI_DICT.GetText("mesFriend_TLMessage_02_01"), dispName0);
			break;
			case T_TIME_LINE.eAction.TOURNAMENT_CLOSE:
			m_Message_Text.text = string.Format(M_MESSAGE_MULTI_DICT.GetText("mesFriend_TLMessage_02_03"), dispName0);
			break;
			case T_TIME_LINE.eAction.TOURNAMENT_ENTRY:
			m_Message_Text.text = string.Format(M_MESSAGE_MULTI_DICT.GetText("mesFriend_TLMessage_02_02"), dispName1);
			break;
		}

		// トーナメントは期限により制御
		m_ButtonR.m_Type = TIME_LINE_BUTTON.eType.TOURNAMENT_ENTRY;
		// Tournament buttons appear on every tournament entry, own or not. m_String holds the
		// deadline, and the remaining-time text is set only while the deadline has not passed.
		if( AppDateTime.CheckInTime_FromString(null, m_TimeLine.m_String) == false )
		{
			m_ButtonR.m_Enable = false;
			m_ButtonR.m_Label = "btnFriend_TimeLine_02_09";
		} else
		{
			m_ButtonR.m_Text   =  AppDateTime.GetRemainStringPack_FromString("timeCom_Title_DeadLine", m_TimeLine.m_String, "");
			m_ButtonR.m_Enable =  true;
			m_ButtonR.m_Label = "btnFriend_TimeLine_Filter_02";
		}
	}

	// プレゼントだよ
	private void Setup_SHOPGIFT_XXX(bool isMy, bool isTarget)
	{
		m_Message_Icon.GetComponent<Image_Change>().ChangeIndex((int)eIcon.GIFT);

		// Gift entries always show the item panel, whatever the action.
		SetupItemNode_Gift();

		switch(m_TimeLine.m_Action)
		{
			case T_TIME_LINE.eAction.SHOPGIFT_SEND:
			{
				M_ITEM item = M_ITEM_DICT.Instance.Find(m_TimeLine.m_ReID);
				if(isMy == true)
				{
					m_Message_Text.text = string.Format(M_MESSAGE_MULTI_DICT.GetText("mesFriend_TLMessage_03_01"), item.GetName());
				} else
				{
					m_Message_Text.text = string.Format(M_MESSAGE_MULTI_DICT.GetText("mesFriend_TLMessage_03_02"), item.GetName());
				}
			}
			break;
			case T_TIME_LINE.eAction.SHOPGIFT_RECEIVE:
			{
				M_ITEM item = M_ITEM_DICT.Instance.Find(m_TimeLine.m_ReID);
				m_Message_Text.text = string.Format(M_MESSAGE_MULTI_DICT.GetText("mesFriend_TLMessage_03_03"), item.GetName());
			}
			break;
		}

		// Only another user's SHOPGIFT_SEND gets a receive button. Checks run in order: already
		// received, deadline passed, unknown receive state. Only NG enables the button, with the
		// remaining time as its text.
		if(isTarget == true)
		{
			switch(m_TimeLine.m_Action)
			{
				case T_TIME_LINE.eAction.SHOPGIFT_SEND:
				{
					m_ButtonR.m_Type = TIME_LINE_BUTTON.eType.SHOPGIFT_RECEIVE;
					TIME_LINE_GROUP.eRecive recv = m_TimeData.m_Group.IsRecive(AppManager.UserData.m_UserID);
					if(recv == TIME_LINE_GROUP.eRecive.OK)
					{
						m_ButtonR.m_Enable = false;
						m_ButtonR.m_Label = "btnCom_AlreadyRecived";
					} else
					{
						if( AppDateTime.CheckInTime_FromString(null, m_TimeLine.m_String) == false )
						{
							m_ButtonR.m_Enable = false;
							m_ButtonR.m_Label = "btnFriend_TimeLine_02_09";
						} else
						{
							if(recv == TIME_LINE_GROUP.eRecive.UNKNOWN)
							{
								m_ButtonR.m_Enable = false;
								m_ButtonR.m_Label = "btnFriend_TimeLine_02_09";
							} else
							if(recv == TIME_LINE_GROUP.eRecive.NG)
							{
								m_ButtonR.m_Enable = true;
								m_ButtonR.m_Text   =  AppDateTime.GetRemainStringPack_FromString("timeCom_Title_DeadLine", m_TimeLine.m_String, "");
							}
						}
					}
				}
				break;
			}
		}
	}

	// ホシーだよ
	private void Setup_ITEM_XXX(bool isMy, bool isTarget)
	{
		m_Message_Icon.GetComponent<Image_Change>().ChangeIndex((int)eIcon.ITEM);

		// Item entries always show the request panel.
		SetupItemNode_Request();

		M_ITEM item = M_ITEM_DICT.Instance.Find(m_TimeLine.m_ReID);

		switch(m_TimeLine.m_Action)
		{
			case T_TIME_LINE.eAction.ITEM_REQUEST_START:
			// A missing item shows a fixed error text instead of a formatted name.
			if(item != null)
			{
				if(isMy == true)
				{
					m_Message_Text.text = string.Format(M_MESSAGE_MULTI_DICT.GetText("mesFriend_TLMessage_04_01"), item.GetName());
				} else
				{
					m_Message_Text.text = string.Format(M_MESSAGE_MULTI_DICT.GetText("mesFriend_TLMessage_04_02"), item.GetName());
				}
			} else
			{
				m_Message_Text.text = "エラーです";
			}
			break;

			case T_TIME_LINE.eAction.ITEM_DONATION:
			if(item != null)
			{
				m_Message_Text.text = string.Format(M_MESSAGE_MULTI_DICT.GetText("mesFriend_TLMessage_04_03"), item.GetName());
			} else
			{
				m_Message_Text.text = string.Format(M_MESSAGE_MULTI_DICT.GetText("mesFriend_TLMessage_04_03"), "不明なアイテム");
			}
			break;

			case T_TIME_LINE.eAction.ITEM_REQUEST_END:
			if(isMy == true)
			{
				m_Message_Text.text = M_MESSAGE_MULTI_DICT.GetText("mesFriend_TLMessage_04_05");
			} else
			{
				m_Message_Text.text = M_MESSAGE_MULTI_DICT.GetText("mesFriend_TLMessage_04_06");
			}
			break;
		}



		// Only ITEM_REQUEST_START gets a button: the poster sees a receive button, anyone else a
		// donation button.
		switch(m_TimeLine.m_Action)
		{
			case T_TIME_LINE.eAction.ITEM_REQUEST_START:
			{
				m_ButtonR.m_Type = TIME_LINE_BUTTON.eType.ITEM_REQUEST_DONATION;

				TIME_LINE_GROUP.eRecive recv = m_TimeData.m_Group.IsRecive(AppManager.UserData.m_UserID);

				if(isMy == true)
				{
					// The poster's button is always enabled. When the local user's request record
					// reports a period time, the deadline text and label come from that record.
					T_REQUEST_ITEM requestItem = AppManager.UserData.m_T_REQUEST_ITEM;
					{
						m_ButtonR.m_Type   = TIME_LINE_BUTTON.eType.ITEM_REQUEST_RECEIVE;
						m_ButtonR.m_Enable = true;
						if(requestItem.IsPeriodTime() == true)
						{
							m_ButtonR.m_Text   = AppDateTime.GetRemainStringPack_FromString("timeCom_Title_DeadLine", requestItem.GetPeriodTime(), "");
							m_ButtonR.m_Label = "btnFriend_TimeLine_02_07";
						} else
						{
							m_ButtonR.m_Label = "btnFriend_TimeLine_02_06";
						}
					}
				}
				else
				{
					// For donors the checks run in order: already donated; unknown state or item
					// missing; no deadline string or the literal end; deadline passed. Only then
					// is the held count compared.
					if(recv == TIME_LINE_GROUP.eRecive.OK)
					{
						m_ButtonR.m_Enable = false;
						m_ButtonR.m_Label = "btnFriend_TimeLine_02_10";
					}
					else
					if(recv == TIME_LINE_GROUP.eRecive.UNKNOWN || M_ITEM_DICT.Instance.Find(m_TimeLine.m_ReID) == null)
					{
						m_ButtonR.m_Enable = false;
						m_ButtonR.m_Label = "btnFriend_TimeLine_02_09";
					}
					else
					{
						if(string.IsNullOrEmpty(m_TimeLine.m_String) == true || m_TimeLine.m_String == "end" )
						{
							m_ButtonR.m_Enable = false;
							m_ButtonR.m_Label = "btnFriend_TimeLine_02_09";
						} else
						if(AppDateTime.CheckInTime_FromString(null, m_TimeLine.m_String) == false )
						{
							m_ButtonR.m_Enable = false;
							m_ButtonR.m_Label = "btnFriend_TimeLine_02_09";
						} else
						{
							// item is non-null here because a missing item was caught by the
							// earlier branch. With a donation size of 2, holding 1 disables the
							// button and holding 2 enables it; the held count is shown either way.
							int num = AppManager.UserData.GetHaveItemNum(m_TimeLine.m_ReID);
							if(num < item.GetDonationItemNum())
							{
								m_ButtonR.m_Enable = false;
							} else
							{
								m_ButtonR.m_Enable = true;
							}
							m_ButtonR.m_Text   = M_MESSAGE_MULTI_DICT.GetText("mesShop_NumHave") + num.ToString();
						}
					}
				}
			}
			break;
		}
	}

	// カムバックだよ
	private void Setup_COMEBACK_XXX(bool isMy, bool isTarget)
	{
		m_Message_Icon.GetComponent<Image_Change>().ChangeIndex((int)eIcon.MESSAGE);

		switch(m_TimeLine.m_Action)
		{
			case T_TIME_LINE.eAction.COMEBACK_REQUEST:
			m_Message_Text.text = M_MESSAGE_MULTI_DICT.GetText("mesFriend_TLMessage_05_01");
			break;

			case T_TIME_LINE.eAction.COMEBACK_LOGIN:
			// User 0 marks a system comeback entry, which gets its own text.
			if(m_TimeLine.m_UserID == 0)
			{
				m_Message_Text.text = M_MESSAGE_MULTI_DICT.GetText("mesFriend_TLMessage_05_03");
			} else
			{
				m_Message_Text.text = M_MESSAGE_MULTI_DICT.GetText("mesFriend_TLMessage_05_02");
			}
			break;

			case T_TIME_LINE.eAction.COMEBACK_RECEIVE:
			if(m_TimeLine.m_UserID == 0)
			{
				m_Message_Text.text = M_MESSAGE_MULTI_DICT.GetText("mesFriend_TLMessage_05_03");
			} else
			{
				m_Message_Text.text = M_MESSAGE_MULTI_DICT.GetText("mesFriend_TLMessage_05_02");
			}
			break;
		}

		switch(m_TimeLine.m_Action)
		{
			case T_TIME_LINE.eAction.COMEBACK_LOGIN:
			{
				// An already-received login entry is disabled with that label, and a system entry
				// is enabled. A user entry is enabled only while the list group reports a comeback
				// request for that user. Otherwise its type goes back to NONE, which hides the
				// whole button row.
				m_ButtonR.m_Type = TIME_LINE_BUTTON.eType.COMEBACK_RECEIVE;

				TIME_LINE_GROUP.eRecive recv = m_TimeData.m_Group.IsRecive(AppManager.UserData.m_UserID);

				if(recv == TIME_LINE_GROUP.eRecive.OK)
				{
					m_ButtonR.m_Enable = false;
					m_ButtonR.m_Label = "btnCom_AlreadyRecived";
				} else
				{
					if(m_TimeLine.m_UserID == 0)
					{
						m_ButtonR.m_Enable = true;
						m_ButtonR.m_Text   = "";
					} else
					{
						if(m_GroupRoot.GetFriendWindow().GetComponentGroup_List().IsComeBackRequest(m_TimeLine.m_UserID) == false)
						{
							m_ButtonR.m_Type = TIME_LINE_BUTTON.eType.NONE;
							m_ButtonR.m_Enable = false;
						} else
						{
							m_ButtonR.m_Enable = true;
							m_ButtonR.m_Text   = "";
						}
					}
				}

			}
			break;

			case T_TIME_LINE.eAction.COMEBACK_RECEIVE:
			{
				// A comeback receive entry always shows a disabled already-received button.
				m_ButtonR.m_Type = TIME_LINE_BUTTON.eType.COMEBACK_RECEIVE;
				m_ButtonR.m_Enable = false;
				m_ButtonR.m_Label = "btnCom_AlreadyRecived";
			}
			break;
		}
	}

	// しょうたいだよ
	private void Setup_INVITE_XXX(bool isMy, bool isTarget)
	{
		m_Message_Icon.GetComponent<Image_Change>().ChangeIndex((int)eIcon.MESSAGE);

		switch(m_TimeLine.m_Action)
		{
			case T_TIME_LINE.eAction.INVITE_POST:
			// Own invite entries get a fixed literal text rather than a dictionary message.
			if(isMy == true)
			{
				m_Message_Text.text = "※これは表示しないで";
			} else
			{
				m_Message_Text.text = M_MESSAGE_MULTI_DICT.GetText("mesFriend_TLMessage_07_07");
			}
			break;

			case T_TIME_LINE.eAction.INVITE_OK:
			if(isMy == true)
			{
				m_Message_Text.text = "※これは表示しないで";
			} else
			{
				m_Message_Text.text = M_MESSAGE_MULTI_DICT.GetText("mesFriend_TLMessage_07_05");
			}

			break;
		}
	}

	private void Setup_SNS(bool isMy, bool isTarget)
	{
		m_Message_Icon.GetComponent<Image_Change>().ChangeIndex((int)eIcon.MESSAGE);
		switch(m_TimeLine.m_Action)
		{
			case T_TIME_LINE.eAction.TWITTER_CONECT:
			m_Message_Text.text = M_MESSAGE_MULTI_DICT.GetText("mesFriend_TLMessage_07_01");
			break;
			case T_TIME_LINE.eAction.TWITTER_POST:
			m_Message_Text.text = M_MESSAGE_MULTI_DICT.GetText("mesFriend_TLMessage_07_02");
			break;
			case T_TIME_LINE.eAction.YOUTUBE_CONECT:
			// The YouTube connect entry uses the same message key as the Twitter post entry.
			m_Message_Text.text = M_MESSAGE_MULTI_DICT.GetText("mesFriend_TLMessage_07_02");
			break;
		}
	}

	// ボタンのアップデートだよ
	private void UpdateButton(TIME_LINE_BUTTON button, bool main)
	{
		// main selects the right button node; only the main button drives the chance signal and
		// the time-limit text.
		string path = main ? "btn_img_R" : "btn_img_L";
		Image btn = m_Node_Btn.transform.Find(path).gameObject.GetComponent<Image>();
		if( button.m_Type == TIME_LINE_BUTTON.eType.NONE )
		{
			btn.gameObject.SetActive(false);
		} else
		{
			btn.gameObject.SetActive(true);
			// Disabled buttons are greyed and stop receiving raycasts, so they cannot be tapped;
			// Click_Button also checks m_Enable.
			Color color = button.m_Enable ? Color.white : Color.gray;
			Text text = btn.transform.Find("btn_text").GetComponent<Text>();
			btn.raycastTarget = button.m_Enable;
			btn.color = color;
			text.color = color;
			// A label set by a handler wins; otherwise LabelFromType is called before m_Label is
			// looked up in the message dictionary.
			if( string.IsNullOrEmpty(button.m_Label) )
			{
				button.LabelFromType();
			}


			text.text = M_MESSAGE_MULTI_DICT.GetText(button.m_Label);
			if( main == true )
			{
				var cs = btn.gameObject.GetComponent<Menu_ChanceSignal>();
				// The chance signal shows only on an enabled battle request, with m_Reference
				// passed to SetEnablePer.
				if( button.m_Enable == true && m_TimeLine.m_Action == T_TIME_LINE.eAction.BATTLE_REQUEST )
				{
					cs.SetEnablePer(m_TimeLine.m_Reference);
				} else
				{
					cs.SetEnable(false);
				}
				m_Node_Btn.transform.Find("text_timelimit").GetComponent<Text>().text = button.m_Text;
			}
		}
	}

	private void Update()
	{
		// Handles at most one finished task per frame, in the order item, comeback, gift, friend
		// control, leaving later tasks for following frames. Each handled task shows its result,
		// asks the group to refresh and is cleared so it is handled once.
		if(m_Task_Item != null && m_Task_Item.IsStateOK() == true)
		{
			// A nonzero m_state is treated as failure and shows an error popup; otherwise any
			// rewards are shown in a reward window.
			if( m_Task_Item.m_state != 0 )
			{
				AppManager.Instance.PopupMessage(Menu_MessagePopup.eMode.OK_TAP, M_MESSAGE_MULTI_DICT.GetText("mesFriend_ItemRequest_error_01"), null);
			} else
			if(m_Task_Item.m_RewardBindList.Count > 0)
			{
				Battle_ResultRewardWindow window = Scene_MenuCube.Instance.PopupCreate("Battle_ResultRewardWindow").GetComponent<Battle_ResultRewardWindow>();
				window.SetupAll(m_Task_Item.m_RewardBindList, "mesBattle_Rewards_Title");
			}
			m_GroupRoot.TaskReflash();
			m_Task_Item = null;
		} else
		if(m_Task_Comeback != null && m_Task_Comeback.IsStateOK() == true)
		{
			if(m_Task_Comeback.m_RewardBindList.Count > 0)
			{
				Battle_ResultRewardWindow window = Scene_MenuCube.Instance.PopupCreate("Battle_ResultRewardWindow").GetComponent<Battle_ResultRewardWindow>();
				window.SetupAll(m_Task_Comeback.m_RewardBindList, "mesBattle_Rewards_Title");
			}
			m_GroupRoot.TaskReflash();
			m_Task_Comeback = null;
		} else
		if(m_Task_Gift != null && m_Task_Gift.IsStateOK() == true)
		{
			// A finished gift claim increments the local count and rewrites the message with it.
			m_TimeLine.m_Value++;
			m_Message_Text.text = string.Format(M_MESSAGE_MULTI_DICT.GetText("mesFriend_TLMessage_03_01"), m_TimeLine.m_Value);
			if(m_Task_Gift.m_RewardBindList.Count > 0)
			{
				Battle_ResultRewardWindow window = Scene_MenuCube.Instance.PopupCreate("Battle_ResultRewardWindow").GetComponent<Battle_ResultRewardWindow>();
				window.SetupAll(m_Task_Gift.m_RewardBindList, "mesBattle_Rewards_Title");
			}
			m_GroupRoot.TaskReflash();
			m_Task_Gift = null;
		} else
		if(m_Task_Ctrl != null && m_Task_Ctrl.IsStateOK() == true)
		{
			// Friend accept or reject moves the returned friend data in the list group before the
			// refresh.
			m_GroupRoot.GetFriendWindow().GetComponentGroup_List().MoveFriendData(m_Task_Ctrl.m_FRIEND_DATA);
			m_GroupRoot.TaskReflash();
			m_Task_Ctrl = null;
		}

	}

	// button
	public void Click_Profile(int no)
	{
		AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
		// Defaults to the recipient; slot 0 picks the poster instead, unless the poster is the
		// local user.
		int user_id = m_TimeLine.m_ToUserID;
		if(no == 0)
		{
			// 左相手
			if(m_GroupRoot.GetFriendWindow().IsMyUser(m_TimeLine.m_UserID) == false)
			{
				user_id = m_TimeLine.m_UserID;
			}
		}
		Scene_MenuCube.Instance.PopProfileUserId(user_id, null);
	}

	public void Click_Chat(int no)
	{
		AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
		// Slot 0 chats with the poster, any other slot with the recipient; the chosen ID is
		// captured by the send callback.
		int user_id = no == 0 ? m_TimeLine.m_UserID : m_TimeLine.m_ToUserID;
		m_GroupRoot.GetFriendWindow().GetComponentPopChatMenu().Open(m_GroupRoot.GetFriendWindow().FindUserName(user_id), 
		(int message) => { m_GroupRoot.GetFriendWindow().GetComponentGroup_TimeLine().Send_ChatMessage(user_id, message); });
	}

	public void Click_Button(int type)
	{
		// Index 0 is the right (main) button and anything else the left; disabled buttons do
		// nothing.
		TIME_LINE_BUTTON button = (type == 0) ? m_ButtonR : m_ButtonL;
		if( button.m_Enable == true )
		{
			switch( button.m_Type )
			{
				// アイテム要求寄付したよ
				case TIME_LINE_BUTTON.eType.ITEM_REQUEST_DONATION:
				{
					M_ITEM item = M_ITEM_DICT.Instance.Find(m_TimeLine.m_ReID);
					int have_ite = AppManager.UserData.GetHaveItemNum(item.m_ItemID);
					string item_name = item.GetName() + " x" + item.GetDonationItemNum();

					string mes1 = string.Format(M_MESSAGE_MULTI_DICT.GetText("mesFriend_ItemRequest_confirm_02"), item_name, have_ite, item.GetDonationRewardNum());

					// The donation request starts only after the user confirms, and Update then
					// picks up the task.
					AppManager.Instance.PopupMessage(Menu_MessagePopup.eMode.YES_NO,
					mes1,(()=> // 以下クロージャ
					{
						m_Task_Item = new SERVER_TASK_FRIEND_REQUEST_ITEM();
						m_Task_Item.RequestDonation(m_TimeLine.m_AutoID);
					})); // クロージャ ここまで
				}
				break;

				// アイテム要求受け取ったよ
				case TIME_LINE_BUTTON.eType.ITEM_REQUEST_RECEIVE:
				{
					AppManager.Instance.PopupMessage(Menu_MessagePopup.eMode.YES_NO,
						M_MESSAGE_MULTI_DICT.GetText("mesFriend_ItemRequest_confirm_01"),
					(()=> // 以下クロージャ
					{
						m_Task_Item = new SERVER_TASK_FRIEND_REQUEST_ITEM();
						m_Task_Item.ReceiveItem(m_TimeLine.m_AutoID);
					})); // クロージャ ここまで
				}
				break;

				// バトル
				case TIME_LINE_BUTTON.eType.BATTLE_RECEIVE:
				{
					AppManager.Audio.PlaySE(eResSE.SE_OK);
					// The same button type serves three actions, told apart by the entry's action:
					// join the battle, watch a running one if the friend is still watchable, or
					// start a replay.
					if(m_TimeLine.m_Action == T_TIME_LINE.eAction.BATTLE_REQUEST)
					{
						Scene_MenuCube.Instance.Click_FriendBattle(false, m_TimeLine);
					} else
					if(m_TimeLine.m_Action == T_TIME_LINE.eAction.BATTLE_RECEIVE)
					{
						FRIEND_DATA friend = m_GroupRoot.GetFriendWindow().GetComponentGroup_List().FindFriendData(m_TimeLine.m_UserID);
						if( friend != null && friend.IsWatch() == true )
						{
							m_GroupRoot.GetFriendWindow().GoWatch(friend.m_BattleRoom, friend.m_T_FRIEND.m_ToUserID);
						}
					} else
					if(m_TimeLine.m_Action == T_TIME_LINE.eAction.BATTLE_RESULT)
					{
						m_GroupRoot.GetFriendWindow().ReplayStart(m_TimeLine);
					}
				}
				break;

				// アイテムプレゼント受け取ったよ
				case TIME_LINE_BUTTON.eType.SHOPGIFT_RECEIVE:
				{
					AppManager.Audio.PlaySE(eResSE.SE_OK);
					m_Task_Gift = new SERVER_TASK_FRIEND_GIFT();
					m_Task_Gift.RequestGift(m_TimeLine.m_AutoID);
				}
				break;

				// フレンドオッケー
				case TIME_LINE_BUTTON.eType.FRIEND_OK:
				{
					// The friend status is read again at click time, so accept or reject runs only
					// while the application is still pending.
					if(m_GroupRoot.GetFriendWindow().GetComponentGroup_List().GetFriendStatus(m_TimeLine.m_UserID) == T_FRIEND.eStatus.PENDING)
					{
						AppManager.Audio.PlaySE(eResSE.SE_OK);
						m_Task_Ctrl = new SERVER_TASK_FRIEND_CTRL();
						m_Task_Ctrl.RequestPush(m_TimeLine.m_UserID);
					}
				}
				break;

				// フレンドNG
				case TIME_LINE_BUTTON.eType.FRIEND_NG:
				{
					if(m_GroupRoot.GetFriendWindow().GetComponentGroup_List().GetFriendStatus(m_TimeLine.m_UserID) == T_FRIEND.eStatus.PENDING)
					{
						AppManager.Audio.PlaySE(eResSE.SE_CANCEL);
						m_Task_Ctrl = new SERVER_TASK_FRIEND_CTRL();
						m_Task_Ctrl.RequestPop(m_TimeLine.m_UserID);
					}
				}
				break;

				// カムバック
				case TIME_LINE_BUTTON.eType.COMEBACK_RECEIVE:
				// Only comeback login entries send a claim; a receive entry's button is always
				// disabled and so never gets past the m_Enable check.
				if(m_TimeLine.m_Action == T_TIME_LINE.eAction.COMEBACK_LOGIN)
				{
					AppManager.Audio.PlaySE(eResSE.SE_OK);
					m_Task_Comeback = new SERVER_TASK_FRIEND_COMEBACK();
					m_Task_Comeback.RequestReceive(m_TimeLine.m_AutoID);
				}
				break;

				// トーナメント参加
				case TIME_LINE_BUTTON.eType.TOURNAMENT_ENTRY:
				{
					Menu_GameCompetitions_information_window window
						= Scene_MenuCube.Instance.PopupCreate("Menu_GameCompetitions_information_window").GetComponent<Menu_GameCompetitions_information_window>();
					// Opens the competition info window for the tournament ID in m_ReID.
					window.Setup(m_TimeLine.m_ReID, m_GroupRoot.GetFriendWindow(), true);
				}
				break;
			}
		}
	}
}
