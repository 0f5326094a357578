/*
 * Lets the player pay energy to reset a product's purchase block. Setup shows the count before and
 * after the reset, the energy cost and the energy held. Click_Ok either opens a shortfall warning
 * or sends one reset request. Update polls that request and, once it succeeds, writes the returned
 * block and energy counts back into the shop and user data, refreshes the parent popup and closes.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 購入制限解除窓
/// </summary>
public class Menu_ShopLimitReleseWindow : Menu_PopupWindowBase
{
	#region member

	[SerializeField] private Text				m_Befor;
	[SerializeField] private Text				m_After;
	[SerializeField] private Text				m_Use;
	[SerializeField] private Text				m_Have;

	private SHOP_DATA						    m_ShopData;
	SERVER_TASK_SHOP_BLOCK						m_Task;
	private Menu_ShopPopup						m_Parent;

	#endregion

	#region function

	/// <summary>
	/// Shows 0/N before and N/N after, where N is the block limit. The cost comes from the current
	/// block record applied to the configured reset energy.
	/// </summary>
	public void Setup(SHOP_DATA shopData, Menu_ShopPopup parent)
	{
		m_ShopData = shopData;
		m_Parent = parent;

		// 前
		m_Befor.text = "0/" + m_ShopData.m_M_SHOP.m_BlockNum.ToString();

		// 後
		m_After.text = m_ShopData.m_M_SHOP.m_BlockNum.ToString() + "/" + m_ShopData.m_M_SHOP.m_BlockNum.ToString();

		// 必要
		m_Use.text = "x" + m_ShopData.m_T_BLOCK.GetResetEnergy( m_ShopData.m_M_SHOP.m_ResetEnergy );

		// 所持
		int energy = AppManager.GameData.GetUserData().GetHaveItemNum(ITEM_ID.ENERGY);
		m_Have.text = energy.ToString();
	}

	// Update is called once per frame
	private void Update()
	{
		// Taskの更新
		if( m_Task != null )
		{
			// Stays open and keeps polling until the task reports OK. Any other state leaves the
			// task in place.
			if (m_Task.IsStateOK() == true)
			{
				// 正常通信した結果を反映
				m_ShopData.m_T_BLOCK = m_Task.m_T_SHOP_BLOCK;

				// データリフレッシュ
				m_Parent.Refresh(m_ShopData);

				// ライフを消費した場合は料金を反映
				if(m_Task.m_T_ITEM_ENERGY_PAY != null && m_Task.m_T_ITEM_ENERGY_PAY.m_ItemID != 0 )
				{
					AppManager.UserData.FindHaveItemID(m_Task.m_T_ITEM_ENERGY_PAY.m_ItemID).m_Num = m_Task.m_T_ITEM_ENERGY_PAY.m_Num;
				}

				// ライフを消費した場合は料金を反映
				if (m_Task.m_T_ITEM_ENERGY_FREE != null && m_Task.m_T_ITEM_ENERGY_FREE.m_ItemID != 0)
				{
					AppManager.UserData.FindHaveItemID(m_Task.m_T_ITEM_ENERGY_FREE.m_ItemID).m_Num = m_Task.m_T_ITEM_ENERGY_FREE.m_Num;
				}

				// 購入完了の場合はユーザーインフォメーションを更新する
				if (SingletonSceneBase<Scene_MenuCube>.IsInstance())
				{
					SingletonSceneBase<Scene_MenuCube>.Instance.UpdateUserInfo();
				}

				// ダイアログを閉じる
				ClickClose();

				// タスクを破棄
				m_Task = null;
			}
		}
	}

	//　[OK]ボタンの実装
	public void Click_Ok()
	{
		// タスクがない場合のみ動く
		if (m_Task == null)
		{
			// ライフの残数を確認する
			int releseEnergy = m_ShopData.m_T_BLOCK.GetResetEnergy(m_ShopData.m_M_SHOP.m_ResetEnergy);
			int haveEnergy = AppManager.GameData.GetUserData().GetHaveItemNum(ITEM_ID.ENERGY);

			// ライフが足りない場合
			if (releseEnergy > haveEnergy)
			{
				// 足らない分計算する
				T_ITEM lackEnergy = new T_ITEM();
				lackEnergy.m_ItemID = (int)ITEM_ID.ENERGY;
				// The shortfall is the cost minus what is held. For example, a cost of 5 with 3
				// held asks for 2 more.
				lackEnergy.m_Num = releseEnergy - haveEnergy;

				// 取得場所を紹介
				SingletonSceneBase<Scene_MenuCube>.Instance.PopupCreate( "Menu_LackWarningWindow" ).GetComponent<Menu_LackWarningWindow>().SetupSearchItem(lackEnergy);
				return;
			}

			m_Task = new SERVER_TASK_SHOP_BLOCK();
			m_Task.Request( m_ShopData.m_M_SHOP.m_ShopID );
		}
	}
	#endregion
}

internal class SERVER_TASK_SHOP_BLOCK : AppServerTask
{
	public T_BLOCK              m_T_SHOP_BLOCK;
	public T_ITEM				m_T_ITEM_ENERGY_PAY;
	public T_ITEM				m_T_ITEM_ENERGY_FREE;

	/// <summary>
	/// Every request from this task goes to the "Shop" endpoint and sets the mode parameter to
	/// "Reset".
	/// </summary>
	public SERVER_TASK_SHOP_BLOCK() : base("Shop") { }

	public void Request(int shopID)
	{
		SetParam(AppConfigParam.MODE, "Reset");
		SetParam(AppConfigParam.ID, shopID.ToString());
		Request();
	}

	// サーバーレスポンス受信
	public override void ResponseJson(string json)
	{
		// JSON受け取り
		JsonUtility.FromJsonOverwrite(json, this);
	}
}
