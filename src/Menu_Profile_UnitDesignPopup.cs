/*
 * Popup that shows the sprite passed to Setup on its m_Design image.
 */
using UnityEngine;


public class Menu_Profile_UnitDesignPopup : Menu_PopupWindowBase
{

    [SerializeField]
    private GameObject m_Design;

    public void Setup(int unit_id,Sprite sprite)
    {
        this.m_Design.GetComponent<UnityEngine.UI.Image>().sprite = sprite;
    }
}
