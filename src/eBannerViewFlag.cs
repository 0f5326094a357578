
/// <summary>
/// Bit numbers of M_EVENT_BANNER.m_ViewBitFlag: where a banner is shown.
/// </summary>
public enum eBannerViewFlag
{
	EVENT	= 0,	// バトルメニューのイベントバナー
	TEAM	= 1,	// 編成画面のバナー
}
