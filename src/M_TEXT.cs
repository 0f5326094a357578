
/// <summary>
/// Message labels named in code (keys of M_MESSAGE_MULTI_DICT); each value is its own name.
/// </summary>
public static class M_TEXT
{
	// 編成画面: ソート
	public const string sortMenu_04_00 = "sortMenu_04_00";
	public const string sortMenu_04_01 = "sortMenu_04_01";
	public const string sortMenu_04_02 = "sortMenu_04_02";
	public const string sortMenu_04_03 = "sortMenu_04_03";
	public const string sortMenu_04_04 = "sortMenu_04_04";
	public const string sortMenu_04_05 = "sortMenu_04_05";
	public const string sortMenu_04_06 = "sortMenu_04_06";

	public const string mesMenu_04_100 = "mesMenu_04_100";

	// 編成画面: フィルター
	public const string filterBtn_00_01 = "filterBtn_00_01";
	public const string filterBtn_01_00 = "filterBtn_01_00";
}
