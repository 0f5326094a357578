/*
 * Describes one action button on a timeline entry: its type, whether it is enabled, its label key
 * and its text.
 */
using UnityEngine;



public class TIME_LINE_BUTTON {
    public enum eType : int {
        NONE = 0,
        TOURNAMENT_ENTRY,
        SHOPGIFT_RECEIVE,
        ITEM_REQUEST_DONATION,
        BATTLE_RECEIVE,
        FRIEND_OK, // `フレンド申請をOKしますか？`
        COMEBACK_RECEIVE,
        ITEM_REQUEST_RECEIVE,
        FRIEND_NG, // `フレンド申請をキャンセルしますか？`
    }
    public eType m_Type = eType.NONE;
    public bool m_Enable;
    public string m_Label = "";
    public string m_Text = "";

    public void LabelFromType() {
        // The key carries the type's number in two digits; BATTLE_RECEIVE (4) gives
        // "btnFriend_TimeLine_02_04".
        m_Label = string.Format( "btnFriend_TimeLine_02_{0:D2}", (int)m_Type );
    }
}
