/*
 * Base for popup windows built around a PresetAnimWindow on m_Window. Most public members just
 * forward to that component, so they need m_Window set. Awake tints the backdrop image, ties the
 * animator to this object with a short open wait, and registers an Android back handler with
 * AppManager. OnDestroy removes that handler by the same game object. A back press closes the
 * popup only after its open animation ends and while no mask block is on; subclasses can change
 * this by overriding AndroidBack, ClickClose or ClickCancel.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu_PopupWindowBase : MonoBehaviour
{
	[SerializeField]
	protected GameObject m_Window;



    /// <summary>
    /// Loads the named prefab through the resource manager, parents it under parent with that
    /// layer, and places it at the local origin.
    /// </summary>
    public static GameObject CreatePrefab(GameObject parent, string prefabName)
    {
        GameObject makeObj = AppManager.Resource.Scene_Prefab(prefabName);
        Util.SetParentAndLayer(makeObj, parent);
        
        makeObj.transform.localPosition = Vector3.zero;
        return makeObj;
    }

    protected virtual void Awake()
    {
        Image image = GetComponent<Image>();
        if (image != null)
        {
            // Warm backdrop at 55% alpha; SetBackColor can later swap the RGB while keeping this
            // alpha.
            image.color = new Color(1.0f, 0.9764705882352941f, 0.8862745098039216f, 0.55f);
        }

        if (m_Window!=null)
        {
            m_Window.GetComponent<PresetAnimWindow>().SetRoot(gameObject);
            m_Window.GetComponent<PresetAnimWindow>().SetOpenWait(0.05f);
        }
        if (SingletonMonoBehaviour<AppManager>.IsInstance())
        {
            SingletonMonoBehaviour<AppManager>.Instance.PushAndroidBackFunc(new AndroidBackFunc(gameObject, AndroidBackCallback));
        }
    }

    protected void SetBackColor( Color set_col )
    {
        Image image = GetComponent<Image>();
        if (image != null)
        {
            // Only RGB is copied, so the existing alpha survives: passing black turns the default
            // backdrop black at 0.55 alpha.
            Color col = image.color;
            col.r = set_col.r;
            col.g = set_col.g;
            col.b = set_col.b;
            image.color = col;
        }
    }

    void OnDestroy()
    {
        if (SingletonMonoBehaviour<AppManager>.IsInstance())
        {
            SingletonMonoBehaviour<AppManager>.Instance.PopAndroidBackFunc(gameObject);
        }
    }
    
    /// <summary>
    /// Returns true when the back press was consumed; a popup that is still opening returns false
    /// without calling AndroidBack.
    /// </summary>
    private bool AndroidBackCallback()
    {
        // 開いてます！
        if(IsOpenEnd() && AndroidBack() )
        {
            return true;
        }
        return false;
    }

    protected virtual bool AndroidBack()
    {
        // マスクブロック中はブロックします。
        if (IsMaskBlock())
        {
            return false;
        }

        ClickClose();
        return true;
    }

    public virtual void SlideClose(int move)
    {
        m_Window.GetComponent<PresetAnimWindow>().SlideClose(eResSE.SE_WIN_CLOSE, move);
    }

    public void AnimClose(eResSE se = eResSE.SE_NUM)
    {
        m_Window.GetComponent<PresetAnimWindow>().AnimClose(se);
    }

    public virtual void ClickClose()
    {
        AnimClose(eResSE.SE_WIN_CLOSE);
    }

    public virtual void ClickCancel()
    {
        AnimClose(eResSE.SE_CANCEL);
    }

    public bool IsOpenEnd()
    {
        return m_Window.GetComponent<PresetAnimWindow>().IsOpenEnd();
    }

    public void TaskBlock(bool enable = true)
    {
        m_Window.GetComponent<PresetAnimWindow>().SetTaskBlock(enable);
    }

    public void SetOpenWait(float opeWait)
    {
        m_Window.GetComponent<PresetAnimWindow>().SetOpenWait(opeWait);
    }

    public void SetForceBlock(bool enable)
    {
        m_Window.GetComponent<PresetAnimWindow>().SetForceBlock(enable);
    }
    public void SetTaskWait(bool enable)
    {
        m_Window.GetComponent<PresetAnimWindow>().SetTaskWait(enable);
    }

    public bool IsForceBlock()
    {
        return m_Window.GetComponent<PresetAnimWindow>().IsForceBlock();
    }

    public void MaskBlock(bool value)
    {
        m_Window.GetComponent<PresetAnimWindow>().MaskBlock(value);
    }

    public bool IsMaskBlock()
    {
        return m_Window.GetComponent<PresetAnimWindow>().IsMaskBlock();
    }
    public virtual void RefreshParameters()
    {
    }
}
