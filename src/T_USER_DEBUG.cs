using System;

/// <summary>
/// プレイヤーデバッグ情報
/// </summary>
[Serializable]
public class T_USER_DEBUG
{
    public int m_UserGameSectime;                       // ユーザーがゲームに消費した時間
    /// <summary>
    /// Flag bits refer to data_stats.
    /// </summary>
    public int m_BitFlag;                               // data_stats参照フラグ
}
