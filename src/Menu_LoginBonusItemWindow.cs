/*
 * Fills one reward slot of the login bonus card. It builds an M_REWARD_APPLY from an apply ID, a
 * count and a type, and hands it to the Battle_ResultRewardContent found from this object; taps,
 * end and reuse requests are passed on to the same component. Menu_LoginBonusCommon calls
 * SetItemData to show the slot, SetTap on taps, End to close it and SetReUse before refilling.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu_LoginBonusItemWindow : MonoBehaviour
{
    [SerializeField] private Text m_ItemName;

    /// <summary>
    /// Latches the first tap so it reaches the reward content once. SetItemData clears it.
    /// </summary>
    private bool m_IsTap = false;
    
    

    void Start()
    {

    }


    /// <summary>
    /// アイテム情報WindowにM_GIFT_REWARDをセットして表示.
    /// </summary>
    /// <param name="reward"></param>
    public void SetItemData(M_GIFT_REWARD reward)
    {
        SetItemData(reward.m_ApplyID, reward.m_ApplyNum, reward.m_ApplyType);
    }

    public void SetItemData(int itemId, int num, eApplyType type)
    {
        // realId keeps the original ID, because itemId is replaced by 500 for every type other
        // than ITEM, and 500 then selects the unit path below.
        int realId = itemId;
        if (type == eApplyType.ITEM)
        {
            M_ITEM m_item = M_ITEM_DICT.Instance.Find(itemId);
            m_ItemName.text = m_item.GetName();
        }
        else
        {
            itemId = 500;//ユニットは500でステータスを表示.
        }

        Battle_ResultRewardContent content = Util.GetComponentFirst<Battle_ResultRewardContent>(this.gameObject);

        M_REWARD_APPLY reward = new M_REWARD_APPLY();                               //作成.

        reward.m_ApplyID = itemId;                                                  //ID.
        reward.m_ApplyNum = num;                                                    //数.
        reward.m_ApplyType = type;                                                  //アイテムタイプ.

        reward.m_BindData = new M_BIND_DATA();                                      //M_BIND_DATAを生成.
        // For units, the bound data holds the unit parameters and the player's owned unit, both
        // found by the original ID, and the name comes from the unit.
        if (itemId == 500)//ユニット
        {
            reward.m_BindData.m_M_UNIT_PARAM = M_UNIT_PARAM_DICT.Instance.Find(realId);   //ユニットのIDで探す.
            reward.m_BindData.m_T_UNIT = AppManager.GameData.FindHaveUnitID(realId);      //ユニットを探して、所持している分割コア検索出来るようにする.

            m_ItemName.text = reward.m_BindData.m_M_UNIT_PARAM.GetName();
        }
        else
        {
            reward.m_BindData.m_M_ITEM = M_ITEM_DICT.Instance.Find(itemId); //値段、補充値、アイコンなど取得用.
        }

        content.gameObject.SetActive(true);

        content.Setup(reward, 0.0f, 1, true, false);

        m_IsTap = false;
    }

    /// <summary>
    /// リザルト部品初期化.
    /// </summary>
    public void End(int state)
    {
        Battle_ResultRewardContent content = Util.GetComponentFirst<Battle_ResultRewardContent>(this.gameObject);
        content.Out(state);//通常終了(スキップの場合は2で即終了.
        content.ResetState();
    }

    public bool IsEndAnimationEnd()
    {
        Battle_ResultRewardContent content = Util.GetComponentFirst<Battle_ResultRewardContent>(this.gameObject);
        return content.IsReady();
    }

    /// <summary>
    /// これをTrueにできたらリザルト部品終了できます
    /// </summary>
    /// <param name="tap"> タップ状態 </param>
    public void SetTap( bool tap )
    {
        // Only a true tap on a window that has not yet received one is passed on.
        if (tap && !m_IsTap)
        {
            Util.GetComponentFirst<Battle_ResultRewardContent>(this.gameObject).Tap(tap);
            m_IsTap = true;
        }
    }

    /// <summary>
    /// 再設定モードを起動
    /// </summary>
    public void SetReUse()
    {
        Battle_ResultRewardContent content = Util.GetComponentFirst<Battle_ResultRewardContent>(this.gameObject);
        content.SetReUse();

        content.Out(0);
    }
}
