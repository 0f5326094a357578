/*
 * Two pooled scroll helpers show a long list with a fixed number of content objects, one on each
 * list item inside the current window. Setup builds the pool through a creation callback. Each
 * Update computes the window's first and last index from a scroll position and marks the slots
 * that already hold a window item. It then fills the missing items by reusing unmarked slots and
 * calling setupAt, and hides the slots that stayed unmarked. ScrollContentRing spaces items at a
 * fixed height, while ScrollContentCalc takes each position from the item's m_Pos and also reports
 * the top index.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// コンテンツのみ動かすスクロールビュー
/// </summary>
internal class ScrollContentRing<WORK, CONTENT> where WORK : class where CONTENT : MonoBehaviour
{
    /// <summary>
    /// One pool slot: the list item it shows (null when free), its content object and a mark for
    /// the current pass.
    /// </summary>
    public class WorkData
    {
        public WORK m_Work = default(WORK);
        public CONTENT m_Content;
        public bool m_Check = false;
    };

    List<WorkData> m_WorkDataBuff = new List<WorkData>();

    /// <summary>
    /// Window start from the previous Update, or -1 after Clear or ChangeParent. A smaller new
    /// start means the view scrolled back.
    /// </summary>
    int m_RingPrePos = -1;
    /// <summary>
    /// When set, the next Update runs the fill pass even if every item is already shown, and also
    /// moves reused slots to their computed positions.
    /// </summary>
    bool m_UpdateIndex = false;

    public void SetUpdateIndex()
    {
        m_UpdateIndex = true;
    }


	float m_Height = 2f;

	/// <summary>
	/// 1個当たりの高さをセットする
	/// </summary>
	public void SetContentHeight( float h )
	{
		m_Height = h;
	}

	/// <summary>
	/// 現在の設定を参照する
	/// </summary>
	public float GetContentHeight()
	{
		return m_Height;
	}

    int m_Pre = 0;

    public bool IsUpdateIndex()
    {
        return m_UpdateIndex;
    }

    /// <summary>
    /// セットアップ
    /// </summary>
    public void Setup(System.Action<ScrollContentRing<WORK, CONTENT>.WorkData> createAt, int count, int pre)
    {
        // Number of items the window begins before the index computed from the scroll position.
        m_Pre = pre;

        for (int i = 0; i < count; i++)
        {
            ScrollContentRing<WORK, CONTENT>.WorkData workData = new ScrollContentRing<WORK, CONTENT>.WorkData();

            createAt(workData);
            m_WorkDataBuff.Add(workData);
        }
    }

    public void Clear()
    {
        m_RingPrePos = -1;

        foreach (var i in m_WorkDataBuff)
        {
            i.m_Check = false;
            i.m_Work = default(WORK);
            if (i.m_Content.gameObject.GetActive())
            {
                i.m_Content.gameObject.SetActive(false);
            }
        }
    }

    public void ChangeParent(GameObject rootObj)
    {
        m_RingPrePos = -1;
        foreach (var i in m_WorkDataBuff)
        {
            i.m_Check = false;
            i.m_Work = default(WORK);
            if (i.m_Content.gameObject.GetActive())
            {
                i.m_Content.gameObject.SetActive(false);
            }
            i.m_Content.transform.SetParent(rootObj.transform, false);
        }
    }

    void Check_Start()
    {
        foreach (var i in m_WorkDataBuff)
        {
            i.m_Check = false;
        }
    }

    bool Check_Test(WORK work)
    {
        // WORK is constrained to class, so == here compares references.
        ScrollContentRing<WORK, CONTENT>.WorkData find = m_WorkDataBuff.Find(x => x.m_Work == work);
        if (find != null)
        {
            find.m_Check = true;
            return true;
            
        }
        return false;
    }

    bool Check_Request(System.Action<ScrollContentRing<WORK, CONTENT>.WorkData> setupAt, WORK work, Vector3 pos, ref int counter)
    {
        ScrollContentRing<WORK, CONTENT>.WorkData find = m_WorkDataBuff.Find(x => x.m_Work == work );
        if (find != null)
        {
            find.m_Check = true;
            if (m_UpdateIndex)
            {
                find.m_Content.transform.localPosition = pos;
            }
            return true;
        }

        // Takes any slot not yet marked in this pass. Slots whose item left the window are still
        // unmarked after Check_Test, so they are the ones reused.
        find = m_WorkDataBuff.Find(x => !x.m_Check);
        if (find != null)
        {
            find.m_Check = true;
            find.m_Work = work;

            find.m_Content.transform.localPosition = pos;
            if (!find.m_Content.gameObject.GetActive())
            {
                find.m_Content.gameObject.SetActive(true);
            }

            setupAt(find);

            // counter counts only the slots newly assigned in this pass, so each fade-in receives
            // its order among them.
            find.m_Content.GetComponent<PresetAnimCanvasGroup>().PlayFadeIn(counter);

            counter++;
            return true;
        }

        return false;
    }

    void Check_Finish()
    {
        m_UpdateIndex = false;

        foreach (var i in m_WorkDataBuff)
        {
            // Every slot not marked in this pass loses its item and is hidden.
            if (!i.m_Check)
            {
                i.m_Work = default(WORK);
                i.m_Content.gameObject.SetActive(false);
            }
        }
    }

    public void Update(System.Action<ScrollContentRing<WORK, CONTENT>.WorkData> setupAt, System.Collections.Generic.List<WORK> list, float posY)
    {
        // Example with height 2, pre 1, a pool of 6 and posY 9: idx is 4, then 3, and last is 9
        // for a list of 20. With a list of 7, last drops to 7 and idx moves back to 1, so the
        // window stays full. With a list of 4, last is 4 and idx is 0.
        int idx = (int)(posY / m_Height);

        idx -= m_Pre;
        if (idx < 0)
        {
            idx = 0;
        }

        // The window never covers more items than the pool holds. An empty list gives an empty
        // window, so Check_Finish hides every slot.
        int last = idx + m_WorkDataBuff.Count;
        if (list.Count < last)
        {
            last = list.Count;
            if (last > m_WorkDataBuff.Count)
            {
                idx = last - m_WorkDataBuff.Count;
            }
            else
            {
                idx = 0;
            }
        }

        int dir = 0;
        // When scrolling back, the window is filled from its bottom up, so fade-in order starts at
        // the lower end.
        if (idx < m_RingPrePos)
        {
            dir = 1;
        }
        m_RingPrePos = idx;

        bool loopCheck = true;
        Check_Start();
        for (int i = idx; i < last; i++)
        {
            if (!Check_Test(list[i]))
            {
                loopCheck = false;
            }
        }

        // The fill pass runs only when some window item has no slot or a forced update is pending.
        if (!loopCheck || this.IsUpdateIndex())
        {
            int counter = 0;
            if (dir == 0)
            {
                for (int i = idx; i < last; i++)
                {
                    // Item i is centred at y = -h/2 - h*i; for example, h 2 and i 3 give -7, so
                    // rows stack downward from the origin.
                    Check_Request(setupAt, list[i], new Vector3(0, (-(m_Height / 2f) - (m_Height * i)), 0), ref counter);
                }
            } 
            else
            {
                for (int i = last - 1; i >= idx; i--)
                {
                    Check_Request(setupAt, list[i], new Vector3(0, (-(m_Height / 2f) - (m_Height * i)), 0), ref counter);
                }
            }
        }

        Check_Finish();
    }
}

/// <summary>
/// コンテンツのみ動かすスクロールビュー
/// </summary>
internal class ScrollContentCalc<WORK, CONTENT> where WORK : TIME_LINE_DATA where CONTENT : MonoBehaviour
{
    public class WorkData
    {
        public WORK m_Work = default(WORK);
        public CONTENT m_Content;
        public bool m_Check = false;
    };

    List<WorkData> m_WorkDataBuff = new List<WorkData>();

    /// <summary>
    /// Fill direction forced for the next Update: 0 means top-down, any other non-negative value
    /// bottom-up, and -1 means choose from the scroll direction.
    /// </summary>
    int m_UpdateDir = -1;

    int m_RingPrePos = -1;
    bool m_UpdateIndex = false;

    /// <summary>
    /// Index of the first item whose negated m_Pos.y reaches posY, as found by the last Update.
    /// </summary>
    int m_Top = 0;

    public int GetTop()
    {
        return m_Top;
    }

	/// <summary>
	/// 次の更新のときに1個だけ強制更新をかける
	/// </summary>
    public void SetUpdateIndex(int dir = -1)
    {
        m_UpdateIndex = true;
        m_UpdateDir = dir;
    }

    int m_Pre = 0;

    public bool IsUpdateIndex()
    {
        return m_UpdateIndex;
    }

    /// <summary>
    /// セットアップ
    /// </summary>
    public void Setup(System.Action<ScrollContentCalc<WORK, CONTENT>.WorkData> createAt, int count, int pre)
    {
        m_Pre = pre;

        for (int i = 0; i < count; i++)
        {
            ScrollContentCalc<WORK, CONTENT>.WorkData workData = new ScrollContentCalc<WORK, CONTENT>.WorkData();

            createAt(workData);
            m_WorkDataBuff.Add(workData);
        }
    }

    public void Clear()
    {
        m_RingPrePos = -1;

        foreach (var i in m_WorkDataBuff)
        {
            i.m_Check = false;
            i.m_Work = default(WORK);
            if (i.m_Content.gameObject.GetActive())
            {
                i.m_Content.gameObject.SetActive(false);
            }
        }
    }

    public void ChangeParent(GameObject rootObj)
    {
        m_RingPrePos = -1;
        foreach (var i in m_WorkDataBuff)
        {
            i.m_Check = false;
            i.m_Work = default(WORK);
            if (i.m_Content.gameObject.GetActive())
            {
                i.m_Content.gameObject.SetActive(false);
            }
            i.m_Content.transform.SetParent(rootObj.transform, false);
        }
    }

    void Check_Start()
    {
        foreach (var i in m_WorkDataBuff)
        {
            i.m_Check = false;
        }
    }

    bool Check_Test(WORK work)
    {
        ScrollContentCalc<WORK, CONTENT>.WorkData find = m_WorkDataBuff.Find(x => x.m_Work == work);
        if (find != null)
        {
            find.m_Check = true;
            return true;
        }
        return false;
    }

    bool Check_Request(System.Action<ScrollContentCalc<WORK, CONTENT>.WorkData> setupAt, WORK work, Vector3 pos, ref int counter)
    {
        ScrollContentCalc<WORK, CONTENT>.WorkData find = m_WorkDataBuff.Find(x => x.m_Work == work);
        if (find != null)
        {
            find.m_Check = true;
            if (m_UpdateIndex)
            {
                find.m_Content.transform.localPosition = pos;
            }
            return true;
        }

        find = m_WorkDataBuff.Find(x => !x.m_Check);
        if (find != null)
        {
            find.m_Check = true;
            find.m_Work = work;

            find.m_Content.transform.localPosition = pos;
            if (!find.m_Content.gameObject.GetActive())
            {
                find.m_Content.gameObject.SetActive(true);
            }

            setupAt(find);

            find.m_Content.GetComponent<PresetAnimCanvasGroup>().PlayFadeIn(counter);

            counter++;
            return true;
        }

        return false;
    }

    void Check_Finish()
    {
        m_UpdateIndex = false;

        foreach (var i in m_WorkDataBuff)
        {
            if (!i.m_Check)
            {
                i.m_Work = default(WORK);
                i.m_Content.gameObject.SetActive(false);
            }
        }
    }

    public void Update(System.Action<ScrollContentCalc<WORK, CONTENT>.WorkData> setupAt, List<WORK> list, float posY)
    {
        int idx = 0;

        m_Top = idx;
        // Example: with m_Pos.y of 0, -3, -6, -9 and posY 4, the test fails at idx 0 (4 <= 3) and
        // passes at idx 1 (4 <= 6). So m_Top is 2, and the window search starts at idx 1, one item
        // before it.
        for (idx = 0; idx < list.Count - 1; idx++)
        {
            if (posY <= -list[idx + 1].m_Pos.y)
            {
                m_Top = idx + 1;
                break;
            }
        }
        // A match always sets m_Top to at least 1, so 0 here means no match. In that case idx has
        // run to the last index, or stays 0 for an empty list.
        if (m_Top == 0)
        {
            m_Top = idx;
        }

        idx -= m_Pre;
        if (idx < 0)
        {
            idx = 0;
        }

        int last = idx + m_WorkDataBuff.Count;
        if (list.Count < last)
        {
            last = list.Count;
            if (last > m_WorkDataBuff.Count)
            {
                idx = last - m_WorkDataBuff.Count;
            }
            else
            {
                idx = 0;
            }
        }

        // A forced direction applies once and is then cleared; otherwise the choice follows the
        // same rule as ScrollContentRing.
        int dir = m_UpdateDir;
        if(dir >= 0)
        {
            m_UpdateDir = -1;
        } else
        if (idx < m_RingPrePos)
        {
            dir = 1;
        } else
        {
            dir = 0;
        }
        m_RingPrePos = idx;

        bool loopCheck = true;
        Check_Start();
        for (int i = idx; i < last; i++)
        {
            if (!Check_Test(list[i]))
            {
                loopCheck = false;
            }
        }

        if (!loopCheck || this.IsUpdateIndex())
        {
            int counter = 0;
            if (dir == 0)
            {
                for (int i = idx; i < last; i++)
                {
                    // Positions come directly from each item's m_Pos rather than from a fixed
                    // height.
                    Check_Request(setupAt, list[i], list[i].m_Pos, ref counter);
                }
            }
            else
            {
                for (int i = last - 1; i >= idx; i--)
                {
                    Check_Request(setupAt, list[i], list[i].m_Pos, ref counter);
                }
            }
        }

        Check_Finish();
    }
}
