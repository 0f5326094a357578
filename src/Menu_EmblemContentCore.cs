/*
 * Shows one emblem and reacts to taps according to its click mode. Setup stores the list window,
 * emblem id, mode and profile window, then shows either a downloaded image or the emblem sprite.
 * It enables the button animation for every mode except eNORMAL, and either gives the emblem to
 * the help popup or disables it. Click opens the emblem picker for the profile window in
 * eOPEN_LIST mode, or reports the choice to the list window in eSELECT_EMBLEM mode. ClickDrag
 * passes a drag in select mode on to the list's scroll view.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

// エンブレムコンテンツ
public class Menu_EmblemContentCore : MonoBehaviour
{
	public enum EClickMode
	{
		eNORMAL,
        eOPEN_LIST,
        eSELECT_EMBLEM,
    }

	[SerializeField]
	private GameObject m_NormalEmblem;
	[SerializeField]
	private GameObject m_NormalImage;

	[SerializeField]
	private GameObject m_TwitterEmblem;
	[SerializeField]
	private GameObject m_TwitterImage;

    private Menu_EmblemListWindow m_Window;
	private int				m_Emblem;
	private EClickMode		m_ClickMode;

    private Menu_Profile_UserGroup_Profile m_ProfileWin;

    //============================================================
    /// <summary>
    /// 
    /// </summary>
    /// <param name="emblem"></param>
    /// <param name="isHelpWindow">エンブレム説明のポップアップを表示できるかどうか</param>
    //============================================================
    public void Setup(Menu_EmblemListWindow window, int emblem, EClickMode clickMode, bool isHelpWindow, string imageURL, Menu_Profile_UserGroup_Profile profileWin)
    {
        m_Window = window;
		m_Emblem = emblem;
		m_ClickMode = clickMode;
        m_ProfileWin = profileWin;

		Sprite sprite = AppManager.Resource.LoadEmblemIcon(m_Emblem);

		// Emblem id 200000 with a non-empty URL requests the 200x200 downloaded image; any other
		// id, or an empty URL, shows the emblem sprite loaded above.
		if(m_Emblem == 200000 && imageURL != ""){
			m_NormalEmblem.SetActive(false);
			m_TwitterEmblem.SetActive(true);

			Image_DownloderToMaterial downloader = m_TwitterImage.GetComponent<Image_DownloderToMaterial>();
			downloader.Request200x200(imageURL);
		}else{
			m_NormalEmblem.SetActive(true);
			m_TwitterEmblem.SetActive(false);
			m_NormalImage.GetComponent<Image>().sprite = sprite;
		}

        // Only eNORMAL leaves the button animation off, which matches Click doing nothing in that
        // mode.
        GetComponent<PresetAnimButton>().enabled = (m_ClickMode != EClickMode.eNORMAL);

        if ( isHelpWindow ){
			GetComponent<PresetHelpWindow>().SetEmblemMessage(m_Emblem);
		} else {
			GetComponent<PresetHelpWindow>().enabled = false;
		}
	}

	private bool IsParentMask()
	{
		for(Transform parent = gameObject.transform.parent; parent != null; parent = parent.parent){
			if(parent.gameObject.GetComponent<Mask>() != null){
				return true;
			}
		}
		return false;
	}

    public void Click()
    {
		// eNORMAL falls through both branches, so a tap does nothing.
		if(m_ClickMode == EClickMode.eOPEN_LIST){
			AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);

			Scene_MenuCube scene_MenuCube = SingletonSceneBase<Scene_MenuCube>.Instance;
			scene_MenuCube.PopEmblem(m_ProfileWin);
		}
		else if(m_ClickMode == EClickMode.eSELECT_EMBLEM){
            if (m_Window != null){
                m_Window.ClickEmblem(m_Emblem, gameObject);
            }
        }
    }

	public void ClickDrag( BaseEventData data )
	{
		if(m_ClickMode != EClickMode.eSELECT_EMBLEM){
			return;
		}
		PointerEventData tmpEventData = data as PointerEventData;
		// Pointing pointerDrag at the scroll view and sending it OnBeginDrag lets a drag that
		// starts on an emblem scroll the list.
		tmpEventData.pointerDrag = m_Window.m_ScrollView;
		ExecuteEvents.Execute<IBeginDragHandler>(tmpEventData.pointerDrag, tmpEventData, (handler, eventData) => handler.OnBeginDrag((PointerEventData)eventData));
	}
}
