/*
 * Wraps a received present with its reason messages and sender profile, and builds the reason
 * texts by filling the message templates. JsonToArray forwards to m_T_PRESENT and must run before
 * its apply arrays are read.
 */
using System;
using UnityEngine;

/// <summary>
/// 受け取ったプレゼントの詳細データ構造
/// </summary>
[Serializable]
public class PRESENT_DATA
{
    // プレゼント
    public T_PRESENT m_T_PRESENT;           // プレゼント情報

    public M_MESSAGE_MULTI m_REASON_TITLE;  // 根拠ー＞プレゼントの理由（送り側のページから見た理由）
    public M_MESSAGE_MULTI m_REASON_COMMENT;

    public T_USER_PROFILE m_T_USER_PROFILE; // プレゼントを贈ったフレンドのプロフィール

    public void JsonToArray()
    {
        m_T_PRESENT.JsonToArray();
    }

    private string MakeReason_Text(string str)
    {
        // Only texts containing "{0" are formatted. Others, including a template with only {1},
        // come back unchanged. {1} always receives m_ReasonVariation.
        if (0 <= str.IndexOf("{0"))
        {
            // A real sender (non-null profile, non-zero ID) fills {0} with its display name;
            // otherwise {0} gets m_ReferenceId.
            if (m_T_USER_PROFILE!=null && m_T_USER_PROFILE.m_UserID != 0)
            {
                str = string.Format(str, m_T_USER_PROFILE.m_DisplayName, m_T_PRESENT.m_ReasonVariation);
            }
            else
            {
                str = string.Format(str, m_T_PRESENT.m_ReferenceId, m_T_PRESENT.m_ReasonVariation);
            }              
        }
        return str;
    }

    // プレゼントの理由（送り側のページから見た理由）
    public string GetReasonTitle_Text()
    {
        string text = "";
        if (m_REASON_TITLE != null)
        {
            text = m_REASON_TITLE.GetText();
        }
        return MakeReason_Text(text);
    }

    // プレゼントの理由（詳細）
    public string GetReasonComment_Text()
    {
        string text = "";
        if (m_REASON_COMMENT != null)
        {
            text = m_REASON_COMMENT.GetText();
        }
        return MakeReason_Text(text);
    }
}
