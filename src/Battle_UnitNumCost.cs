/*
 * A floating cost number is shown at a given position: SetCost places it at zero scale and writes
 * the text, then each Update advances a timer by AppManager's DeltaTime, raising and growing the
 * label until the display time runs out and the object destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class Battle_UnitNumCost : MonoBehaviour
{
    // 表示時間
    private static float c_DISP_TIME = 1.5f;
    // 移動Y
    private static float c_MOVE_Y = 1.5f;

    // タイマー
    private float m_Timer = 0;
    // 開始位置
    private Vector3 m_StartPos = new Vector3(0,0,0);

    /// <summary>
    /// コンポーネント取得
    /// </summary>
    [SerializeField]
    Text m_Text;

    /// <summary>
	/// コストを設定
	/// </summary>
	/// <param name="pos"></param>
	public void SetCost(Vector3 pos,int value)
    {
        SetStartPos(pos);
        SetValue(value);
    }

    /// <summary>
    /// 開始位置を設定
    /// </summary>
    private void SetStartPos(Vector3 pos)
    {
        m_StartPos = pos;
        gameObject.transform.localPosition = pos;
        // Zero scale hides the label until the first Update grows it.
        gameObject.transform.localScale = Vector3.zero;
    }

    /// <summary>
    /// 値を設定
    /// </summary>
    private void SetValue(int value)
    {
        m_Text.text = value.ToString();

    }


    // Update is called once per frame
    void Update()
    {
        // タイマー進行
        m_Timer += SingletonMonoBehaviour<AppManager>.Instance.DeltaTime;

        if (m_Timer < c_DISP_TIME)
        {
            float rate = m_Timer / c_DISP_TIME;
            if (rate > 1) rate = 1;
            rate = Util.easeOutCubic(rate, 0, 1, 1);

            // 位置移動
            Vector3 pos = new Vector3(m_StartPos.x, m_StartPos.y, m_StartPos.z);
            pos.y += (rate * c_MOVE_Y);
            gameObject.transform.localPosition = pos;

            // サイズアニメーション
            rate = m_Timer / (c_DISP_TIME/2);
            // Scale uses half the display time, so with 1.5 s it reaches full size at 0.75 s and
            // holds there while the rise continues to 1.5 s.
            if (rate > 1) rate = 1;
            rate = Util.easeOutCirc(rate, 0, 1, 1);
            gameObject.transform.localScale  = new Vector3(rate,rate,rate);

        }
        else
        {
            // 自身を消滅
            Destroy(gameObject);
        }
    }
}
