/*
 * Sends requests to the server's "Shop" endpoint and stores the reply. Each constructor sets the
 * parameters for one request mode: a normal buy, a store payment (price query or payment through
 * the TYPE parameter, optionally with receipt data), or a payment error report. After the request,
 * ResponseJson copies the reply into the public fields and passes the same JSON on to the user
 * data.
 */
using System.Collections.Generic;
using UnityEngine;

public class SERVER_TASK_SHOP : AppServerTask
{
	// ショップを購入時の個数制限用ログ
	public List<M_REWARD_APPLY>	m_RewardBindList;

	// ショップ総限超えによる購入制限
	public int					m_LimitPayment;

	// ショップ情報
	public	SHOP_DATA			m_ShopData;

	// ユーザ情報
	public T_USER_PERSONAL		m_UserPersonal;


	//---------------------------------------------------------------------------------------------------
   	//! コンストラクタ
	//---------------------------------------------------------------------------------------------------
	public SERVER_TASK_SHOP( int shop_id, int set_num  )
		: base("Shop")
	{
		// A normal buy sends only the shop ID and the count.
		SetParam(AppConfigParam.MODE,		"Buy");
		SetParam(AppConfigParam.ID,			shop_id.ToString());
		SetParam(AppConfigParam.NUM,		set_num.ToString() );
	}

	public SERVER_TASK_SHOP( int shop_id, int set_num, int type  )
		: base("Shop")
	{
		SetParam(AppConfigParam.MODE,		"Payment");
		SetParam(AppConfigParam.ID,			shop_id.ToString());
		SetParam(AppConfigParam.TYPE,		type.ToString());		// 1:価格情報だけ取得, 2:支払い
		SetParam(AppConfigParam.NUM,		set_num.ToString());
	}

	public SERVER_TASK_SHOP( int shop_id, int set_num
			, string store, string signature, string transaction_id, string receipt
			, int type
			)
		: base("Shop")
	{
		SetParam(AppConfigParam.MODE,		"Payment");
		SetParam(AppConfigParam.ID,			shop_id.ToString());
		SetParam(AppConfigParam.TYPE,		type.ToString());		// 1:価格情報だけ取得, 2:支払い
		SetParam(AppConfigParam.NUM,		set_num.ToString());

		SetParam(AppConfigParam.PAY_STORE,	store);
		SetParam(AppConfigParam.PAY_TRANSACTION_ID,	transaction_id);
		// The signature and receipt are Base64Url-encoded before being set, while the store name
		// and transaction ID are sent as given.
		SetParam(AppConfigParam.PAY_SIGNATURE,	Base64Url.StrEncode(signature));
		SetParam(AppConfigParam.PAY_RECEIPT,	Base64Url.StrEncode(receipt));
	}

	// 支払い時にエラーが出た場合のレポート
	public SERVER_TASK_SHOP( string funcName, string errorName
							, string shopID, string store 
					)
		: base("Shop")
	{
		SetParam(AppConfigParam.MODE,		"PaymentError");
		SetParam(AppConfigParam.ID,			shopID );
		SetParam(AppConfigParam.PAY_STORE,	store);
		// The error report reuses the signature and receipt parameters to carry the function name
		// and the error name.
		SetParam(AppConfigParam.PAY_SIGNATURE,	funcName);
		SetParam(AppConfigParam.PAY_RECEIPT,	errorName);
	}

	// ショップのロードを待つだけ
	public bool Load_End() {
		// Reports only whether the task has finished. It says nothing about success.
		return IsExecEnd();
	}



	// ResponseJson
	public override void ResponseJson(string json)
	{
		// このクラスで対応
		JsonUtility.FromJsonOverwrite(json, this);


		// ショップは
		if ( m_ShopData != null ) {
			// 多言語
			m_ShopData.m_M_SHOP.JsonToArray();
		}


		// ユーザデータにレスポンス
		AppManager.GameData.GetUserData().ResponseJson( json );
	}
}
