/*
 * Campaign progress for one chapter. Per-episode states and deck IDs arrive as JSON, and
 * JsonToArray parses them into the arrays that the other methods read. An episode counts as done
 * at CLEAR or COMPLETE.
 */
using System;

/// <summary>
/// キャンペーン
/// </summary>
[Serializable]
public class T_STORY_BATTLE
{
    public enum eState
    {
        LOCK,       // 未解放
        OPNE,       // 解放
        CLEAR,      // クリア
        COMPLETE    // コンプリート
    }

    public int m_UserID;
    public int m_Chapter = 1;                           // 章
    public string m_EpisodeStateJson = "[0,0,0,0,0]";   // 話毎の状態json
    public int[] m_EpisodeStateArray = new int[5];

    public string m_EpisodeDeckJson = "[]";  // 話毎で使用したデッキIDのリスト
    public int[] m_EpisodeDeckArray = new int[0];

    public void JsonToArray()
    {
        m_EpisodeStateArray = JsonHelper.ArryFromJson<int>(m_EpisodeStateJson);
        m_EpisodeDeckArray = JsonHelper.ArryFromJson<int>(m_EpisodeDeckJson);
    }

    private int CheckProgressEpisode()
    {
        // Returns the index of the first episode below CLEAR, or -1 when all are done or the array
        // is empty.
        for (int i = 0; i < m_EpisodeStateArray.Length; i++)
        {
            if (m_EpisodeStateArray[i] < (int)eState.CLEAR)
            {
                return i;
            }
        }
        return -1;
    }

    public int GetProgressEpisode()
    {
        int no = (CheckProgressEpisode() + 1);
        if (no == 0)
        {
            // All done maps to the episode count, e.g. 5. States [2,2,1,0,0] give episode 3, and
            // an empty array gives 0.
            no = m_EpisodeStateArray.Length;
        }
        return no;
    }

    public int GetEpisodeDeck(int epi)
    {
        // 現在の話数に対応したデッキを返す
        if (epi <= m_EpisodeDeckArray.Length) {
            return m_EpisodeDeckArray[(epi - 1)];
        }
        return AppManager.UserData.GetDeckSlotSelectID(); // エラー
    }

    public bool IsClear()
    {
        return (CheckProgressEpisode() == -1);
    }

    public T_STORY_BATTLE Clone()
    {
        return Util.DeepCopy(this);
    }
}
