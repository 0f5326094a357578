/*
 * Holds a title logo animation frozen on its first frame, starts it once the app fade ends, allows
 * a single tap to skip it, and hides the logo when the animator sets its "end" flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class Title_LogoAnim : MonoBehaviour
{
    bool m_TapSkip = false;

    //共通初期化
    public void Setup()
    {
        gameObject.SetActive(true);

        //アニメーション停止
        enabled = false;

        // Evaluating the animator at time zero poses the first frame before it is disabled, so the
        // logo stays still until StartAnim is called.
        GetComponent<Animator>().Update(0.0f);
        GetComponent<Animator>().enabled = false;
        GetComponent<Image>().raycastTarget = false;
    }

    //アニメーション再生
    public void StartAnim()
    {
        //アニメーション再生
        enabled = true;
    }

    //毎回更新
    void Update()
    {
        if (!SingletonMonoBehaviour<AppManager>.Instance.IsFade())
        {
            if (!GetComponent<Animator>().enabled)
            {
                GetComponent<Animator>().enabled = true;
                GetComponent<Image>().raycastTarget = true;
            }
            else if (GetComponent<Animator>().GetBool("end"))
            {
                gameObject.SetActive(false);
            }
        }
    }

    //タップしてスキップする
    public void TapSkip()
    {
        if (!m_TapSkip)
        {
            // The latch means only the first tap sets the skip parameter.
            m_TapSkip = true;
           GetComponent<Animator>().SetBool("skip",true);
        }
    }
}
