/*
 * Recycles a fixed pool of cards over a long list of positioned rows, so that only the rows near
 * the scroll offset have a card. Setup fills the pool through a callback. Each Update finds the
 * window of rows, keeps cards already bound to rows inside it, gives freed cards to new rows with
 * a staggered fade-in, and hides the rest. Clear, Push_Node and ChangeParent unbind every card,
 * which forces a full rebind.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

internal class ScrollContentShop<WORK, CONTENT> where WORK : SHOP_LINEUP where CONTENT : MonoBehaviour {
	private bool m_UpdateIndex;
	private int m_Pre;
	private int m_Top;

	public int GetTop() {
		return m_Top;
	}

	public void SetUpdateIndex(int dir = -1) {
		m_UpdateIndex = true;
		m_UpdateDir = dir;
	}

	public bool IsUpdateIndex() {
		return m_UpdateIndex;
	}

	public class WorkData {
		public WORK m_Work;
		public CONTENT m_Content;
		public bool m_Check;
	}

	private List<WorkData> m_WorkDataBuff = new List<WorkData>();
	private int m_UpdateDir = -1;

	/// <summary>
	/// Window start from the last Update; -1 after a reset, so the next pass fills top-down.
	/// </summary>
	private int m_RingPrePos = -1;

	/// <summary>
	/// pre is how many rows above the top row stay bound.
	/// </summary>
	public void Setup(Action<WorkData> createAt, int count, int pre) {
		m_UpdateDir = -1;
		m_RingPrePos = -1;
		m_Pre = pre;
		m_WorkDataBuff.Clear();
		for (int i = 0; i < count; i++) {
			WorkData workData = new WorkData();
			createAt.Invoke(workData);
			m_WorkDataBuff.Add(workData);
		}
	}

	public void Push_Node(Transform tn) {
		m_RingPrePos = -1;

		foreach (WorkData workData in m_WorkDataBuff) {
			workData.m_Check = false;
			workData.m_Work = null;

			if (workData.m_Content.gameObject.GetActive() == true) {
				workData.m_Content.gameObject.SetActive(false);
			}

			workData.m_Content.transform.SetParent(tn, false);
		}
	}

	public void Clear() {
		m_RingPrePos = -1;

		foreach (WorkData workData in m_WorkDataBuff) {
			workData.m_Check = false;
			workData.m_Work = null;

			if (workData.m_Content.gameObject.GetActive() == true) {
				workData.m_Content.gameObject.SetActive(false);
			}
		}
	}

	public void ChangeParent(GameObject rootObj) {
		m_RingPrePos = -1;

		foreach (WorkData workData in m_WorkDataBuff) {
			workData.m_Check = false;
			workData.m_Work = null;

			if (workData.m_Content.gameObject.GetActive() == true) {
				workData.m_Content.gameObject.SetActive(false);
			}

			workData.m_Content.transform.SetParent(rootObj.transform, false);
		}
	}

	private void Check_Start() {
		foreach (WorkData workData in m_WorkDataBuff) {
			workData.m_Check = false;
		}
	}

	private bool Check_Test(WORK work) {
		// Rows are matched by reference, so lineup entries rebuilt as new objects never match old
		// cards.
		WorkData workData = m_WorkDataBuff.Find(x => (x.m_Work == work));
		if (workData != null) {
			workData.m_Check = true;
			return true;
		}

		return false;
	}

	private bool Check_Request(Action<WorkData> setupAt, WORK work, Vector3 pos, ref int counter) {
		WorkData workData = m_WorkDataBuff.Find(x => (x.m_Work == work));
		if (workData != null) {
			workData.m_Check = true;

			if (m_UpdateIndex == true) {
				workData.m_Content.transform.localPosition = pos;
			}

			return true;
		}

		// Check_Test has already marked every card whose row lies in the window, so the free cards
		// taken here are those outside it.
		workData = m_WorkDataBuff.Find(x => (x.m_Check == false));
		if (workData != null) {
			workData.m_Check = true;
			workData.m_Work = work;

			workData.m_Content.transform.localPosition = pos;

			if (workData.m_Content.gameObject.GetActive() == false) {
				workData.m_Content.gameObject.SetActive(true);
			}
			setupAt.Invoke(workData);
			workData.m_Content.GetComponent<PresetAnimCanvasGroup>().PlayFadeIn(counter);
			counter++;

			return true;
		}

		return false;
	}

	private void Check_Finish() {
		m_UpdateIndex = false;

		foreach (WorkData workData in m_WorkDataBuff) {
			if (workData.m_Check == false) {
				workData.m_Work = null;
				workData.m_Content.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// With rows at depths 2.2, 4.4 and 6.6 and a posY of 5.0, the loop stops with top at 1 and
	/// m_Top at 2, and pre 1 starts the window at 0. Near the end the window is pulled back to pool
	/// size, so 10 rows and 6 cards show rows 4 to 9.
	/// </summary>
	public void Update(Action<WorkData> setupAt, List<WORK> list, float posY) {
		int top = 0;
		m_Top = top;
		for (; top < list.Count - 1; top++) {
			if (posY <= -list[top + 1].m_Pos.y) {
				m_Top = top + 1;
				break;
			}
		}
		if (m_Top == 0) {
			m_Top = top;
		}

		top -= m_Pre;
		if (top < 0) {
			top = 0;
		}

		int end = top + m_WorkDataBuff.Count;
		if (list.Count < end) {
			end = list.Count;

			if (end > m_WorkDataBuff.Count) {
				top = end - m_WorkDataBuff.Count;
			} else {
				top = 0;
			}
		}

		// A direction forced by SetUpdateIndex is used once. Otherwise a window moving up fills
		// from the bottom, so the fade-in starts beside the rows already shown.
		int dir = m_UpdateDir;
		if (dir >= 0) {
			m_UpdateDir = -1;
		} else if (top < m_RingPrePos) {
			dir = 1;
		} else {
			dir = 0;
		}
		m_RingPrePos = top;


		bool check = true;
		Check_Start();
		for (int i = top; i < end; i++) {
			if (Check_Test(list[i]) == false) {
				check = false;
			}
		}

		// The pool is touched only when a row in the window lacks a card or an index update was
		// requested.
		if (check == false || IsUpdateIndex() == true) {
			int counter = 0;
			if (dir == 0) {
				for (int i = top; i < end; i++) {
					Check_Request(setupAt, list[i], list[i].m_Pos, ref counter);
				}
			} else {
				for (int i = end - 1; i >= top; i--) {
					Check_Request(setupAt, list[i], list[i].m_Pos, ref counter);
				}
			}
		}

		Check_Finish();
	}
}
