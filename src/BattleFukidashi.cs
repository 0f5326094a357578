/*
 * Shows a speech bubble over a battle unit, or at the origin when there is no unit, and records a
 * tap while the bubble is active. Open sizes the bubble, its tail and their shadows to fit the
 * message text, then places the whole bubble above or below its node. Every frame, WindowAdjust
 * moves the node onto the unit's head and shifts the bubble sideways so it stays inside the area
 * rect given to SetRect. SetRect must be called before the first Update or Open, because
 * WindowAdjust reads that rect.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleFukidashi : MonoBehaviour
{
	const float cWidthAdjusted = 100;
	const float cHeightAdjusted = 50;
	const float cTogeBaseY = -24;
	const float cHeightBase = 100;

	//---------------------------------------------------
	// Unity
	//---------------------------------------------------
	[SerializeField] GameObject m_Text;
	[SerializeField] GameObject m_Fukidashi;
	[SerializeField] GameObject m_FukidashiShadow;
	[SerializeField] GameObject m_Toge;
	[SerializeField] GameObject m_TogeShadow;

	/// <summary>
	/// Set by Update while the bubble is active and the input reports a start, and cleared by Open
	/// and Close.
	/// </summary>
	bool m_IsClick;
	bool m_IsOpen;

	RectTransform m_AreaRect;
	Battle_StageUnit m_Unit = null;

	/// <summary>
	/// Padding added around the text's preferred size. Open replaces it, and WindowAdjust reuses it
	/// on later frames.
	/// </summary>
	float	m_widthAdjusted = cWidthAdjusted;
	float	m_heightAdjusted = cHeightAdjusted;

	/// <summary>
	/// 開始.
	/// </summary>
	void Start()
	{
		m_IsClick = false;
	}

	public void SetRect(RectTransform rect)
	{
		m_AreaRect = rect;
	}
	
	public bool IsEnd()
	{
		// Returns true from the end of Open until Close.
		return m_IsOpen;
	}
	
	/// <summary>
	/// 更新.
	/// </summary>
	void Update()
	{
		if (gameObject.GetActive() && AppManager.Input.IsStart())
		{
			m_IsClick = true;
		}
		
		WindowAdjust();
	}
	
	//-------------------------------------------------------------
	//! 調整.
	//-------------------------------------------------------------
	void WindowAdjust()
	{
		if(m_Unit != null)
		{
			// ユニットの上にに吹き出しを持ってく
			var node = SingletonSceneBase<Scene_Battle>.Instance.GetNode_Fukidashi();
			node.transform.localPosition = m_Unit.GetViewPosHead();
		}
		else
		{
			// 初期位置
			var node = SingletonSceneBase<Scene_Battle>.Instance.GetNode_Fukidashi();
			node.transform.localPosition = Vector3.zero;
		}

		// テキスト
		var text = m_Text.GetComponent<Text>();
		float width = text.preferredWidth + m_widthAdjusted;
		float heigh = text.preferredHeight + m_heightAdjusted;

		// Positions are scaled by 100 to match the bubble's width in UI units, the inverse of the
		// 0.01 factor in Open. Example: x = 1.0 and width 300 give min_x -50 and max_x 250.
		float min_x = transform.position.x * 100.0f - width / 2.0f;
		float max_x = transform.position.x * 100.0f + width / 2.0f;
		float area_left = (this.m_AreaRect.position.x - this.m_AreaRect.sizeDelta.x / 2.0f) * 100.0f;
		float area_right = (this.m_AreaRect.position.x + this.m_AreaRect.sizeDelta.x / 2.0f) * 100.0f;


		
		// 中心ズレの補正
		float offset_x = 0;
		// Only one side is corrected, and the left edge wins. With min_x -50 and area_left 0,
		// offset_x becomes 50 and the bubble moves right by 50.
		if ( min_x < area_left )
		{
			offset_x += area_left - min_x; 
		}
		else if ( max_x > area_right )
		{
			offset_x -= max_x - area_right; 
		}

		// 吹き出し背景


		var backRect = m_Fukidashi.GetComponent<RectTransform>();
		var vec = backRect.transform.localPosition;
		vec.x = offset_x;
		backRect.transform.localPosition = vec;

		// テキスト位置
		var textRect = m_Text.GetComponent<RectTransform>();
		// The text takes the same corrected position as the background, so it stays centred in the
		// bubble.
		textRect.transform.localPosition = vec;

		// 影
		vec.x += 10.0f;
		vec.y -= 10.0f;
		var shadowRect = m_FukidashiShadow.GetComponent<RectTransform>();
		shadowRect.transform.localPosition = vec;
	}

	public enum eTogeDir
	{
		Top = 0,
		Bottom,
	}

	public void Open(Battle_StageUnit _unit, string message, eTogeDir togeDir, float offsetY, float widthAdjusted = cWidthAdjusted, float heightAdjusted = cHeightAdjusted)
	{
		m_Unit = _unit;
		offsetY = 0;

		AppManager.Audio.PlaySE(eResSE.SE_WIN_OPEN) ;

		gameObject.SetActive(true);
		
		m_IsClick = false;

		Text text = m_Text.GetComponent<Text>();

		// 文字列
		text.text = message;
		text.rectTransform.sizeDelta = new Vector2(text.preferredWidth, text.preferredHeight);
		text.rectTransform.sizeDelta = new Vector2(text.preferredWidth, text.preferredHeight);

		m_widthAdjusted = widthAdjusted;
		m_heightAdjusted = heightAdjusted;

		// 吹き出しサイズ
		float width = text.preferredWidth + m_widthAdjusted;
		float height = text.preferredHeight + m_heightAdjusted;

		m_Fukidashi.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
		m_FukidashiShadow.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
		m_Text.GetComponent<RectTransform>().sizeDelta = new Vector2(text.preferredWidth, text.preferredHeight);

		// 戻りのサイズ
		Vector3 pos = new Vector3(0, cTogeBaseY, 0);
		// The tail starts at -24 and moves by half the height difference from 100. A height of 150
		// gives -24 - 25 = -49, and the Top direction flips this to 49.
		pos.y += (cHeightBase - height) / 2;
		pos.y *= (togeDir == eTogeDir.Top) ? -1 : 1;

		m_Toge.GetComponent<RectTransform>().transform.localPosition = pos;

		pos.x += 10;
		pos.y -= 10;
		m_TogeShadow.GetComponent<RectTransform>().transform.localPosition = pos;

		// 戻りの向き		
		Quaternion q = Quaternion.identity;
		if (togeDir == eTogeDir.Top)
		{
			q = new Quaternion(0, 0, 180, 0);
		}

		m_Toge.GetComponent<RectTransform>().transform.localRotation = q;
		m_TogeShadow.GetComponent<RectTransform>().transform.localRotation = q;

		// 全体
		Vector3 vec = new Vector3(0, 0, 0);
		float height_toge = m_Toge.GetComponent<RectTransform>().sizeDelta.y;
		// Top puts the bubble below its node by half its height plus the tail height, scaled by
		// 0.01; Bottom puts it the same distance above.
		if (togeDir == eTogeDir.Top)
		{
			vec.y = -(height / 2.0f + height_toge) * 0.01f + offsetY;
		}
		else
		{
			vec.y = (height / 2.0f + height_toge) * 0.01f + offsetY;
		}

		transform.localPosition = vec;

		// Applies the unit-head placement and horizontal clamp at once, so the first frame shown
		// is already positioned.
		WindowAdjust();
		
		m_IsOpen = true;
	}

	public void Close()
	{
		m_Unit = null;
		gameObject.SetActive(false);
		m_IsClick = false;
		m_IsOpen = false;
	}

	public bool IsClick()
	{
		return m_IsClick;
	}
}
