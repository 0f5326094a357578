/*
 * Handles Google Play Games sign-in: Login marks a sign-in as running until the platform calls
 * back, then passes the success flag on, while UserID and LoggedIn read Social.localUser directly.
 */
using UnityEngine;
using GooglePlayGames;

//--------------------------------------------------------------------------------
//	ソーシャルサインイン (Google Play Games)
//	起動時は画面を出さないサインイン、ユーザーが求めたときは画面付きのサインイン
//--------------------------------------------------------------------------------
public class AppSocialServices : MonoBehaviour
{
	bool m_LoginProcess;

	//	サインインしたユーザーのID (未サインインなら空)
	public string UserID
	{
		get { return( Social.localUser.id ); }
	}

	public bool LoggedIn()
	{
		return( Social.localUser.authenticated );
	}

	//	サインイン処理が終わっているか
	public bool IsLoggedProcessEnd()
	{
		return( !m_LoginProcess );
	}

	//	サインイン: 結果をコールバックに返す
	public void Login( bool interactive = false, System.Action<bool> callback = null )
	{
		m_LoginProcess = true;
		PlayGamesPlatform.Instance.Authenticate( ( bool success ) =>
		{
			m_LoginProcess = false;
			if( callback != null )
			{
				callback( success );
			}
		}, !interactive );
	}

	public void SignOut()
	{
		PlayGamesPlatform.Instance.SignOut();
	}
}
