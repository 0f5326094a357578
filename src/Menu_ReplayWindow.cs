/*
 * Lists the player's arena battle history. Start sends a history request. Update waits until the
 * window's opening animation has finished (or no window is set) and the request has succeeded;
 * then SetupContent builds one row per record with more than one player, stacks the rows
 * vertically and sizes the list to fit. Only rows near the visible scroll position stay active, as
 * recalculated by OnScrollValueChanged. SERVER_TASK_BATTLE_RECORD is the request object whose JSON
 * response fills its m_History list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Menu_ReplayWindow : Menu_ReplayWindowBase
{
    [SerializeField] private GameObject m_ScrollView = null;
    [SerializeField] private GameObject m_List = null;
    [SerializeField] private GameObject m_TextNoBattle = null;

    private SERVER_TASK_BATTLE_RECORD m_Task = null;

    /// <summary>
    /// Number of rows actually created. It starts at the record count and drops by one for each
    /// skipped record.
    /// </summary>
    private Int32 m_ContetntCount = 0;

    private GameObject[] m_ContentsList;

    // Start is called before the first frame update
    void Start()
    {
        List<Dropdown.OptionData> list = new List<Dropdown.OptionData>();

        Int32 arena_num = M_ARENA_BATTLE_LIST.Instance.GetCount();
        Dropdown.OptionData[] datas = new Dropdown.OptionData[arena_num];

        for (int i = 0; i < arena_num; i++)
        {
            datas[i] = new Dropdown.OptionData();

            M_ARENA_BATTLE arena = M_ARENA_BATTLE_LIST.Instance.FindIndex(arena_num - i - 1);
            datas[i].text = arena.GetName();
            datas[i].image = AppManager.Resource.GetResAtlasSpr(eAtlas.ARENA_RANK , arena.m_RankID);
            list.Add(datas[i]);
        }

        TaskRequest();
    }

    public void SetWindow(GameObject window)
    {
        m_Window = window;
    }

    /// <summary>
    /// A request is sent only while none is pending, and the existing rows under the list are
    /// destroyed first.
    /// </summary>
    private void TaskRequest()
    {
        if (m_Task == null)
        {
            Util.GameObjectChildDestroy(m_List);

            m_Task = new SERVER_TASK_BATTLE_RECORD();
            m_Task.Request_HistoryBattle(eBattleType.ARENA);
        }
    }

    /// <summary>
    /// Requires a finished m_Task. The array is sized for every record first, then shrunk to the
    /// rows really created.
    /// </summary>
    private void SetupContent()
    {
        m_ContetntCount = m_Task.m_History.Count;
        Array.Resize(ref m_ContentsList, m_ContetntCount);

        int Index = 0;
        float Height = 0;
        foreach (BATTLE_RECORD record in m_Task.m_History)
        {
            // Records with one player or fewer get no row.
            if(record.m_PLAYER_LIST.Length > 1)
            {
                m_ContentsList[Index] = AppManager.Resource.Scene_Prefab("Menu_BattleRecordContent");

                Menu_BattleRecordContent menu = m_ContentsList[Index].GetComponent<Menu_BattleRecordContent>();
                Util.SetParentAndLayer(menu.gameObject, m_List);
                menu.Setup(this ,record, 1);
                PresetAnimCanvasGroup anim = menu.GetComponent<PresetAnimCanvasGroup>();
                // The fade-in delay is the row index, so rows appear one after another.
                anim.PlayFadeIn((float)Index);

                Height = m_ContentsList[Index].GetComponent<RectTransform>().sizeDelta.y;
                // Rows are centred horizontally and stacked downward from the top. With a row
                // height of 100, row 2 sits at y = -250.
                Vector3 pos = new Vector3(m_List.GetComponent<RectTransform>().sizeDelta.x * 0.5f, -Height * ((float)Index + 0.5f), 0);
                m_ContentsList[Index].gameObject.GetComponent<RectTransform>().localPosition = pos;
                // Rows start inactive; the visibility pass at the end switches on the ones in
                // view.
                m_ContentsList[Index].SetActive(false);

                Index++;
            }
            else
            {
                m_ContetntCount--;
                continue;
            }
        }

        Array.Resize(ref m_ContentsList, m_ContetntCount);

        m_ScrollView.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
        // The empty message depends on the raw record count, not on the number of rows created.
        m_TextNoBattle.SetActive(m_Task.m_History.Count == 0);

        Vector2 Size = m_List.GetComponent<RectTransform>().sizeDelta;
        // The list height uses the height of the last created row, so all rows are treated as
        // equal in height; with no rows the height is 0.
        Size.y = Height * (m_ContetntCount);
        m_List.GetComponent<RectTransform>().sizeDelta = Size;

        //判定をつけないと一瞬表示されてしまうので退避
        OnScrollValueChanged(new Vector2(0, 1));
    }

    public void ChangeDropDown()
    {
        if (m_Task == null)
        {
            TaskRequest();
        }
    }

    void Update()
    {
        //Task完了判定
        if (m_Window == null || IsOpenEnd())
        {
            //読み込み終了
            if (m_Task != null && m_Task.IsStateOK())
            {
                // The task is cleared after building, so TaskRequest or ChangeDropDown can send
                // another request.
                SetupContent();
                m_Task = null;
            }
        }
    }

    public void OnScrollValueChanged(Vector2 vec)
    {
        if (m_ContentsList != null)
        {
            float val = Mathf.Clamp(vec.y, 0, 1);
            // offset_y is the row index at the current scroll position, and rows within 1.5 of it
            // stay active. For 11 rows at value 0.5 the offset is 5, so rows 4, 5 and 6 are active
            // and the rest are hidden. At the top (value 1) only rows 0 and 1 are active.
            float offset_y = (m_ContetntCount - 1) * (1 - val);

            for (int i = 0; i < m_ContentsList.Length; i++)
            {
                if (i < offset_y - 1.5f)
                {
                    m_ContentsList[i].SetActive(false);
                }
                else if (i > offset_y + 1.5)
                {
                    m_ContentsList[i].SetActive(false);
                }
                else
                {
                    m_ContentsList[i].SetActive(true);
                }
            }
        }
    }
}

internal class SERVER_TASK_BATTLE_RECORD : AppServerTask
{
    public List<BATTLE_RECORD> m_History = new List<BATTLE_RECORD>();

    public SERVER_TASK_BATTLE_RECORD()
        : base("Battle")
    {
        // Every instance targets the Battle endpoint in History mode; the request methods only add
        // the ID parameters before sending.
        SetParam(AppConfigParam.MODE, "History");
    }
    
    public void Request_HistoryBattle(eBattleType battleType)
    {
        SetParam(AppConfigParam.ID, ((int)battleType).ToString());
        Request();
    }

    public void Request_HistoryWorld(int rank)
    {
        // World history uses a fixed ID value plus the rank.
        SetParam(AppConfigParam.ID, 10.ToString());
        SetParam(AppConfigParam.BTL_RANK, rank.ToString());
        Request();
    }

    //-------------------------------
    public override void ResponseJson(string json)
    {
        // Response fields are copied onto this object by name, which is how m_History gets filled.
        JsonUtility.FromJsonOverwrite(json, this);
    }
}
