/*
 * A floating damage or heal number is shown: SetDamage or SetHeal positions, scales, fills and
 * colours the Text on this object by side, then Update drifts it upward for one second while
 * fading it out, and destroys the object once the timer reaches the display time.
 */
using UnityEngine;
using UnityEngine.UI;

public class Battle_UnitNumMessage : MonoBehaviour
{
    // ダメージの色
    private static Color c_Color_MyDamage = new Color(1,0,0,1);
    // ダメージの色
    private static Color c_Color_EnDamage = new Color(1,1,1,1);
    // 回復の色
    private static Color c_Color_MyHeal = new Color(0,1,0,1);  
    // 回復の色
    private static Color c_Color_EnHeal = new Color(1,0,1,1);
    // 表示時間
    private static float c_DISP_TIME = 1;
    // 移動Y
    private static float c_MOVE_Y = 0.5f;
    // タイマー
    private float m_Timer = 0;
    // 開始位置
    private Vector3 m_StartPos = new Vector3(0,0,0);

	/// <summary>
	/// ダメージを設定
	/// </summary>
	/// <param name="pos"></param>
	public void SetDamage(bool my,Vector3 pos,Vector3 scl,int value)
    {
   		// Only damage numbers get a random offset of up to 0.2 on x and y, which spreads repeated
   		// hits apart; heals start exactly at the given position.
   		pos.x += UnityEngine.Random.Range(-0.2f,0.2f);
   		pos.y += UnityEngine.Random.Range(-0.2f,0.2f);
        SetStartPos(pos);
        gameObject.transform.localScale = scl;
        SetValue(value);
        // The own side's damage is red and the other side's white; heals use green and magenta.
        if(my)
        {
            SetColor(c_Color_MyDamage);
        }
        else
        {
            SetColor(c_Color_EnDamage);
        }
    }

	/// <summary>
	/// 回復を設定
	/// </summary>
	/// <param name="pos"></param>
	public void SetHeal(bool my,Vector3 pos,Vector3 scl,int value)
    {
        SetStartPos(pos);
        gameObject.transform.localScale = scl;
        SetValue(value);
        if(my)
        {
            SetColor(c_Color_MyHeal);
        }
        else
        {
            SetColor(c_Color_EnHeal);
        }
    }

    /// <summary>
    /// 開始位置を設定
    /// </summary>
    private void SetStartPos(Vector3 pos)
    {
        m_StartPos = pos;
        gameObject.transform.localPosition = pos;
    }

    /// <summary>
    /// 値を設定
    /// </summary>
    private void SetValue(int value)
    {
        gameObject.GetComponent<Text>().text = value.ToString();
    }

    /// <summary>
    /// 色を設定
    /// </summary>
    private void SetColor(Color value)
    {
        gameObject.GetComponent<Text>().color = value;
    }

    // Update is called once per frame
    void Update()
    {
        // タイマー進行
        m_Timer += SingletonMonoBehaviour<AppManager>.Instance.DeltaTime;

        if (m_Timer < c_DISP_TIME)
        {
            // No clamp is needed here because this branch only runs while the timer is below the
            // display time, keeping rate under 1.
            float rate = m_Timer / c_DISP_TIME;

            // 位置移動
            Vector3 pos = new Vector3(m_StartPos.x, m_StartPos.y, m_StartPos.z);
            pos.y += (Util.easeOutCubic(rate, 0, 1, 1) * c_MOVE_Y);

            gameObject.transform.localPosition = pos;
            // 色透過
            Color col = gameObject.GetComponent<Text>().color;
            // Alpha falls linearly with the timer, e.g. 0.25 s in gives rate 0.25 and alpha 0.75,
            // overriding the opaque alpha SetColor set.
            col.a = 1 - rate;
            gameObject.GetComponent<Text>().color = col;
        }
        else
        {
            // 自身を消滅
            Destroy(gameObject);
        }
    }
}
