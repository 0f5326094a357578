/*
 * Shows a popup of preset chat messages for a friend and reports the chosen message number through
 * a callback. Setup must run once before use: it clones a template button eight times, names each
 * clone with its message number, stacks them and resizes the window to fit. Open sets the target
 * name and the callback. Click_Btn reads the number back from the pressed button's name, calls the
 * callback once, clears it and closes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/**
 *  フレンドへのチャット.
 */
public class Menu_FriendPop_ChatMenu : MonoBehaviour
{
    [SerializeField]
    Menu_FriendWindow           m_MenuFriendWindow;

    [SerializeField]
    PresetAnimWindow            m_PresetAnimWindow;

    [SerializeField]
    Menu_FriendPop_SubMenu      m_PopSubMenu;

    [SerializeField]
    GameObject m_BtnTemplate;

    [SerializeField]
    Text        m_TargetName;

    private System.Action<int>	    m_MessageAction;        // OKの時のデリゲート.

    /**
     *  セットアップ.
     */
    public void Setup() {
        RectTransform rt = m_PresetAnimWindow.GetComponent<RectTransform>();

        Vector2	size = rt.sizeDelta;
        const int Message_Max = 8;

        for( int i=0 ; i<Message_Max ; i++ ) {
            GameObject btn = Util.CreateInstance( m_BtnTemplate );
            // Message numbers run from 1 to 8. The number becomes the button name, which Click_Btn
            // parses, and it also selects the text key, for example mesFriend_TimeLine_Chat_03.
            int messageIndex = i + 1;
            btn.name = messageIndex.ToString();
            btn.transform.SetParent( m_BtnTemplate.transform.parent , false );
            // Buttons are placed 115 units apart going down: y = 0, -115, and so on to -805 for
            // the eighth.
            btn.transform.localPosition = new Vector3( 0.0f , (float)( -115 * i ) , 0.0f );
            btn.SetActive( true );

            Util.GetComponentFirst<Text>( btn ).text = M_MESSAGE_MULTI_DICT.GetText( string.Format( "mesFriend_TimeLine_Chat_{0:D2}", messageIndex ) );
        }

        // テンプレートは非表示にしておく.
        m_BtnTemplate.SetActive( false );

        // The height grows by 115 for each button after the first: 320 + 115 × 7 = 1125.
        size.y = 320 + 115 * ( Message_Max - 1 );
        m_PresetAnimWindow.GetComponent<RectTransform>().sizeDelta = size;
    }

    public void Open( string dispName , System.Action<int> act ) {
        m_TargetName.text = dispName;

        m_MessageAction = act;

        this.gameObject.SetActive( true );

        m_PresetAnimWindow.SetRoot( this.gameObject );
        m_PresetAnimWindow.ReStart();
    }

    /**
     *  ボタンを押した時の挙動.
     */
    public void Click_Btn( BaseEventData eventData ) {
        var go = ( ( PointerEventData )eventData ).pointerPress;
        Debug.Log( go.name );

        // This works only because Setup named each clone with its message number; a pressed object
        // with any other name makes int.Parse throw.
        int messageIndex = int.Parse( go.name );    // オブジェクトの名前に数字が入っている.
        m_MessageAction.Invoke( messageIndex );

        // The callback is cleared after a single use, so Open has to set it again before the next
        // pick.
        m_MessageAction = null;

        m_PresetAnimWindow.ActiveClose( eResSE.SE_SELECT_SIMPLE );
    }

    /**
     *  クローズ押下.
     */
    public void Click_Close() {
        m_MessageAction = null;

        m_PresetAnimWindow.ActiveClose( eResSE.SE_WIN_CLOSE );
    }
}
