/// <summary>
/// アイテムID
/// </summary>
public enum ITEM_ID
{
    MONEAY = 1,
    /// <summary>
    /// NOT_COIN has the same value 1 as MONEAY, so a stored 1 cannot tell them apart and
    /// Enum.ToString may return either name.
    /// </summary>
    NOT_COIN = MONEAY,                                          //!< ストアで現金購入 (コインを使わない)
    NOT_COIN_IOS = 3,                                           //!< ストアで現金購入 (iOS)
    /// <summary>
    /// GACHA is 2 though it is declared after NOT_COIN_IOS at 3; values here come from the
    /// initializers, not from the order of the lines.
    /// </summary>
    GACHA = 2,
    ARENA_POINT = 10,
    COIN = 30,
    STAR = 40,

    ENERGY = 100,
    ENERGY_PAY = 110,
    ENERGY_FREE = 120,

    ENERGY_PAY_NOW = 111,
    EXCHANGE_ITEM = 201,
    EXCHANGE_TICKET = 300,
    HUNT_TICKET = 302,
    QUICK_TICKET = 303,

    UNIT_DNA = 500,

    KING_CHIP = 10000,                                          //!< キングチップ
    /// <summary>
    /// The chip bounds are 10000 and 29999, and CHIP_RANGE_START has the same value as KING_CHIP;
    /// CLASS_UP at 30000 falls just past the end.
    /// </summary>
    CHIP_RANGE_START = KING_CHIP,                               //!< チップ範囲開始
    CHIP_RANGE_END = 29999,                                     //!< チップ範囲終了

    CLASS_UP = 30000,

    BOOST_STORY = 40010,                                        //!< ストーリー適正アップ
    BOOST_COIN = 40011,                                         //!< コイン落率上昇
    BOOST_STAR = 40012,                                         //!< スター落率上昇

    OMAKE_CAPSULE = 50000,

    TREASURE_CAPSULE = 50100,

    REWARD_RESET = 90000,

};

public enum ITEM_TYPE
{
    NORMAL,         // 通常アイテム
    BOOST,          // ブーストアイテム
    CAPSULE,        // 福引券
    RECOVERY,       // 回復アイテム
    DAYSPACK,       // デイリーパック
    GIFTPACK,       // ギフトパック
};
