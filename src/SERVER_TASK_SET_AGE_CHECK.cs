/*
 * Server request on "Shop" that sends the mode "SetAge" with a date string. RequestData sets both
 * parameters and sends the request, and the JSON response is written over this object's fields.
 */
using UnityEngine;

//年齢認証設定
internal class SERVER_TASK_SET_AGE_CHECK : AppServerTask
{
    //コンストラクタ
    public SERVER_TASK_SET_AGE_CHECK() : base("Shop")
    {
    }

    // リクエスト実行
    public void RequestData(string date)
    {
        SetParam(AppConfigParam.MODE, "SetAge");
        SetParam(AppConfigParam.DATE, date);
        Request();
    }

    public override void ResponseJson(string json)
    {
        JsonUtility.FromJsonOverwrite(json, this);
    }
}
