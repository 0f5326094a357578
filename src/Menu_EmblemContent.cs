/*
 * Thin wrapper that forwards to Menu_EmblemContentCore.Setup with a fixed click mode and
 * help-popup flag for each use. The profile overloads pass the profile's emblem and image URL.
 * Plain display turns on the help popup with no click action; the open-list form passes the
 * profile window and turns off help; the select form passes the list window with help on; the
 * no-response form turns off both.
 */
using UnityEngine;

// エンブレムコンテンツ
public class Menu_EmblemContent : MonoBehaviour
{
    [SerializeField]
    private Menu_EmblemContentCore m_Core = null;

	public void Setup(T_USER_PROFILE prof){
		Setup(prof.m_Emblem, prof.m_TwitterProfileImageURL);
	}
	public void Setup(int emblem, string imageURL = "")
	{
		// imageURL defaults to an empty string, which Core takes as no image, so the emblem sprite
		// is shown.
		m_Core.Setup(null, emblem, Menu_EmblemContentCore.EClickMode.eNORMAL, true, imageURL, null);
	}

    //============================================================
    /// <summary>
    /// エンブレム一覧リストを選ぶウインドウのリストとして使う
    /// </summary>
    /// <param name="emblem"></param>
    //============================================================
	public void SetupForOpenList(T_USER_PROFILE prof, Menu_Profile_UserGroup_Profile profileWin){
		SetupForOpenList(prof.m_Emblem, prof.m_TwitterProfileImageURL, profileWin);
	}
    public void SetupForOpenList(int emblem, string imageURL, Menu_Profile_UserGroup_Profile profileWin)
    {
        m_Core.Setup(null, emblem, Menu_EmblemContentCore.EClickMode.eOPEN_LIST, false, imageURL, profileWin);
    }

    //============================================================
    /// <summary>
    /// エンブレムを選択する用のリストアイテムとして使う
    /// </summary>
    /// <param name="window"></param>
    /// <param name="emblem"></param>
    //============================================================
	public void SetupForSelectEmblem(Menu_EmblemListWindow window, T_USER_PROFILE prof){
		SetupForSelectEmblem(window, prof.m_Emblem, prof.m_TwitterProfileImageURL);
	}
    public void SetupForSelectEmblem(Menu_EmblemListWindow window, int emblem, string imageURL)
    {
        m_Core.Setup(window, emblem, Menu_EmblemContentCore.EClickMode.eSELECT_EMBLEM, true, imageURL, null);
    }
    public void SetupNoResponse(T_USER_PROFILE prof){
		SetupNoResponse(prof.m_Emblem, prof.m_TwitterProfileImageURL);
	}
    public void SetupNoResponse(int emblem, string imageURL = "")
    {
        m_Core.Setup(null, emblem, Menu_EmblemContentCore.EClickMode.eNORMAL, false, imageURL, null);
    }
}
