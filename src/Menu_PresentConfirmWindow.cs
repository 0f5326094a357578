/*
 * Detail popup for one present: it shows the present's reason title and comment and lays out one
 * icon per granted item. Icons are copies of a hidden template placed on a five-column grid whose
 * cell size is the icon node's own size. Setup must record that size and the template position
 * before placing any icon. After layout, the node is shifted to centre a short row, and the window
 * grows by one cell height per row.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu_PresentConfirmWindow : Menu_PopupWindowBase
{
    [SerializeField]
    private Text m_Title;
    [SerializeField]
    private Text m_Comment;
    [SerializeField]
    private GameObject m_IconNode;
    [SerializeField]
    private GameObject m_IconTemplate;

    private Vector3 m_IconBasePos;
    private Vector2 m_IconSpace;
    private int m_IconNum = 0;

    public void Setup(PRESENT_DATA presentData)
    {
        // テキスト表示.
        m_Title.text = presentData.GetReasonTitle_Text();
        m_Comment.text = presentData.GetReasonComment_Text();

        // アイテム画像表示.
        m_IconSpace = m_IconNode.GetComponent<RectTransform>().sizeDelta;
        m_IconBasePos = m_IconTemplate.transform.localPosition;
        m_IconTemplate.SetActive(false);

        m_IconNum = 0;
        // The type, ID and count arrays are read at the same index, and the type array's length
        // bounds the loop.
        for (int i = 0; i < presentData.m_T_PRESENT.m_ApplyTypeArray.Length; i++)
        {
            SetupIcon(
                (eApplyType)presentData.m_T_PRESENT.m_ApplyTypeArray[i],
                presentData.m_T_PRESENT.m_ApplyIDArray[i],
                presentData.m_T_PRESENT.m_ApplyNumArray[i]);
        }

        // 表示位置調整.
        if (m_IconNum < 5)
        {
            Vector3 p = m_IconNode.transform.localPosition;
            // Half a cell per empty slot centres a short row: 3 icons shift the node right by one
            // full cell.
            p.x += (m_IconSpace.x / 2) * (5-m_IconNum);
            m_IconNode.transform.localPosition = p;
        }

        // サイズ調整.
        {
            // Rows round up: 7 icons make one full row plus a remainder, so 2 rows; 0 icons still
            // count as 1 row.
            int col = m_IconNum / 5;
            if (0 < (m_IconNum % 5))
            {//ひとつでも余剰が出てしまったら２列表示.
                col++;
            }
            if (col == 0)
            {//０の場合は１行にする（が開いた画面が透明になってしまい。それに伴う警告）
                col = 1;
            }
            Vector2 rc = m_Window.GetComponent<RectTransform>().sizeDelta;
            rc.y += m_IconSpace.y * col;
            m_Window.GetComponent<RectTransform>().sizeDelta = rc;
            Image image = GetComponent<Image>();
            if (image != null)
            {
                image.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
            }
        }
    }

    private void SetupIcon(eApplyType applyType, int applyID, int applyNum)
    {
        GameObject go = Util.CreateInstance(m_IconTemplate);
        Vector3 p = m_IconBasePos;
        Util.SetParentAndLayer( go, m_IconNode );
        // The running icon count picks the cell: the sixth icon (count 5) lands in column 0, one
        // row below the template.
        p.x += (m_IconSpace.x * (m_IconNum % 5));
        p.y -= (m_IconSpace.y * (m_IconNum / 5));
        go.transform.localPosition = p;
        Util.GetComponentFirst<Menu_IconCommon>(go).Setup_ApplyType((eApplyType)applyType, applyID);
        go.transform.Find("num").GetComponent<Text>().text = ("x"+applyNum);

        go.SetActive(true);
        m_IconNum++;

    }

    public override void ClickClose()
    {
        // Destroys the popup at once rather than running the base class's close animation.
        Destroy(gameObject);
    }
}
