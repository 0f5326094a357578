/// <summary>
/// 配置種別
/// </summary>
public enum DisposeType
{
    /// <summary>
    /// A unit of the deck (the one the unit list shows); NORMAL and COMMON are other names of it.
    /// </summary>
    DECK = 0,                                   //!< デッキ
    NORMAL = DECK,
    COMMON = DECK,
    PROGRAM = 1,                                //!< プログラム
    KING = 2,                                   //!< キング
    TITLE = 3,                                  //!< タイトルで使う
};
