using System;
using UnityEngine;


/// <summary>
/// 受け取った対象の詳細情報
/// </summary>
[Serializable]
public class T_PRESENT
{
    public int m_PresentID;                         // プレゼント識別ID（ PK ）

    /// <summary>
    /// Compared as a raw int; the listed values are the only states named.
    /// </summary>
    public int m_PresentStatus;                     // プレゼントステータス（ 未開封...0 / 返却済...1 / 受取済...2  ）

    // 'プレゼントを贈った'理由
    public int m_ReferenceId;                       // プレゼントを贈った根拠（ 1=tb_x.ID / 3=M_EVENTS.ID（コラボイベント）/ 5=tb_friend:プレゼント送ったフレンドID ]
    public int m_ReasonVariation;                   // プレゼントを贈った根拠に対しての追加情報（ 1=達成の種類 / 3=未使用 / 5=メールタイトル ）

    public string m_StartDatetime;                  // プレゼント有効開始日時
    public string m_EndDatetime;                    // プレゼント有効終了日時
    public string m_UpdateDatetime;					// データベース登録日時（データベース側で自動作成する）

    // プレゼントによる配布品
    public eApplyType[] m_ApplyTypeArray;           // 配布品ジャンル（ 未使用...0 / ユニット...1 / 装備...2 / アイテム...3 / スキル...4 ）
    public int[] m_ApplyIDArray;                    // 配布品アイテムID（ 引換ID ）
    public int[] m_ApplyNumArray;                   // 配布品数

    public string m_ApplyTypeJson = "";
    public string m_ApplyIDJson = "";
    public string m_ApplyNumJson = "";

    public void JsonToArray()
    {
        // The three arrays are parallel: entry i of type, ID and number together describe one
        // distributed item.
        m_ApplyTypeArray  = JsonHelper.ArryFromJson<eApplyType>(m_ApplyTypeJson);
        m_ApplyIDArray   = JsonHelper.ArryFromJson<int>(m_ApplyIDJson);
        m_ApplyNumArray  = JsonHelper.ArryFromJson<int>(m_ApplyNumJson);
    }
}
