/*
 * Fills a gacha info popup with description text chosen by gacha type and turns on its scrolling
 * once opened. Setup joins two message-table texts around the gacha comment with blank lines,
 * sizes the text rect to fit and scrolls to the top. Update re-enables a disabled ScrollRect once
 * IsOpenEnd reports true.
 */
using UnityEngine;
using UnityEngine.UI;

/** お知らせポップアップ */
public class Menu_GachaInfoPopup : Menu_PopupWindowBase
{
	// ------------------------------------------------

	[SerializeField] private Text m_Text_Info;
	[SerializeField] private ScrollRect m_ScrollRect;

	// ------------------------------------------------

	public void Setup(GACHA_DATA gachaData, Sprite image)
	{
		// NORMAL and any unlisted type receive the same fixed literal; PICKUP, PLAYOUT and STAMP
		// each use their own pair of message keys.
		switch (gachaData.m_M_GACHA.m_GachaType)
		{
			case M_GACHA.eType.NORMAL:		// 通常ガチャ(シンプル９)
				{
					m_Text_Info.text = "@本来来ません";
				}
				break;

			case M_GACHA.eType.PICKUP:		// ピックアップ
				{
					m_Text_Info.text = string.Format("{0}\n\n{1}\n\n{2}", M_MESSAGE_MULTI_DICT.GetText("mesGacha_PICKUP_Description_01"), gachaData.m_M_GACHA.GetComment(), M_MESSAGE_MULTI_DICT.GetText("mesGacha_PICKUP_Description_02"));
				}
				break;

			case M_GACHA.eType.PLAYOUT:		// イベント用打ち止めガチャ
				{
					m_Text_Info.text = string.Format("{0}\n\n{1}\n\n{2}", M_MESSAGE_MULTI_DICT.GetText("mesGacha_Uchidome_Description_01"), gachaData.m_M_GACHA.GetComment(), M_MESSAGE_MULTI_DICT.GetText("mesGacha_Uchidome_Description_02"));
				}
				break;

			case M_GACHA.eType.STAMP:		// スタンプガチャ
				{
					m_Text_Info.text = string.Format("{0}\n\n{1}\n\n{2}", M_MESSAGE_MULTI_DICT.GetText("mesGacha_Stamp_Description_01"), gachaData.m_M_GACHA.GetComment(), M_MESSAGE_MULTI_DICT.GetText("mesGacha_Stamp_Description_02"));
				}
				break;

			default:						// 想定外
				{
					m_Text_Info.text = "@本来来ません";
				}
				break;
		}

		//テキスト表示位置
		Vector2 sizeDelta = m_Text_Info.GetComponent<RectTransform>().sizeDelta;
		// The rect height follows the rendered text plus 20, e.g. a preferred height of 480 gives
		// 500.
		sizeDelta.y = m_Text_Info.preferredHeight + 20;
		m_Text_Info.GetComponent<RectTransform>().sizeDelta = sizeDelta;
		m_ScrollRect.verticalNormalizedPosition = 1;
	}

	private void Update()
	{
		// Only acts while scrolling is off; once the open finishes it enables scrolling and
		// returns to the top.
		if (m_ScrollRect.enabled == false)
		{
			if( IsOpenEnd() == true )
			{
				m_ScrollRect.enabled = true;
				m_ScrollRect.verticalNormalizedPosition = 1;
			}
		}
	}
}
