/*
 * Shows the arena rank reward list for one rank ID in a popup. Setup sets the rank icon and its
 * help text, then starts a server request for the reward list. Update checks each frame until the
 * popup has finished opening and the request is OK. It then calls StartContent once to build one
 * content row per reward entry, each with a rank range worked out from neighbouring entries.
 */
using UnityEngine;
using UnityEngine.UI;


//====================================================
//	順位報酬
//====================================================
public class Menu_RankingRewardWindow : Menu_PopupWindowBase
{
	//	表示用ランキング範囲
	public struct SRanking
	{
		public int  min;
		public int  max;
	}

    [SerializeField]
    private GameObject 		m_RankIcon  = null;         //	ランクアイコン
    [SerializeField]
    private GameObject      m_ListNode  = null;         //  リスト表示ノード

    private SERVER_TASK_RANK_REWARD_LIST    m_Task      = null;

	int						m_RankID	= -1;			//	表示ランクID

    //--------------------------------------------------------------
void Start()
    {
        // Clears any child objects already under the list node before rows are added.
        Util.GameObjectChildDestroy(m_ListNode);
    }

    //--------------------------------------------------------------
public void Setup( int RankID )
	{
		m_RankID	= RankID;

        // アイコン
        m_RankIcon.GetComponent<Image>().sprite     = AppManager.Resource.GetResAtlasSpr(eAtlas.ARENA_RANK, m_RankID);
        m_RankIcon.GetComponent<PresetHelpWindow>().SetRankMessage(m_RankID, HelpWindow.RankTypeBitFlag.NAME | HelpWindow.RankTypeBitFlag.MIN_MAX_SCORE);

        // StartTask sends nothing new while a request is pending, so calling Setup again before it
        // ends keeps the first rank ID's request.
        StartTask();
    }

    //--------------------------------------------------------------
void StartContent()
    {
        // いったん削除
        Util.GameObjectChildDestroy(m_ListNode);

        var l_max   = m_Task.m_M_ARENA_RANK_REWARD_LIST.Count;
        // An empty reward list leaves the node empty and skips the scroll refresh.
        if(l_max > 0)
        {
	        SRanking[]				l_range	= new SRanking[l_max];	//	表示ランク範囲
	        int  l_no   =  0;
	        foreach( var l_data in m_Task.m_M_ARENA_RANK_REWARD_LIST )
	        {
	        	// Each range runs from this entry's m_RankPos up to one below the next entry's.
	        	// For positions 1, 11 and 101 the ranges are 1–10, 11–100 and 101–0.
	        	l_range[ l_no ].min = l_data.m_RankPos;
	        	if( l_no > 0 )
	        	{
		        	l_range[ l_no - 1 ].max = l_data.m_RankPos - 1;
	        	}

	        	++l_no;
	        }
	        // The last entry has no next entry, so its max is set to 0.
	        l_range[ l_no - 1 ].max = 0;

	        l_no   =  0;
	        foreach( var l_data in m_Task.m_M_ARENA_RANK_REWARD_LIST )
	        {
                var l_node  = AppManager.Resource.Scene_Prefab("Menu_RankingRewardContent");
                l_node.GetComponent<Menu_RankingRewardContent>().Setup( l_no, l_data, l_range[ l_no ], m_RankID );

                l_node.transform.SetParent(m_ListNode.transform, false);

	        	++l_no;
	        }

            //	リロード通知
            var l_scroll    = m_ListNode.GetComponentInParent<ScrollRect>();
            if( l_scroll != null )
            {
                // Turning the ScrollRect off and on again is how it is told the rows were
                // reloaded.
                l_scroll.enabled    = false;
                l_scroll.enabled    = true;
            }
        }
    }

	//--------------------------------------------------------------
	void Update()
	{
		// Rows are built only after the popup has finished opening and the request is OK. Clearing
		// m_Task afterwards stops them being rebuilt and lets StartTask send a new request.
		if( m_Task != null && IsOpenEnd() && m_Task.IsStateOK() )
		{
			StartContent();
			
			m_Task 	= null;
		}
	}

    //--------------------------------------------------------------
	void StartTask()
	{
		if( m_Task == null )
		{
			m_Task 	= new SERVER_TASK_RANK_REWARD_LIST();
			
			m_Task.RequestData( m_RankID );
		}
	}
}
