/*
 * Popup for choosing a battle chat stamp. Awake makes the popup's own image transparent and loads
 * frames for up to eight buttons named chat_stamp_01 to chat_stamp_08. A click closes the popup
 * and forwards the stamp number to the battle scene.
 */
using UnityEngine;
using UnityEngine.UI;


//////////////////////////////////////////////////////////////////////////////////////
//
//  [ Battle_StampPopup ] 
//      バトル中のチャットスタンプ選択ポップアップ
//
//
public class Battle_StampPopup : Menu_PopupWindowBase
{
    public delegate void OkClick();
    private OkClick m_OkClick;


    protected override void Awake()
    {
        base.Awake();

        Image comp = GetComponent<Image>();
        if ( comp != null )
        {
            //中央のスペースを透明に
            comp.color = new Color(255/255f, 249/255f, 226/255f, 0/255f);
        }

        //チャットスタンプの画像のセット
        for ( int i = 1; i <= 8; ++i )
        {
            // Missing buttons are skipped; each found button shows its first frame as a still
            // image.
            Transform trans = m_Window.transform.Find(string.Format("chat_stamp_{0:D2}", i));
            if (trans != null)
            {
                Sprite[] sprites = AppManager.Resource.LoadStampAnims(i);
                trans.GetComponent<Sprites_Anim>().SetSprites(sprites);
                if (0 < sprites.Length)
                {
                    trans.GetComponent<Image>().sprite = sprites[0];
                }
            }
        }
    }

    public void ClickChatStamp( int no )
    {
        AnimClose(eResSE.SE_CLICK);

        // The number is forwarded only while a battle scene exists.
        if (SingletonSceneBase<Scene_Battle>.IsInstance())
        {
            SingletonSceneBase<Scene_Battle>.Instance.PushChatStamp(no);
        }
    }
}
