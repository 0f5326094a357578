/*
 * Timeline entries record one user action with its target, group and extra values, and map that
 * action to category bits for filtering. TIME_LINE_GROUP pairs a leading entry with related
 * entries and decides, for a given user, whether a reply exists. TIME_LINE_DATA places a group at
 * a position. Category bits are indexed by eCategoryFlag order, so reordering that enum changes
 * every mask.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[Serializable]
public class T_TIME_LINE
{
    public enum eAction
    {
        NONE = 0,

        HIGH_TOUCH = 10,                // ハイタッチ（状態変移）
        CHAT_POST = 20,                 // チャット（状態変移）

        FRIEND_APPLYING = 100,          // フレンド申請
        FRIEND_OK = 101,                // フレンド承認
        
        BATTLE_REQUEST = 200,           // 対戦発信
        BATTLE_RECEIVE = 201,           // 対戦受信
        BATTLE_RESULT = 202,            // 対戦終了

        TOURNAMENT_OPEN = 300,          // トーナメント開始
        TOURNAMENT_CLOSE = 301,         // トーナメント終了
        TOURNAMENT_ENTRY = 302,         // トーナメント参加

        SHOPGIFT_SEND = 400,            // ギフト送信
        SHOPGIFT_RECEIVE = 401,         // ギフト受取
        
        ITEM_REQUEST_START = 500,       // アイテムリクエスト開始
        ITEM_DONATION = 501,            // アイテム募金
        ITEM_REQUEST_END = 502,         // アイテムリクエスト完了

        COMEBACK_REQUEST = 600,         // 久しぶりの発信
        COMEBACK_LOGIN = 601,           // 久しぶりのログイン
        COMEBACK_RECEIVE = 602,         // 久しぶりの受取

        TWITTER_CONECT = 700,           // Twitter認証
        TWITTER_POST = 701,             // Twitter発信

        YOUTUBE_CONECT = 800,           // Youtube認証

        INVITE_POST = 900,              // 招待発信
        INVITE_OK = 901,                // 招待完了

		END,
	}

    public int m_AutoID;

    public int m_UserID;              // チャットが変更したユーザー
	public eAction m_Action;           // チャットに記録した動作
    public string m_Datetime = "";    // チャットした日時
    public int m_ToUserID;            // 移動先　チャットの送り先
	public int m_GroupID;             // 集合グループ
    public int m_ReID;                // 発行先

	public string m_String = "";      // 動作に付随する基本文字列
	public int m_Value = 0;           // 動作に付随する基本数値
	public int m_Reference = 0;       // 動作に付随する参照情報

    /// <summary>
    /// Members are bit positions 0 to 5, used by GetCategoryBitFlag and IsCategoryCheck.
    /// </summary>
    public enum eCategoryFlag
    {
        FRIEND,
        TOURNAMENT,
        GIFT,
        PRESENT,
        BATTLE,
        RECEIVE
    }

    /// <summary>動作の集計カテゴリを判定</summary>
    public bool IsCategoryCheck(eCategoryFlag category)
    {
        // BATTLE is 4, so the flag is 16; a BATTLE_RESULT entry sets 16 and matches.
        uint flag = (uint)(1 << (int)category);
        return ((GetCategoryBitFlag() & flag) != 0);
    }

    /// <summary>動作の集計カテゴリを取得</summary>
    public uint GetCategoryBitFlag()
    {
        uint bit = 0;
        // Actions not listed leave the mask 0 and match no category. These include HIGH_TOUCH,
        // CHAT_POST, COMEBACK_REQUEST, COMEBACK_RECEIVE, the Twitter and YouTube actions, NONE and
        // END.
        switch(m_Action)
        {
            case T_TIME_LINE.eAction.FRIEND_APPLYING: // フレンド申請
            case T_TIME_LINE.eAction.FRIEND_OK:       // フレンド承認
                bit |= (1 << (int)eCategoryFlag.FRIEND);
                break;
            case T_TIME_LINE.eAction.BATTLE_REQUEST:  // 対戦発信
            case T_TIME_LINE.eAction.BATTLE_RECEIVE:  // 対戦受信
            case T_TIME_LINE.eAction.BATTLE_RESULT:   // 対戦終了
                bit |= (1 << (int)eCategoryFlag.BATTLE);
                break;
            case T_TIME_LINE.eAction.TOURNAMENT_OPEN:  // トーナメント開始
            case T_TIME_LINE.eAction.TOURNAMENT_CLOSE: // トーナメント終了
            case T_TIME_LINE.eAction.TOURNAMENT_ENTRY: // トーナメント参加
                bit |= (1 << (int)eCategoryFlag.TOURNAMENT);
                break;
            // Sending a gift sets GIFT and RECEIVE, giving 4 | 32 = 36; receiving a gift sets only
            // GIFT.
            case T_TIME_LINE.eAction.SHOPGIFT_SEND: // ギフト送信
                bit |= (1 << (int)eCategoryFlag.GIFT);
                bit |= (1 << (int)eCategoryFlag.RECEIVE);
                break;
            case T_TIME_LINE.eAction.SHOPGIFT_RECEIVE:  // ギフト受取
                bit |= (1 << (int)eCategoryFlag.GIFT);
                break;
            case T_TIME_LINE.eAction.ITEM_REQUEST_START: // アイテムリクエスト開始
            case T_TIME_LINE.eAction.ITEM_REQUEST_END:   // アイテムリクエスト完了
                bit |= (1 << (int)eCategoryFlag.PRESENT);
                break; 
            // Donations count as both PRESENT and RECEIVE, while the start and end of an item
            // request count only as PRESENT.
            case T_TIME_LINE.eAction.ITEM_DONATION:      // アイテム募金
                bit |= (1 << (int)eCategoryFlag.PRESENT);
                bit |= (1 << (int)eCategoryFlag.RECEIVE);
                break;
            case T_TIME_LINE.eAction.COMEBACK_LOGIN:     // 久しぶりのログイン
                bit |= (1 << (int)eCategoryFlag.RECEIVE);
                break;
            case T_TIME_LINE.eAction.INVITE_POST:        // 招待発信
            case T_TIME_LINE.eAction.INVITE_OK:          // 招待完了
                bit |= (1 << (int)eCategoryFlag.RECEIVE);
                break;
        }
        return bit;
    }

    public T_TIME_LINE Clone()
    {
        return Util.DeepCopy(this);
    }
}

public class TIME_LINE_GROUP
{
    public enum eRecive
    {
        NONE,       // セリフなし
        OK,         // セリフあり
        UNKNOWN,    // 不明
        NG          // 未受け取り
    }

    public T_TIME_LINE m_TimeLine;
	public List<T_TIME_LINE> m_List;
	public bool m_Button;
	public bool m_MyRecive;

    /// <summary>
    /// Checks run in order. A leading entry with group ID 0 gives NONE. The local user gets OK only
    /// when m_MyRecive is set, else NONE. Another user gets OK if any listed entry is theirs, NONE
    /// if any listed entry has group ID 0, and UNKNOWN otherwise, including when m_List is null. NG
    /// is never returned here, and m_TimeLine must be set.
    /// </summary>
    public eRecive IsRecive(int user_id)
    {
        if (m_TimeLine.m_GroupID == 0)
        {
			return eRecive.NONE;
		}

		if (user_id == AppManager.UserData.m_UserID)
		{
			if (m_MyRecive)
			{
				return eRecive.OK;
			}
			return eRecive.NONE;
		}

		if (m_List != null)
		{
			// A match by user ID wins over a group-0 entry in the list.
			if (m_List.Find(x => x.m_UserID == user_id) != null)
			{
				return eRecive.OK;
			}
			if (m_List.Find(x => x.m_GroupID == 0) != null)
			{
				return eRecive.NONE;
			}
		}
		return eRecive.UNKNOWN;
	}
}

/// <summary>
/// タイムラインはフレンドページに配置された時間情報のリストから成る。
/// </summary>
public class TIME_LINE_DATA
{
	/// <summary>
	/// Position of this entry. GetTimeLine returns the group's leading entry and needs m_Group to
	/// be set.
	/// </summary>
	public Vector3 m_Pos;
    public TIME_LINE_GROUP m_Group;

    public T_TIME_LINE GetTimeLine()
    {
        return m_Group.m_TimeLine;
    }
}
