/*
 * Recycles a fixed pool of content objects over a longer list of positioned items, so only items
 * near the scroll position hold an object. Setup fills the pool through a creation callback. Each
 * Update finds the top item from the scroll offset and picks a window of up to pool-size items. It
 * marks entries already holding those items and, when any are missing or a refresh was requested,
 * binds free entries to the rest and fades them in. Unmarked entries are released and hidden.
 * Push_Node, Clear and ChangeParent release every entry.
 */
using UnityEngine;
using System.Collections.Generic;

internal class ScrollContentCompetitions<WORK, CONTENT>
    where WORK : SCROLL_COMPETITIONS_DATA
    where CONTENT : MonoBehaviour
{
    //	ボタンのUIをリサイクルするために作ったクラス
    public class WorkData
    {
        public WORK m_Work;
        public CONTENT m_Content;
        /// <summary>
        /// Set during a pass when the entry holds an item inside the current window; unset entries
        /// are free for reuse.
        /// </summary>
        public bool m_Check;
    }

    private bool m_UpdateIndex;
	public int GetTop(){ return m_Top; }
	
	/// <summary>
	/// Number of rows kept above the top item when choosing the window.
	/// </summary>
	private int m_Pre;
	private int m_Top;

    private List<WorkData> m_WorkDataBuff = new List<WorkData>();
    /// <summary>
    /// Forced fill direction for the next Update, or -1 to derive it from how the window moved.
    /// </summary>
    private int m_UpdateDir = -1;
    /// <summary>
    /// Window start from the previous Update; -1 after a reset makes the next pass fill top to
    /// bottom.
    /// </summary>
    private int m_RingPrePos = -1;

    public void SetUpdateIndex(int dir = -1)
    {
        m_UpdateIndex = true;
        m_UpdateDir = dir;
    }

    public bool IsUpdateIndex()
    {
        return m_UpdateIndex;
    }

    public void Setup(System.Action<WorkData> createAt, int count,int pre)
    {
        m_UpdateDir = -1;
        m_RingPrePos = -1;
        m_Pre = pre;

        m_WorkDataBuff.Clear();
        for (int i = 0; i < count; ++i)
        {
            WorkData data = new WorkData();
            createAt(data);
            m_WorkDataBuff.Add(data);
        }
    }

    /// <summary>
    /// Releases every entry and reparents it under tn while keeping its local transform values, so
    /// the next Update binds from scratch.
    /// </summary>
    public void Push_Node(Transform tn)
    {
        m_RingPrePos = -1;
        foreach (WorkData workData in m_WorkDataBuff)
        {
            workData.m_Check = false;
            workData.m_Work = null;
            if (workData.m_Content.gameObject.GetActive())
            {  // Disable時の自殺防止
                workData.m_Content.gameObject.SetActive(false);
            }
            workData.m_Content.transform.SetParent(tn, false);
        }
    }

    // プレファブ化でメモリ容量を減らす試行３	
    public void Clear()
    {
        m_RingPrePos = -1;
        foreach (WorkData workData in m_WorkDataBuff)
        {
            workData.m_Check = false;
            workData.m_Work = null;
            if ( workData.m_Content.gameObject.GetActive() ){  // Disable時の自殺防止
                workData.m_Content.gameObject.SetActive(false);
            }
        }
	}
    //	プレファブ化でメモリ容量を減らす試行３ 親の付け替えが出来ない問題への対処
    public void ChangeParent(GameObject rootObj)
    {
        m_RingPrePos = -1;
        foreach (WorkData workData in m_WorkDataBuff)
        {
            workData.m_Check = false;
            workData.m_Work = null;
            if (workData.m_Content.gameObject.GetActive())
            {  // Disable時の自殺防止
                workData.m_Content.gameObject.SetActive(false);
            }
            workData.m_Content.transform.SetParent(rootObj.transform, false);
        }
    }
	
	
    private void Check_Start()
    {
        foreach (WorkData workData in m_WorkDataBuff)
        {
            workData.m_Check = false;
        }
    }

    /// <summary>
    /// Marks the entry already bound to work, compared by reference, and reports whether one
    /// exists.
    /// </summary>
    private bool Check_Test(WORK work)
    {
        WorkData data = m_WorkDataBuff.Find((WorkData x) =>
            {
                return (x.m_Work == work);
            });
        if (data != null)
        {
            data.m_Check = true;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Keeps an existing entry for work, moving it only on a requested refresh. Otherwise it claims
    /// the first unmarked entry, places it while keeping its own z, shows it, runs setupAt and
    /// starts its fade-in with counter as the order index. Returns false when no entry is free.
    /// </summary>
    private bool Check_Request(System.Action<WorkData> setupAt, WORK work, Vector3 pos, ref int counter)
    {
        WorkData data = m_WorkDataBuff.Find((WorkData x) =>
            {
                return (x.m_Work == work);
            });
        if (data != null)
        {
            data.m_Check = true;
            if (m_UpdateIndex)
            {
                pos.z = data.m_Content.transform.localPosition.z;
                data.m_Content.transform.localPosition = pos;
            }
            return true;
        }

        data = m_WorkDataBuff.Find((WorkData x) =>
            {
                return (x.m_Check == false);
            });
        if (data != null)
        {
            data.m_Check = true;
            data.m_Work = work;
            pos.z = data.m_Content.transform.localPosition.z;
            data.m_Content.transform.localPosition = pos;
            if (data.m_Content.gameObject.GetActive() == false)
            {
                data.m_Content.gameObject.SetActive(true);
            }
            setupAt(data);
			data.m_Content.GetComponent<PresetAnimCanvasGroup>().PlayFadeIn(counter);
			counter++;
			
            return true;
        }

        return false;
    }

    private void Check_Finish()
    {
        m_UpdateIndex = false;
        foreach (WorkData workData in m_WorkDataBuff)
        {
            if (workData.m_Check == false)
            {
                workData.m_Work = null;
                workData.m_Content.gameObject.SetActive(false);
            }
        }
    }

    public void Update(System.Action<WorkData> setupAt, List<WORK> list, float posY)
    {
        int top_index = 0;
		m_Top = top_index;
        for (top_index = 0; top_index < (list.Count - 1); ++top_index)
        {	// リストの次のデータが画面Out際はContent全体をずらす場合は、--------↓ -list[top_index].m_Pos.y);
            // With items at y 0, -100 and -200 and posY 50, the first test 50 <= 100 passes, so
            // m_Top becomes 1 while top_index stays 0. If no test passes, top_index ends at the
            // last index.
            if(posY <= -list[top_index + 1].m_Pos.y)
			{
				m_Top = top_index+1;
                break;
            }
        }
		
		// m_Top is still 0 only when no break happened or the first test failed, and it then takes
		// the loop's final index.
		if ( m_Top == 0 ) {
			m_Top=top_index;
		}
		
		
		

        // カード表示で１Row重複したら重複分１Rowを表示しない
        top_index = top_index - m_Pre;
        if (top_index < 0)
        {
            top_index = 0;
        }

        // The window spans pool-size items and is shifted back near the list end so it still fills
        // the pool. For example, 10 items, 4 entries and top_index 8 give max 10 and top 6.
        int max_index = top_index + m_WorkDataBuff.Count;
        if (list.Count < max_index)
        {
            max_index = list.Count;
            if (max_index > m_WorkDataBuff.Count)
            {
                top_index = max_index - m_WorkDataBuff.Count;
            }
            else
            {
                top_index = 0;
            }
        }

        // When the window start moved up since the last pass, the fill runs from the bottom, so
        // fade-in counters count up from the last row.
        int dir = m_UpdateDir;
        if (dir >= 0)
        {
            m_UpdateDir = -1;
        }
        else if (top_index < m_RingPrePos)
        {
            dir = 1;
        }
        else
        {
            dir = 0;
        }
        m_RingPrePos = top_index;

        bool is_all_pos_same = true;

        Check_Start();
        for (int i = top_index; i < max_index; ++i)
        {
            if (Check_Test(list[i]) == false)
            {
                is_all_pos_same = false;
            }
        }
        // Entries are rebound only when some item in the window has no entry or a refresh was
        // requested with SetUpdateIndex.
        if (is_all_pos_same == false || IsUpdateIndex() == true)
        {
            int counter=0;
            if (dir == 0)
            {
                for (int i = top_index; i < max_index; ++i)
                {
                    Check_Request(setupAt, list[i], list[i].m_Pos, ref counter);
                }
            }
            else
            {
                for (int i = max_index - 1; i >= top_index; --i)
                {
                    Check_Request(setupAt, list[i], list[i].m_Pos, ref counter);
                }
            }
        }
        // Also clears the refresh request and hides every entry not marked in this pass.
        Check_Finish();
    }
};
