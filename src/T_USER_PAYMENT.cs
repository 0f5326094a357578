using System;

/// <summary>
/// ユーザーデータ：ユーザー支払い情報
/// </summary>
[Serializable]
public class T_USER_PAYMENT
{
    public int m_UserID;
    public int m_ShopID;
    /// <summary>
    /// 1 means a purchase is in progress and not yet finished.
    /// </summary>
    public int m_State;                                 // 0:Empty 1:購入処理中... 2:購入完了　
    /// <summary>
    /// Empty by default until a store transaction exists.
    /// </summary>
    public string m_TransactionID = "";                 // AppStore運用での必須ID
    public int m_PurchaseNum;
	public string m_Receipt = "";                       // 感謝のレシート

    public string m_StartDatetime = "";                 // 購入開始
    public string m_UpdateDatetime = "";                // 最終更新
}
