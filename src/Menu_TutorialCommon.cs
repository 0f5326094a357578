/*
 * Runs the shared setup and teardown for menu tutorials: it swaps in its own popup node, blocks
 * touches with an invisible mask, dims the screen with a four-layer black mask, and creates a
 * guide prefab that shows whispered messages. Setup is paired with Setback, and StartCommon with
 * EndCommon, which destroys the guide. PlayMessage starts a message sequence, and IsDispMessage
 * must then be polled each frame. Polling moves the shared m_Mess state from IN to LOOP to OUT to
 * NONE, and scene dragging stays stopped from IN until OUT completes.
 */
using UnityEngine;
using UnityEngine.UI;

//ツール/ノード参照/チュートリアル参照用
public class Menu_TutorialCommon : MonoBehaviour
{
    //タッチ防止マスク参照
    [SerializeField] public GameObject m_EventMask;

    //チュートリアル用ポップアップノード参照
    [SerializeField] public GameObject m_PopNode;

    //スワップ機能画像参照
    [SerializeField] public GameObject m_SwapNode;

    //黒マスク参照
    [SerializeField] public TutorialMask2D m_BlackMask;

    //ガイド配置先ノード参照
    [SerializeField] public GameObject m_GuideNode;

    //ガイド参照
    [HideInInspector] public Event_Battle_Guide m_EventGuide;

    //黒マスク用画像
    [SerializeField] public Sprite[] m_MaskSprite;

    //元のポップアップノード参照
    [HideInInspector] public GameObject m_BackNode;

    //ヒソ表示テキスト
    [SerializeField] public Text m_Text;

    //スキップボタン
    [SerializeField] public GameObject m_BtnSkip;

    //ひそメッセージ用ステーテス
    public enum eMess { NONE, IN, LOOP, OUT };
    [HideInInspector] public eMess m_Mess;
    [HideInInspector] public int m_MessCount;
    [HideInInspector] public string[] m_MessLabel;

    //スタートアップ
    public void Setup()
    {
        // The scene's current popup node is saved before m_PopNode replaces it, so Setback must
        // follow Setup; otherwise Setback installs whatever m_BackNode happens to hold.
        m_BackNode = SingletonSceneBase<Scene_MenuCube>.Instance.GetPopupNode();
        SingletonSceneBase<Scene_MenuCube>.Instance.SetPopupNode(m_PopNode);
        SetEventMask_All();
        m_SwapNode.SetActive(false);
    }

    //セットバック
    public void Setback()
    {
        SingletonSceneBase<Scene_MenuCube>.Instance.SetPopupNode(m_BackNode);
    }

    //共通初期化
    public void StartCommon(UnityEngine.Events.UnityAction clickSkipFunc = null)
    {
        SetEventMask_All();
        SetBlackMask(true);

        // ガイドプレハブ作成
        m_EventGuide = AppManager.Resource.Global_Prefab("prefab_Battle_Guide").GetComponent<Event_Battle_Guide>();
        // The serialized m_GuideNode is overwritten here with the parent of the app popup node, so
        // the guide sits beside the popups rather than inside them.
        m_GuideNode = AppManager.GetPopupNode().transform.parent.gameObject;
        Util.SetParentAndLayer(m_EventGuide.gameObject, m_GuideNode);
        // As the first sibling, the guide is drawn before its siblings in UI order and so appears
        // beneath them.
        m_EventGuide.gameObject.transform.SetSiblingIndex(0);
        m_EventGuide.gameObject.transform.localPosition = Vector3.zero;
        m_EventGuide.gameObject.SetActive(false);

        // スキップボタン参照
        m_BtnSkip = m_EventGuide.transform.Find("SkipBtnMenuCube").gameObject;
        if (clickSkipFunc != null)
        {
            m_EventGuide.SetClickSkipFunc(clickSkipFunc);
        }
        // The skip button starts hidden whether or not a skip handler was passed.
        m_BtnSkip.SetActive(false);
    }

    //共通破棄
    public void EndCommon()
    {
        // This check lets EndCommon run when no guide exists, for example before StartCommon or on
        // a second call.
        if (m_EventGuide)
        {
            Object.Destroy(m_EventGuide.gameObject);
            m_EventGuide = null;
        }
    }

    //メッセージ表示
    public void PlayMessage(string label)
    {
        m_Mess = eMess.IN;
        m_MessCount = 0;
        // Labels are comma-separated, so "A,B" gives two messages shown in turn, starting with A.
        m_MessLabel = label.Split(',');

        if (m_EventGuide)
        {
            m_EventGuide.gameObject.SetActive(true);
            m_EventGuide.Play(Event_Battle_Guide.eAnimType.HISO_MESSAGE, m_MessLabel[m_MessCount], 0);
            AppManager.Audio.PlaySE(eResSE.SE_TUTORIAL_WINDOW);
        }
    }

    //メッセージ表示してるか
    public bool IsDispMessage()
    {
        // Each call advances the state by at most one step and returns true while a sequence is
        // active, including the call that moves OUT to NONE. The LOOP and OUT steps advance only
        // while a guide exists.
        if (m_Mess == eMess.NONE)
        {
            return false;
        }

        switch (m_Mess)
        {
        //入場待ち
        case eMess.IN:
            // Scene dragging stays stopped until the OUT step sees the guide's close animation
            // end.
            SingletonSceneBase<Scene_MenuCube>.Instance.SetDragStop(true);
            m_Mess = eMess.LOOP;
            break;

        //ループ中
        case eMess.LOOP:
            if (m_EventGuide && m_EventGuide.IsHISO_MESSAGE_Click())
            {
                m_MessCount++;
                // With two labels, the first click makes the count 1, which is less than 2, so the
                // second message shows and the state returns to IN. The next click makes the count
                // 2, which closes the guide.
                if (m_MessCount < m_MessLabel.Length)
                {
                    //次のメッセージへ
                    m_EventGuide.MessageChange(m_MessLabel[m_MessCount], 0);
                    m_Mess = eMess.IN;
                }
                else
                {
                    m_EventGuide.Close();
                    m_Mess = eMess.OUT;
                }
            }
            break;

        //退場中
        case eMess.OUT:
            if (m_EventGuide && m_EventGuide.IsEnd())
            {
                SingletonSceneBase<Scene_MenuCube>.Instance.SetDragStop(false);
                m_Mess = eMess.NONE;
            }
            break;
        }
        return true;
    }

    //全面タッチ防止マスク
    public void SetEventMask_All()
    {
        // With the raycast target on and the alpha at zero, the mask is an invisible panel that
        // catches every touch.
        m_EventMask.GetComponent<Image>().raycastTarget = true;
        Color color = m_EventMask.GetComponent<Image>().color;
        color.a = 0.0f;
        m_EventMask.GetComponent<Image>().color = color;
    }

    //黒マスクのレイヤー指定表示方式
    public void SetBlackMask(bool enable)
    {
        m_BlackMask.gameObject.SetActive(enable);

        if (enable)
        {
            // Enabling the mask resets all four layers to no texture, zero offset and zero scale.
            SetBlackMask_Layer(0, -1, 0.0f, 0.0f, 0.0f);
            SetBlackMask_Layer(1, -1, 0.0f, 0.0f, 0.0f);
            SetBlackMask_Layer(2, -1, 0.0f, 0.0f, 0.0f);
            SetBlackMask_Layer(3, -1, 0.0f, 0.0f, 0.0f);
        }
    }
    public void SetBlackMask_All()
    {
        SetBlackMask(true);
    }

    //黒マスク指定
    public void SetBlackMask_Layer(int layer, int texture, float x, float y, float scl)
    {
        // A negative texture index clears the layer's texture; any other value indexes
        // m_MaskSprite.
        if (texture >= 0)
        {
            m_BlackMask.SetTexture(layer, m_MaskSprite[texture].texture);
        }
        else
        {
            m_BlackMask.SetTexture(layer, null);
        }

        // Layers 0 to 3 map to the mask's fields numbered 01 to 04, so layer 2 writes _Offset03X,
        // _Offset03Y and _Scale03. Any other layer value only reaches SetTexture.
        switch (layer)
        {
        case 0:
            m_BlackMask._Offset01X = x;
            m_BlackMask._Offset01Y = y;
            m_BlackMask._Scale01 = scl;
            break;
        case 1:
            m_BlackMask._Offset02X = x;
            m_BlackMask._Offset02Y = y;
            m_BlackMask._Scale02 = scl;
            break;
        case 2:
            m_BlackMask._Offset03X = x;
            m_BlackMask._Offset03Y = y;
            m_BlackMask._Scale03 = scl;
            break;
        case 3:
            m_BlackMask._Offset04X = x;
            m_BlackMask._Offset04Y = y;
            m_BlackMask._Scale04 = scl;
            break;
        }
    }
}
