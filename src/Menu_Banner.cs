/*
 * Sets up the event banner slide and a single team banner from the master banner list. During the
 * tutorial, or before asset bundles are complete, the team banner is hidden and the slide's
 * display is turned off. SetBannerTeam keeps the first open team banner and enables this component
 * only when one exists. Update shows the banner again when the tutorial flag clears, and hides it
 * once the banner stops being open. Click passes the current team banner to the menu scene's link
 * handler.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// バナー・クラス.
/// </summary>
public class Menu_Banner : MonoBehaviour
{
	//ゲームオブジェクト
	[SerializeField]
	private GameObject m_Node_Team = null;		// バナー.
    [SerializeField]
    private Menu_BannerSlide m_Node_Battle = null;       // バナー.


    // チュートリアル消しフラグ.
    private bool m_Tutorial;

    // マスタ最新情報更新時刻格納.
    int m_TimeIndex;

    // 次に表示できるバナー.
    private M_EVENT_BANNER m_M_EVENT_BANNER;

    //--------------------------------------------------
    // バナー設定.
    public void SetBanner(List<M_EVENT_BANNER> bannerList)
	{
        List<M_EVENT_BANNER> bannerListEvent = new List<M_EVENT_BANNER>();
        List<M_EVENT_BANNER> bannerListTeam = new List<M_EVENT_BANNER>();

        if (AssetBundleSystem.IsComplete())
        {
            //バナー設定.
            if (bannerList != null)
            {
                foreach (M_EVENT_BANNER info in bannerList)
                {
                    // A banner can qualify for both lists; the team list also requires IsOpen.
                    if (info.IsViewFlag((int)eBannerViewFlag.EVENT))
                    {
                        bannerListEvent.Add(info);
                    }
                    if (info.IsViewFlag((int)eBannerViewFlag.TEAM) && info.IsOpen())
                    {
                        bannerListTeam.Add(info);
                    }
                }
            }

            m_Node_Battle.Setup(bannerListEvent);
            SetBannerTeam(bannerListTeam);


            //バナー有効化チェック.
            if (AppManager.UserData.m_T_USER_PROFILE.m_TutorialFlag != 0)
            {
                m_Tutorial = true;
                m_Node_Team.SetActive(false);
            }
            else
            {
                m_Tutorial = false;
                // enabled was just set by SetBannerTeam, so the team node is shown only when a
                // team banner was found.
                m_Node_Team.SetActive(enabled);
            }

            m_Node_Battle.SetDisp(!m_Tutorial);
        }
        else
        {
            // Without completed asset bundles, the lists stay empty, so the slide and team banner
            // are set up with nothing and treated as in tutorial.
            m_Node_Battle.Setup(bannerListEvent);
            SetBannerTeam(bannerListTeam);

            m_Tutorial = true;
            m_Node_Team.SetActive(false);

            m_Node_Battle.SetDisp(!m_Tutorial);
        }
    }

    /// <summary>
    /// チームバナー設定.
    /// </summary>
    /// <param name="bannerList"></param>
    public void SetBannerTeam(List<M_EVENT_BANNER> bannerList)
    {
        //バナー設定.
        if (bannerList.Count > 0)
        {
            // Only the first qualifying banner is used; the rest of the list is ignored.
            m_M_EVENT_BANNER = bannerList[0];
            enabled = true;

            //イメージ上書き.
            Sprite sprite = null;
            sprite = AppManager.Resource.LoadEventBannerImage(m_M_EVENT_BANNER.m_ID, m_M_EVENT_BANNER.m_SubID, 2);
            m_Node_Team.transform.Find("Menu_campaignContent/img_banner").GetComponent<Image>().sprite = sprite;

        }
		else
		{
            m_M_EVENT_BANNER = null;
            // Disabling the component also stops Update, so no tutorial-end or expiry checks run
            // until a team banner is set again.
            enabled = false;
        }

    }

    //--------------------------------------------------
    // 更新.
    private void Update()
	{
        // チュートリアルが終了したのでバナーを消さないように
        if (m_Tutorial && AppManager.UserData.m_T_USER_PROFILE.m_TutorialFlag == 0)
        {
            m_Tutorial = false;
            // A banner that closed during the tutorial is dropped rather than shown.
            if(m_M_EVENT_BANNER != null)
            {
                if (m_M_EVENT_BANNER.IsOpen())
                {
                    m_Node_Team.SetActive(m_M_EVENT_BANNER.IsOpen());
                }
                else
                {
                    m_M_EVENT_BANNER = null;
                }
            }
            m_Node_Battle.SetDisp(!m_Tutorial);

        }

        // 秒数で検知のでもっと早く検知させる.
        if ((int)Time.time == m_TimeIndex)
        {
            return;
        }

        // バナのが時間切れ.
        if ((m_M_EVENT_BANNER != null) && (!m_M_EVENT_BANNER.IsOpen()))
        {
            m_M_EVENT_BANNER = null;
            m_Node_Team.SetActive(false);
        }

    }

    //--------------------------------------------------
    // クリック.
    public void Click()
	{
        // Passes the current team banner, which is null after it has expired or when none was
        // found.
        SingletonSceneBase<Scene_MenuCube>.Instance.PopBannerLink(m_M_EVENT_BANNER);
    }
}
