/*
 * Animates one icon in a gacha result. The icon waits for the icon before it, optionally flips to
 * reveal a swapped item, slides from a start transform into a slot, and then drives the root
 * icon's push and class-up sequence. Icons are chained through m_Prev, and each waits until the
 * previous one reports IsNext or IsEnd. Duplicates of the same character share an m_Root, which
 * alone owns the aura effect and receives the push. Setup and then SetMove must run before
 * Update's state machine starts. SetSkip marks this icon and every unfinished predecessor, which
 * shortens waits and lets the next icon start early.
 */
using UnityEngine;

/// <summary>
/// ガチャ結果用アイコン.
/// </summary>
public class Menu_GachaResultIcon : MonoBehaviour
{
	/// <summary>
	/// 状態.
	/// </summary>
	private enum eState
	{
		NONE = 0,		// 
		IN,				// 一つ前の演出待ち.
		IN_WAIT,		// 演出待ち.
		CHANGE,			// アイコンの入れ替え演出.
		CHANGE_WAIT,	// アイコン入れ替え待ち演出.
		/// <summary>
		/// Order matters: IsMove treats this state and every later one as moving, so any state
		/// added after MOVE counts as moving too.
		/// </summary>
		MOVE,			// 移動.
		PUSH,			// 最後の一枚移動終了待ち.
		CLASS_UP_1,		// クラス進化演出.
		CLASS_UP_2,		// クラス進化演出.
		CLASS_UP_3,		// クラス進化演出.
		CLASS_UP_4,		// クラス進化演出.
		END,			// 終了.
	}

	/// <summary>
	/// ボードクラス.
	/// </summary>
	private Menu_GachaResultWindow m_Win;
	/// <summary>
	/// １つ前のアイテム.
	/// </summary>
	private Menu_GachaResultIcon m_Prev;
	/// <summary>
	/// 親	同じキャラが複数出て来た時の元.
	/// </summary>
	private Menu_GachaResultIcon m_Root;

	/// <summary>
	/// 報酬オブジェクト.
	/// </summary>
	private M_REWARD_APPLY m_RewardObject;
	/// <summary>
	/// アイコン.
	/// </summary>
	private Menu_IconCommon m_IconCommon;

	/// <summary>
	/// クラス進化演出ウインドウ.
	/// </summary>
	private GameObject m_AutoClassUpWindow;

	/// <summary>
	/// オーラ演出.
	/// </summary>
	private GameObject m_AuraEffect;

	/// <summary>
	/// 時間.
	/// </summary>
	private float m_Time;

	/// <summary>
	/// 番号.
	/// </summary>
	private int m_No;
	/// <summary>
	/// 何番目か.
	/// </summary>
	private int m_Sub_Now;
	/// <summary>
	/// ダブリ数.
	/// </summary>
	private int m_Sub_Max;

	/// <summary>
	/// 移動元の座標.
	/// </summary>
	private Vector3 m_FromPos;
	/// <summary>
	/// 移動元のスケール.
	/// </summary>
	private Vector3 m_FromScl;
	/// <summary>
	/// 移動先の座標.
	/// </summary>
	private Vector3 m_ToPos;
	/// <summary>
	/// 移動先のスケール.
	/// </summary>
	private Vector3 m_ToScl;

	/// <summary>
	/// スキップ.
	/// </summary>
	private bool m_FirstItem;

	/// <summary>
	/// クラスアップ.
	/// </summary>
	private bool m_ClassUp = false;

	/// <summary>
	/// スキップ.
	/// </summary>
	private bool m_Skip;
	/// <summary>
	/// 次のアイテム.
	/// </summary>
	private bool m_Next;
	/// <summary>
	/// 状態.
	/// </summary>
	private eState m_State = eState.NONE;

	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="win">UIキャンバスクラス.</param>
	/// <param name="prev">一つ前.</param>
	/// <param name="root">同じキャラが複数出て来た時の元.</param>
	/// <param name="rewardObject">報酬結果.</param>
	/// <param name="no">番号.</param>
	/// <param name="sub_now">何個目か.</param>
	/// <param name="sub_max">ダブリ数.</param>
	public void  Setup(Menu_GachaResultWindow win, Menu_GachaResultIcon prev, Menu_GachaResultIcon root, M_REWARD_APPLY rewardObject, int no, int sub_now, int sub_max)
	{
		m_Win = win;
		m_Prev = prev;
		m_Root = root;
		m_Sub_Now = sub_now;
		m_Sub_Max = sub_max;
		// An icon given no root becomes its own root and is the only kind that loads the aura
		// prefab. SetAuraEffect on a non-root icon therefore returns early.
		if (m_Root == null)
		{
			m_Root = this;
			m_AuraEffect = AppManager.Resource.Scene_Prefab("event/GachaResult_aura01a");
			Util.SetParentAndLayer(m_AuraEffect, this.gameObject);
		}

		m_No = no;
		m_RewardObject = rewardObject;

		m_IconCommon = Menu_IconCommon.Create(this.gameObject);
		m_IconCommon.Setup_GACHA((m_Root == this), m_RewardObject);
		m_IconCommon.gameObject.SetActive(false);

		// For swapped (over) items, m_FirstItem marks the first flipped icon of a duplicate run so
		// that it always plays at full speed; later ones may be cut short by skipping.
		if (0 != m_IconCommon.m_OverItem_Num)
		{
			// ピックアップボード演出で１つ目のアイコンを表示させるようのフラグ.
			if (m_Root == this)
			{
				m_FirstItem = true;
			}
			else
			{
				if (m_Sub_Now == 1)
				{
					m_FirstItem = true;
				}
				else
				{
					// Checks the previous icon, then keeps walking back while each earlier icon
					// has m_Sub_Now above 1; this icon is cleared if any of them is already
					// flagged. For example, sub 3 with a flagged sub 2 is cleared on the first
					// check.
					Menu_GachaResultIcon item = m_Prev;

					m_FirstItem = true;
					do
					{
						if (item.m_FirstItem == true)
						{
							m_FirstItem = false;
							break;
						}

						item = item.m_Prev;
					} while ((item != null) && (1 < item.m_Sub_Now));
				}
			}
		}

		if (0 != m_IconCommon.m_ClassUp_Num)
		{
			// A pending class-up stops skipping from setting m_Next in MOVE, so the next icon
			// waits for the class-up sequence.
			this.m_ClassUp = true;
		}
	}

	private void SetAuraEffect(eClassType classType)
	{
		if (m_AuraEffect == null)
		{
			return;
		}

		// Picks the aura child by class tier: UNIT_CLASS_5 and above gives "Z", UNIT_CLASS_3 and
		// above gives "S", and anything lower gives "A". The comparisons rely on the enum's
		// numeric order. Only the matching child is enabled.
		string str = "A";
		if (classType >= eClassType.UNIT_CLASS_5)
		{
			str = "Z";
		}
		else if (classType >= eClassType.UNIT_CLASS_3)
		{
			str = "S";
		}

		foreach (Transform item in m_AuraEffect.transform)
		{
			if (item.name == str)
			{
				item.gameObject.SetActive(true);
			}
			else
			{
				item.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// 移動情報セット.
	/// </summary>
	/// <param name="tmFrom">移動元.</param>
	/// <param name="tmTo">移動先.</param>
	/// <param name="childIndex">移動先の子オブジェクトINDEX.</param>
	public void SetMove(Transform tmFrom, Transform tmTo, int childIndex)
	{
		m_FromPos = tmFrom.transform.localPosition;
		m_FromScl = tmFrom.transform.localScale;
		m_ToPos = tmTo.transform.localPosition;
		m_ToScl = tmTo.transform.localScale;

		// The target is the slot child's offset added to the parent's local position, with the
		// parent and child scales multiplied on x and y only; z keeps the parent's scale.
		m_ToPos += tmTo.GetChild(childIndex).localPosition;
		Vector3 scl = tmTo.GetChild(childIndex).localScale;
		m_ToScl.x *= scl.x;
		m_ToScl.y *= scl.y;

		// Snaps the icon to its start so the first frames draw from the right place.
		transform.localPosition = m_FromPos;
		transform.localScale = m_FromScl;
	}

	/// <summary>
	/// 演出中.
	/// </summary>
	/// <returns>演出中.</returns>
	private bool IsIN()
	{
		return m_State != eState.NONE;
	}

	/// <summary>
	/// 移動ステート.
	/// </summary>
	/// <returns>True:移動.</returns>
	private bool IsMove()
	{
		return m_State >= eState.MOVE;
	}

	/// <summary>
	/// 完了.
	/// </summary>
	/// <returns>true:完了したとき</returns>
	public bool IsEnd()
	{
		return m_State == eState.END;
	}

	/// <summary>
	/// 次のアイテムの情報.
	/// </summary>
	/// <returns>True:移動.</returns>
	public bool IsNext()
	{
		return m_Next;
	}

	/// <summary>
	/// スキップ.
	/// </summary>
	public void  SetSkip()
	{
		// Repeated calls return early; otherwise every unfinished icon back along the chain is
		// also flagged to skip.
		if (m_Skip == true)
		{
			return;
		}

		m_Skip = true;

		Menu_GachaResultIcon prev = m_Prev;
		while (prev != null)
		{
			if (prev.IsEnd() == false)
			{
				prev.m_Skip = true;
			}
			prev = prev.m_Prev;
		}
	}

	/// <summary>
	/// 更新.
	/// </summary>
	private void Update()
	{
		switch (m_State)
		{
			//--------------------------------
			// 初期.
			//--------------------------------
			case eState.NONE:
				{
					// An icon starts when it has no predecessor, or when the predecessor has
					// released it or finished. Later duplicates (sub 2 onward) may also start once
					// the previous icon begins sliding.
					if ((m_Prev == null) || (m_Prev.IsNext() == true) || (m_Prev.IsEnd() == true))
					{
						m_State = eState.IN;
					}
					else
					{
						if ((1 < m_Sub_Now) && (m_Prev.IsMove() == true))
						{
							m_State = eState.IN;
						}
					}

					if (m_State == eState.IN)
					{
						// The first icon of a multi-card duplicate run tells the window how many
						// cards to expect.
						if ((m_Sub_Now == 1) && (1 < m_Sub_Max))
						{
							m_Win.PickupPush(m_Sub_Max);
						}

						if (0 < m_IconCommon.m_OverItem_Num)
						{
							this.m_Win.PlayMoveSE(1);
						}
						else
						{
							this.m_Win.PlayMoveSE(0);
						}
					}
				}
				break;
			//--------------------------------
			case eState.IN:
			case eState.IN_WAIT:
				{
					if (m_State == eState.IN)
					{
						m_IconCommon.gameObject.SetActive(true);
						// The first icon and swapped items hold at the start for 0.2 s. That time
						// is counted here as elapsed deltaTime, while the later states store a
						// Time.time timestamp in the same field, so the assignment before each
						// read matters.
						if ((m_Prev == null) || (m_IconCommon.m_OverItem_Num > 0))
						{
							float increase = 0.2f;
							transform.localPosition = m_FromPos;
							m_Time += Time.deltaTime;
							if (m_Time < increase)
							{
								break;
							}
						}
					}

					if ((m_Prev == null) || (m_Prev.IsNext() == true) || (m_Prev.IsEnd() == true))
					{
						// From here m_Time holds a timestamp that CHANGE and MOVE subtract from
						// Time.time.
						m_Time = Time.time;
						if (0 < m_IconCommon.m_OverItem_Num)
						{
							m_State = eState.CHANGE;
						}
						else
						{
							m_State = eState.MOVE;
						}
					}
				}
				break;
			//--------------------------------
			case eState.CHANGE:
				{
					// N枚ダブって出たものに対し、最初と最後以外は高速化させる.
					float wait = 0.3f;
					// Raw progress over 0.3 s. Skipping jumps straight to the end only for icons
					// that are not the first of their run.
					float weight = (Time.time - m_Time) / wait;
					if (m_FirstItem == false)
					{
						if (weight < 1f)
						{
							if (m_Skip == true)
							{
								weight = 1f;
							}
						}
					}
					//  1/3秒で入れ替える.
					if (weight < 1f)
					{
						weight = Util.easeInOutCubic(weight, 0f, 1f, 1f);
						Vector3 scl = transform.localScale;
						// Flip effect: x scale shrinks to 0 at eased weight 0.5 and grows back
						// afterwards, and the item graphic is swapped in the second half. An eased
						// weight of 0.25 gives half of m_FromScl.x.
						if (weight < 0.5f)
						{
							scl.x = m_FromScl.x * ((0.5f - weight) / 0.5f);
						}
						else
						{
							m_IconCommon.Change_ItemGACHA(false);
							scl.x = m_FromScl.x * ((weight - 0.5f) / 0.5f);
						}
						transform.localScale = scl;
						break;
					}
					// Reset to 0 because CHANGE_WAIT counts elapsed deltaTime rather than a
					// timestamp.
					m_Time = 0f;
					m_State = eState.CHANGE_WAIT;
					m_IconCommon.Change_ItemGACHA(false);
					transform.localScale = m_FromScl;
				}
				break;

			//------------------------------------------
			// キャラ入れ替え演出後の演出待ち演出.
			//------------------------------------------
			case eState.CHANGE_WAIT:
				{
					float change_wait = 0.2f;
					m_Time += Time.deltaTime;
					//  スキップ.
					if (((m_Skip == true) && (m_FirstItem == false)) || (m_Time >= change_wait))
					{
						m_State = eState.MOVE;
						m_Time = Time.time;
					}
				}
				break;
			//--------------------------------
			case eState.MOVE:
				{
					// m_Next releases the next icon before this one finishes, but only when
					// skipping and no class-up is pending.
					if (m_Next == false)
					{
						if (m_ClassUp == false)
						{
							if (m_Skip == true)
							{
								m_Next = true;
							}
						}
					}
					float duration = 0.2f;
					// Raw progress over 0.2 s, so at 0.1 s the weight is 0.5 before easing.
					float weight = (Time.time - m_Time) / duration;
					//  0.2秒で徐々に移動する.
					if (weight < 1f)
					{
						weight = Util.easeInOutCubic(weight, 0f, 1f, 1f);
						transform.localPosition = m_FromPos + ((m_ToPos - m_FromPos) * weight);
						transform.localScale = m_FromScl + ((m_ToScl - m_FromScl) * weight);
						break;
					}
					// The last card of a multi-card run starts the pickup board effect.
					if (m_Sub_Now == m_Sub_Max && m_Sub_Max > 1)
					{
						// ピックアップボード演出始まり.
						m_Win.PickupPop();
					}
					m_State = eState.PUSH;
					m_Time = Time.time;
					transform.localPosition = m_ToPos;
					transform.localScale = m_ToScl;
				}
				break;
			//--------------------------------
			case eState.PUSH:
				{
					float wait = 0.2f;
					float weight = (Time.time - m_Time) / wait;
					//  0.2秒で表示終了する.
					if (1f <= weight)
					{
						// Only the root updates the aura: swapped items use ParamBase's class ID
						// and the others use Data's class ID.
						if (m_Root == this)
						{
							if(0 < m_IconCommon.m_OverItem_Num)
							{
								m_Root.SetAuraEffect((eClassType)m_Root.m_IconCommon.m_UnitInfo.ParamBase.m_ClassID);
							}
							else
							{
								m_Root.SetAuraEffect((eClassType)m_Root.m_IconCommon.m_UnitInfo.Data.m_ClassID);
							}
						}

						// The push always goes to the root. A true result means a class-up
						// follows. Non-root icons hide themselves when done, so only the root
						// stays visible.
						if (m_Root.m_IconCommon.Push_GACHA(m_Root == this, true) == true)
						{
							m_State = eState.CLASS_UP_1;
						}
						else
						{
							m_State = eState.END;
							if (m_Root != this)
							{
								gameObject.SetActive(false);
							}
						}
					}
				}
				break;
			//--------------------------------
			// クラスアップ前の演出から始まる.
			//--------------------------------
			case eState.CLASS_UP_1:
				{
					if(m_Root.m_IconCommon.IsEnd_GACHA() == true)
					{
						// If Create returns null, the next state proceeds at once, because the
						// window field stays null.
						m_AutoClassUpWindow = Menu_AutoClassUpWindow.Create();
						if(m_AutoClassUpWindow != null)
						{
							m_AutoClassUpWindow.GetComponent<Menu_AutoClassUpWindow>().Setup(m_Root.m_IconCommon.m_UnitInfo, true);
							m_AutoClassUpWindow.GetComponent<Menu_AutoClassUpWindow>().IsUpdateClassUp = true;
						}

						m_State = eState.CLASS_UP_2;
					}
				}
				break;

			//--------------------------------
			// クラスアップ前の演出終了待ち.
			//--------------------------------
			case eState.CLASS_UP_2:
				{
					// Unity objects compare equal to null once destroyed, so this waits until the
					// class-up window is closed and destroyed.
					if (m_AutoClassUpWindow == null)
					{
						m_Root.m_IconCommon.StartClass_GACHA();

						m_State = eState.CLASS_UP_3;
					}
				}
				break;

			//--------------------------------
			// クラスアップ API終了待ち.
			//--------------------------------
			case eState.CLASS_UP_3:
				{
					if (m_Root.m_IconCommon.IsStartClass_GACHA() == true)
					{
						m_Root.m_IconCommon.ChangeClass_GACHA(true);
						// The aura is refreshed to the new class after the change.
						m_Root.SetAuraEffect( (eClassType)m_Root.m_IconCommon.m_UnitInfo.Data.m_ClassID );

						m_State = eState.CLASS_UP_4;
					}
				}
				break;

			//--------------------------------
			// クラスアップ演出後.
			//--------------------------------
			case eState.CLASS_UP_4:
				{
					if (m_Root.m_IconCommon.IsEnd_GACHA() == true)
					{
						m_State = eState.END;
						if (m_Root != this)
						{
							gameObject.SetActive(false);
						}
					}
				}
				break;
			//--------------------------------
			case eState.END:
				break;
		}

	}
}
