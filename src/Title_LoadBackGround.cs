/*
 * Shows a rotating unit profile, with name, description and portrait, behind the title screen
 * while asset bundles are still downloading. Start_First requests the profile list and starts a
 * step machine that Update drives. LOAD waits for the list and BUNDLE_WAIT waits for the "unit"
 * bundle, then UNIT cycles profiles on a timer or on a tap. Stop hides the view and resets the
 * step.
 */
using UnityEngine;
using UnityEngine.UI;

public class Title_LoadBackGround : MonoBehaviour
{
    //ユニット情報
    [SerializeField] Text m_UnitNameText;
    [SerializeField] Text m_UnitInfoText;

    //ユニット立ち絵
    [SerializeField] Image[] m_UnitSprite = new Image[2];

    //表示切替
    [SerializeField] CanvasGroupChange m_CanvasGroupChange;
    [SerializeField] CanvasGroup m_CanvasGroup;

    //ステップ分け
    enum eStep
    {
    	NONE,
        LOAD,
        BUNDLE_WAIT,
        UNIT,
    	END
	};
    eStep m_Step;

    //ユニットプロフィール
    M_UNIT_BOOT_LIST m_UnitProfileBoot;
    float m_UnitProfileTime;
    int m_UnitProfileIndex = -1;

    //初期シーケンス
    public void Start_First(bool change_off)
    {
        // The view activates only when some asset bundles are still missing and change_off is
        // false. Otherwise the step and the active state stay as they were.
        if ((AssetBundleSystem.GetNotExistsAssetBundleSize() > 0) && !change_off)
        {
            gameObject.SetActive(true);

            m_CanvasGroupChange.Reset();
            m_CanvasGroup.alpha = 0.0f;
            m_CanvasGroup.blocksRaycasts = false;

            // The profile list is requested once and reused on later calls.
            if (m_UnitProfileBoot == null)
            {
                m_UnitProfileBoot = new M_UNIT_BOOT_LIST();
                m_UnitProfileBoot.Request();
            }
            // Here the field holds a start time for the 5-second delay in BUNDLE_WAIT. From the
            // first profile onward, the same field holds a 10-second countdown.
            m_UnitProfileTime = Time.time;

            //起動
            m_Step = eStep.LOAD;
        }
    }

    //消失処理
    public void Stop()
    {
        m_Step = eStep.NONE;
        gameObject.SetActive(false);
        m_CanvasGroupChange.Reset();
        m_CanvasGroup.alpha = 0.0f;
        m_CanvasGroup.blocksRaycasts = false;
    }

    //ユニット情報の取得
    void GetRandomProfile()
    {
        if (m_UnitProfileBoot != null)
        {
            m_UnitProfileTime = 0.0f;
            if (m_UnitProfileIndex < 0)
            {
                m_UnitProfileIndex = 0;
                m_UnitProfileTime = 10.00f;
            }
            else
            {
                m_UnitProfileIndex++;
                m_UnitProfileTime = 10.00f;
            }
            // Profiles advance in order. With 3 entries, index 2 becomes 3 and the modulo wraps it
            // to 0. LOAD advances only when the count is above zero, so the modulo never divides
            // by zero.
            m_UnitProfileIndex %= m_UnitProfileBoot.GetCount();

            Debug.Log("m_UnitProfileIndex=" + m_UnitProfileIndex);

            //名前表示テキスト
            M_UNIT_BOOT boot = m_UnitProfileBoot.FindIndex(m_UnitProfileIndex);
            m_UnitNameText.text = boot.GetName();

            //紹介文表示テキスト
            m_UnitInfoText.text = boot.GetText();

            //立ち絵情報
            Debug.Log("BOOT UNIT=" + boot.m_UnitID);
            Sprite sprite = AppManager.Resource.LoadUnitPict(boot.m_UnitID, 0);

            //各種画像に反映
            for (int i = 0; i < m_UnitSprite.Length; i++)
            {
                m_UnitSprite[i].sprite = sprite;
            }
        }
    }

    //毎回更新
    void Update()
    {
        switch (m_Step)
        {
        case eStep.LOAD:
            if (m_UnitProfileBoot.IsStateOK())
            {
                //時刻取得監視開始
                AppManager.Server.NetwarkCheckTimeCall(1.0f);

                if (m_UnitProfileBoot.GetCount() > 0)
                {
                    m_Step = eStep.BUNDLE_WAIT;
                }
            }
            break;

        case eStep.BUNDLE_WAIT:
            if ((Time.time - m_UnitProfileTime) > 5.0f)
            {
                // The first profile appears only after 5 seconds have passed since Start_First and
                // the "unit" bundle exists.
                if (AssetBundleSystem.IsExistsAssetBundle("unit"))
                {
                    //最初の情報を表示
                    GetRandomProfile();

                    GetComponent<CanvasGroupChange>().ChangeStart(null, m_CanvasGroup);
                    m_Step = eStep.UNIT;
                }
            }
            break;

        case eStep.UNIT:
            m_UnitProfileTime -= Time.deltaTime;
            // Each profile stays about 10 seconds unless a tap in the UNIT step advances it
            // earlier.
            if (m_UnitProfileTime < 0.0f)
            {
                //次の情報へ
                GetRandomProfile();
            }
            break;
        }
    }

    //タップしたら次の情報へ
    public void Click_Unit()
    {
        if (m_Step == eStep.UNIT)
        {
            //次の情報へ
            GetRandomProfile();
        }
    }
}
