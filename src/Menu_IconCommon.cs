/*
 * Drives one reusable icon that shows one of a unit, item or emblem node, with an optional
 * progress bar and a name label. Each setup method activates the node it needs, loads sprites
 * through AppManager.Resource, and records the help labels and unit data that Click_Icon later
 * uses to open a help window, a unit profile popup or an item search popup. For gacha results,
 * Setup_GACHA prepares the bar, each Push_GACHA advances overlap or class and sets the bar
 * Animator's state, and the remaining gacha methods read or clear Animator parameters between
 * those steps. Overlap and class edits go through m_UnitInfo, while m_UnitDataTo is read as the
 * target values.
 */
using UnityEngine;
using UnityEngine.UI;




/// <summary>
/// The prefab must contain child paths such as class_chip, unit_class_plate/mask/icon,
/// class_icon/icon and new under the unit node, and bar, num_text and node_flash under the bar
/// node, because most of these Find results are used without a null check.
/// </summary>
public class Menu_IconCommon : MonoBehaviour
{
	/// <summary>
	/// Setup methods keep only one of the unit, item and emblem nodes active at a time;
	/// SetColor_OnOff tests the unit node first, then the item node, and never tints the emblem
	/// node.
	/// </summary>
	[SerializeField]private GameObject		m_Node_Unit;
	[SerializeField]private GameObject		m_Node_Item;
	[SerializeField]private GameObject		m_Node_Emblem;
	[SerializeField]private GameObject		m_Node_BarNum;
	[SerializeField]private GameObject		m_Node_Name;

	/// <summary>
	/// Holds the unit from the last Setup_M_UNIT or Setup_T_UNIT call; Click_Icon opens a profile
	/// for it when no help title is set and there has been no gacha push.
	/// </summary>
	private T_UNIT_DATA		m_UnitData;
	/// <summary>
	/// Set only when the reward carries unit data; in Push_GACHA its overlap and class are the
	/// values the root icon jumps to.
	/// </summary>
	private T_UNIT_DATA		m_UnitDataTo;

	/// <summary>
	/// An empty title makes Click_Icon skip the help window; the body falls back to the title when
	/// none is given.
	/// </summary>
	private string			m_HelpTitleLabel;
	private string			m_HelpBodyLabel;

	/// <summary>
	/// Built only in Setup_M_REWARD_APPLY's unit branch; Push_GACHA and ChangeClass_GACHA
	/// dereference it, so that setup must have found unit data first.
	/// </summary>
	public UNIT_INFO		m_UnitInfo { get; set; }
	/// <summary>
	/// Counts Push_GACHA calls made with gacha true; above 1 it shows the "xN" counter, and above 0
	/// it makes Click_Icon show m_UnitInfo instead of m_UnitData.
	/// </summary>
	private int				m_PushGacha;

	/// <summary>
	/// Overflow count shown as "+N" once the class cannot advance further.
	/// </summary>
	public int				m_OverItem_Num { get; set; }
	/// <summary>
	/// Counts the class steps undone in the apply ID 500 branch of Setup_M_REWARD_APPLY.
	/// </summary>
	public int				m_ClassUp_Num { get; set; }


	public int m_ItemID { get; set; }
	public int m_ItemNum { get; set; }


	public static GameObject CreatePrefab( )
	{
		return AppManager.Resource.Global_Prefab( "Menu_IconCommon" );
	}


	/// <summary>
	/// Instantiates the prefab under rootObject and makes it the first sibling, so later siblings
	/// draw over it; position and scale are reset so the parent's layout decides placement.
	/// </summary>
	public static Menu_IconCommon Create( GameObject rootObject )
	{
		GameObject obj = CreatePrefab();

		Util.SetParentAndLayer( obj, rootObject );
		obj.transform.SetAsFirstSibling();
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;

		return obj.GetComponent<Menu_IconCommon>();
	}


	/// <summary>
	/// Hides the root's own Image, if any, so the new icon visually replaces it while the root
	/// object stays in place.
	/// </summary>
	public static Menu_IconCommon CreateRep( GameObject rootObject )
	{
		Image image	= rootObject.GetComponent<Image>();
		if ( image != null ){ image.enabled = false; }


		return Create( rootObject );
	}


	public void SetHelpLabel( string title, string body = null )
	{
		m_HelpTitleLabel	= title;
		SetHelpBodyLabel( body );


		return;
	}


	public void SetHelpBodyLabel( string body = null )
	{
		if ( string.IsNullOrEmpty( body ) == false ){ m_HelpBodyLabel = body; }
		else												{ m_HelpBodyLabel = m_HelpTitleLabel; }

		return;
	}


	public void SetPosition_NodeBarNum( Vector3 pos )
	{
		m_Node_BarNum.transform.localPosition = pos;

		return;
	}


	public void SetEnable_NodeBarNum( bool enable )
	{
		m_Node_BarNum.SetActive( enable );

		return;
	}


	public void SetEnable_NodeName( bool enable )
	{
		m_Node_Name.SetActive( enable );

		return;
	}

		
	public void SetColor_Gray( )
	{
		SetColor_OnOff( false );

		return;
	}


	/// <summary>
	/// Tints with white when enabled and gray otherwise. When class_chip is active, the images
	/// after it get that color times DnaColor (each channel 0xcc/255 = 0.8), so white becomes 0.8
	/// and gray 0.5 becomes 0.4, with alpha kept at 1.
	/// </summary>
	public void SetColor_OnOff( bool enable )
	{
		Color light_color	= enable ? Color.white : Color.gray;


		if ( m_Node_Unit.activeSelf == true )
		{
			// Class前景。
			GameObject node_class_chip		= m_Node_Unit.transform.Find( "class_chip" ).gameObject;
			if ( node_class_chip.activeSelf == true )
			{
				Image image		= node_class_chip.GetComponent<Image>();

				image.color		= light_color;
				// Only the chip keeps the plain color; the plate, icon and frame below receive the
				// darkened value.
				light_color		*= DnaColor;
			}


			// unit_class_plate。
			{
				Image image		= m_Node_Unit.transform.Find( "unit_class_plate" ).GetComponent<Image>();
				image.color		= light_color;
			}


			// unit_class_plate/mask/icon。
			{
				Image image		= m_Node_Unit.transform.Find( "unit_class_plate/mask/icon" ).GetComponent<Image>();
				image.color		= light_color;
			}


			// unit_class_frame。
			{
				Image image		= m_Node_Unit.transform.Find( "unit_class_frame" ).GetComponent<Image>();
				image.color		= light_color;
			}
		}
		else if ( m_Node_Item.activeSelf == true )
		{
			// アイテム。
			{
				Image image		= m_Node_Item.GetComponent<Image>();
				image.color		= light_color;

			}

			// The name node is optional, so its text is tinted only when it exists.
			if ( m_Node_Name != null )
			{
				// アイテム名。
				Text text	= m_Node_Name.transform.Find( "name_text" ).GetComponent<Text>();
				text.color	= light_color;
			}
		}


		return;
	}
	/// <summary>
	/// Multiplier applied to RGB; its alpha of 0xff leaves transparency unchanged.
	/// </summary>
	private Color DnaColor = new Color32(0xcc,0xcc,0xcc,0xff);


	public void Setup_M_REWARD_APPLY( M_REWARD_APPLY rewardObject, bool main_icon = true, bool param_icon = false )
	{
		T_UNIT_DATA unitData	= null;
		// Counters are reset so that calling setup again does not add to values from an earlier
		// reward.
		m_OverItem_Num			= 0;
		m_ClassUp_Num			= 0;

		unitData				= rewardObject.GetUnitData();
		if ( unitData != null )
		{
			m_UnitDataTo		= unitData;
			Setup_BarType( 1 );

			m_UnitInfo			= new UNIT_INFO();
			// The unit data is handed to UNIT_INFO through Clone, and every later overlap and
			// class change in this class goes through m_UnitInfo.Data.
			m_UnitInfo.SetDataParam( m_UnitDataTo.Clone(), null );

			if ( rewardObject.m_ApplyType == eApplyType.ITEM )
			{
				// For apply ID 500 the reward's added overlap is subtracted and classes are
				// stepped back while overlap is at or below zero. Example: overlap 2 minus 3 gives
				// -1; dropping one class whose index 1 value is 4 adds 3, giving 2 and ending the
				// loop. The loop also stops at the base class even if overlap is still zero or
				// below.
				if ( rewardObject.m_ApplyID == 500 )
				{
					// 所持コスト。
					m_UnitInfo.Data.m_Overlap -= rewardObject.m_Clone.m_PlusOverlap;
					while ( m_UnitInfo.Data.m_Overlap <= 0 )
					{
						if ( m_UnitInfo.ParamBase.m_ClassID >= m_UnitInfo.Data.m_ClassID ){ break; }


						// クラスを下げる。
						m_UnitInfo.Data.m_ClassID--;
						m_ClassUp_Num++;


						// オーバーラップの最大数を取得する。
						int[] index_array	= JsonHelper.ArryFromJson<int>( M_STEP_PTN_LIST.Instance.FindStep_Class( m_UnitInfo.ParamBase.m_PTN_ID_Class, m_UnitInfo.Data.m_ClassID, 0 ).m_Material_ItemNumJson );
						m_UnitInfo.Data.m_Overlap += index_array[1] - 1;
					}
				}
				else
				{
					// Other item IDs zero the overlap and take the overflow count from the reward.
					// The item sprite set here is hidden by the Setup_T_UNIT or Setup_M_UNIT call
					// that follows, until Change_ItemGACHA reveals it.
					m_UnitInfo.Data.m_Overlap	= 0;
					m_OverItem_Num				= rewardObject.m_Clone.m_PlusItem;


					// アイテムの画像に差し替える。
					Image image		= m_Node_Item.GetComponent<Image>();
					image.sprite	= AppManager.Resource.LoadItemIcon( rewardObject.m_ApplyID);
					image.raycastTarget	= true;
				}
			}


			// param_icon shows the unit's base parameters; otherwise the icon shows the adjusted
			// data, including any lowered class.
			if ( param_icon == true )
			{
				Setup_M_UNIT( m_UnitInfo.ParamBase, true );
			}
			else
			{
				Setup_T_UNIT( m_UnitInfo.Data, true );
			}

			if ( main_icon == true )
			{
				if ( rewardObject.IsUnit_New() == true )
				{
					Setup_UNIT_New();
				}

				if ( rewardObject.m_ApplyType == eApplyType.ITEM )
				{
					// ダイアログのタイトル。
					if ( rewardObject.m_ApplyID != 500 ){ SetHelpLabel( "@ITEM@" + rewardObject.m_ApplyID.ToString() ); }


					// 進化情報。
					if ( m_UnitInfo.Data.m_ClassID < M_CLASS_LIST.Instance.GetCount() )
					{	// 進化可能。
						int[] index_array	= JsonHelper.ArryFromJson<int>( M_STEP_PTN_LIST.Instance.FindStep_Class( m_UnitInfo.ParamBase.m_PTN_ID_Class, m_UnitInfo.Data.m_ClassID, 0 ).m_Material_ItemNumJson );


						Setup_BarNum( m_UnitInfo.Data.m_Overlap, index_array[1] );
						SetEnable_NodeBarNum( true );
					}
					else
					{	// 進化不可能。
						Setup_OverItem( m_OverItem_Num );
						SetEnable_NodeBarNum( false );
					}
				}
			}
		}
		else
		{
			// Without unit data only ITEM and EMBLEM rewards are drawn; any other apply type
			// leaves the icon as it was.
			if ( rewardObject.m_ApplyType == eApplyType.ITEM )
			{
				Setup_M_ITEM( rewardObject.m_BindData.m_M_ITEM, true );
			}
			else if ( rewardObject.m_ApplyType == eApplyType.EMBLEM )
			{
				Setup_M_EMBLEM( rewardObject.m_BindData.m_M_EMBLEM, true );
			}
		}


		return;
	}


	/// <summary>
	/// All three nodes are hidden first, so an apply type outside these cases leaves nothing
	/// visible.
	/// </summary>
	public void Setup_ApplyType( eApplyType applyType, int applyID, string set_file_format = null )
	{
		m_Node_Unit.		SetActive( false );
		m_Node_Item.		SetActive( false );
		m_Node_Emblem.		SetActive( false );

		switch ( applyType )
		{
		case eApplyType.UNIT:
			M_UNIT_PARAM pUnitParam	= M_UNIT_PARAM_DICT.Instance.Find( applyID );
			Setup_M_UNIT( pUnitParam, true );
			break;

		case eApplyType.ITEM:
			M_ITEM pItem			= M_ITEM_DICT.Instance.Find( applyID );
			Setup_M_ITEM( pItem, true );
			break;

		case eApplyType.EMBLEM:
			M_EMBLEM pEmblem		= M_EMBLEM_LIST.Instance.FindID( applyID );
			Setup_M_EMBLEM( pEmblem, true );
			break;

		case eApplyType.GROUP_SET:
			Setup_SET_ITEM( applyID, set_file_format );
			break;
		}


		return;
	}


	public void Setup_M_SHOP( M_SHOP shopParam, bool shopComment )
	{
		// The first apply entry decides the icon; energy-only shops use the fixed ID 100 in its
		// place.
		int applyID		= shopParam.m_ApplyIDArray[ 0 ];
		if ( shopParam.IsEnergyOnly() ){ applyID = 100; }


		// アイコンを作成。
		if ( string.IsNullOrEmpty( shopParam.m_IconName ) == false )
		{	// アイコン指定あり。
			m_Node_Unit.		SetActive( false );
			m_Node_Emblem.		SetActive( false );
			m_Node_Item.		SetActive( true );

			// Icon names containing "item_" load from the global item bundle, and others from the
			// temp product bundle; both load asynchronously into the item node.
			if ( shopParam.m_IconName.IndexOf( "item_" ) != -1 )
			{
				Image_LoadAsync.AddRequestBandle( m_Node_Item, AssetBundleSystem.eCacheType.Global, "item", shopParam.m_IconName );
			}
			else
			{
				Image_LoadAsync.AddRequestBandle( m_Node_Item, AssetBundleSystem.eCacheType.Temp, "product", shopParam.m_IconName );
			}
			m_Node_Item.GetComponent<Image>().raycastTarget = true;


			if ( shopComment == false )
			{
				// Set packs, and apply types other than ITEM and EMBLEM, switch to the shop's own
				// title and comment below.
				if ( shopParam.IsSetPack() == true ){ shopComment = true; }
				else
				{	// コメント作成。
					switch ( shopParam.m_ApplyTypeArray[ 0 ] )
					{
					case eApplyType.ITEM:	SetHelpLabel( "@ITEM@" + applyID, null );		break;
					case eApplyType.EMBLEM:	SetHelpLabel( "@EMBLEM@" + applyID, null );		break;
					default:					shopComment = true;								break;
					}
				}
			}
		}
		else
		{	// アイコン指定なし。
			// Without an icon name, Setup_ApplyType's item or emblem setup writes ID labels, which
			// the block below replaces when shopComment is true.
			if ( shopComment == false ){ shopComment = shopParam.IsSetPack(); }
			Setup_ApplyType( shopParam.m_ApplyTypeArray[ 0 ], applyID );
		}


		if ( shopComment == true )
		{
			// Shop text is passed with a "@DIRECT@" prefix; this replaces any labels set earlier
			// in the method.
			SetHelpLabel( "@DIRECT@" + shopParam.GetTitle(), "@DIRECT@" + shopParam.GetComment() );
		}


		return;
	}


	public void Setup_M_UNIT( M_UNIT_PARAM unitParam, bool raycastTarget )
	{
		// Builds fresh unit data holding only the unit and class IDs, so a profile opened from it
		// starts from base values.
		m_UnitData					= new T_UNIT_DATA();
		m_UnitData.m_UnitID			= unitParam.m_UnitID;
		m_UnitData.m_ClassID		= unitParam.m_ClassID;


		m_Node_Unit.		SetActive( true );
		m_Node_Item.		SetActive( false );
		m_Node_Emblem.		SetActive( false );


		// raycastTarget is applied only inside Scene_MenuCube; in other scenes the plate keeps its
		// prefab setting.
		if ( SingletonSceneBase<Scene_MenuCube>.IsInstance() == true )
		{
			Image img		= m_Node_Unit.transform.Find( "unit_class_plate" ).GetComponent<Image>();
			img.raycastTarget = raycastTarget;
		}


		// クラスプレート。
		AppManager.Resource.SetResAtlasSpr( m_Node_Unit.transform.Find( "unit_class_plate" ).gameObject, eAtlas.UNIT_CLASS_PLATE, unitParam.m_ClassID );


		// ユニットのクラス。
		AppManager.Resource.SetResAtlasSpr( m_Node_Unit.transform.Find( "unit_class_frame" ).gameObject, eAtlas.UNIT_CLASS_FRAME, unitParam.m_ClassID );


		// クラスアイコン。
		AppManager.Resource.SetResAtlasSpr( m_Node_Unit.transform.Find( "class_icon/icon" ).gameObject, eAtlas.UNIT_ICON_CLASS, unitParam.m_ClassID );


		// ユニットの画像。
		Image imgIcon		= m_Node_Unit.transform.Find( "unit_class_plate/mask/icon" ).GetComponent<Image>();
		imgIcon.sprite		= AppManager.Resource.LoadUnitIcon( unitParam.m_UnitID );


		Setup_Name( unitParam.GetName() );


		return;
	}


	/// <summary>
	/// Runs reward setup with param_icon true, so the unit is drawn from its base parameters while
	/// m_UnitInfo carries the adjusted class and overlap.
	/// </summary>
	public void Setup_GACHA( bool root, M_REWARD_APPLY rewardObject )
	{
		Setup_M_REWARD_APPLY( rewardObject, root, true );


		if ( root == true )
		{	// 根幹のクラスアイコンを追加。
			// The bar is active here only when the main-icon branch found a class that can
			// advance; UNIT rewards get the extras regardless.
			if ( m_Node_BarNum.activeSelf == true || rewardObject.m_ApplyType == eApplyType.UNIT )
			{
				// Copies the unit's class icon into the bar node; ChangeClass_GACHA later finds it
				// by the name class_icon.
				GameObject obj		= Util.CreateInstance( m_Node_Unit.transform.Find( "class_icon" ).gameObject );
				obj.transform.SetParent( m_Node_BarNum.transform, false );
				obj.transform.SetAsFirstSibling();
				obj.name			= "class_icon";
				obj.transform.localPosition	= new Vector3( -90.0f, 2.0f, 0.0f );
				AppManager.Resource.SetResAtlasSpr( obj.transform.Find("icon").gameObject, eAtlas.UNIT_ICON_CLASS, m_UnitInfo.Data.m_ClassID );


				GameObject objNum		= AppManager.Resource.Scene_Prefab( "menu_GachaResultNum" );
				objNum.transform.SetParent( m_Node_BarNum.transform, false );
				objNum.name				= "gacha_count";
				objNum.transform.localPosition	= new Vector3( 104.3f, 69.1f, 0.0f );
				objNum.GetComponent<Text>().alignment = TextAnchor.MiddleLeft;
				// The counter stays hidden until Push_GACHA counts a second push.
				objNum.SetActive( false );


				if ( rewardObject.IsUnit_New() == true )
				{
					// New units hide the bar right after it is prepared.
					m_Node_BarNum.SetActive( false );
				}
			}
		}


		m_Node_Item.transform.localScale = new Vector3( 0.025f, 0.025f, 1.0f );


		return;
	}


	/// <summary>
	/// Returns true when this push advances the class. Root pushes copy the target overlap and jump
	/// straight to the target class; non-root pushes add one overlap. Example: overlap 3 with
	/// maximum 4 becomes 4, reaches the maximum, raises the class, resets overlap to 1, shows 4/4
	/// and sets state 2.
	/// </summary>
	public bool Push_GACHA( bool root, bool gacha )
	{
		bool statusMax	= false;
		if ( gacha == true )
		{	// 重複数アイコン。
			m_PushGacha ++;

			if ( m_PushGacha > 1 )
			{
				Transform pAdd	= m_Node_BarNum.transform.Find( "gacha_count" );
				if ( pAdd != null )
				{
					pAdd.gameObject.SetActive( true );
					pAdd.GetComponent<Text>().text = "x" + m_PushGacha.ToString();
				}
			}
		}


		// Maximum classes skip the bar and show an overflow count, which only non-root pushes
		// increase.
		if ( m_UnitInfo.Data.m_ClassID < M_CLASS_LIST.Instance.GetCount() )
		{
			if ( root == true )
			{	// 根幹。
				m_UnitInfo.Data.m_Overlap	= m_UnitDataTo.m_Overlap;
			}
			else
			{	// 着弾。
				m_UnitInfo.Data.m_Overlap++;
			}


			// オーバーラップの最大数を取得する。
			M_STEP_PTN step_ptn	= M_STEP_PTN_LIST.Instance.FindStep_Class( m_UnitInfo.ParamBase.m_PTN_ID_Class, m_UnitInfo.Data.m_ClassID, 0 );
			int[] index_array		= JsonHelper.ArryFromJson<int>( step_ptn.m_Material_ItemNumJson );


			// 値の調整。
			int current		= m_UnitInfo.Data.m_Overlap;
			int max			= index_array[ 1 ];
			JsonHelper.ArryFromJson<int>( step_ptn.m_Material_ItemNumJson );


			SetEnable_NodeBarNum( true );


			// 演出のSE切り替え
			m_Node_BarNum.GetComponent<Animator>().SetBool( "SE_mute", gacha );


			if ( root == true )
			{	// 根幹。
				if ( m_UnitInfo.Data.m_ClassID != m_UnitDataTo.m_ClassID )
				{	// クラスが進む。
					current							= max;
					m_UnitInfo.Data.m_ClassID		= m_UnitDataTo.m_ClassID;

					// class up！
					m_Node_BarNum.GetComponent<Animator>().SetInteger( "state", 2 );
					statusMax = true;
				}
				else
				{	// クラスが進まない。
					m_Node_BarNum.GetComponent<Animator>().SetInteger( "state", 1 );
				}
			}
			else
			{	// 着弾。
				if ( current >= max )
				{	// クラスが進む。
					current							= max;
					// Only the stored class changes here; the visible class icon changes in
					// ChangeClass_GACHA.
					m_UnitInfo.Data.m_ClassID++;
					m_UnitInfo.Data.m_Overlap		= 1;

					// class up！
					m_Node_BarNum.GetComponent<Animator>().SetInteger( "state", 2 );
					statusMax = true;
				}
				else
				{	// クラスが進まない。
					m_Node_BarNum.GetComponent<Animator>().SetInteger( "state", 1 );
				}
			}
			Setup_BarNum( current, max );
		}
		else
		{
			SetEnable_NodeBarNum( true );


			if ( root == false )
			{	// 着弾。
				m_OverItem_Num ++;
			}
			Setup_OverItem( m_OverItem_Num );
		}

		return statusMax;
	}


	public void Change_ItemGACHA( bool bar )
	{
		// Switches only once; later calls leave the bar alone because the item node is already
		// active.
		if ( m_Node_Item.GetActive() == false )
		{	// ユニットをアイテムに切り替える。
			m_Node_Item.SetActive( true );
			m_Node_Unit.SetActive( false );

			SetEnable_NodeBarNum( bar );
		}


		return;
	}


	public void StartClass_GACHA( )
	{
		// State 3 asks the bar Animator to start the class-change effect.
		m_Node_BarNum.GetComponent<Animator>().SetInteger( "state", 3 );

		return;
	}


	public bool IsStartClass_GACHA( )
	{
		return m_Node_BarNum.GetComponent<Animator>().GetBool( "change_wait" );
	}



	/// <summary>
	/// Without gacha the whole unit icon is redrawn for the new class; with gacha only the class
	/// icon copied by Setup_GACHA is updated, if it exists. Clearing change_wait makes
	/// IsStartClass_GACHA return false.
	/// </summary>
	public void ChangeClass_GACHA( bool gacha )
	{
		if ( gacha == false )
		{	// ユニット表示を更新。
			Setup_T_UNIT( m_UnitInfo.Data, true );
		}
		else
		{	// クラスアイコンを更新。
			Transform icon		= m_Node_BarNum.transform.Find( "class_icon/icon" );
			if ( icon != null )
			{
				AppManager.Resource.SetResAtlasSpr( icon.gameObject, eAtlas.UNIT_ICON_CLASS, m_UnitInfo.Data.m_ClassID );
			}
		}


		if ( m_UnitInfo.Data.m_ClassID < M_CLASS_LIST.Instance.GetCount() )
		{	// オーバーラップの最大数を取得する。
			int[] index_array	= JsonHelper.ArryFromJson<int>( M_STEP_PTN_LIST.Instance.FindStep_Class( m_UnitInfo.ParamBase.m_PTN_ID_Class, m_UnitInfo.Data.m_ClassID, 0 ).m_Material_ItemNumJson );


			Setup_BarNum( m_UnitInfo.Data.m_Overlap, index_array[1] );
		}
		else
		{
			m_Node_BarNum.transform.Find("num_text").GetComponent<Text>().text = M_MESSAGE_MULTI_DICT.GetText("mesCstatus_Max");
		}




		m_Node_BarNum.GetComponent<Animator>().SetBool( "change_wait", false );

		return;
	}


	public bool IsEnd_GACHA( )
	{
		return m_Node_BarNum.GetComponent<Animator>().GetBool( "end" );
	}


	/// <summary>
	/// ユニット画像。
	/// </summary>
	public M_UNIT_PARAM Setup_T_UNIT( T_UNIT_DATA unitData, bool raycastTarget )
	{
		M_UNIT_PARAM unitParam		= M_UNIT_PARAM_DICT.Instance.Find( unitData.m_UnitID );
		m_UnitData					= unitData;


		m_Node_Unit.		SetActive( true );
		m_Node_Item.		SetActive( false );
		m_Node_Emblem.		SetActive( false );


		// クラスプレート。
		AppManager.Resource.SetResAtlasSpr( m_Node_Unit.transform.Find( "unit_class_plate" ).gameObject, eAtlas.UNIT_CLASS_PLATE, unitData.m_ClassID );


		// ユニットのクラス。
		AppManager.Resource.SetResAtlasSpr(  m_Node_Unit.transform.Find( "unit_class_frame" ).gameObject, eAtlas.UNIT_CLASS_FRAME, unitData.m_ClassID );


		// クラスアイコン。
		AppManager.Resource.SetResAtlasSpr( m_Node_Unit.transform.Find( "class_icon/icon" ).gameObject, eAtlas.UNIT_ICON_CLASS, unitData.m_ClassID );


		// ユニットの画像。
		Image imgIcon		= m_Node_Unit.transform.Find( "unit_class_plate/mask/icon" ).GetComponent<Image>();
		imgIcon.sprite		= AppManager.Resource.LoadUnitIcon( unitData.m_UnitID );


		if ( SingletonSceneBase<Scene_MenuCube>.IsInstance() == true )
		{
			Image img		= m_Node_Unit.transform.Find( "unit_class_plate" ).GetComponent<Image>();
			img.raycastTarget = raycastTarget;
		}


		Image_Change imgChg		= m_Node_BarNum.transform.Find( "node_flash" ).GetComponent<Image_Change>();
		// Flash index is (class - 1) * 2 + 1, always odd: class 1 gives 1, class 3 gives 5.
		imgChg.ChangeIndex( ( (unitData.m_ClassID - 1) * 2) + 1 );


		return unitParam;
	}


	public void Setup_UNIT_New( )
	{
		m_Node_Unit.transform.Find( "new" ).gameObject.SetActive( true );

		return;
	}


	/// <summary>
	/// アイテム。
	/// </summary>
	public void Setup_M_ITEM( M_ITEM itemParam, bool raycastTarget )
	{
		int icon_id = itemParam.m_ItemID;
		// Energy-pay items use the fixed ID 110 for both help label and sprite, but the name still
		// comes from the real item.
		if ( M_ITEM.IsEnergyPay( icon_id ) == true ){ icon_id = 110; }
		SetHelpLabel( "@ITEM@" + icon_id, null );


		m_Node_Unit.		SetActive( false );
		m_Node_Item.		SetActive( true );
		m_Node_Emblem.		SetActive( false );


		int icon			= icon_id;
		Image image			= m_Node_Item.GetComponent<Image>();
		image.sprite		= AppManager.Resource.LoadItemIcon( icon);
		image.raycastTarget	= raycastTarget;


		Setup_Name( itemParam.GetName() );


		return;
	}

	/// <summary>
	/// アイテム。
	/// </summary>
	public void Setup_SET_ITEM( int set_id, string set_file_format )
	{
		// Help is cleared, so Click_Icon opens no help window for set items.
		SetHelpLabel( null, null );


		m_Node_Unit.SetActive( false );
		m_Node_Item.SetActive( true );
		m_Node_Emblem.SetActive( false );


		Image image	= m_Node_Item.GetComponent<Image>();


		if ( set_file_format == null )
		{
			image.sprite = AppManager.Resource.LoadUnitIcon( 0 );
		}
		else
		{
			// The format receives the set ID, for example "set_{0}" with 7 gives "set_7"; a null
			// format falls back to unit icon 0.
			string apply_name	= string.Format( set_file_format, set_id );
			image.sprite		= AppManager.Resource.LoadProductName( apply_name );
		}


		image.raycastTarget = false;


		return;
	}


	public void Setup_M_EMBLEM( M_EMBLEM emblemParam, bool raycastTarget )
	{
		// A null emblem still shows the emblem node, with unit icon 0 and no help labels, and
		// leaves extra_eff_front as it was.
		if ( emblemParam != null )
		{
			SetHelpLabel( "@EMBLEM@" + emblemParam.m_EmblemID, null );


			m_Node_Unit.		SetActive( false );
			m_Node_Item.		SetActive( false );
			m_Node_Emblem.		SetActive( true );

			// The front effect is shown only for emblem type 0.
			bool front		= ( emblemParam.m_Type == 0 );
			Image image		= m_Node_Emblem.transform.Find( "icon" ).GetComponent<Image>();
			image.sprite	= AppManager.Resource.LoadEmblemIcon( emblemParam.m_EmblemID );
			image.raycastTarget	= raycastTarget;
			m_Node_Emblem.transform.Find( "extra_eff_front" ).gameObject.SetActive( front );
		}
		else
		{
			SetHelpLabel( null, null );


			m_Node_Unit.		SetActive( false );
			m_Node_Item.		SetActive( false );
			m_Node_Emblem.		SetActive( true );

			Image image		= m_Node_Emblem.transform.Find( "icon" ).GetComponent<Image>();
			image.sprite	= AppManager.Resource.LoadUnitIcon( 0 );
			image.raycastTarget	= raycastTarget;
		}


		return;
	}


	public void Setup_BarType( int type )
	{
		Image_Change img	= m_Node_BarNum.transform.Find( "bar" ).GetComponent<Image_Change>();
		img.ChangeIndex( type );

		return;
	}


	/// <summary>
	/// Fill is num / max capped at 1 but not floored, and both the bar and its first child get the
	/// same fill. Example: 3 of 4 gives 0.75 and "3/4"; 6 of 4 gives 1 and "6/4".
	/// </summary>
	public void Setup_BarNum( int num, int max )
	{
		if ( m_Node_BarNum != null )
		{
			float fill			= (float)num / (float)max;
			if ( fill > 1 ){ fill = 1; }

			Transform pBar		= m_Node_BarNum.transform.Find( "bar" );
			pBar.GetComponent<Image>().fillAmount				= fill;
			pBar.GetChild(0).GetComponent<Image>().fillAmount	= fill;

			m_Node_BarNum.transform.Find( "num_text" ).GetComponent<Text>().text	= num.ToString() + "/" + max.ToString();
		}

		return;
	}


	public void Setup_OverItem( int num )
	{
		if ( m_Node_BarNum != null )
		{
			// Hides the bar image; Setup_BarNum never reactivates it, so the bar stays hidden
			// afterwards.
			m_Node_BarNum.transform.Find( "bar" ).gameObject.SetActive( false );
			m_Node_BarNum.transform.Find( "num_text" ).GetComponent<Text>().text	= "+" + num.ToString();
		}

		return;
	}


	public void Setup_Name( string name )
	{
		if ( m_Node_Name != null )
		{
			m_Node_Name.transform.Find( "name_text" ).GetComponent<Text>().text		= name;
		}

		return;
	}


	/// <summary>
	/// When false, clicks open an item search popup for m_ItemID instead of help or a profile.
	/// </summary>
	public bool m_IsEnableHelp = true;
	/// <summary>
	/// A help title takes priority; otherwise a gacha-pushed icon shows m_UnitInfo and a plain unit
	/// icon shows m_UnitData.
	/// </summary>
	public void Click_Icon( )
	{
		if ( m_IsEnableHelp == true )
		{
			if ( string.IsNullOrEmpty( m_HelpTitleLabel ) == false )
			{
				float delay			= 0.2f;
				AppManager.GetHelpWindow().GetComponent<HelpWindow>().OpenWindow( gameObject, m_HelpTitleLabel, m_HelpBodyLabel, delay );
			}
			else
			{
				if ( m_PushGacha > 0 )
				{
					GameObject popup	= Menu_PopupWindowBase.CreatePrefab( AppManager.GetPopupNode(), "Menu_Profile_UnitWindow" );
					popup.GetComponent<Menu_Profile_UnitWindow>().SetUnitDataViewMode( m_UnitInfo.Data );
				}
				else if ( m_UnitData != null )
				{
					GameObject popup	= Menu_PopupWindowBase.CreatePrefab( AppManager.GetPopupNode(), "Menu_Profile_UnitWindow" );
					popup.GetComponent<Menu_Profile_UnitWindow>().SetUnitDataViewMode( m_UnitData );
				}
			}
		}
		else
		{
			if ( SingletonSceneBase<Scene_MenuCube>.IsInstance() == true )
			{
				AppManager.Audio.PlaySE( eResSE.SE_SELECT_SIMPLE );

				Menu_ItemSearchPopup _popup = SingletonSceneBase<Scene_MenuCube>.Instance.PopupCreate( "Menu_ItemSearchPopup" ).GetComponent<Menu_ItemSearchPopup>();

				// If the user owns none of the item, a temporary T_ITEM built from m_ItemID and
				// m_ItemNum is shown instead.
				T_ITEM _item = AppManager.UserData.FindHaveItemID( m_ItemID );
				if ( null == _item )
				{
					_item = new T_ITEM();
					_item.m_ItemID	= m_ItemID;
					_item.m_Num		= m_ItemNum;
				}

				_popup.SetupSearchItem( _item );
			}
		}


		return;
	}

}
