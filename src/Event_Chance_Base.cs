/*
 * Base behaviour for a discovery event screen. It holds the chance data, the main Animator cached
 * in Awake, and a play ID that subclasses advance and Stop resets to 0. SetEnemy fills the enemy
 * panel under m_EnemyNode, either as a boss for team chances or as a human player otherwise.
 * SetBossDataCopy can then mirror the filled boss panel into another node. ClickTweet builds a
 * share message once per instance through a coroutine that may wait on a link request. The virtual
 * playback hooks do nothing here, and IsWait and IsPlayEnd answer true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//! 発見イベント.
public class Event_Chance_Base : MonoBehaviour
{
    //! エネミー.
    [SerializeField] protected GameObject m_EnemyNode;
    //! タップ画面.
    [SerializeField] protected GameObject m_TapScreen;

    protected Animator m_MainAnimator;
    
    /// <summary>
    /// Play state number. It is 0 initially and after Stop; only subclasses set other values.
    /// </summary>
    protected int m_PlayID;

    protected CHANCE_DATA m_CHANCE_DATA;

    /// <summary>
    /// Created by the tweet coroutine; once it exists, ClickTweet calls do nothing.
    /// </summary>
    private TweetComponent m_TweetComponent;

    /// <summary>
    /// Plain level text stored by SetBoss for SetBossDataCopy: either "LV" plus the level, or the
    /// max-level message.
    /// </summary>
    private string m_BossLevel;

    public int GetPlayID()
    {
        return m_PlayID;
    }

    public GameObject GetTapScreen() { return m_TapScreen; }

    public Animator GetAnimator()
    {
        return m_MainAnimator;
    }

    private void Awake()
    {
        // The Animator is taken from this same GameObject; subclasses use it directly without
        // checking for null.
        m_MainAnimator = GetComponent<Animator>();
    }

    //! セットアップ.
    protected void SetChanceData(CHANCE_DATA chanceData)
    {
        m_CHANCE_DATA = chanceData;
    }

    public CHANCE_DATA GetChanceData()
    {
        return m_CHANCE_DATA;
    }

    public void ClickTweet()
    {
        if (null == m_TweetComponent)
        {
            // The coroutine is started by name, so this string must match the coroutine method's
            // name.
            StartCoroutine("Click_ChanceBattleTweet_Coroutine");
        }
    }

    //! キャラクターの設定.
    public void SetEnemy(PLAYER_INFO player_info, UNIT_INFO unitInfo)
    {
        // m_CHANCE_DATA must already be set through SetChanceData. Team chances show a boss; all
        // others show a player.
        if (true == m_CHANCE_DATA.m_M_CHANCE_SYSTEM.IsTeam())
        {
            SetBoss(player_info, unitInfo);
        }
        else
        {
            SetHuman(player_info, unitInfo);
        }
    }

    //! 人間の設定.
    private void SetHuman(PLAYER_INFO player_info, UNIT_INFO unitInfo)
    {
        GameObject charObj = Util.FindObject(m_EnemyNode, "enemy_chara/chara_img");
        Sprite sprite = AppManager.Resource.LoadUnitPict(unitInfo.ID);
        Vector3 vPos = Vector3.zero;
        Vector3 vScale = Vector3.one;

        // Optional per-unit placement. Without an entry the picture keeps zero offset and unit
        // scale.
        M_CHANCE_CHAR m_Char = M_CHANCE_CHAR_DICT.Instance.Find(unitInfo.ID);
        if (m_Char != null)
        {
            vPos = new Vector3(m_Char.m_PosX, m_Char.m_PosY, 0.0f);
            vScale = new Vector3(m_Char.m_Scl, m_Char.m_Scl, 1.0f);
        }

        // For emblem ID 200000 the picture is requested at 400x400 from the player's emblem URL.
        // The unit sprite and the table placement go to the downloader's error setters, while the
        // object itself is reset to zero offset and unit scale.
        if (player_info.m_EmblemID == 200000)
        {
            var downloader = charObj.AddComponent<Image_DownloderToMaterial>();
            downloader.Request400x400(player_info.m_TwitterEmblemURL);
            downloader.SetErrorTexture(sprite);
            downloader.SetErrorPosition(vPos);
            downloader.SetErrorScale(vScale);
            charObj.transform.localPosition = Vector3.zero;
            charObj.transform.localScale = Vector3.one;
        }
        else
        {
            charObj.GetComponent<Image>().sprite = sprite;
            charObj.transform.localPosition = vPos;
            charObj.transform.localScale = vScale;
        }

        //! エンブレムの設定.
        Transform trans;
        trans = m_EnemyNode.transform.Find("enemy_name/emblem/Menu_EmblemContent");
        Menu_EmblemContent cScript = trans.GetComponent<Menu_EmblemContent>();
        cScript.Setup(player_info.m_EmblemID, player_info.m_TwitterEmblemURL);

        //! 名前.
        Text text;
        trans = m_EnemyNode.transform.Find("enemy_name/text_enemy");
        text = trans.GetComponent<Text>();
        text.text = player_info.m_Name;

        //! 称号.
        trans = m_EnemyNode.transform.Find("enemy_name/text_title");
        text = trans.GetComponent<Text>();
        text.text = player_info.GetTacName();
    }

    private IEnumerator Click_ChanceBattleTweet_Coroutine()
    {
        // When the update call returns true, the coroutine checks each frame until the last
        // user-data task reports finished. Otherwise it continues at once with the stored link.
        if (AppManager.UserData.UpdateDynamicLink_ChanceBattle())
        {

            // ダイナミックリンクの生成完了を待つ.
            yield return new WaitWhile(() =>
            {

                return (false == AppManager.UserData.IsLastTask_End());
            });

        }
        // The chance type is padded to three digits; for example, type 5 gives
        // "mesFriend_Tweet_PostMessage_Chance_005".
        string id = string.Format("mesFriend_Tweet_PostMessage_Chance_{0:D3}", (int)m_CHANCE_DATA.m_M_CHANCE_SYSTEM.m_ChanceType);
        string Local = M_MESSAGE_MULTI_DICT.UI.FindText(id);
        string shareUrl = AppManager.UserData.m_DynamicLink_ChanceBattle;

        // Storing the component here is what stops ClickTweet from starting the coroutine again.
        m_TweetComponent = this.gameObject.AddComponent<TweetComponent>();
        m_TweetComponent.Setup(Local, shareUrl, "tw_event_battle.png", true);
    }

    //! ボスの設定.
    private void SetBoss(PLAYER_INFO player_info, UNIT_INFO bossInfo)
    {
        GameObject objCharaImg = Util.FindObject(m_EnemyNode, "enemy_chara/chara_img");
        //! 開発中の素材.
        objCharaImg.GetComponent<Image>().sprite = AppManager.Resource.LoadUnitPict(bossInfo.ID);
        M_CHANCE_CHAR m_Char = M_CHANCE_CHAR_DICT.Instance.Find(bossInfo.ID);
        if (m_Char != null)
        {
            objCharaImg.transform.localPosition = new Vector3(m_Char.m_PosX, m_Char.m_PosY, 0.0f);
            objCharaImg.transform.localScale = new Vector3(m_Char.m_Scl, m_Char.m_Scl, 1.0f);
        }

        //! 名前.
        Text name = m_EnemyNode.transform.Find("boss_name/text_enemy").GetComponent<Text>();
        // The name box is widened to the text's preferred width, capped at 343. For example, 400
        // becomes 343, while 200 stays 200.
        Vector2 vTempSize = name.rectTransform.sizeDelta;
        name.text = bossInfo.ParamBase.GetName();
        vTempSize.x = name.preferredWidth;
        if (343.0f < vTempSize.x)
        {
            vTempSize.x = 343.0f;
        }
        name.rectTransform.sizeDelta = vTempSize;

        //! クラスアイコン.
        AppManager.Resource.SetResAtlasSpr(m_EnemyNode.transform.Find("boss_name/text_enemy/class_icon/icon").gameObject, eAtlas.UNIT_ICON_CLASS, bossInfo.Data.m_ClassID);
        //! レベル.
        if (100 <= bossInfo.Level)
        {
            // Level 100 and above shows the max-level text object, hides the numeric label, and
            // stores the same text for copying.
            m_BossLevel = M_MESSAGE_MULTI_DICT.GetText("mesChance_Battle_07_01");
            Text LVtext = m_EnemyNode.transform.Find("boss_LV/MAX").GetComponent<Text>();
            LVtext.text = m_BossLevel;
            LVtext.gameObject.SetActive(true);
            m_EnemyNode.transform.Find("boss_LV/num").gameObject.SetActive(false);
        }
        else
        {
            // Below 100, the stored copy is plain, for example "LV42". The on-screen label instead
            // shrinks "LV" with a rich-text size tag, and the MAX object's active state is left
            // unchanged.
            m_BossLevel = ("LV" + bossInfo.Level.ToString());
            Text LVtext = m_EnemyNode.transform.Find("boss_LV/num").GetComponent<Text>();
            LVtext.text = "<size=9>LV</size>" + bossInfo.Level.ToString();
        }
    }

    public void SetBossDataCopy(GameObject root_node)
    {
        Transform trans;

        // SetBoss must have run first, because the level text, name, width, class icon and picture
        // are all read from the panel it filled. The level is written to boss_name/num under
        // enemy_info.
        trans = root_node.transform.Find("enemy_info");

        //! レベル.
        trans = trans.transform.Find("boss_name/num");
        trans.GetComponent<Text>().text = m_BossLevel;

        //! 名前.
        trans = root_node.transform.Find("enemy_info/boss_name/text_enemy");
        Text text = trans.GetComponent<Text>();
        trans = m_EnemyNode.transform.Find("boss_name/text_enemy");
        text.text = trans.GetComponent<Text>().text;
        // The size is copied along with the text so the width capped at 343 carries over.
        text.rectTransform.sizeDelta = trans.GetComponent<Text>().rectTransform.sizeDelta;

        //! クラスアイコンの設定.
        trans = root_node.transform.Find("enemy_info/boss_name/text_enemy/class_icon/icon");
        Image image = trans.GetComponent<Image>();
        trans = m_EnemyNode.transform.Find("boss_name/text_enemy/class_icon/icon");
        image.sprite = trans.GetComponent<Image>().sprite;

        //! お楽しみ要素の画像.
        Transform imgScaleTrans = root_node.transform.Find("enemy_info/enemy_chara/chara_img_scale/chara_img");
        Transform orginalImgScaleTrans = m_EnemyNode.transform.Find("enemy_chara/chara_img");
        imgScaleTrans.GetComponent<Image>().sprite = orginalImgScaleTrans.GetComponent<Image>().sprite;
        imgScaleTrans.localPosition = orginalImgScaleTrans.localPosition;
        imgScaleTrans.localScale = orginalImgScaleTrans.localScale;
    }

    //! システムの指定.
    public virtual void SetChanceType(M_CHANCE_SYSTEM.eType chanceType)
    {
   }

    //! アニメーション開始.
    public virtual void PlayStart()
    {
    }

    //! 結果のアニメーション開始.
    public virtual void PlayResult(GameData.eBattleResult result)
    {
    }

    //! 待機状態にする.
    public virtual void SetWait(bool enable)
    {
    }

    //! 待機状態かどうか.
    public virtual bool IsWait()
    {
        // The defaults answer true so a caller polling a base instance is never held waiting.
        return true;
    }

    //! Window演出を終了させる.
    public virtual void TapResult()
    {
    }

    //! 終了タイミング.
    public virtual bool IsPlayEnd()
    {
        return true;
    }

    //! 停止する.
    public void Stop()
    {
        // Hides the event and resets the play ID to 0, the value the subclass names NONE.
        this.gameObject.SetActive(false);
        m_PlayID = 0;
    }
}
