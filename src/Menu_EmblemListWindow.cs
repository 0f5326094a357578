/*
 * Builds a popup that lists the user's emblems grouped by type, frames the one currently chosen,
 * and on OK sends a changed choice and refreshes the screens that show it. Start lays out one
 * header per non-empty type and then a grid of six emblems per row, using a shared position cursor
 * that SetEmblem advances by reference. It then sizes the scroll content to the total height and
 * hides the scroll view. Update shows the view once the open animation ends, and emblem items call
 * ClickEmblem to change m_Select and move the frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Menu_EmblemListWindow : Menu_PopupWindowBase
{
	//--------------------------------
	[SerializeField]
	private GameObject		m_ListNode;

	[SerializeField]
	public	GameObject		m_ScrollView;
	[SerializeField]
	private GameObject		m_ScrollContent;

	[SerializeField]
	private GameObject		m_GroupEmblem;

	[SerializeField]
	private GameObject		m_Waku;

	[SerializeField]
	private float			m_IndexHeight;
	[SerializeField]
	private float			m_IndexOffsetX;

	[SerializeField]
	private float			m_ContentWidth;
	[SerializeField]
	private float			m_ContentHeight;
	[SerializeField]
	private float			m_LastContentHeight;
	[SerializeField]
	private float			m_ContentOffsetX;

	[SerializeField]
	private float			m_SpecialEmblemSpace;

	//--------------------------------
	//内部変数
	private int				m_Select;
	private bool			m_IsOpenEnd;
	private float			m_ScrollViewHeight;

	private Menu_Profile_UserWindow	m_ProfileUser;
	private Menu_Profile_UserGroup_Profile	m_ProfileWin;

	//--------------------------------
	public void Setup( Menu_Profile_UserWindow profileUser )
	{
		m_ProfileUser = profileUser;
	}
	public void SetProfileUserWindow( Menu_Profile_UserGroup_Profile profileWin )
	{
		m_ProfileWin = profileWin;
	}

	//--------------------------------
	void Start()
	{
		// Detach the frame first so that clearing m_ListNode's children below cannot take it along
		// when it still sits under an old item; SetWaku gives it a parent again.
		m_Waku.transform.SetParent( null );

		Util.GameObjectChildDestroy( m_ListNode );

		// Start from the saved emblem; ClickOk compares m_Select with this same value to decide
		// whether anything must be sent.
		m_Select = AppManager.GameData.GetUserData().m_T_USER_PROFILE.m_Emblem;

		// Running layout cursor: x moves across a row and y moves downward as negative values;
		// each SetEmblem call leaves x at 0 and y below its group.
		Vector2	pos = new Vector2( 0.0f,0.0f );
		// EXTRA comes first, then types 4 down to 1; a type with no owned emblems adds neither a
		// header nor height.
		SetEmblem( EMBLEM_TYPE.EXTRA, ref pos.x, ref pos.y );
		for ( int i=4; i>=1; i-- )
		{
			SetEmblem( (EMBLEM_TYPE)i, ref pos.x, ref pos.y );
		}

        Vector2	size = m_ScrollContent.GetComponent<RectTransform>().sizeDelta;
        // pos.y ends negative, so its negation is the laid-out height; for example, one group of 8
        // emblems gives IndexHeight + ContentHeight + LastContentHeight.
        size.y = -pos.y;
		m_ScrollContent.GetComponent<RectTransform>().sizeDelta = size;

		m_IsOpenEnd = false;
        m_ScrollViewHeight = -pos.y + 1.0f;
        // The list stays hidden until Update sees the open animation finish.
        m_ScrollView.SetActive(false);
    }

	//--------------------------------
	void Update()
	{
		if ( m_IsOpenEnd == false )
		{
			if ( IsOpenEnd() == true )
			{
                m_ScrollView.SetActive(true);

                // The group is given the height saved in Start, which is the content height plus
                // 1.
                m_GroupEmblem.GetComponent<RectTransform>().sizeDelta = new Vector2( 1.0f, m_ScrollViewHeight );

                Menu_OneshotTutorial.Create( Menu_OneshotTutorial.EMessageType.eEmblem001 );

                m_IsOpenEnd = true;
			}
		}
	}

	/// <summary>
	/// スペシャルエンブレム一覧設定
	/// </summary>
	private void SetEmblem( EMBLEM_TYPE type, ref float pos_x, ref float pos_y )
	{
		//タイプに合わせた所持エンブレム情報を取得
		List<M_EMBLEM>	listEmblem = M_EMBLEM_LIST.Instance.FindUserList( type );

		//	登録が無い場合は、以後無視します
		if ( listEmblem.Count == 0 )
		{
			// An empty type leaves pos untouched, so the next group starts where this one would
			// have.
			return;
		}

		GameObject	IndexObj = AppManager.Resource.Scene_Prefab( "Menu_EmblemIndex" );
		Menu_EmblemIndex	Index = IndexObj.GetComponent<Menu_EmblemIndex>();
		Index.Setup( type );
		IndexObj.transform.SetParent( m_ListNode.transform );
		IndexObj.transform.localPosition = new Vector3( pos_x + m_IndexOffsetX, pos_y, 0 );
		// Emblem rows start one header height below the header.
		pos_y -= m_IndexHeight;

		//エンブレムは6つ固定で作る(格子模様になる用に)
		const int NumPerLine = 6;
		int count = 0;
		for ( int no=0; no<listEmblem.Count; no++ )
		{
			//１列の数分作成したら、次の列へ行く
			count++;
			// The seventh item wraps: x returns to 0, y drops by one row, and count restarts at 1
			// because the wrapped item is the first of its row.
			if ( count > NumPerLine )
			{
				pos_x = 0;
				pos_y -= m_ContentHeight;
				count = 1;
			}

			int id = listEmblem[no].m_EmblemID;
			GameObject	ContentObj = AppManager.Resource.Scene_Prefab( "Menu_EmblemContent" );
			ContentObj.transform.SetParent( m_ListNode.transform );
			Menu_EmblemContent	Content = ContentObj.GetComponent<Menu_EmblemContent>();
			Content.SetupForSelectEmblem(
					this,
					id,
					AppManager.GameData.GetUserData().m_T_USER_PROFILE.m_TwitterProfileImageURL );
			// Items use m_ContentOffsetX and headers use m_IndexOffsetX, so the two can be aligned
			// separately.
			ContentObj.transform.localPosition = new Vector3( pos_x + m_ContentOffsetX, pos_y, 0 );

			//現在選択しているものを枠で囲む
			if ( id == m_Select )
			{
				SetWaku( ContentObj );
			}

			pos_x += m_ContentWidth;
		}
		pos_x = 0;
		// The last row was never stepped past inside the loop, so it is closed here with its own
		// height before the next group starts.
		pos_y -= m_LastContentHeight;
	}

	//選択している枠をアイコンに合わせて移動させる
	private void SetWaku( GameObject gameObject )
	{
		m_Waku.transform.SetParent( gameObject.transform );
		// Put the frame on the item's anchor point.
		m_Waku.transform.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
	}

	//--------------------------------
	public void ClickOk()
	{
		//該当クリックしたものになっている
		if ( m_Select != AppManager.GameData.GetUserData().m_T_USER_PROFILE.m_Emblem )
		{
			// Only a changed emblem is sent, and only then are the user window, menu cube and
			// profile window refreshed, for whichever of them exist.
			AppManager.GameData.GetUserData().SendEmblem( m_Select );

			if ( m_ProfileUser != null )
			{
				m_ProfileUser.Reflash();
			}

			if ( Scene_MenuCube.IsInstance() == true )
			{
				Scene_MenuCube.Instance.UpdateUserInfo();
			}

			if ( m_ProfileWin != null )
			{
				m_ProfileWin.UpdateEmblem();
			}
		}

		AnimClose( eResSE.SE_CLICK );

		AppManager.Audio.PlaySE( eResSE.SE_OK );
	}

	//--------------------------------
	public void ClickEmblem( int no, GameObject gameObject )
	{
		AppManager.Audio.PlaySE( eResSE.SE_CLICK );

		// The choice only changes locally here; nothing is sent before ClickOk.
		m_Select = no;

		SetWaku( gameObject );
	}
}
