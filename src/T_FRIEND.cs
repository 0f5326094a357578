using System;
using UnityEngine;

//=================================================================
// フレンドテーブル
[Serializable]
public class T_FRIEND
{
	public enum eStatus
	{
		NONE,					// 関係無し
		/// <summary>
		/// Pending and applying are mirror states: the sender sees pending, the receiver applying.
		/// </summary>
		PENDING,				// 自分から申請中
		APPLYING,				// 相手から申請中
		FRIEND,					// フレンド
	}

	public int m_UserID;		// ユーザー ID
	public int m_ToUserID;		// 対象ユーザー ID
	public eStatus m_Status;
	public int m_Favorite;				// お気に入りフラグ
	public const int FAVORITE_OFF = 0;
	public const int FAVORITE_ON = 1;
	public int m_Comeback;				// 復帰プレゼントフラグ
	public int m_Itimacy;				// 親密度
	public string m_LinkDatetime;		// フレンド化日時
	public string m_UpdateDatetime;		// 更新日時
}
