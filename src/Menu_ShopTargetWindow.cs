/*
 * Popup listing which held units can use a chip or class-up item, and how many more of it each one
 * needs. SetupItemID reads the held count. CheckItemUnit then asks every held unit's step patterns
 * how many of the item it uses, builds an icon through SetupIcon for each unit that uses some, and
 * places the icons in a five-column grid. The scroll content height follows the row count, and
 * Update re-enables scrolling once the open animation ends.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class Menu_ShopTargetWindow : Menu_PopupWindowBase {
	[SerializeField] private Image				m_ItemIcon		= null;
	[SerializeField] private ScrollRect			m_ScrollView	= null;
	[SerializeField] private GameObject			m_IconNode		= null;
	[SerializeField] private GameObject			m_IconTemplate	= null;
	[SerializeField] private GameObject			m_text＿CharaNone	= null; // "対象キノトがいません"
	[SerializeField] private MessageLabel		m_HaveLabel		= null;

	private M_SHOP	m_M_SHOP;

	private int	m_ItemID;

	private Vector3	m_IconBasePos;

	private Vector2 m_IconSpace;

	private int		m_IconNum;

	/// <summary>
	/// True only when the shop entry has exactly one applied item and that item is a chip or
	/// class-up item; SetupShop relies on that single entry at index 0.
	/// </summary>
	static public bool IsOpen(M_SHOP shopData)
	{
		if (shopData.GetArrayCount()==1) {
			var item_id = shopData.m_ApplyIDArray[ 0 ];
			if (M_ITEM.IsChip(item_id)) {
				return true;
			}
			if (M_ITEM.IsClassUp(item_id)) {
				return true;
			}
		}
		return false;
	}


	public void SetupShop( M_SHOP shopData )
	{
		this.SetupItemID( shopData.m_ApplyIDArray[ 0 ] );
	}


	public void SetupItemID( int item_id )
	{
		this.m_ItemID	= item_id;
		this.m_ScrollView.enabled	= false;


		this.m_ItemIcon.sprite	= AppManager.Resource.LoadItemIcon( item_id, 0 );

		this.m_IconSpace		= this.m_IconNode.GetComponent<RectTransform>().sizeDelta;
		// The grid origin is half a cell right of and below the content's top-left corner, so each
		// icon sits at the centre of its cell.
		this.m_IconBasePos		= new Vector3(this.m_IconSpace.x/2, -this.m_IconSpace.y/2, 0);
		this.m_IconTemplate.SetActive(false);

		int	haveNum	= AppManager.UserData.GetHaveItemNum( item_id );
		this.m_HaveLabel.SetLabel_PlusValue( haveNum );
		this.CheckItemUnit( item_id, haveNum );

		// アイテムを使用対象キノトがいない場合のメッセージ表示
		if(this.m_IconNum == 0) {
			this.m_text＿CharaNone.SetActive(true);
		}
		else {
			this.m_text＿CharaNone.SetActive(false);
		}

		// Rows are the icon count divided by five, rounded up: 12 icons give 2, plus 1 for the
		// remainder, so 3 rows.
		int	num	= this.m_IconNum/5;
		if ( (this.m_IconNum%5) != 0 ) {
			num += 1;
		}

		var	sizeData	= this.m_ScrollView.content.sizeDelta;
			sizeData.y	= this.m_IconSpace.y * num;
		this.m_ScrollView.content.sizeDelta	= sizeData;
		this.m_ScrollView.verticalNormalizedPosition	= 1;

		this.m_IconNode.SetActive(false);
	}

	private void CheckItemUnit( int item_id, int haveNum )
	{
		//ここで所持キノトを確認して、合致するキノと表示
		int	haveUnit	= AppManager.GameData.GetHaveUnitNum();
		List<GameObject>	TrueList		= new List<GameObject>();
		List<GameObject>	FalseList		= new List<GameObject>();
		for ( int i = 0; i < haveUnit; i++ ) {
			var t_unit = AppManager.GameData.GetHaveUnitIndex( i );
			int item_use_num = 0;

			if ( t_unit != null ) {
				UNIT_INFO	unit_info	= new UNIT_INFO();
				{
					var m_unit	= M_UNIT_PARAM_DICT.Instance.Find( t_unit.m_UnitID );
					if (m_unit != null) {
						unit_info.SetDataParam( t_unit, m_unit );
						// 今選ばれているアイテムのIDとキノトを比べて、必要数が足りていれば表示
						int	have_num = haveNum;

						// 進化アイテム
						if (M_ITEM.IsClassUp(item_id)) {

							// 必要だったら描画リストに加える
							unit_info.GetUseStepPtnMaterial(
								unit_info.GetStepPtnClass(),
								item_id,
								ref item_use_num
							);

							// For class-up items, when the class step needs the item, the unit
							// data's m_Overlap is added to the held count before the comparison
							// below.
							if (item_use_num>0) {
								have_num	+= unit_info.Data.m_Overlap;
							}
						} else {
							// 必要だったら描画リストに加える
							// レベル、スキル、進化の順で可能な限り優先順で使う
							if (
								unit_info.GetUseStepPtnMaterial(unit_info.GetStepPtnLevel(), item_id, ref item_use_num)==false &&
								unit_info.GetUseStepPtnMaterial(unit_info.GetStepPtnSkill(), item_id, ref item_use_num)==false
							) {
								// The class pattern is tried only when the level and skill calls
								// both return false; the first pattern that returns true supplies
								// item_use_num.
								unit_info.GetUseStepPtnMaterial(unit_info.GetStepPtnClass(), item_id, ref item_use_num);
							}
						}

						if (item_use_num>0) {
							// Units needing more than is held go to FalseList, which is laid out
							// first, so shortfalls lead the grid.
							if (item_use_num > have_num) {
								FalseList.Add( this.SetupIcon( t_unit, item_use_num, have_num ) );
							} else {
								TrueList.Add( this.SetupIcon( t_unit, item_use_num, have_num ) );
							}
						}
					}
				}
			}
		}

		// m_IconNum serves as the running grid index and ends as the icon count that SetupItemID
		// uses for the empty message and the row count.
		this.m_IconNum = 0;
		foreach ( GameObject obj in FalseList ) {
			Vector3 pos			= this.m_IconBasePos;
			pos.x				+= this.m_IconSpace.x*(this.m_IconNum%5);
			pos.y				-= this.m_IconSpace.y*(this.m_IconNum/5);
			obj.transform.localPosition	= pos;
			obj.SetActive(true);
			this.m_IconNum++;
		}

		foreach (GameObject obj in TrueList) {
			Vector3 pos			= this.m_IconBasePos;
			pos.x				+= this.m_IconSpace.x*(this.m_IconNum%5);
			pos.y				-= this.m_IconSpace.y*(this.m_IconNum/5);
			obj.transform.localPosition	= pos;
			obj.SetActive(true);
			this.m_IconNum++;
		}
	}

	private GameObject SetupIcon( T_UNIT_DATA unitData, int item_use_num, int haveNum )
	{
		//アイコンの生成
		GameObject	icon	= Util.CreateInstance( this.m_IconTemplate );
		Util.SetParentAndLayer( icon, this.m_ScrollView.content.gameObject );

		var	platebg	= icon.transform.Find("unit_class_plate"	).GetComponent<Image>();
		var	frame	= icon.transform.Find("unit_class_frame"	).GetComponent<Image>();
		var	platefg	= icon.transform.Find("unit_class_plate/icon").GetComponent<Image>();
		AppManager.Resource.SetResAtlasSpr( platebg.gameObject, eAtlas.UNIT_CLASS_PLATE, unitData.m_ClassID );
		AppManager.Resource.SetResAtlasSpr( frame.gameObject, eAtlas.UNIT_CLASS_FRAME, unitData.m_ClassID );
		platefg.sprite	= AppManager.Resource.LoadUnitIcon( unitData.m_UnitID );

		// The shown number is the shortfall; when the held count covers the need, it is clamped to
		// 0 and all three images turn gray.
		int num	= item_use_num - haveNum;
		if ( num<=0 ) {
			platebg.color	= Color.gray;
			frame.color		= Color.gray;
			platefg.color	= Color.gray;
			num				= 0;
		}

		icon.transform.Find("num").GetComponent<MessageLabel>().SetLabelValue( num );
		icon.SetActive(true);
		return icon;
	}

	private void Update()
	{
		if ( this.IsOpenEnd()==true && this.m_ScrollView.enabled==false ) {
			this.m_ScrollView.enabled	= true;
		}
	}
}
