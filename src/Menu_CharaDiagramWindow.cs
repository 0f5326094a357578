/*
 * Popup that lists the units that pair well with a given unit. Setup takes the icon cell size from
 * the icon node and hides the template. CheckUnit then scans that unit's compatibility table, and
 * for each partner with a multiplier above 1.0, a master record and a NORMAL or KING dispose type,
 * SetupIcon clones the template into a five-column grid. The running icon count m_IconNum decides
 * whether the "none" text shows, whether a short single row is shifted sideways, and how many rows
 * the window grows by.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Menu_CharaDiagramWindow : Menu_PopupWindowBase
{
	[SerializeField]
	private GameObject	m_IconNode;

	[SerializeField]
	private GameObject	m_IconTemplate;

	[SerializeField]
	private GameObject	m_text＿CharaNone;

    private M_UNIT_PARAM m_M_UnitParam;

    private Vector3	m_IconBasePos;

    private Vector2 m_IconSpace;

    private int	m_IconNum;
	
    public void Setup(M_UNIT_PARAM unitParam)
	{
        m_M_UnitParam = unitParam;

		//一覧からコピペします
        m_IconSpace = m_IconNode.GetComponent<RectTransform>().sizeDelta;
		m_IconBasePos = m_IconTemplate.transform.localPosition;
		m_IconTemplate.SetActive(false);

        //採用するリストを取得
        CheckUnit(unitParam.m_UnitID);

		// リスト数て０であれば
		if(m_IconNum == 0){
			m_text＿CharaNone.SetActive(true);
		}
		else{
			m_text＿CharaNone.SetActive(false);
		}

		//１行しか表示していない場合にオフセットをかける
		if(m_IconNum < 5){

			Vector3 pos = m_IconNode.transform.localPosition;

			// This adds half the width of the unused cells to x; e.g. 3 icons with a cell width of
			// 100 move the node 100 to the right.
			pos.x -= -m_IconSpace.x*(-m_IconNum+5)/2;
			pos = m_IconNode.transform.localPosition = pos;

		}
		//＋３Ｄオブジェクト表示位置修正        
		{
			// Rows are the ceiling of m_IconNum / 5 and at least one, so an empty list still grows
			// the window by one cell height; e.g. 7 icons give 2 rows.
			int gyo = m_IconNum/5;
			if(m_IconNum%5 != 0){
				gyo += 1;
			}
			//余が0の場合にバグが出ましたので修正しました。           
			if(gyo == 0)	gyo = 1;
			
			//＋一覧のサイズをかえる
			Vector2 size = m_Window.GetComponent<RectTransform>().sizeDelta;
			size.y += (m_IconSpace.y*gyo);
			m_Window.GetComponent<RectTransform>().sizeDelta = size;
		}
	}

    /// <summary>
    /// 相性を考え、相性の良いユニットか判定する
    /// </summary>
    /// <param name="unitId"></param>
    private void CheckUnit(int unitId)
    {
        m_IconNum = 0;

        Dictionary<int, float> attributeList = M_COMPATIBILITY_DICT.Instance.GetUnitAttribute(unitId);

        foreach (KeyValuePair<int,float> hoge in attributeList)
        {
            // Only multipliers strictly above 1.0 count; a partner id missing from the unit master
            // is only logged.
            if (hoge.Value > 1.0f)
            {
                M_UNIT_PARAM M_unitParam = M_UNIT_PARAM_DICT.Instance.Find(hoge.Key);
                if (M_unitParam != null)
                {
                    if (M_unitParam.m_DisposeType == DisposeType.NORMAL || M_unitParam.m_DisposeType == DisposeType.KING)
                    {
                        SetupIcon(M_unitParam);
                    }
                }
                else
                {
                    Debug.Log("IsDateCharaDiagram=" + unitId + " →　? " + hoge.Key);
                }
            }
        }
    }

    /// <summary>
    /// アイコンを作る
    /// </summary>
    /// <param name="unitData"></param>
    private void SetupIcon(M_UNIT_PARAM unitData)
	{
        //+インスタンスをつくる
        GameObject prefab = Util.CreateInstance(m_IconTemplate);

        Vector3 pos = m_IconBasePos;

		//一覧に親子関係をむすびます
        Util.SetParentAndLayer(prefab, m_IconNode);

		//各種データを入れるテンプレはオンに戻してからいれましょう
		//５個で一段になるようになってますので変更する場合は修正してください
        pos.x += m_IconSpace.x * (m_IconNum % 5);
        pos.y -= m_IconSpace.y*(m_IconNum/5);
		prefab.transform.localPosition = pos;

		AppManager.Resource.SetResAtlasSpr(prefab.transform.Find("unit_class_plate").gameObject, eAtlas.UNIT_CLASS_PLATE, unitData.m_ClassID);
		AppManager.Resource.SetResAtlasSpr(prefab.transform.Find("unit_class_frame").gameObject, eAtlas.UNIT_CLASS_FRAME, unitData.m_ClassID);
        AppManager.Resource.SetResAtlasSpr(prefab.transform.Find("Icon_Feature").gameObject, eAtlas.UNIT_ICON_FEATURE, (int)unitData.m_Feature);
        prefab.transform.Find("unit_class_plate/icon").GetComponent<Image>().sprite = AppManager.Resource.LoadUnitIcon(unitData.m_UnitID);
		prefab.transform.Find("num").GetComponent<Text>().text = "";

        prefab.SetActive(true);
		// The count goes up only after placement, so each icon is positioned by its zero-based
		// index.
		m_IconNum++;
	}
}
