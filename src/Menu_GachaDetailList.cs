/*
 * Hosts the gacha detail popup under m_Node_Detail, with paging arrows, page marks and a back
 * action that forward to Menu_Gacha. Create instantiates the global prefab under a root, builds
 * the page marks and sets the arrows for the given index and count. Awake registers
 * AndroidBackCallback with AppManager and OnDestroy removes it. The device back button returns to
 * the banner list only while this panel blocks raycasts.
 */
using UnityEngine;
using UnityEngine.UI;

/** ガチャ詳細ノード：リストメニュー系 */
public class Menu_GachaDetailList : MonoBehaviour
{

	// ガチャメニュー
	[SerializeField] public Menu_Gacha m_MenuGacha;
	// 矢印ノード
	[SerializeField] public GameObject m_Node_Arrow;
	// 詳細表示ノード
	[SerializeField] public GameObject m_Node_Detail;
	// ページめくり表示ノード
	[SerializeField] public RectTransform m_Node_Page;

	/** ガチャ詳細ノードを作る */
	public static Menu_GachaDetailList Create(GameObject rootObject, int index, int count)
	{
		Menu_GachaDetailList result = AppManager.Resource.Global_Prefab("Menu_GachaDetailList").GetComponent<Menu_GachaDetailList>();

		// 階層の設定
		Util.SetParentAndLayer(result.gameObject, rootObject);
		result.transform.localPosition = Vector3.zero;

		result.MakePageMark(count);
		result.SetPageIndex(count);
		result.SetArrowDisp(false, index, count);

		return result;
	}
	private void Awake()
	{
		//端末の戻るボタン用
		if (SingletonMonoBehaviour<AppManager>.IsInstance())
		{
			SingletonMonoBehaviour<AppManager>.Instance.PushAndroidBackFunc(new AndroidBackFunc(this.gameObject, AndroidBackCallback));
		}
	}

	void OnDestroy()
	{
		//端末の戻るボタン用
		if (SingletonMonoBehaviour<AppManager>.IsInstance())
		{
			SingletonMonoBehaviour<AppManager>.Instance.PopAndroidBackFunc(this.gameObject);
		}
	}

	//端末の戻るボタン用
	bool AndroidBackCallback()
	{
		// Returning true reports the back press as handled; false lets it pass on.
		if( GetComponent<CanvasGroup>().blocksRaycasts == true )
		{
			Click_DetailReturn();
			return true;
		}
		return false;
	}
	// 制御設定
	public void Setup(Menu_Gacha menuGacha)
	{
		m_MenuGacha = menuGacha;
	}

	// 矢印表示設定
	public void SetArrowDisp(bool enable, int index, int count)
	{
		// With paging possible the arrow root is shown, and the left and right children are set,
		// so a flick can check them.
		if (enable == false)
		{
			// 左右操作
			if (count > 1)
			{
				m_Node_Arrow.SetActive(true);
				// For count 3, index 0 shows only child 1, index 2 only child 0, and index 1 both.
				m_Node_Arrow.transform.GetChild(0).gameObject.SetActive(index != 0);
				m_Node_Arrow.transform.GetChild(1).gameObject.SetActive((index != (count - 1)));
			}
			else
			{
				//何があっても非表示
				m_Node_Arrow.SetActive(false);
			}
		}
		else
		{
			//何があっても非表示
			m_Node_Arrow.SetActive(false);
		}
	}

	// ページめくり表示設定
	public void MakePageMark(int count)
	{
		if( count == 0 )
		{
			m_Node_Page.gameObject.SetActive(false);
		}
		// Clones child 0 until there are count marks and never removes extras. E.g. count 4 with
		// one child adds three clones at sizeX, 2·sizeX and 3·sizeX.
		int num = count - m_Node_Page.childCount;
		if (num > 0)
		{
			float sizeX = m_Node_Page.sizeDelta.x;
			GameObject node0 = m_Node_Page.GetChild(0).gameObject;
			for (int i = 0; i < num; i++)
			{
				 Util.CreateInstance(node0).transform.SetParent(m_Node_Page, false);
			}
			for (int i = 1; i < m_Node_Page.childCount; i++)
			{
				m_Node_Page.GetChild(i).localPosition = new Vector3(i * sizeX, 0, 0);
			}
			Vector3 vec = m_Node_Page.localPosition;
			// Centers the row: for four marks the node moves left by 1.5·sizeX.
			vec.x = (m_Node_Page.childCount - 1) * -sizeX / 2f;
			m_Node_Page.localPosition = vec;
		}
		if (count > 1)
		{
			m_Node_Page.gameObject.SetActive(false);
		}
		else
		{
			m_Node_Page.gameObject.SetActive(false);
		}
	}

	// ページめくり表示アイコンの更新
	public void SetPageIndex(int index)
	{
		// The mark at index gets state 1 and all others 0; an index outside the range highlights
		// none.
		for (int i = 0; i < m_Node_Page.childCount; i++)
		{
			m_Node_Page.GetChild(i).GetComponent<Image_Change>().ChangeIndex(i == index ? 1 : 0);
		}
	}

	// 矢印クリック
	public void Click_Arrow(int dir) {
		m_MenuGacha.Click_Arrow(dir);
	}

	// 詳細戻るクリック
	public void Click_DetailReturn()
	{
		m_MenuGacha.Click_DetailReturn();
	}
}
