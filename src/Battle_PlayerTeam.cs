/*
 * Holds the players of one field side and answers team-wide queries, such as win points, score,
 * units and skills, by looping over them in the order they were added. Players join through
 * AddPlayer, which also links each one back to this team. Story enemy and boss counters and the
 * star counter are shown by setting Animator parameters on serialized objects. SetStarCountMax
 * must run before GetStarImagePos, because it picks the star node that GetStarImagePos reads.
 * Several queries also use the linked opponent team, so m_OpponentTeam must be assigned.
 */
using System.Collections.Generic;
using UnityEngine;

public class Battle_PlayerTeam : MonoBehaviour
{
	[SerializeField]
	private Scene_Battle m_SceneBattle;

	[SerializeField]
	private eFieldSide m_FieldSide;

	[SerializeField]
	public GameObject m_StarCountObj;

	private GameObject m_StarCountNode;

	/// <summary>
	/// Stars gained so far; AddStarCount sends it to the animator's "star" parameter.
	/// </summary>
	private int m_StarCountNum;

	/// <summary>
	/// Number of star positions already handed out by GetStarImagePos; it stops growing once it
	/// reaches the star node's child count.
	/// </summary>
	private int m_StarCountReq;

	/// <summary>
	/// Star slot count, 3 unless SetStarCountMax changes it; it picks both the frame image and the
	/// "num_N" child node.
	/// </summary>
	private int m_StarCountMax = 3;

	[SerializeField]
	public GameObject m_StoryEnemyCountObj;

	/// <summary>
	/// Count of defeated king, healer or guard units, recorded by UpdateStoryCount.
	/// </summary>
	private int m_StoryEnemyCountReq;

	/// <summary>
	/// Count of defeated bosses; UpdateStoryCount raises it and UpdateStoryCountBossRevival lowers
	/// it, never below zero.
	/// </summary>
	private int m_StoryBossCountReq;

	[SerializeField]
	private Battle_PlayerTeam m_OpponentTeam;

	private List<Battle_Player> m_PlayerList = new List<Battle_Player>();

	private bool m_bWakabaMark;

	public Scene_Battle GetScene()
	{
		return this.m_SceneBattle;
	}

	public eFieldSide GetFieldSide()
	{
		return this.m_FieldSide;
	}

	/// <summary>
	/// ENEMY side gives 0, and every other side gives 1.
	/// </summary>
	public int GetTeamColorIndex()
	{
		if (this.m_FieldSide != eFieldSide.ENEMY)
		{
			return 1;
		}
		return 0;
	}

	public Battle_PlayerTeam GetOpponentTeam()
	{
		return this.m_OpponentTeam;
	}

	public List<Battle_Player> GetPlayerList()
	{
		return this.m_PlayerList;
	}

	public Battle_Player FindPlayer(int no)
	{
		// Returns the first player whose number matches, or null if none matches.
		return this.m_PlayerList.Find((Battle_Player x) => x.GetPlayerNo() == no);
	}

	public int GetPlayerNum()
	{
		return this.m_PlayerList.Count;
	}

	public int GetPlayerNoFromIndex(int index)
	{
		return this.m_PlayerList[index].GetPlayerNo();
	}

	public void AddPlayer(Battle_Player _player)
	{
		// The team link is set before the player is listed, so the player already knows its team
		// once it appears in the list.
		_player.SetTeam(this);
		this.m_PlayerList.Add(_player);
	}

	public bool WakabaMark
	{
		get
		{
			return this.m_bWakabaMark;
		}
		set
		{
			this.m_bWakabaMark = value;
		}
	}

	public void SetStarObjActive(bool _flg)
	{
		this.m_StarCountObj.SetActive(_flg);
	}

	/// <summary>
	/// Lowers the boss count for a revived boss. Only when the count would drop below zero is it
	/// clamped to 0 and boss_state reset to 0. For example, a count of 1 becomes 0 with no animator
	/// change, and a count of 0 stays 0 with boss_state set to 0.
	/// </summary>
	public void UpdateStoryCountBossRevival()
	{
		Scene_Battle instance = SingletonSceneBase<Scene_Battle>.Instance;
		int num = instance.GetBossUnitMax();
		this.m_StoryBossCountReq--;
		if (this.m_StoryBossCountReq < 0)
		{
			this.m_StoryBossCountReq = 0;
			this.SetStoryBossCount(0);
		}
	}

	public int BossDeadCount()
	{
		return this.m_StoryBossCountReq;
	}

	/// <summary>
	/// A king, healer or guard raises the enemy count and pushes it as enemy_state. A boss raises
	/// the boss count, and when the scene reports a positive boss maximum, boss_state becomes 2
	/// when the count equals the maximum and 1 otherwise. With a maximum of 2, the first boss gives
	/// 1 and the second gives 2.
	/// </summary>
	public void UpdateStoryCount(Battle_StageUnit _unit)
	{
		Scene_Battle instance = SingletonSceneBase<Scene_Battle>.Instance;
		int specialUnitMax = instance.GetSpecialUnitMax();
		int bossUnitMax = instance.GetBossUnitMax();
		if (_unit.IsKing() || _unit.IsHealer() || _unit.IsGuard())
		{
			this.m_StoryEnemyCountReq++;
			this.SetStoryEnemyCount(this.m_StoryEnemyCountReq);
		}
		if (_unit.IsBoss())
		{
			this.m_StoryBossCountReq++;
			if (bossUnitMax > 0)
			{
				if (bossUnitMax == this.m_StoryBossCountReq)
				{
					this.SetStoryBossCount(2);
				}
				else
				{
					this.SetStoryBossCount(1);
				}
			}
		}
	}

	public void SetStoryCountMax(int _value, bool _boss)
	{
		// This setter and the two below silently do nothing when the counter object has no
		// Animator.
		Animator component = this.m_StoryEnemyCountObj.GetComponent<Animator>();
		if (component != null)
		{
			component.SetBool("boss_exist", _boss);
			component.SetInteger("enemy", _value);
		}
	}

	public void SetStoryEnemyCount(int _value)
	{
		Animator component = this.m_StoryEnemyCountObj.GetComponent<Animator>();
		if (component != null)
		{
			component.SetInteger("enemy_state", _value);
		}
	}

	public void SetStoryBossCount(int _value)
	{
		Animator component = this.m_StoryEnemyCountObj.GetComponent<Animator>();
		if (component != null)
		{
			component.SetInteger("boss_state", _value);
		}
	}

	/// <summary>
	/// A maximum of 2 shows image index 1, and any other value shows index 0. The star node is then
	/// the child named "num_" plus the maximum, for example "num_3".
	/// </summary>
	public void SetStarCountMax(int value)
	{
		this.m_StarCountMax = value;
		if (this.m_StarCountMax == 2)
		{
			this.m_StarCountObj.GetComponent<Image_Change>().ChangeIndex(1);
		}
		else
		{
			this.m_StarCountObj.GetComponent<Image_Change>().ChangeIndex(0);
		}
		this.m_StarCountNode = this.m_StarCountObj.transform.Find("num_" + this.m_StarCountMax.ToString()).gameObject;
		if (this.m_StarCountNode == null)
		{
			this.m_StarCountNode = this.m_StarCountObj.transform.GetChild(0).gameObject;
		}
	}

	private void Awake()
	{
		Util.GameObjectChildDestroy(base.gameObject);
	}

	/// <summary>
	/// Returns true as soon as any player reports IsMy, and false for an empty team.
	/// </summary>
	public bool IsMyTeam()
	{
		int i = 0;
		int count = this.m_PlayerList.Count;
		while (i < count)
		{
			if (this.m_PlayerList[i].IsMy())
			{
				return true;
			}
			i++;
		}
		return false;
	}

	public int GetTeamPlayerNum()
	{
		return this.m_PlayerList.Count;
	}

	public string GetTeamName(int no)
	{
		string result = "";
		// An index at or beyond the player count gives an empty name. The emblem and URL getters
		// below fall back to 0 and an empty string in the same way.
		if (no < this.GetTeamPlayerNum())
		{
			result = this.m_PlayerList[no].GetName();
		}
		return result;
	}

	public int GetTeamEmblem(int no)
	{
		if (no < this.GetTeamPlayerNum())
		{
			return this.m_PlayerList[no].GetEmblem();
		}
		return 0;
	}

	public string GetTeamTwitterEmblemURL(int no)
	{
		if (no < this.GetTeamPlayerNum())
		{
			return this.m_PlayerList[no].GetTwitterEmblemURL();
		}
		return "";
	}

	public int GetTeamWinPoint()
	{
		int num = 0;
		int i = 0;
		int count = this.m_PlayerList.Count;
		while (i < count)
		{
			num += this.m_PlayerList[i].GetWinPoint();
			i++;
		}
		return num;
	}

	/// <summary>
	/// Returns true only when every player has finished setup, and true for an empty team.
	/// </summary>
	public bool IsSetupEnd()
	{
		int i = 0;
		int count = this.m_PlayerList.Count;
		while (i < count)
		{
			if (!this.m_PlayerList[i].IsSetupEnd())
			{
				return false;
			}
			i++;
		}
		return true;
	}

	/// <summary>
	/// The first player added acts as leader; returns null when the team is empty.
	/// </summary>
	public Battle_Player GetTeamLeader()
	{
		if (this.m_PlayerList.Count == 0)
		{
			return null;
		}
		return this.m_PlayerList[0];
	}

	/// <summary>
	/// Returns the 1-based position of the local player, or the player count plus one if no player
	/// is local. For example, with three players and the local one at index 1, it returns 2.
	/// </summary>
	public int GetRankOrder()
	{
		int num = 1;
		int i = 0;
		int count = this.m_PlayerList.Count;
		while (i < count)
		{
			if (this.m_PlayerList[i].IsMy())
			{
				break;
			}
			num++;
			i++;
		}
		return num;
	}

	/// <summary>
	/// Same as above, but matches the given player by player number instead.
	/// </summary>
	public int GetRankOrder(Battle_Player _targetPlayer)
	{
		int num = 1;
		int i = 0;
		int count = this.m_PlayerList.Count;
		while (i < count)
		{
			if (this.m_PlayerList[i].GetPlayerNo() == _targetPlayer.GetPlayerNo())
			{
				break;
			}
			num++;
			i++;
		}
		return num;
	}

	/// <summary>
	/// Hands out star positions in order: each call returns the next child of the star node and
	/// advances the counter. Once every child is used, it keeps returning the last one. With three
	/// children, calls return children 0, 1, 2, 2 and so on.
	/// </summary>
	public Vector3 GetStarImagePos()
	{
		int num = this.m_StarCountReq;
		if (num >= this.m_StarCountNode.transform.childCount)
		{
			num = this.m_StarCountNode.transform.childCount - 1;
		}
		else
		{
			this.m_StarCountReq++;
		}
		return this.m_StarCountNode.transform.GetChild(num).position;
	}

	public void AddStarCount()
	{
		this.m_StarCountNum++;
		// Both the slot count and the current star count go to the animator on every gain.
		this.m_StarCountObj.GetComponent<Animator>().SetInteger("count", this.m_StarCountMax);
		this.m_StarCountObj.GetComponent<Animator>().SetInteger("star", this.m_StarCountNum);
	}

	public int GetJobTitleDeadNum()
	{
		int num = 0;
		int i = 0;
		int count = this.m_PlayerList.Count;
		while (i < count)
		{
			num += this.m_PlayerList[i].GetJobTitleDeadNum();
			i++;
		}
		return num;
	}

	/// <summary>
	/// For each player, the deck is set up first, then the last attacking unit is cleared, then the
	/// AI is initialised with the given level.
	/// </summary>
	public void PlayerBattleInit(float _ai_level)
	{
		int i = 0;
		int count = this.m_PlayerList.Count;
		while (i < count)
		{
			this.m_PlayerList[i].SetupDeck();
			this.m_PlayerList[i].LastAttackUnitClear();
			this.m_PlayerList[i].AIInit(_ai_level);
			i++;
		}
	}

	public void MoveDeck_Slot()
	{
		int i = 0;
		int count = this.m_PlayerList.Count;
		while (i < count)
		{
			this.m_PlayerList[i].MoveDeck_Slot();
			i++;
		}
	}

	/// <summary>
	/// Checks every player without stopping early, and is true only if all report true (also true
	/// when the team is empty).
	/// </summary>
	public bool IsKingDispose()
	{
		bool result = true;
		int i = 0;
		int count = this.m_PlayerList.Count;
		while (i < count)
		{
			if (!this.m_PlayerList[i].IsKingDispose())
			{
				result = false;
			}
			i++;
		}
		return result;
	}

	public void Deck_DragEnable(bool enable)
	{
		int i = 0;
		int count = this.m_PlayerList.Count;
		while (i < count)
		{
			this.m_PlayerList[i].Deck_DragEnable(enable);
			i++;
		}
	}

	public int GetScore()
	{
		int num = 0;
		foreach (Battle_Player current in this.m_PlayerList)
		{
			num += current.GetScore();
		}
		return num;
	}

	public void OnPlayerUnitPause()
	{
		int i = 0;
		int count = this.m_PlayerList.Count;
		while (i < count)
		{
			List<Battle_StageUnit> battleUnitList = this.m_PlayerList[i].GetBattleUnitList();
			for (int j = 0; j < battleUnitList.Count; j++)
			{
				battleUnitList[j].OnPause();
			}
			i++;
		}
	}

	/// <summary>
	/// Builds a new list on each call, with units grouped by player in list order, so callers may
	/// change it freely.
	/// </summary>
	public List<Battle_StageUnit> GetBattleUnitList()
	{
		List<Battle_StageUnit> list = new List<Battle_StageUnit>();
		int i = 0;
		int count = this.m_PlayerList.Count;
		while (i < count)
		{
			list.AddRange(this.m_PlayerList[i].GetBattleUnitList());
			i++;
		}
		return list;
	}

	/// <summary>
	/// Own units first, then any opponent units that are currently confused, so those count as this
	/// team's units for callers.
	/// </summary>
	public List<Battle_StageUnit> GetBattleUnitListPlusConfusion()
	{
		List<Battle_StageUnit> list = new List<Battle_StageUnit>();
		int i = 0;
		int count = this.m_PlayerList.Count;
		while (i < count)
		{
			list.AddRange(this.m_PlayerList[i].GetBattleUnitList());
			i++;
		}
		int j = 0;
		int count2 = this.GetOpponentTeam().GetPlayerList().Count;
		while (j < count2)
		{
			List<Battle_StageUnit> battleUnitList = this.GetOpponentTeam().GetPlayerList()[j].GetBattleUnitList();
			int k = 0;
			int count3 = battleUnitList.Count;
			while (k < count3)
			{
				if (battleUnitList[k].IsConfusion())
				{
					list.Add(battleUnitList[k]);
				}
				k++;
			}
			j++;
		}
		return list;
	}

	/// <summary>
	/// Collects every player's skills into a new list, in player order.
	/// </summary>
	public List<Battle_StageSkill> GetBattleSkillList()
	{
		List<Battle_StageSkill> list = new List<Battle_StageSkill>();
		int i = 0;
		int count = this.m_PlayerList.Count;
		while (i < count)
		{
			list.AddRange(this.m_PlayerList[i].GetBattleSkillList());
			i++;
		}
		return list;
	}
}
