using System;

/// <summary>
/// ユーザーデータ：ユーザー情報テーブル
/// </summary>
[Serializable]
public class T_USER_PROFILE
{
    // ゲーム状況（フレンドの m_GameState）。2, 10, 11 are display codes of the friend list
    public const int GAME_STATE_DICONNECT = 0;          // 切断
    public const int GAME_STATE_WAIT = 1;               // 待機中
    public const int GAME_STATE_BATTLE = 3;             // 対戦中

    public int m_UserID;                                // ログインユーザーID

    public string m_DisplayName = "";                   // 表示名
    public int m_Language;                              // 言語設定
    public string m_MainUnitIDJson = "";                // 近衛隊
    /// <summary>
    /// Three slots by default; JsonToArray replaces the array only when JSON is present, so its
    /// length can differ.
    /// </summary>
    public int[] m_MainUnitID = new int[3];

    public int m_Emblem;                                // 紋章
    public int m_DeckSelected;                          // 現在選択中デッキ
    public int m_TotalArenaPoint;				        // 累計勝利数
    public int m_Donation_Num;                          // 累計アイテム募金数
    public string m_DonationDatetime = "";              // アイテム募金日時
    public string m_PresentDatetime = "";               // アイテム募金日時
    /// <summary>
    /// Bits mix detail flags and a per-page news count, so changes must keep both parts.
    /// </summary>
    public uint m_NewsFlag;                             // NEWS更新フラグ	※頭９ビットは明細情報、１２ビットそのページのニュース数
    public int m_TutorialFlag;                          // チュートリアルフラグ		シナリオ確認
    public int m_OneshotTutorialFlag;                   // 1回きりチュートリアルフラグ		データ確認
	public int m_DeveloperID;                           // サポート用ID
	public string m_TwitterProfileImageURL = "";

    public void JsonToArray()
    {
        // Empty JSON keeps the default three zero slots.
        if (!string.IsNullOrEmpty(m_MainUnitIDJson))
        {
            m_MainUnitID = JsonHelper.ArryFromJson<int>(m_MainUnitIDJson);
        }
    }
}
