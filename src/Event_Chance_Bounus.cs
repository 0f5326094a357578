/*
 * Bonus variant of the discovery event. Create instantiates the prefab hidden, and Setup picks
 * background, backlight, announcement image and titles from whether the chance is a team one and
 * from its chance value. PlayStart shows the win reward before battle with play ID 1. PlayResult
 * shows the win or lose reward and triggers the result and character-get animations with play ID
 * 2, and TapResult moves on with play ID 3. SetReward is shared by both playback calls: it picks
 * the item, character or empty reward view and mirrors it onto the announcement images.
 */
using UnityEngine;
using UnityEngine.UI;

//! 発見イベント.
public class Event_Chance_Bounus : Event_Chance_Base
{
    //! 再生状態（GetPlayID）。NONE は停止中
    public static class ePlayID
    {
        /// <summary>
        /// Same value that Stop writes. PlayStart, PlayResult and TapResult set 1, 2 and 3.
        /// </summary>
        public const int NONE = 0;
    }

   //! 発見アイテム報酬
    [SerializeField] private GameObject m_Item_Reward;
    // キャラクターの発見報酬
    [SerializeField] private GameObject m_Char_Reward;
    //! 発見報酬のテキスト.
    [SerializeField] private Text m_Text_Reward;
    //! アナウンスの報酬
    [SerializeField] private Image m_Item_Aannounce;
    // キャラクターの報酬
    [SerializeField] private Image m_Char_Aannounce;

    /// <summary>
    /// Set to 1 for solo chances and 2 for team chances. It is sent to the animator, picks the
    /// backlight index, and fills the message IDs.
    /// </summary>
    private int m_AnimationType;


    //! アイテム数チェック.
    private static int RewardPatn(int num)
    {
        // Thresholds are strict, so 100 gives 0, 101 gives 1, 750 gives 2 and 12345 gives 5.
        if (num > 10000)
        {
            return 5;
        }
        else if (num > 5000)
        {
            return 4;
        }
        else if (num > 1000)
        {
            return 3;
        }
        else if (num > 500)
        {
            return 2;
        }
        else if (num > 100)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }


    //! 生成.
    public static Event_Chance_Base Create(GameObject rootObject, CHANCE_DATA chanceData)
    {
        GameObject obj = AppManager.Resource.Global_EventPrefab("event/UI_event_chance01a");
        // The audio group is assigned to the children right after instantiation, before parenting.
        PresetAudioOutput.SetAudioMixerGroupChildrens(eAudio.AUDIO_SE, obj);

        Util.SetParentAndLayer(obj, rootObject);
        obj.transform.localPosition = Vector3.zero;
        // Kept hidden until PlayStart or PlayResult activates it.
        obj.gameObject.SetActive(false);

        Event_Chance_Bounus cBounus = obj.GetComponent<Event_Chance_Bounus>();
        cBounus.Setup(chanceData);

        return cBounus;
    }

    //! セットアップ.
    private void Setup(CHANCE_DATA chanceData)
    {
        SetChanceData(chanceData);

        bool team = chanceData.m_M_CHANCE_SYSTEM.IsTeam();
        // Only the last digit picks the colour; for example, a chance value of 23 gives 3.
        int colorType = chanceData.m_M_CHANCE_SYSTEM.m_ChanceValue % 10;

        // 背景の色.
        GameObject objTemp = Util.FindObject(this.gameObject, "window");
        if (null != objTemp)
        {
            if (false == team)
            {
                objTemp.GetComponent<Image_Change>().ChangeIndex(colorType);
            }
            else
            {
                // Team colours sit 4 indices after the solo ones, so colour 3 becomes index 7.
                objTemp.GetComponent<Image_Change>().ChangeIndex(4 + colorType);
            }
        }

        // アナウンス用の画像.
        objTemp = Util.FindObject(this.gameObject, "intro/text_chance_root/announce");
        if (null != objTemp)
        {
            // The chance type is padded to four digits; for example, type 12 gives
            // "event/chance_0012_XX".
            string resPath = string.Format("event/chance_{0:D4}_XX", (int)chanceData.m_M_CHANCE_SYSTEM.m_ChanceType);
            objTemp.GetComponent<Image>().sprite = AppManager.Resource.LoadSprite_Single(AssetBundleSystem.eCacheType.Global, resPath);
        }

        m_AnimationType = (false == team) ? 1 : 2;

        // 背景の光.
        objTemp = Util.FindObject(this.gameObject, "intro/backlight");
        if (null != objTemp)
        {
            // Backlight index is 0 for solo and 1 for team.
            objTemp.GetComponent<Image_Change>().ChangeIndex(m_AnimationType - 1);
        }

        // タイトル.
        objTemp = Util.FindObject(this.gameObject, "intro/text_chance_root/text_title");
        if (null != objTemp)
        {
            // The animation type fills the two-digit slot; for example, team gives
            // "mesChance_Battle_02_01".
            string mesID = string.Format("mesChance_Battle_{0:D2}_01", m_AnimationType);
            objTemp.GetComponent<Text>().text = M_MESSAGE_MULTI_DICT.GetText(mesID);
        }

        // ボーナスキャラ.
        objTemp = Util.FindObject(this.gameObject, "intro/text_chance_root/text_bonus_base/text_bonus");
        if (null != objTemp)
        {
            string mesID = string.Format("mesChance_Battle_{0:D2}_02", m_AnimationType);
            objTemp.GetComponent<Text>().text = M_MESSAGE_MULTI_DICT.GetText(mesID);
        }

        // キャラクターが複数種類いるのでラベルを変更
		objTemp = Util.FindObject (this.gameObject, "/window/false/TextMeshPro_title");
		if (null != objTemp) {
            string mesID = string.Format("mesChance_Battle_{0:D2}_03", m_AnimationType);
            objTemp.GetComponent<Text>().text = M_MESSAGE_MULTI_DICT.GetText(mesID);
		}
    }

    //! 報酬の設定.
    private void SetReward(eApplyType applyType, int applyID, int applyNum)
    {
        // With no reward, the text is disabled and both reward objects are hidden.
        if (eApplyType.NONE == applyType)
        {
            m_Text_Reward.enabled = false;
            m_Item_Reward.SetActive(false);
            m_Char_Reward.SetActive(false);
        }
        else if (eApplyType.ITEM == applyType && applyID == 30)
        {
            // Item ID 30 shows the bare amount with grouping and no "x", for example "12,345". Its
            // picture variant comes from RewardPatn, which gives 5 for 12345.
            m_Text_Reward.text = string.Format("{0:#,0}", applyNum);

            m_Item_Reward.GetComponent<Image_Change>().ChangeIndex(RewardPatn(applyNum));

            m_Item_Reward.SetActive(true);
            m_Char_Reward.SetActive(false);
        }
        else
        {
            // All other rewards show a count prefixed with "x", for example "x3".
            m_Text_Reward.text = string.Format("x{0:#,0}", applyNum);

            // An apply type that is neither ITEM nor UNIT leaves both reward objects as earlier
            // calls left them.
            if (eApplyType.ITEM == applyType)
            {
                m_Item_Reward.GetComponent<Image>().sprite = AppManager.Resource.LoadItemIcon(applyID);
                m_Item_Reward.SetActive(true);
                m_Char_Reward.SetActive(false);
            }
            else if (eApplyType.UNIT == applyType)
            {
                m_Char_Reward.GetComponent<Image>().sprite = AppManager.Resource.LoadUnitIcon(applyID);
                m_Item_Reward.SetActive(false);
                m_Char_Reward.SetActive(true);
            }
            
        }

        // The announcement images copy whichever reward object is active, along with its sprite.
        m_Item_Aannounce.gameObject.SetActive(m_Item_Reward.activeSelf);
        m_Item_Aannounce.sprite = m_Item_Reward.GetComponent<Image>().sprite;

        m_Char_Aannounce.gameObject.SetActive(m_Char_Reward.activeSelf);
        m_Char_Aannounce.sprite = m_Char_Reward.GetComponent<Image>().sprite;

        if (m_Text_Reward.enabled)
        {
            // The text rect is resized to the text's preferred width and height so the box fits
            // the formatted count.
            m_Text_Reward.rectTransform.sizeDelta = new Vector2(m_Text_Reward.preferredWidth, m_Text_Reward.preferredHeight);
            m_Text_Reward.rectTransform.sizeDelta = new Vector2(m_Text_Reward.preferredWidth, m_Text_Reward.preferredHeight);
        }
    }

    //! 演出開始した時のコール.
    public override void PlayStart()
    {
        m_PlayID = 1;
        this.gameObject.SetActive(true);

        eApplyType applyType = eApplyType.NONE;
        int applyID = 0;
        int applyNum = 0;

        // Only the first win entry is used. The ID and count arrays must have an entry whenever
        // the type array does.
        if (0 != m_CHANCE_DATA.m_M_CHANCE_SYSTEM.m_WinTypeArray.Length)
        {
            applyType = m_CHANCE_DATA.m_M_CHANCE_SYSTEM.m_WinTypeArray[0];
            applyID = m_CHANCE_DATA.m_M_CHANCE_SYSTEM.m_WinIDArray[0];
            applyNum = m_CHANCE_DATA.m_M_CHANCE_SYSTEM.m_WinNumArray[0];
        }

        SetReward(applyType, applyID, applyNum);

        m_MainAnimator.SetInteger("type", m_AnimationType);
        m_MainAnimator.SetBool("end", false);
    }

    //! 演出終了した時のコール.
    public override void PlayResult(GameData.eBattleResult result)
    {
        this.gameObject.SetActive(true);

        m_PlayID = 2;

        eApplyType applyType = eApplyType.NONE;
        int applyID = 0;
        int applyNum = 0;

        if (0 != m_CHANCE_DATA.m_M_CHANCE_SYSTEM.m_WinTypeArray.Length)
        {
            applyType = m_CHANCE_DATA.m_M_CHANCE_SYSTEM.m_WinTypeArray[0];
            applyID = m_CHANCE_DATA.m_M_CHANCE_SYSTEM.m_WinIDArray[0];
            applyNum = m_CHANCE_DATA.m_M_CHANCE_SYSTEM.m_WinNumArray[0];
        }

        // On any result other than WIN, the first lose entry replaces the win reward. If there is
        // no lose entry, the win type and ID stay but the count becomes 0, which also keeps the
        // character animation off.
        if (GameData.eBattleResult.WIN != result)
        {
            if (0 != m_CHANCE_DATA.m_M_CHANCE_SYSTEM.m_LoseTypeArray.Length)
            {
                applyType = m_CHANCE_DATA.m_M_CHANCE_SYSTEM.m_LoseTypeArray[0];
                applyID = m_CHANCE_DATA.m_M_CHANCE_SYSTEM.m_LoseIDArray[0];
                applyNum = m_CHANCE_DATA.m_M_CHANCE_SYSTEM.m_LoseNumArray[0];
            }
            else
            {
                applyNum = 0;
            }
        }

        SetReward(applyType, applyID, applyNum);

        // The character-get view is used only for a unit reward with a positive count.
        if(0 < applyNum && eApplyType.UNIT == applyType)
        {
            GameObject objCharaImg = Util.FindObject(this.gameObject, "chara_get/scale/chara_img");
            if(null != objCharaImg)
            {
                //! 開発中の素材.
                objCharaImg.GetComponent<Image>().sprite = AppManager.Resource.LoadUnitPict(applyID);
            }

            objCharaImg = Util.FindObject(this.gameObject, "chara_get/scale/get_text");
            if (null != objCharaImg)
            {
                M_UNIT_PARAM mUnitParam = M_UNIT_PARAM_DICT.Instance.Find(applyID);
                // The unit must be found in the parameter table. The message gets the unit name as
                // {0} and the count as {1}.
                objCharaImg.GetComponent<Text>().text = string.Format(M_MESSAGE_MULTI_DICT.GetText("mesChance_Battle_06_01"), mUnitParam.GetName(), applyNum);
            }

            m_MainAnimator.SetBool("chara", true);
        }
        else
        {
            m_MainAnimator.SetBool("chara", false);
        }

        m_MainAnimator.SetInteger("type", m_AnimationType);
        m_MainAnimator.SetBool("end", false);

        if(GameData.eBattleResult.WIN == result)
        {
            // Only one of result_win and result_lose is set per call; neither is cleared here.
            m_MainAnimator.SetBool("result_win", true);
        }
        else
        {
            m_MainAnimator.SetBool("result_lose", true);
        }

        // 強制更新.
        m_MainAnimator.Update(0.0f);
    }

    //! 待機状態にする.
    public override void SetWait(bool enable)
    {
        // While waiting, the tap screen is hidden; it is shown again when the wait is cleared.
        m_MainAnimator.SetBool("wait", enable);
        if (null != GetTapScreen())
        {
            GetTapScreen().SetActive(!enable);
        }

        // 強制更新.
        m_MainAnimator.Update(0.0f);
    }


    //! 待機状態かどうか.
    public override bool IsWait()
    {
        return m_MainAnimator.GetBool("wait");
    }

    //! Window演出に変更.
    public override void TapResult()
    {
        // Play ID 3 marks that the tap has moved the event into its window state.
        m_PlayID = 3;

        m_MainAnimator.SetBool("tap", true);
        // 強制更新.
        m_MainAnimator.Update(0.0f);
    }

    //! 終了判定.
    public override bool IsPlayEnd()
    {
        // "end" is cleared by PlayStart and PlayResult, and is otherwise read as the animator
        // holds it.
        return m_MainAnimator.GetBool("end");
    }
}
