/// <summary>
/// Turns one JSON payload of master tables into the shared lookup singletons. The base constructor
/// is given the name M_MASTER_BOOT. When ResponseJson receives the text, JsonUtility fills the
/// public list fields whose names match the JSON keys. Each list is then handed to the InitList of
/// its matching singleton. Renaming a field breaks the match with its JSON key, and that table is
/// then not loaded.
/// </summary>
public class M_MASTER_BOOT : DB_TASK_TEMPLATE
{
    public System.Collections.Generic.List<CMS_SYSTEM> CMS_SYSTEM;
    public System.Collections.Generic.List<M_MESSAGE_MULTI> M_MESSAGE_UI;
    public System.Collections.Generic.List<M_UNIT_PARAM> M_UNIT_PARAM;
    public System.Collections.Generic.List<M_UNIT_PTN_STATUS> M_UNIT_PTN_STATUS;
    public System.Collections.Generic.List<M_COMPATIBILITY> M_COMPATIBILITY_FEATURE;
    public System.Collections.Generic.List<M_COMPATIBILITY> M_COMPATIBILITY_FEATURE_TAP;
    public System.Collections.Generic.List<M_COMPATIBILITY> M_COMPATIBILITY_UNIT;
    public System.Collections.Generic.List<M_CLASS> M_CLASS;
    public System.Collections.Generic.List<M_STEP_PTN> M_STEP_PTN;
    public System.Collections.Generic.List<M_STAGE> M_STAGE;
    public System.Collections.Generic.List<M_ARENA_BATTLE> M_ARENA_BATTLE;
    public System.Collections.Generic.List<M_STORY_BATTLE> M_STORY_BATTLE;
    public System.Collections.Generic.List<M_TAC_NAME> M_TAC_NAME;
    public System.Collections.Generic.List<M_EMBLEM> M_EMBLEM;
    public System.Collections.Generic.List<M_ITEM> M_ITEM;
    public System.Collections.Generic.List<M_ITEM_REWARD> M_ITEM_REWARD;
    public System.Collections.Generic.List<M_SHOP> M_SHOP;

    public M_MASTER_BOOT() : base("M_MASTER_BOOT")
    {
    }

    public override void ResponseJson(string json)
    {
        // FromJsonOverwrite fills fields in place on this object, so a list whose key is missing
        // from the JSON keeps its earlier value and is passed on as it stands.
        UnityEngine.JsonUtility.FromJsonOverwrite(json, this);

        CMS_SYSTEM_DICT.Instance.InitList(this.CMS_SYSTEM);
        // UI messages go to the UI instance of the message dictionary rather than to an Instance
        // property.
        M_MESSAGE_MULTI_DICT.UI      .InitList(M_MESSAGE_UI);
        M_UNIT_PARAM_DICT   .Instance.InitList(this.M_UNIT_PARAM);
        M_UNIT_PTN_STATUS_LIST.Instance.InitList(this.M_UNIT_PTN_STATUS);
        // The three compatibility lists share the type M_COMPATIBILITY and are passed together in
        // one call to a single dictionary.
        M_COMPATIBILITY_DICT.Instance.InitList(M_COMPATIBILITY_FEATURE, M_COMPATIBILITY_FEATURE_TAP, M_COMPATIBILITY_UNIT);
        M_CLASS_LIST        .Instance.InitList(this.M_CLASS);
        M_STEP_PTN_LIST     .Instance.InitList(this.M_STEP_PTN);
        M_STAGE_LIST        .Instance.InitList(this.M_STAGE);
        M_ARENA_BATTLE_LIST .Instance.InitList(this.M_ARENA_BATTLE);
        M_STORY_BATTLE_LIST .Instance.InitList(this.M_STORY_BATTLE);
        M_TAC_NAME_LIST     .Instance.InitList(this.M_TAC_NAME);
        M_EMBLEM_LIST       .Instance.InitList(this.M_EMBLEM);
        M_ITEM_DICT         .Instance.InitList(this.M_ITEM);
        M_ITEM_REWARD_DICT  .Instance.InitList(this.M_ITEM_REWARD);
        M_SHOP_MONEY_LIST   .Instance.InitList(this.M_SHOP);
    }
}
