/*
 * Material row for a step-up screen. SetItem loads the item's master data and held record, sets
 * the icon, bar style and name, and shows use/have through SetUseHave. Unknown items show their id
 * and a yellow ???/use label instead. SetDna swaps the icon for a supplied tooltip object, and
 * Click_Hatena opens the item search popup for the stored record.
 */
using UnityEngine;
using UnityEngine.UI;


public class Menu_StepupItemBox : Menu_StepupMaterial
{
	[SerializeField] private GameObject m_Image;
	[SerializeField] private GameObject m_NumPlate;
	[SerializeField] private GameObject m_NamePlate;
	[SerializeField] private GameObject m_TextName;

	private M_ITEM m_ItemParam;
	private T_ITEM m_ItemData;

	public void SetItem( int item_id, int use, int have, int bar_index, bool useNameNumPlate, bool useDivide )
	{
		this.m_ItemParam	= M_ITEM_DICT.Instance.Find( item_id );
		this.m_ItemData		= AppManager.UserData.FindHaveItemID( item_id );
		// A blank T_ITEM carrying only the id keeps m_ItemData non-null for Click_Hatena.
		if ( this.m_ItemData == null ) {
			this.m_ItemData			= new T_ITEM();
			this.m_ItemData.m_ItemID	= item_id;
		}

		this.m_BarImage.GetComponent<Image_Change>().ChangeIndex(bar_index);

		Sprite spr = AppManager.Resource.LoadItemIcon( item_id, 0 );
		m_Image.GetComponent<Image>().sprite = spr;
		m_NamePlate.SetActive(false);
		if(useNameNumPlate) {
			m_NamePlate.SetActive(true);
			
			// With the name plate shown, the number plate moves to local x = -0.8 and keeps its y
			// and z.
			m_NumPlate.transform.localPosition	= new Vector3( -0.8f, m_NumPlate.transform.localPosition.y, m_NumPlate.transform.localPosition.z );
			if(m_ItemParam != null) {
				// Here the Text is searched in children; the branch without the plate reads it
				// from m_TextName itself.
				m_TextName.GetComponentInChildren<Text>().text = m_ItemParam.GetName();
				this.SetUseHave( use, have, useDivide );
			}
			else {
				m_TextName.GetComponentInChildren<Text>().text = "不明:"+item_id.ToString();
				m_TextNum.GetComponent<Text>().text = "???/"+use.ToString();
				m_TextNum.GetComponent<Text>().color = new Color(1.0f,1.0f,0.2f,1);
			}
		} else {
			if(m_ItemParam != null) {
				m_TextName.GetComponent<Text>().text = m_ItemParam.GetName();
				this.SetUseHave( use, have, useDivide );
			}
			else {
				m_TextName.GetComponent<Text>().text = "不明:"+item_id.ToString();
				m_TextNum.GetComponent<Text>().text = "???/"+use.ToString();
				m_TextNum.GetComponent<Text>().color = new Color(1.0f,1.0f,0.2f,1);
			}
		}
	}

	public void SetDna( int item_id, int have, GameObject obj )
	{
		this.m_ItemParam		= M_ITEM_DICT.Instance.Find( item_id );
		this.m_ItemData			= new T_ITEM();
		this.m_ItemData.m_ItemID = item_id;
		this.m_ItemData.m_Num	= have;

		var toolTip	= obj.GetComponent<Menu_Profile_UnitWindow_ItemIcon>();
		toolTip.ItemID = item_id;
		toolTip.ItemNum = have;
		
		// The bar's parent is hidden rather than the bar, and the icon image is made fully
		// transparent, so only the supplied object shows.
		var bar		= this.m_BarImage.transform.parent;
		bar.gameObject.SetActive(false);

		Color color                      = m_Image.GetComponent<Image>().color;
		color.a                          = 0;
		m_Image.GetComponent<Image>().color = color;

		obj.transform.SetParent( m_Image.transform );
		obj.transform.localPosition	= Vector3.zero;
		obj.transform.localScale	= new Vector3( 100f, 100f, 1 );
	}


	public void Click_Hatena()
	{
		if ( this.m_ItemParam != null ) {
			Scene_MenuCube.Instance.PopupCreate( "Menu_ItemSearchPopup" ).GetComponent<Menu_ItemSearchPopup>().SetupSearchItem(m_ItemData);
		}
	}
}
