/*
 * Requests a transfer ID and password from the server and shows them in a popup.
 * SERVER_TASK_TRANSFORM calls the UserProfile API in transfer mode and copies matching JSON fields
 * onto itself. Menu_TransferPopup starts that task from either button, masks input while it runs
 * and polls it in Update.
 */
using UnityEngine;
using UnityEngine.UI;

public class SERVER_TASK_TRANSFORM : AppServerTask
{
    public string       m_TransferID;

    public string       m_TransferPass;

    public SERVER_TASK_TRANSFORM() : base("UserProfile")
    {
        SetParam(AppConfigParam.MODE, "m_Transfer");
    }

    public override void ResponseJson(string json)
    {
        // FromJsonOverwrite fills m_TransferID and m_TransferPass by field name; fields absent
        // from the JSON keep their values.
        JsonUtility.FromJsonOverwrite(json, this);
    }
}

public class Menu_TransferPopup : Menu_PopupWindowBase
{
    [SerializeField]
    CanvasGroup[] m_CanvasGroup = new CanvasGroup[2]; // "入力",  "引き継ぎ"

    [SerializeField]
    Text m_TransferID;

    [SerializeField]
    Text m_TransferPass;

    private SERVER_TASK_TRANSFORM m_Task;

    /// <summary>
    /// Index of the visible canvas group; it starts at 0, so Start shows the first group and hides
    /// the rest.
    /// </summary>
    int m_GroupDispNo;

    void Start()
    {
        for (int i = 0; i < m_CanvasGroup.Length; i++)
        {
            if (i == m_GroupDispNo)
            {
                m_CanvasGroup[i].gameObject.SetActive(true);
                m_CanvasGroup[i].alpha = 1.0f;
                m_CanvasGroup[i].blocksRaycasts = true;

            }
            else
            {
                m_CanvasGroup[i].gameObject.SetActive(false);
                m_CanvasGroup[i].alpha = 0.0f;
                m_CanvasGroup[i].blocksRaycasts = false;
            }
        }
    }

    void Update()
    {
        // Polling ends when the task finishes: the mask is lifted, and either the ID and password
        // or a placeholder are shown. The view switches to group 1 only once; after that, later
        // requests only refresh the texts.
        if (m_Task != null)
        {
            if (m_Task.IsExecEnd())
            {
                MaskBlock(false);

                if (m_Task.IsStateOK())
                {
                    m_TransferID.text = m_Task.m_TransferID;
                    m_TransferPass.text = m_Task.m_TransferPass;
                }
                else
                {
                    m_TransferID.text = "?????";
                    m_TransferPass.text = "?????";
                }

                if (m_GroupDispNo != 1)
                {
                    this.GetComponent<CanvasGroupChange>().ChangeStart(m_CanvasGroup[m_GroupDispNo], m_CanvasGroup[1]);
                    m_GroupDispNo = 1;
                }

                m_Task = null;
            }
        }
    }

    public void ClickOK()
    {
        AppManager.Audio.PlaySE(eResSE.SE_OK);

        m_Task = new SERVER_TASK_TRANSFORM();
        m_Task.Request();

        MaskBlock(true);
    }

    /// <summary>
    /// Sends the same request as ClickOK with a different sound; run from group 1, it keeps that
    /// group visible.
    /// </summary>
    public void ClickReTransfer()
    {
        AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);

        m_Task = new SERVER_TASK_TRANSFORM();
        m_Task.Request();

        MaskBlock(true);
    }

    public void ClickEnd()
    {
        ClickClose();

        AppManager.Audio.PlaySE(eResSE.SE_OK);
    }
}
