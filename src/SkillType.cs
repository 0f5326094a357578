/// <summary>
/// スキルタイプ
/// </summary>
public enum SkillType
{
    /// <summary>
    /// Zero is what an unassigned SkillType holds, for example in a default SkillDelay._type. Every
    /// other explicit member is a group number times 10000 plus a small offset, so all members of
    /// one group give the same integer quotient by 10000: ATTACK_SWORD is 1000 * 10000 = 10,000,000
    /// and ATTACK_SWORD_RANGE2 is 10,000,200, both quotient 1000.
    /// </summary>
    NONE = 0,

    //--------------------------------
    //!< 通常攻撃
    //--------------------------------

    //! 剣技
    ATTACK_SWORD            = 1000 * 10000,
    /// <summary>
    /// Sword variants step by 100 from the base: RANGE is 10,000,100 and RANGE2 below is
    /// 10,000,200, so a further variant would take +300 to stay in group 1000.
    /// </summary>
    ATTACK_SWORD_RANGE      = 1000 * 10000 + 100,
    /// <summary>
    /// Offsets within a group must stay below 10000, or the value runs into the next group, which
    /// starts at 1001 * 10000.
    /// </summary>
    ATTACK_SWORD_RANGE2     = 1000 * 10000 + 200,

    //! 弓矢
    ATTACK_BOW              = 1001 * 10000,
    /// <summary>
    /// The bow group base is 1001 * 10000 = 10,010,000, and the range form adds 100, giving
    /// 10,010,100.
    /// </summary>
    ATTACK_BOW_RANGE        = 1001 * 10000 + 100,
    /// <summary>
    /// MASTER and SUB nest a second offset on top of the range offset, 100 + 10 = 10,010,110 and
    /// 100 + 20 = 10,010,120, so both sit between RANGE at +100 and RIKKEN at +200.
    /// </summary>
    ATTACK_BOW_RANGE_MASTER = 1001 * 10000 + 100 + 10,
    ATTACK_BOW_RANGE_SUB    = 1001 * 10000 + 100 + 20,
    /// <summary>
    /// RIKKEN and CONFUSION continue the 100 step at +200 and +300, the same step the sword group
    /// uses.
    /// </summary>
    ATTACK_BOW_RIKKEN       = 1001 * 10000 + 200,
    ATTACK_BOW_CONFUSION    = 1001 * 10000 + 300,

    //! 槍
    ATTACK_SPEAR            = 1002 * 10000,
    /// <summary>
    /// Spear has only the base and the +100 range form, 10,020,000 and 10,020,100.
    /// </summary>
    ATTACK_SPEAR_RANGE      = 1002 * 10000 + 100,

    //! 体術
    ATTACK_FIST             = 1004 * 10000,
    /// <summary>
    /// The fist group steps by 1 instead of 100 and is written relative to ATTACK_FIST rather than
    /// repeating the product: BIG is 10,040,001, NOCKBACK 10,040,002 and TAP_FIST 10,040,003.
    /// </summary>
    ATTACK_TAP_FIST_BIG     = ATTACK_FIST + 1,
    ATTACK_TAP_FIST_NOCKBACK = ATTACK_FIST + 2,
    /// <summary>
    /// Changing ATTACK_FIST moves all three derived members with it.
    /// </summary>
    ATTACK_TAP_FIST         = ATTACK_FIST + 3,

    //! 雷
    ATTACK_ELECTRIC_RANGE   = 1010 * 10000,
    /// <summary>
    /// From here the elemental groups invert the weapon pattern: the RANGE member is the bare base,
    /// 10,100,000, and the plain attack is base + 100, 10,100,100.
    /// </summary>
    ATTACK_ELECTRIC         = 1010 * 10000 + 100,
    /// <summary>
    /// ACCUM is RANGE + 1, 10,100,001, placing it between the RANGE base and the plain attack at
    /// +100; each group below that has an ACCUM member repeats this +1 rule.
    /// </summary>
    ATTACK_ACCUM_ELECTRIC   = ATTACK_ELECTRIC_RANGE + 1,

    //! 無属性
    ATTACK_ACHRO_RANGE      = 1011 * 10000,
    /// <summary>
    /// The achromatic plain attack is 10,110,100; its ACCUM partner appears further down, after the
    /// named sub-groups.
    /// </summary>
    ATTACK_ACHRO            = 1011 * 10000 + 100,

    /// <summary>
    /// Named sub-groups stay inside group 1011 by stepping a 1000 offset, from HOLY at 1000 and
    /// KANA at 2000 up to TIAMAT at 7000, and each rebuilds the RANGE, +100 and ACCUM +1 pattern,
    /// so HOLY_RANGE is 10,111,000.
    /// </summary>
    ATTACK_ACHRO_HOLY_RANGE     = 1011 * 10000 + 1000    ,
    /// <summary>
    /// 10,111,100: the sub-group's 1000 offset plus the usual 100 for the plain attack.
    /// </summary>
    ATTACK_ACHRO_HOLY           = 1011 * 10000 + 1000 + 100,
    /// <summary>
    /// Derived from the HOLY range member, not from ATTACK_ACHRO_RANGE, giving 10,111,001.
    /// </summary>
    ATTACK_ACCUM_ACHRO_HOLY     = ATTACK_ACHRO_HOLY_RANGE + 1,

    /// <summary>
    /// The KANA sub-group is at offset 2000: range 10,112,000, attack 10,112,100, ACCUM 10,112,001.
    /// </summary>
    ATTACK_ACHRO_KANA_RANGE     = 1011 * 10000 + 2000    ,
    ATTACK_ACHRO_KANA           = 1011 * 10000 + 2000 + 100,
    ATTACK_ACCUM_ACHRO_KANA   = ATTACK_ACHRO_KANA_RANGE + 1,

    /// <summary>
    /// ELLVERN is at offset 3000: 10,113,000, 10,113,100 and 10,113,001.
    /// </summary>
    ATTACK_ACHRO_ELLVERN_RANGE  = 1011 * 10000 + 3000    ,
    ATTACK_ACHRO_ELLVERN        = 1011 * 10000 + 3000 + 100,
    ATTACK_ACCUM_ACHRO_ELLVERN= ATTACK_ACHRO_ELLVERN_RANGE + 1,

    /// <summary>
    /// EILEEN is at offset 4000: 10,114,000, 10,114,100 and 10,114,001.
    /// </summary>
    ATTACK_ACHRO_EILEEN_RANGE   = 1011 * 10000 + 4000    ,
    ATTACK_ACHRO_EILEEN         = 1011 * 10000 + 4000 + 100,
    ATTACK_ACCUM_ACHRO_EILEEN = ATTACK_ACHRO_EILEEN_RANGE + 1,

    /// <summary>
    /// MIZELL is at offset 5000: 10,115,000, 10,115,100 and 10,115,001.
    /// </summary>
    ATTACK_ACHRO_MIZELL_RANGE   = 1011 * 10000 + 5000    ,
    ATTACK_ACHRO_MIZELL         = 1011 * 10000 + 5000 + 100,
    ATTACK_ACCUM_ACHRO_MIZELL = ATTACK_ACHRO_MIZELL_RANGE + 1,

    /// <summary>
    /// SHINEN is at offset 6000: 10,116,000, 10,116,100 and 10,116,001.
    /// </summary>
    ATTACK_ACHRO_SHINEN_RANGE   = 1011 * 10000 + 6000    ,
    ATTACK_ACHRO_SHINEN         = 1011 * 10000 + 6000 + 100,
    ATTACK_ACCUM_ACHRO_SHINEN = ATTACK_ACHRO_SHINEN_RANGE + 1,

    /// <summary>
    /// TIAMAT at offset 7000 reaches 10,117,100. Sub-group offsets 8000 and 9000 are still free,
    /// while 10000 would give 10,120,000, the value of ATTACK_ICE_RANGE.
    /// </summary>
    ATTACK_ACHRO_TIAMAT_RANGE   = 1011 * 10000 + 7000    ,
    ATTACK_ACHRO_TIAMAT         = 1011 * 10000 + 7000 + 100,
    ATTACK_ACCUM_ACHRO_TIAMAT = ATTACK_ACHRO_TIAMAT_RANGE + 1,

    /// <summary>
    /// It is listed after the sub-groups but computed from ATTACK_ACHRO_RANGE, so its value is
    /// 10,110,001 wherever it sits; explicit values make line order irrelevant in this enum except
    /// for the two implicit members at the end.
    /// </summary>
    ATTACK_ACCUM_ACHRO      = ATTACK_ACHRO_RANGE + 1,

    //! 氷
    ATTACK_ICE_RANGE        = 1012 * 10000,
    /// <summary>
    /// Ice follows the elemental pattern: the base 10,120,000 is the range form and +100 is the
    /// plain attack.
    /// </summary>
    ATTACK_ICE              = 1012 * 10000 + 100,
    /// <summary>
    /// ICE_SMALL takes +200, 10,120,200, a third variant that no other elemental group defines.
    /// </summary>
    ATTACK_ICE_SMALL        = 1012 * 10000 + 200,
    /// <summary>
    /// 10,120,001, which is RANGE + 1 as in the groups above.
    /// </summary>
    ATTACK_ACCUM_ICE        = ATTACK_ICE_RANGE + 1,

    //! 回復
    ATTACK_HEAL_RANGE       = 1013 * 10000,
    /// <summary>
    /// Heal uses the same slots in group 1013: 10,130,000 for range, 10,130,100 for plain, and
    /// 10,130,001 for ACCUM on the next line.
    /// </summary>
    ATTACK_HEAL             = 1013 * 10000 + 100,
    ATTACK_ACCUM_HEAL       = ATTACK_HEAL_RANGE + 1,

    //! 闇
    ATTACK_DARK_RANGE       = 1014 * 10000,
    /// <summary>
    /// The dark group is 1013 + 1 = 1014: plain attack 10,140,100, ACCUM 10,140,001.
    /// </summary>
    ATTACK_DARK             = 1014 * 10000 + 100,
    ATTACK_ACCUM_DARK       = ATTACK_DARK_RANGE + 1,

    //! 炎
    ATTACK_FIRE_RANGE       = 1015 * 10000,
    /// <summary>
    /// The fire group is 1015: plain attack 10,150,100, ACCUM 10,150,001.
    /// </summary>
    ATTACK_FIRE             = 1015 * 10000 + 100,
    ATTACK_ACCUM_FIRE       = ATTACK_FIRE_RANGE + 1,

    //! 炎ビーム
    ATTACK_BEAM_FIRE_RANGE  = 1016 * 10000,
    /// <summary>
    /// The beam fire group 1016 repeats the layout: 10,160,100 and 10,160,001.
    /// </summary>
    ATTACK_BEAM_FIRE        = 1016 * 10000 + 100,
    ATTACK_ACCUM_BEAM_FIRE  = ATTACK_BEAM_FIRE_RANGE + 1,

    //! 氷ビーム
    ATTACK_BEAM_ICE_RANGE   = 1017 * 10000,
    /// <summary>
    /// The beam ice group 1017 gives 10,170,100 and 10,170,001; no member has quotient 1018 or 1019
    /// before ATTACK_BOMB at 1020.
    /// </summary>
    ATTACK_BEAM_ICE         = 1017 * 10000 + 100,
    ATTACK_ACCUM_BEAM_ICE   = ATTACK_BEAM_ICE_RANGE + 1,

    //! ボム
    ATTACK_BOMB             = 1020 * 10000,

    //--------------------------------
    //!< 通常攻撃
    //--------------------------------

    //--------------------------------
    //!< カードタイプ
    //--------------------------------
    //! 回復
    HEALER                  = 1050 * 10000,

    //! 防御
    GUARD                   = 1060 * 10000,

    // 吸い取る
    EF_DRAIN                = 1100 * 10000,

    // 生贄
    EF_SACRIFICE            = 1101 * 10000,
    //--------------------------------
    //!< カードタイプ
    //--------------------------------


    //--------------------------------
    //!< アイテム
    //--------------------------------
    //! 炎攻撃
    ITEM_DAMAGE_FIRE_A      = 5000 * 10000,
    /// <summary>
    /// Item groups start at 5000 * 10000 = 50,000,000. The A form is the bare base and the B form
    /// adds 100, giving 50,000,100.
    /// </summary>
    ITEM_DAMAGE_FIRE_B      = 5000 * 10000 + 100,
    /// <summary>
    /// LANDING_AREA is B + 1, 50,000,101; the ice, dark and lightning item groups repeat this A, B,
    /// B + 1 triple.
    /// </summary>
    ITEM_DAMAGE_FIRE_B_LANDING_AREA      = 5000 * 10000 + 101,

    //! 氷攻撃
    ITEM_DAMAGE_ICE_A      = 5001 * 10000,
    /// <summary>
    /// The ice item group 5001 gives 50,010,000, 50,010,100 and 50,010,101.
    /// </summary>
    ITEM_DAMAGE_ICE_B      = 5001 * 10000 + 100,
    ITEM_DAMAGE_ICE_B_LANDING_AREA      = 5001 * 10000 + 101,

    //! 闇攻撃
    ITEM_DAMAGE_DARK_A      = 5002 * 10000,
    /// <summary>
    /// The dark item group 5002 gives 50,020,000, 50,020,100 and 50,020,101.
    /// </summary>
    ITEM_DAMAGE_DARK_B      = 5002 * 10000 + 100,
    ITEM_DAMAGE_DARK_B_LANDING_AREA      = 5002 * 10000 + 101,

    //! 光攻撃
    ITEM_DAMAGE_LIGHTNING_A      = 5003 * 10000,
    /// <summary>
    /// The lightning item group 5003 has B at 50,030,100 and its landing area at 50,030,101.
    /// </summary>
    ITEM_DAMAGE_LIGHTNING_B      = 5003 * 10000 + 100,
    ITEM_DAMAGE_LIGHTNING_B_LANDING_AREA      = 5003 * 10000 + 101,

    //! 剣攻撃
    ITEM_DAMAGE_SWORD_A     = 5004 * 10000,
    /// <summary>
    /// Sword items have A and B only, 50,040,000 and 50,040,100, with no landing-area member.
    /// </summary>
    ITEM_DAMAGE_SWORD_B     = 5004 * 10000 + 100,

    //! 弓矢攻撃
    ITEM_DAMAGE_BOW_A      = 5005 * 10000,
    /// <summary>
    /// Bow items reuse the MASTER +10 and SUB +20 offsets of ATTACK_BOW_RANGE_MASTER and
    /// ATTACK_BOW_RANGE_SUB, here on the A base: 50,050,010 and 50,050,020.
    /// </summary>
    ITEM_DAMAGE_BOW_A_MASTER      = 5005 * 10000 + 10,
    ITEM_DAMAGE_BOW_A_SUB      = 5005 * 10000 + 20,
    ITEM_DAMAGE_BOW_B      = 5005 * 10000 + 100,
    /// <summary>
    /// On the B form they stack with the 100, giving 50,050,110 for MASTER and 50,050,120 for SUB
    /// below.
    /// </summary>
    ITEM_DAMAGE_BOW_B_MASTER      = 5005 * 10000 + 100 + 10,
    ITEM_DAMAGE_BOW_B_SUB      = 5005 * 10000 + 100 + 20,

    //! 槍攻撃
    ITEM_DAMAGE_SPEAR_A      = 5006 * 10000,
    /// <summary>
    /// Spear items in group 5006 have A at 50,060,000 and B at 50,060,100.
    /// </summary>
    ITEM_DAMAGE_SPEAR_B      = 5006 * 10000 + 100,

    //! 回復攻撃
    ITEM_HEAL_A             = 5007 * 10000,
    /// <summary>
    /// Heal items in group 5007 have B at 50,070,100. The single-value item groups that follow use
    /// only their bases, 5008 through 5012.
    /// </summary>
    ITEM_HEAL_B             = 5007 * 10000 + 100,

    //! 毒攻撃
    ITEM_POISON             = 5008 * 10000,

    //! 闇攻撃
    ITEM_SLEEP              = 5009 * 10000,

    //! 麻痺攻撃
    ITEM_PARALYSIS          = 5010 * 10000,

    //! 混乱攻撃
    ITEM_CONFUSION          = 5011 * 10000,

    //! 移動力アップ
    ITEM_SPEEDUP            = 5012 * 10000,

    //--------------------------------
    //!< アイテム
    //--------------------------------


    //--------------------------------
    //!< スペシャル
    //--------------------------------
    //! キングダイブ
    SPECIAL_DIVE            = 6001 * 10000,

    //! キングハイディング
    SPECIAL_HIDING          = 6002 * 10000,

    //! 攻撃準備
    SPECIAL_APPEAR_ATTACK   = 6006 * 10000,

    //! ユニット死亡ダメージ
    SPECIAL_DEAD_DAMAGE     = 6007 * 10000,

    //! ユニット大バリア発動ダメージ
    SPECIAL_BIG_DAMAGE      = 6008 * 10000,
    //--------------------------------
    //!< スペシャル
    //--------------------------------


    //--------------------------------
    //!< サポートタイプ
    //--------------------------------
    //! サポートエフェクト 攻撃力
    EF_SUPPORT_ATTACK_AURA  = 7000 * 10000,

    //! サポートエフェクト 回復
    EF_SUPPORT_HEAL_AURA    = 7001 * 10000,

    //! サポートエフェクト 光線
    EF_SUPPORT_RAYS_AURA    = 7002 * 10000,

    //! サポートエフェクト 毒
    EF_SUPPORT_POISON_AURA  = 7003 * 10000,
    //--------------------------------
    //!< サポートタイプ
    //--------------------------------

    //--------------------------------
    //!< 状態異常以外のエフェクト
    //--------------------------------
    // 突撃エフェクト
    EF_RUSH_AURA            = 8000 * 10000 + 0,

    //! ダッシュエフェクト
    EF_DASH_AURA            = 8000 * 10000 + 1,

    //! タップスキル突撃エフェクト
    EF_TAPSKILL_RUSH_AURA   = 8000 * 10000 + 2,

    //! 魔属性：氷エフェクト
    EF_MAGICTYPE_ICE_AURA       = 8100 * 10000 + 0,

    //! 魔属性：炎エフェクト
    EF_MAGICTYPE_FLAME_AURA     = 8101 * 10000 + 0,

    //! 魔属性：闇エフェクト
    EF_MAGICTYPE_DARKNESS_AURA  = 8102 * 10000 + 0,

    //! 魔属性：雷エフェクト
    EF_MAGICTYPE_THUNDER_AURA   = 8103 * 10000 + 0,

    //! 反射壁エフェクト
    EF_MIRROR_AURA          = 8200 * 10000 + 0,

    //! ボスエフェクト
    EF_BOSS_AURA                = 8200 * 10000 + 1,

    //! 魔法発射
    EF_ROOT_MISSILE_AURA        = 8200 * 10000 + 2,
    /// <summary>
    /// Group 8200 holds several effects told apart only by offsets 0 to 5: mirror is 0, boss 1,
    /// missile aura 2, this damage 3 (82,000,003), and the next pair 4 and 5. A new member here
    /// must avoid offsets 0 to 5.
    /// </summary>
    EF_ROOT_MISSILE_DAMAGE      = 8200 * 10000 + 3,

    //! 千本
    EF_PIZFER_MISSILE_AURA     = 8200 * 10000 + 4,
    /// <summary>
    /// 82,000,005, the highest offset taken in group 8200.
    /// </summary>
    EF_PIZFER_MISSILE_DAMAGE     = 8200 * 10000 + 5,

    //! フレアエフェクト
    EF_FLARE_AURA           = 8300 * 10000 + 1,
    /// <summary>
    /// Flare effects start at offset 1, and 8300 * 10000 + 0 itself, 83,000,000, is not assigned to
    /// any member; the bomb is 83,000,002.
    /// </summary>
    EF_FLARE_BOMB           = 8300 * 10000 + 2,
    //--------------------------------
    //!< 状態異常以外のエフェクト
    //--------------------------------

    //--------------------------------
    //!< ターゲットマーク
    //--------------------------------
    EF_TARGET_MARK          = 8900 * 10000 + 1,
    //--------------------------------
    //!< ターゲットマーク
    //--------------------------------

    //--------------------------------
    //!< タップスキル
    //--------------------------------
    //! 炎属性ダメージ
    EF_TAP_SKILL_FLAME_DAMAGE   = 9000 * 10000 + 100,

    //! 氷属性ダメージ
    EF_TAP_SKILL_ICE_DAMAGE     = 9000 * 10000 + 101,

    //! 闇属性ダメージ
    EF_TAP_SKILL_DARKNESS_DAMAGE    = 9000 * 10000 + 102,

    //! 雷属性ダメージ
    EF_TAP_SKILL_THUNDER_DAMAGE     = 9000 * 10000 + 103,

    //! 無属性ダメージ
    EF_TAP_SKILL_ACHRO_DAMAGE   = 9000 * 10000 + 104,

    //! フレア属性ダメージ
    EF_TAP_SKILL_FLARE         = 9000 * 10000 + 105,

    //! 雷撃
    EF_TAP_SKILL_DIE_DAR_WAVE      = 9000 * 10000 + 106,

    //! ハヤブサ斬り
    EF_TAP_SKILL_ZANTETSU_KEN     = 9000 * 10000 + 107,

    //! ボム
    EF_TAP_SKILL_BOMB     = 9000 * 10000 + 108,

    //! かまいたち
    EF_TAP_SKILL_KAMAITACHI = 9000 * 10000 + 109,

    //! 炎属性縦切り
    EF_TAP_SKILL_FLAME_VERTICAL_DAMAGE = 9000 * 10000 + 110,

    //! 氷属性縦切り
    EF_TAP_SKILL_ICE_VERTICAL_DAMAGE = 9000 * 10000 + 111,

    //! 闇属性縦切り
    EF_TAP_SKILL_DARKNESS_VERTICAL_DAMAGE = 9000 * 10000 + 112,

    //! 雷属性縦切り
    EF_TAP_SKILL_THUNDER_VERTICAL_DAMAGE = 9000 * 10000 + 113,

    //! 無属性縦切り
    EF_TAP_SKILL_ACHRO_VERTICAL_DAMAGE = 9000 * 10000 + 114,

    //! 炎属性球
    EF_TAP_SKILL_FIREBALL = 9000 * 10000 + 115,
    /// <summary>
    /// ACCUM_FIREBALL keeps the FIREBALL offset 115 but moves to group 9010, 90,100,115 against
    /// 90,000,115, so the two share the remainder 115 when divided by 10000 and differ only in the
    /// quotient.
    /// </summary>
    EF_TAP_SKILL_ACCUM_FIREBALL = 9010 * 10000 + 115,

    //! 弓矢スピードダウン
    EF_TAP_SKILL_BOW_AND_SPEEDDOWN      = 9000 * 10000 + 116,

    //! 大剣回転攻撃
    EF_TAP_SKILL_BOOMERANG      = 9000 * 10000 + 117,

    //! 弓矢貫通ダメージ
    EF_TAP_SKILL_BOW_THROUGH    = 9000 * 10000 + 118,

    //! 弓矢ショットガン
    EF_TAP_SKILL_BOW_SHOTGUN    = 9000 * 10000 + 119,

    //! 域氷属性ダメージ
    EF_TAP_SKILL_ICE_RANGE = 9000 * 10000 + 120,

    //! 域闇属性ダメージ
    EF_TAP_SKILL_DARK_RANGE = 9000 * 10000 + 121,

    //! 雷数属性ダメージ
    EF_TAP_SKILL_ELECTRIC_RANGE = 9000 * 10000 + 122,

    //! 弓矢ダメージ
    EF_TAP_SKILL_BOW_RANGE = 9000 * 10000 + 123,

    //! ゼロ闇属性ダメージ
    EF_TAP_SKILL_ZERO_DARK_RANGE = 9000 * 10000 + 124,

    //! ノックバック攻撃力ダウン
    EF_TAP_SKILL_NOCKBACK_ATTACK_POWER_DOWN     = 9000 * 10000 + 126,

    //! ノックバック移動速度ダウン
    EF_TAP_SKILL_NOCKBACK_MOVE_SPEED_DOWN     = 9000 * 10000 + 127,

    //! ノックバック攻撃速度ダウン
    EF_TAP_SKILL_NOCKBACK_ATTACK_SPEED_DOWN     = 9000 * 10000 + 128,

    //! ノックバック攻撃
    EF_TAP_SKILL_NOCKBACK_ATTACK     = 9000 * 10000 + 129,

    //! 体術のタップスキル
    EF_TAP_SKILL_ACHRO_DAMAGE2 = 9000 * 10000 + 131,

    // 弓貫通の攻撃 CBT１
    EF_TAP_SKILL_BOW_THROUGH_CBT1 = 9000 * 10000 + 134,

    // 弓貫通の攻撃 CBT2
    EF_TAP_SKILL_BOW_THROUGH_CBT2 = 9000 * 10000 + 135,

    // 弓貫通の攻撃 CBT3
    EF_TAP_SKILL_BOW_THROUGH_CBT3 = 9000 * 10000 + 136,

    // 弓貫通の攻撃 CBT4
    EF_TAP_SKILL_BOW_THROUGH_CBT4 = 9000 * 10000 + 137,

    // 円形の攻撃 両手剣用
    EF_TAP_SKILL_CIRCLE_ATTACK1 = 9000 * 10000 + 138,

    // 円形の攻撃 両手槍用
    EF_TAP_SKILL_CIRCLE_ATTACK2 = 9000 * 10000 + 139,

    // 遠距離の攻撃 弓
    EF_TAP_SKILL_DISTANT_ATTACK = 9000 * 10000 + 140,
    /// <summary>
    /// This follows the same pairing as the fireball: SUB keeps offset 140 in group 9010,
    /// 90,100,140 against 90,000,140 for EF_TAP_SKILL_DISTANT_ATTACK.
    /// </summary>
    EF_TAP_SKILL_DISTANT_ATTACK_SUB = 9010 * 10000 + 140,

    // 自分の周囲範囲の攻撃 体術
    EF_TAP_SKILL_SELFAROUND_ATTACK = 9000 * 10000 + 141,

    // 円形の攻撃 杖用
    EF_TAP_SKILL_CIRCLE_ATTACK3 = 9000 * 10000 + 142,

    // 敵をノックバックさせる攻撃
    EF_TAP_SKILL_ATTACK_AND_NOCKBACK = 9000 * 10000 + 143,

    //ノックバック付き突進
    EF_TAP_SKILL_DASH_ATTACK = 9000 * 10000 + 144,

    // ノックバック
    EF_TAP_SKILL_SKEWER = 9000 * 10000 + 145,

    // 貫通ダメージ
    EF_TAP_SKILL_BOW_THROUGH2 = 9000 * 10000 + 146,

    //! 五龍攻撃
    EF_TAP_SKILL_FIVE_DRAGON_ATTACK        = 9001 * 10000 + 2900,
    /// <summary>
    /// The dragon members sit in group 9001 at offsets 2901 to 2905, one above the
    /// FIVE_DRAGON_ATTACK base at 2900, so DRAGON1 is 90,012,901.
    /// </summary>
    EF_TAP_SKILL_DRAGON1        = 9001 * 10000 + 2901,
    EF_TAP_SKILL_DRAGON2        = 9001 * 10000 + 2902,
    EF_TAP_SKILL_DRAGON3        = 9001 * 10000 + 2903,
    EF_TAP_SKILL_DRAGON4        = 9001 * 10000 + 2904,
    /// <summary>
    /// DRAGON5 is 90,012,905, and offsets 2906 to 2999 are free before EF_TAP_SKILL_DIE_DAR_WAVE2
    /// at 3000.
    /// </summary>
    EF_TAP_SKILL_DRAGON5        = 9001 * 10000 + 2905,

    //! 雷撃２
    EF_TAP_SKILL_DIE_DAR_WAVE2      = 9001 * 10000 + 3000,
    /// <summary>
    /// The wave2 variants add 1 and 2 to the 3000 offset, MASTER 90,013,001 and SUB 90,013,002, a
    /// +1/+2 step unlike the +10/+20 used by the bow MASTER and SUB members.
    /// </summary>
    EF_TAP_SKILL_DIE_DAR_WAVE2_MASTER      = 9001 * 10000 + 3000 + 1,
    EF_TAP_SKILL_DIE_DAR_WAVE2_SUB      = 9001 * 10000 + 3000 + 2,

    //! 槍１０００突きダメージ
    EF_TAP_SKILL_NEEDLE_DAMAGE        = 9001 * 10000 + 3300,

    //! 槍１０００突きダメージ
    EF_TAP_SKILL_NEEDLE_DAMAGE_DUMMY  = 9001 * 10000 + 3301,

    // 攻撃力アップエリア
    EF_TAP_SKILL_ATTACK_POWERUP_AREA = 9000 * 10000 + 200,

    //! 属性攻撃力アップ
    EF_TAP_SKILL_MAGIC_ATTR_POWERUP = 9000 * 10000 + 201,

    //! 攻撃力アップ
    EF_TAP_SKILL_ATTACK_POWERUP = 9000 * 10000 + 302,

    //! 身代わり
    EF_TAP_SKILL_SUBSTITUTION = 9000 * 10000 + 304,
    
    //! 防御力アップ
    EF_TAP_SKILL_DEFENSE_POWERUP = 9000 * 10000 + 305,
    
    //! 回避率アップ
    EF_TAP_SKILL_AVOIDANCE = 9000 * 10000 + 306,

    //! アイテムダメージダウン
    EF_TAP_SKILL_ITEM_DAMAGE_DOWN = 9000 * 10000 + 307,

    //! 男性ダメージダウン
    EF_TAP_SKILL_MAN_DAMAGE = 9000 * 10000 + 308,

    //! 女性ダメージダウン
    EF_TAP_SKILL_WOMAN_DAMAGE = 9000 * 10000 + 309,

    //! 人ダメージダウン
    EF_TAP_SKILL_HUMAN_DAMAGE = 9000 * 10000 + 310,

    //! 龍ダメージダウン
    EF_TAP_SKILL_DRAGON_DAMAGE = 9000 * 10000 + 311,

    //! ケモダメージダウン
    EF_TAP_SKILL_FURRY_DAMMAGE = 9000 * 10000 + 312,

    //! 獣ダメージダウン
    EF_TAP_SKILL_BEAST_DAMMAGE = 9000 * 10000 + 313,

    //! 岩石ダメージダウン
    EF_TAP_SKILL_ROCK_DAMMAGE = 9000 * 10000 + 314,

    //! リザードダメージダウン
    EF_TAP_SKILL_LIZARD_DAMMAGE = 9000 * 10000 + 315,

    //! エイリアンダメージダウン
    EF_TAP_SKILL_ALIEN_DAMMAGE = 9000 * 10000 + 316,

    // アタックスピードアップ（範囲）
    EF_TAP_SKILL_ATTACK_SPEEDUP_RANGE = 9000 * 10000 + 318,

    // 移動速度アップ（範囲）
    EF_TAP_SKILL_MOVE_SPEEDUP_RANGE = 9000 * 10000 + 320,

    //! 麻痺
    EF_TAP_SKILL_PARALYSIS = 9000 * 10000 + 400,

    //! 毒
    EF_TAP_SKILL_POISON = 9000 * 10000 + 401,

    //! 眠り
    EF_TAP_SKILL_SLEEP = 9000 * 10000 + 402,

    //! 混乱
    EF_TAP_SKILL_CONFUSION = 9000 * 10000 + 403,

    //! 混乱後の攻撃
    EF_TAP_SKILL_CONFUSION_ATTACK = 9000 * 10000 + 404,
    /// <summary>
    /// It reuses offset 404 of EF_TAP_SKILL_CONFUSION_ATTACK but in group 9001, 90,010,404 against
    /// 90,000,404; group 9001 mixes such reused offsets with the larger 2900 to 3301 ones.
    /// </summary>
    EF_TAP_SKILL_ATTACK_BOW_CONFUSION = 9001 * 10000 + 404,

    //! 移動速度ダウン
    EF_TAP_SKILL_MOVE_SPEEDDOWN = 9000 * 10000 + 405,

    //! 石化
    EF_TAP_SKILL_STONE = 9000 * 10000 + 406,

    //! 回復
    EF_TAP_SKILL_HEAL = 9000 * 10000 + 407,

    //! コスト消費
    EF_TAP_SKILL_COST = 9000 * 10000 + 408,

    //! 異常効果の継続：麻痺
    EF_TAP_SKILL_PARALYSIS2 = 9000 * 10000 + 411,

    //! 異常効果の継続：毒
    EF_TAP_SKILL_POISON2 = 9000 * 10000 + 412,

    //! 異常効果の継続：眠り
    EF_TAP_SKILL_SLEEP2 = 9000 * 10000 + 413,

    //! 異常効果の継続：混乱
    EF_TAP_SKILL_CONFUSION2 = 9000 * 10000 + 414,

    //! 異常効果の継続：眠り３
    EF_TAP_SKILL_SLEEP3 = 9000 * 10000 + 415,

    //! 炎属性付与
    EF_TAP_SKILL_FLAME_GRANT   = 9000 * 10000 + 500,

    //! 氷属性付与
    EF_TAP_SKILL_ICE_GRANT     = 9000 * 10000 + 501,

    //! 闇属性付与
    EF_TAP_SKILL_DARKNESS_GRANT    = 9000 * 10000 + 502,

    //! 雷属性付与
    EF_TAP_SKILL_THUNDER_GRANT     = 9000 * 10000 + 503,

    //! 毒クリア
    EF_TAP_SKILL_POISON_CLEAR = 9000 * 10000 + 600,

    //! 混乱クリア
    EF_TAP_SKILL_CONFUSION_CLEAR = 9000 * 10000 + 601,

    //! 眠りクリア
    EF_TAP_SKILL_SLEEP_CLEAR = 9000 * 10000 + 602,

    //! 麻痺クリア
    EF_TAP_SKILL_PARALYSIS_CLEAR = 9000 * 10000 + 603,

    //! 分裂
    EF_TAP_SKILL_DIVISION = 9000 * 10000 + 700,

    //! 反撃攻撃
    EF_TAP_SKILL_COUNTER_ATTACK = 9000 * 10000 + 701,

    //! 吸い取る
    EF_TAP_SKILL_DRAIN = 9000 * 10000 + 702,

    //! 追加ダメージ
    EF_TAP_SKILL_ADDDAMAGE = 9000 * 10000 + 703,

    //! 自殺特攻
    EF_TAP_SKILL_SUICIDE = 9000 * 10000 + 704,

    //! 炎属性反撃
    EF_TAP_SKILL_FLAME_COUNTER = 9000 * 10000 + 705,

    //! 氷属性反撃
    EF_TAP_SKILL_ICE_COUNTER = 9000 * 10000 + 706,

    //! 闇属性反撃
    EF_TAP_SKILL_DARKNESS_COUNTER = 9000 * 10000 + 707,

    //! 雷属性反撃
    EF_TAP_SKILL_THUNDER_COUNTER = 9000 * 10000 + 708,

    //! 無属性反撃
    EF_TAP_SKILL_ACHRO_COUNTER = 9000 * 10000 + 709,

    //! 属性攻撃力アップ
    EF_TAP_SKILL_MAGIC_ATTR_NONE = 9000 * 10000 + 710,

    //! 特殊移動を開始
    EF_TAP_SKILL_DIVE            = 9000 * 10000 + 711,

    //! キング追加攻撃
    EF_TAP_SKILL_KING_FOLLOW_ATTACK = 9000 * 10000 + 713,

    //! ユニット変化
    EF_TAP_SKILL_UNIT_TRANSFORM = 9000 * 10000 + 714,

    //! ブーメラン返しの追加攻撃
    EF_TAP_SKILL_RETURN_FOLLOW_ATTACK = 9000 * 10000 + 718,

    //! ジャンプ攻撃
    EF_TAP_SKILL_JUMP_ATTACK = 9000 * 10000 + 719,

    //! ジャンプ攻撃
    EF_TAP_SKILL_JUMP_ATTACK2 = 9000 * 10000 + 723,

    // タップスキル範囲内のユニットが突撃
    EF_TAP_SKILL_SLASH_RUSH     =   9000 * 10000+   729,

    // 防御力アップエリア
    EF_TAP_SKILL_DEFENCE_POWERUP_AREA =   9000 * 10000+   730,

    //--------------------------------
    //!< タップスキル
    //--------------------------------

    //--------------------------------
    //!< 状態異常エフェクト
    //--------------------------------
    //! 混乱エフェクト
    EF_STATE_CONFUSION      = 10000 * 10000 + 0,

    //! 麻痺エフェクト
    EF_STATE_PARALYSIS      = 10001 * 10000 + 0,

    //! 毒エフェクト
    EF_STATE_POISON         = 10002 * 10000 + 0,

    //! 闇エフェクト
    EF_STATE_SLEEP          = 10004 * 10000 + 0,

    //! 氷結エフェクト
    EF_STATE_FREEZE         = 10005 * 10000 + 0,

    //! 無敵エフェクト
    EF_STATE_INVINCIBLE     = 10007 * 10000 + 0,

    //! 移動速度アップエフェクト
    EF_STATE_SPEEDUP_A      = 10008 * 10000 + 0,
    /// <summary>
    /// Speed-up effects come in three tiers at offsets 0, 1 and 2 of group 10008: A is 100,080,000,
    /// B 100,080,001 and C 100,080,002.
    /// </summary>
    EF_STATE_SPEEDUP_B      = 10008 * 10000 + 1,
    EF_STATE_SPEEDUP_C      = 10008 * 10000 + 2,

    //! 移動速度ダウンエフェクト
    EF_STATE_SPEEDDOWN      = 10009 * 10000 + 0,

    //! 攻撃速度アップエフェクト
    EF_STATE_ATTACK_SPEEDUP_A  = 10010 * 10000 + 0,
    /// <summary>
    /// Attack speed-up tiers follow the same 0, 1, 2 offsets in group 10010, so B is 100,100,001.
    /// </summary>
    EF_STATE_ATTACK_SPEEDUP_B  = 10010 * 10000 + 1,
    EF_STATE_ATTACK_SPEEDUP_C  = 10010 * 10000 + 2,

    //! 攻撃速度ダウン
    EF_STATE_ATTACK_SPEEDDOWN = 10011 * 10000 + 0,

    //! 攻撃力アップ
    EF_STATE_ATTACK_POWERUP_A   = 10012 * 10000 + 0,
    /// <summary>
    /// Attack power-up tiers are in group 10012: B is 100,120,001 and C is 100,120,002.
    /// </summary>
    EF_STATE_ATTACK_POWERUP_B   = 10012 * 10000 + 1,
    EF_STATE_ATTACK_POWERUP_C   = 10012 * 10000 + 2,

    //! 攻撃力ダウン
    EF_STATE_ATTACK_POWERDOWN   = 10013 * 10000 + 0,

    //! 防御力アップ
    EF_STATE_DEFENSE_POWERUP_A  = 10014 * 10000 + 0,
    /// <summary>
    /// Defense power-up tiers are in group 10014: B is 100,140,001 and C, on the next line, is
    /// 100,140,002.
    /// </summary>
    EF_STATE_DEFENSE_POWERUP_B  = 10014 * 10000 + 1,
    EF_STATE_DEFENSE_POWERUP_C  = 10014 * 10000 + 2,
    //--------------------------------
    //!< 状態異常エフェクト
    //--------------------------------

    //--------------------------------
    //!< エリアエフェクト
    //--------------------------------
    //! エリア外の体力減少エフェクト
    EF_STATE_RANGE_BASE_DOWN = 11000 * 10000 + 0,

    //! エリア内の体力回復エフェクト
    EF_STATE_RANGE_BASE_UP = 11001 * 10000 + 0,

    //! エリア外に出た行動不能エフェクト
    EF_STATE_RANGE_CONFUSION = 12000 * 10000 + 0,

    //! エリア外に出た麻痺エフェクト
    EF_STATE_RANGE_PARALYSIS = 12001 * 10000 + 0,

    //! エリア外に出た毒エフェクト
    EF_STATE_RANGE_POISON = 12002 * 10000 + 0,

    //! エリア内に入り攻撃力アップエフェクト
    EF_STATE_RANGE_POWERUP = 12003 * 10000 + 0,

    //! エリア外に出た眠りエフェクト
    EF_STATE_RANGE_SLEEP = 12004 * 10000 + 0,

    //! エリア外に出たスロウエフェクト
    EF_STATE_RANGE_SLOW = 12005 * 10000 + 0,

    //! エリア外に出た石化エフェクト
    EF_STATE_RANGE_STONE = 12006 * 10000 + 0,

    //! エリア外に出たダメージアップエフェクト
    EF_STATE_RANGE_DAMAGE = 12007 * 10000 + 0,

    //! エリア外に出た挑発エフェクト
    EF_STATE_RANGE_PROVOCATION = 12008 * 10000 + 0,

    //! エリア外に出た移動速度ダウン
    EF_STATE_RANGE_SPEEDDOWN = 12009 * 10000 + 0,
    //--------------------------------
    //!< エリアエフェクト
    //--------------------------------

    //--------------------------------
    //!< ラインビームエフェクト
    //--------------------------------
    //! 回復ライン
    EF_HEAL_CIRCLE          = 20000 * 10000 + 0,

    //! 攻撃力アップライン
    EF_POWERUP_CIRCLE       = 20001 * 10000 + 0,

    //! 攻撃対象ハートライン
    EF_HATE_LINE            = 20002 * 10000 + 0,

    //! タップスキル複数スキル使用ライン
    EF_TAP_SKILL_LINE       = 20003 * 10000 + 0,
    //--------------------------------
    //!< ラインビームエフェクト
    //--------------------------------

    //--------------------------------
    //!< 城歯車
    //--------------------------------
    //! 城歯車ビーム
    EF_GIMMICK_BEAM                 = 50000 * 10000 + 0,

    //! 城歯車巻き上げ
    EF_GIMMICK_WIND_UP              = 50001 * 10000 + 0,

    //! 城歯車巻き戻し
    EF_GIMMICK_WIND_DOWN            = 50001 * 10000 + 1,
    //--------------------------------
    //!< 城歯車
    //--------------------------------

    //--------------------------------
    //!< 海骸城
    //--------------------------------
    //! 海骸城鉄球配置ビーム
    GIMMICK_IRON_BALL_TARGET             = 50002 * 10000 + 0,

    //! 海骸城鉄球
    GIMMICK_IRON_BALL                    = 50002 * 10000 + 1,

    //! 海骸城ギミックA
    GIMMICK_IRON_BALL_TIMING_A           = 50003 * 10000 + 0,
    /// <summary>
    /// Each iron-ball gimmick pairs a TIMING member at offset 0 with an EXP member at offset 1 of
    /// its own group, here 500,030,000 and 500,030,001; groups 50003 to 50007 hold A to E in order.
    /// </summary>
    GIMMICK_IRON_BALL_A_EXP              = 50003 * 10000 + 1,

    //! 海骸城ギミックB
    GIMMICK_IRON_BALL_TIMING_B           = 50004 * 10000 + 0,
    /// <summary>
    /// The B pair is in group 50004, with EXP at 500,040,001.
    /// </summary>
    GIMMICK_IRON_BALL_B_EXP              = 50004 * 10000 + 1,

    //! 海骸城ギミックC
    GIMMICK_IRON_BALL_TIMING_C           = 50005 * 10000 + 0,
    /// <summary>
    /// The C pair is in group 50005, with EXP at 500,050,001.
    /// </summary>
    GIMMICK_IRON_BALL_C_EXP              = 50005 * 10000 + 1,

    //! 海骸城ギミックD
    GIMMICK_IRON_BALL_TIMING_D           = 50006 * 10000 + 0,
    /// <summary>
    /// The D pair has EXP at 500,060,001.
    /// </summary>
    GIMMICK_IRON_BALL_D_EXP              = 50006 * 10000 + 1,

    //! 海骸城ギミックE
    GIMMICK_IRON_BALL_TIMING_E           = 50007 * 10000 + 0,
    /// <summary>
    /// The E pair is the last of the iron-ball groups, with EXP at 500,070,001.
    /// </summary>
    GIMMICK_IRON_BALL_E_EXP              = 50007 * 10000 + 1,

    //--------------------------------
    //!< 海骸城
    //--------------------------------

    //--------------------------------
    //!< 針衝城
    //--------------------------------
    //! 針衝城 床ダメージ A
    EF_GIMMICK_FLOOR_DAMAGE_A       = 50010 * 10000 + 0,

    //! 針衝城 床ダメージ B
    EF_GIMMICK_FLOOR_DAMAGE_B       = 50011 * 10000 + 0,

    //! 針衝城 床ダメージ C
    EF_GIMMICK_FLOOR_DAMAGE_C       = 50012 * 10000 + 0,

    //! 針衝城 床ダメージ D
    EF_GIMMICK_FLOOR_DAMAGE_D       = 50013 * 10000 + 0,
    //--------------------------------
    //!< 針衝城
    //--------------------------------

    //! SKILL_TYPEの処理終了
    SKILL_LAST,
    /// <summary>
    /// SKILL_LAST has no initializer, so it is one more than the member just above it, 50013 *
    /// 10000 + 1 = 500,130,001, and SECOND_SKILL_LAST is 500,130,002. Both exceed every other
    /// member only while EF_GIMMICK_FLOOR_DAMAGE_D stays last and largest, and adding an explicit
    /// member right above SKILL_LAST moves both. Groups up to 214748 fit in int; a product past
    /// int.MaxValue is a compile-time error.
    /// </summary>
    SECOND_SKILL_LAST,
};
