/*
 * Plays an arena rank-change animation with the current and previous rank icons and the player's
 * name. Nothing runs until Setup sets the animator's result parameter and icons. Then an input
 * starts the ending. After the ending, Update may show two one-shot rank-up tutorials, and then
 * destroys either this object at once or its parent once the animation has finished.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_ArenaRankPerformance : MonoBehaviour
{
	//アニメーター参照
	[SerializeField] Animator m_Animator;

    //ランクアイコン参照
    [SerializeField] SpriteRenderer m_Icon;
    [SerializeField] SpriteRenderer m_IconBefore;
    [SerializeField] GameObject m_TacName;
    [SerializeField] GameObject m_TextImmediate;

    // アイテム付与
    List<M_REWARD_APPLY> m_RewardList;

    // ペアレント削除するか
    bool m_IsParentDestroy = false;

    //セットアップ完了
    bool m_setup = false;
    bool m_end = false;

    // チュートリアル中のランクアップか
    private bool m_IsOneshotTutorial = false;

    //開始
    void Start()
    {
        SingletonSceneBase<Scene_MenuCube>.Instance.UpdateUserRank();
    }

    //更新
    void Update()
    {
    	// Update stays idle until Setup has run.
    	if (!m_setup)
    	{
    		return;
		}

        if (!m_end)
        {
            if (AppManager.Input.IsStart())
            {
                m_Animator.SetBool("end", true);
                m_end = true;
            }
        }
        else
        {
            // The tutorials are created on one frame and the flag is cleared, so destruction
            // happens on a later frame.
            if (m_IsOneshotTutorial)
            {
                Menu_OneshotTutorial.Create(Menu_OneshotTutorial.EMessageType.eRankUp001);
                Menu_OneshotTutorial.Create(Menu_OneshotTutorial.EMessageType.eRankUp002);
                m_IsOneshotTutorial = false;
            }
            else if (m_IsParentDestroy)
            {
                // The parent is removed only after the current state on layer 0 has played through
                // at least once.
                if(m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
                {
                    GameObject.Destroy(this.transform.parent.gameObject);
                }
            }
            else
            {
                Object.Destroy(this.gameObject);
            }
        }
    }

	/// <summary>
	/// ランク昇格で呼んでください
	/// </summary>
	/// <param name="change">
	/// 1:Up,2:Down,0:Equal
	/// </param>
    public void Setup(T_ARENA_RANK t_arena_rank, int change , List<M_REWARD_APPLY> rewardList, bool isParentDestroy = true , T_ARENA_RANK.eRankingRewardFlag flag = T_ARENA_RANK.eRankingRewardFlag.Invlid)
	{
        m_setup = true;

        int iRankID = t_arena_rank.m_RankID;

        // 引数保持
        m_RewardList = rewardList;
        m_IsParentDestroy = isParentDestroy;
        m_IsOneshotTutorial = false;

		m_Animator.SetBool("end", false);

        // When the flag is Immediate, the result is forced to 3. Otherwise it is change minus 1:
        // up (1) gives 0, down (2) gives 1, equal (0) gives -1, and 4 gives 3.
        if (flag == T_ARENA_RANK.eRankingRewardFlag.Immediate)
        {
            m_Animator.SetInteger("result", 3);
        }
        else
        {
            m_Animator.SetInteger("result", change - 1);
        }

		//ランクアイコン参照
		m_Icon.sprite = AppManager.Resource.GetResAtlasSpr(eAtlas.ARENA_RANK, iRankID);

        // For up or 4, the previous icon shows the rank below; for down, it shows the rank above.
        // For equal, the previous sprite is left unchanged. For example, rank 5 going down shows
        // rank 6 as the previous icon.
        if (change == 1)
        {
            m_IconBefore.sprite = AppManager.Resource.GetResAtlasSpr(eAtlas.ARENA_RANK, iRankID - 1);

            //★ストアレビュー
            RequestStoreReview.Request(RequestStoreReview.eCheckType.ARENA_RANKUP);
        }
        else if (change == 2)
        {
            m_IconBefore.sprite = AppManager.Resource.GetResAtlasSpr(eAtlas.ARENA_RANK, iRankID + 1);
        }
        else if (change == 4)
        {
            //★金星
            if(iRankID == 2)
            {
                m_IsOneshotTutorial = true;
            }

            m_IconBefore.sprite = AppManager.Resource.GetResAtlasSpr(eAtlas.ARENA_RANK, iRankID - 1);

            // iRank 3まで Comment.
            m_TextImmediate.SetActive(iRankID <= 3);
            m_TextImmediate.GetComponent<Text>().text = M_MESSAGE_MULTI_DICT.GetText(iRankID == 2 ? "mesRanking_Rankup_note1" : "mesRanking_Rankup_note2");
        }

        //名前反映
		m_TacName.GetComponent<Text>().text = AppManager.UserData.GetTacName();
    }
}
