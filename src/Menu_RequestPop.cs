/*
 * Confirmation popup for an item request. Open fills in the item display and a message with the
 * request count, stores the action to run on OK, and replays the window's open animation. Each
 * button closes the window with its own sound effect, and only OK runs the stored action.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu_RequestPop : MonoBehaviour
{

    [SerializeField] private Menu_RequestWindow m_Menu_RequestWindow = null;
    [SerializeField] private PresetAnimWindow m_PresetAnimWindow = null;
    [SerializeField] private Menu_IconCommon m_IconCommon = null;
    [SerializeField] private GameObject m_IconInfo = null;

    [SerializeField] private Text m_Text = null;

    private System.Action m_OkAct;

    public void Open(System.Action okAct, M_ITEM itemParam)
    {
        m_OkAct = okAct;

        int req = Menu_RequestContent.SetItemInfoCommon(m_IconCommon, m_IconInfo, itemParam);

        m_Text.text = string.Format(M_MESSAGE_MULTI_DICT.GetText("mesFriend_ItemRequest_01_03"), req);

        gameObject.SetActive(true);
        m_PresetAnimWindow.SetRoot(gameObject);
        m_PresetAnimWindow.ReStart();
    }

    public void Click_Ok()
    {
        // Open must have been called first, because the action is only set there.
        m_OkAct();
        m_PresetAnimWindow.ActiveClose(eResSE.SE_OK);
    }

    public void Click_Cancel()
    {
        m_PresetAnimWindow.ActiveClose(eResSE.SE_CANCEL);
    }

    public void Click_Close()
    {
        m_PresetAnimWindow.ActiveClose(eResSE.SE_WIN_CLOSE);
    }
}
