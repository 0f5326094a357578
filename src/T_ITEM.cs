using System;

/// <summary>
/// アイテムを保持する
/// </summary>
[Serializable]
public class T_ITEM
{
    public int m_ItemID;                                // アイテム識別ID

    public int m_Num;                                   // アイテム数
    /// <summary>
    /// Kept as text; the empty default is what an item with no expiry carries.
    /// </summary>
    public string m_ExpireDatetime = "";                // 期限
}
