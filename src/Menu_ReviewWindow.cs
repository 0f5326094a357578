/*
 * Store review prompt. The review button opens the app's store page and closes the window; the
 * close button only closes it. Both set and save StoreReviewFlag.
 */
using UnityEngine;

public class Menu_ReviewWindow : MonoBehaviour
{
    [SerializeField] private GameObject m_ReviewWindow = null;

    private RequestStoreReview.eCheckType type;

    public void Setup(RequestStoreReview.eCheckType type)
    {
        this.type = type;
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ClickReview()
    {
        // The market: scheme with the app identifier targets this app's page in the Google Play
        // store app.
        string url = "market://details?id=" + Application.identifier;
        // The flag is saved before the app is left, so the setting persists.
        AppPlayerPrefs.StoreReviewFlag = true;
        AppPlayerPrefs.SaveData();
        Application.OpenURL(url);
        m_ReviewWindow.GetComponent<PresetAnimWindow>().ActiveClose(eResSE.SE_OK);
    }

    public void ClickClose()
    {
        m_ReviewWindow.GetComponent<PresetAnimWindow>().ActiveClose(eResSE.SE_WIN_CLOSE);
        AppPlayerPrefs.StoreReviewFlag = true;
        AppPlayerPrefs.SaveData();
    }    
}
