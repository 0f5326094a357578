using UnityEngine;

//--------------------------------------------------------------------------------
//	ソーシャルサインイン (Google Play Games)
//	この環境にはサインインできるサービスが無いので、サインインは常に「未サインイン」で終わる
//--------------------------------------------------------------------------------
public class AppSocialServices : MonoBehaviour
{
	//	サインインしたユーザーのID (未サインインなら空)
	public string UserID
	{
		get { return( "" ); }
	}

	public bool LoggedIn()
	{
		return( false );
	}

	//	サインイン処理が終わっているか (サインインは呼んだその場で終わる)
	public bool IsLoggedProcessEnd()
	{
		return( true );
	}

	//	サインイン: 結果(未サインイン)をコールバックに返す
	public void Login( bool interactive = false, System.Action<bool> callback = null )
	{
		Debug.Log( "AppSocialServices: not signed in" );
		if( callback != null )
		{
			callback( LoggedIn() );
		}
	}

	public void SignOut()
	{
	}
}
