/*
 * Reward result popup for presents, built on the battle reward window. Open sets the title and
 * clears the reason line. DrawList or SetupPresent then fill in the reason text and pass the
 * rewards to the base window's list or full layout.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Menu_PresentGetWindow : Battle_ResultRewardWindow
{
    // 内容
    [SerializeField]
    private GameObject m_ReasonText;//テキスト

    public void Open()
    {

        SetupWindow("mesPresent_Title");
        m_ReasonText.GetComponent<Text>().text = "";
    }

    public void DrawList(List<M_REWARD_APPLY> _rewardList, string strReason)
    {
        m_ReasonText.GetComponent<Text>().text = strReason;// テキストセットする

        SetupList(_rewardList);

    }

    public void SetupPresent(List<M_REWARD_APPLY> _rewardList,string logoLabel, string strReason)
    {
        m_ReasonText.GetComponent<Text>().text = strReason;  // テキストセットする
        // 表示.
        SetupAll(_rewardList, logoLabel);
    }
}
