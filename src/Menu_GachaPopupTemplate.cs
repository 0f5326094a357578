/*
 * Sets up one clickable unit entry in the gacha popup, showing the unit's icon, class plate,
 * frame, class icon and name. Setup stores the popup window and unit ID, which Click needs later:
 * it plays a select sound and passes the ID to the window's ClickPickUp. Setup must therefore run
 * before Click.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Menu_GachaPopupTemplate : MonoBehaviour
{
	[SerializeField]
	private Image m_IconUnit;
	[SerializeField]
	private GameObject m_ClassPlate;
	[SerializeField]
	private GameObject m_ClassFrame;
	[SerializeField]
	private GameObject m_ClassIcon;
	[SerializeField]
	private Text m_NameText;

	private int m_UnitID;	//!<指揮官のユニットID
	private Menu_GachaPopupWindow m_PopupWindow;

	//!<セットアップ 
	public void Setup( Menu_GachaPopupWindow popWin, int unit_id )
	{
		m_PopupWindow = popWin;
		m_UnitID = unit_id;
		M_UNIT_PARAM commander = M_UNIT_PARAM_DICT.Instance.Find(unit_id);
		
		//指揮官アイコン
		m_IconUnit.GetComponent<Image>().sprite = AppManager.Resource.LoadUnitIcon(commander.m_UnitID);

		//指揮官アイコン（クラス）
		AppManager.Resource.SetResAtlasSpr(m_ClassPlate, eAtlas.UNIT_CLASS_PLATE, commander.m_ClassID);
		AppManager.Resource.SetResAtlasSpr(m_ClassFrame, eAtlas.UNIT_CLASS_FRAME, commander.m_ClassID);
		AppManager.Resource.SetResAtlasSpr(m_ClassIcon, eAtlas.UNIT_ICON_CLASS, commander.m_ClassID);
		
		// ユニット名設定
		m_NameText.text = commander.GetName();
	}

	/// <summary>
	/// 残数テキストを設定する
	/// </summary>
  public void SetRemainText(int remainCount)
  {
		// Replaces the unit name shown by Setup with the remaining-count message, filling the
		// count into the looked-up format text.
		m_NameText.text = string.Format(M_MESSAGE_MULTI_DICT.UI.FindText("mesGacha_LimitNum"), remainCount);
	}

	/// <summary>
	/// クリック
	/// </summary>
	public void Click()
	{
		AppManager.Audio.PlaySE( eResSE.SE_SELECT_SIMPLE );
		m_PopupWindow.ClickPickUp(m_UnitID);
	}
}
