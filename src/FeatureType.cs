/// <summary>
/// 特徴タイプ
/// </summary>
public enum FeatureType
{
    /// <summary>
    /// No feature. Features start at 1, since the icons are indexed by value - 1.
    /// </summary>
    NONE = 0,
    SHORT_RANGE = 1,                            //!< 近距離
    DEFENSE = 2,                                //!< 防御
    LONG_RANGE = 3,                             //!< 遠距離
    FLOATING = 4,                               //!< 浮遊
    ITEM = 5,                                   //!< アイテム
    PREMIUM = 6,                                //!< プレミアム
};
