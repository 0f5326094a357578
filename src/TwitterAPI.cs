/*
 * Wraps Twitter sign-in and user lookups for a Unity scene, feeding OAuth credentials into the
 * shared Twity client and reporting progress through a three-value state that callers poll with
 * IsSuccess and IsFailure. Init reuses a stored session when the user data holds a Twitter ID, and
 * Login hands control to TwitterKit callbacks. A successful login stores the session and tokens
 * and then calls users/show. Only that response sets Success or Failure, after the icon URL and id
 * are taken from it.
 */
using System;
using System.Collections.Generic;
using TwitterKit.Unity;
using TwitterKit.Unity.Settings;
using UnityEngine;

public class TwitterAPI : MonoBehaviour
{
    //状態.
    private enum eState
    {
        Non,        //なし.
        Success,    //成功.
        Failure,    //失敗.
    }
    //状態.
    private eState m_State = eState.Non;
    //エラーコード.
    private int m_ErrorCode = 0;
    //エラーメッセージ.
    private string m_ErrorMessage = null;

    /// <summary>
    /// 成功しているか.
    /// </summary>
    /// <returns>成功していたら「true」.</returns>
    public bool IsSuccess
    {
        get
        {
            return m_State == eState.Success;
        }
    }

    /// <summary>
    /// 失敗したか.
    /// </summary>
    /// <returns>失敗していたら「true」.</returns>
    public bool IsFailure
    {
        get
        {
            return m_State == eState.Failure;
        }
    }

    /// <summary>
    /// twitterセッション.
    /// </summary>
    public TwitterSession TwitterSession { get; set; } = null;
    /// <summary>
    /// アイコンURL.
    /// </summary>
    public string IconURL { get; set; } = null;
    /// <summary>
    /// ID.
    /// </summary>
    public string Id { get; set; } = null;
    /// <summary>
    /// スクリーンネーム.
    /// </summary>
    public string ScreenName { get; set; } = null;
    private void Awake()
    {
    }

    // Start is called before the first frame update.
    void Start()
    {
    }

    /// <summary>
    /// twitter 初期化.
    /// </summary>
    public void Init()
    {
        TwitterKit.Unity.Twitter.Init();

        // A nonzero stored Twitter ID counts as a previous link, and only then is an existing
        // TwitterKit session reused so API calls work without a new login.
        T_USER_SNS sns = AppManager.GameData.GetUserData().m_T_USER_SNS;
        Twity.Oauth.consumerKey = TwitterSettings.ConsumerKey;
        Twity.Oauth.consumerSecret = TwitterSettings.ConsumerSecret;
        
        if (sns.m_TwitterID != 0)
        {
            //セッション取得.
            TwitterSession = Twitter.Session;
            if (TwitterSession != null)
            {
                //事前にキーを設定しておいても、サインインは可能です.
                Twity.Oauth.accessToken = TwitterSession.authToken.token;
                Twity.Oauth.accessTokenSecret = TwitterSession.authToken.secret;
            }
        }
    }

    /// <summary>
    /// ログイン.
    /// </summary>
    public void Login()
    {
        m_ErrorCode = 0;
        m_ErrorMessage = null;
        m_State = eState.Non;    //ログイン中.
        // The result arrives later through LoginComplete or LoginFailure, and the state stays Non
        // until then.
        Twitter.LogIn(LoginComplete, LoginFailure);
    }

    /// <summary>
    /// ログアウト.
    /// </summary>
    public void Logout()
    {
        m_ErrorCode = 0;
        m_ErrorMessage = null;
        m_State = eState.Non;
        Twitter.LogOut();
    }

    /// <summary>
    /// ログイン成功時のコールバック.
    /// </summary>
    /// <param name="session">成功時のセッション.</param>
    private void LoginComplete(TwitterSession session)
    {
        UnityEngine.Debug.Log("[Twitter Login Success!]");

        //OAUTHセット.
        AuthToken Token = session.authToken;
        string accessToken = Token.token;
        string accessTokenSecret = Token.secret;

        
        // All four credentials are written together so later Twity requests are signed as the user
        // who just logged in, replacing any tokens left by Init or CheckAccessToken.
        Twity.Oauth.consumerKey = TwitterKit.Unity.Settings.TwitterSettings.ConsumerKey;
        Twity.Oauth.consumerSecret = TwitterSettings.ConsumerSecret;
        Twity.Oauth.accessToken = accessToken;
        Twity.Oauth.accessTokenSecret = accessTokenSecret;

        //セッション保存.
        TwitterSession = session;

        // Success is not set here. It waits for the users/show response in GetIconImageURL.
        GetTwitterIcon();
    }

    /// <summary>
    /// Requests the signed-in user's profile by screen name. Before a session exists it does
    /// nothing and leaves the state unchanged.
    /// </summary>
    public void GetTwitterIcon()
    {
        if (TwitterSession == null)
        {
            return;
        }

        //ネットワークアクセスでアイコンURLを取得する.
        string resources = "users/show";
        Dictionary<string, string> parms = new Dictionary<string, string>()
        {
            //自分のIDを設定.
            {"screen_name", TwitterSession.userName },
        };
        StartCoroutine(Twity.Client.Get(resources, parms, GetIconImageURL));
    }

    /// <summary>
    /// ログイン失敗時のコールバック.
    /// </summary>
    /// <param name="error">失敗時のエラー情報.</param>
    private void LoginFailure(ApiError error)
    {
        m_State = eState.Failure;    //ログイン失敗.
        UnityEngine.Debug.Log("[Twitter Login Error ] : Login faild code ="
                          + error.code
                          + " msg =" + error.message);

        m_ErrorCode = error.code;
        m_ErrorMessage = error.message;
    }

    //=========================================================================
    /// <summary>
    /// アイコンURL取得のコールバック.
    /// </summary>
    /// <param name="success">成功か.</param>
    /// <param name="response">結果.</param>
    void GetIconImageURL(bool success, string response)
    {
        Debug.Log("success:" + success);
        
        if (success)
        {
            //jsonを整形してログ.
            string responseFormat = Json.ToReadable(response);
            Debug.Log(responseFormat);

            //アイコンURL 取得.
            string profile_image_url_https = "profile_image_url_https";

            // The value starts just after the key name. For example, the formatted text
            // "profile_image_url_https":"a\/b_normal.jpg", gives the slice ":"a\/b_normal.jpg",
            // and the replacements below turn that into a/b_bigger.jpg.
            int url_start_num = responseFormat.IndexOf(profile_image_url_https) + profile_image_url_https.Length;
            if (0 <= url_start_num)
            {
                int url_end_num = url_start_num;
                // Scans forward to the first comma after the value, which ends the field in the
                // formatted text.
                for(; responseFormat[url_end_num] != ','; url_end_num++)
                {
                }

                string url = responseFormat.Substring(url_start_num, url_end_num - url_start_num);
                url = url.Replace(",", "");
                url = url.Replace("\":\"", "");
                url = url.Replace("\"", "");
                url = url.Replace("\\", "");
                url = url.Replace("_normal", "_bigger");
                IconURL = url;
                Debug.Log("IconURL:" + url);
            }

            //id 取得.
            Id = JsonNode.Parse(responseFormat)["id_str"].Get<string>();
            AppManager.GameData.GetUserData().SendTwitterURLIcon(IconURL);
            m_State = eState.Success;
        }
        else
        {
            // A failed lookup marks the whole login as failed even though the session was already
            // stored.
            m_State = eState.Failure;
            Debug.Log("Twitter API users/show error:" + response);
        }
    }
    
    /// <summary>
    /// アクセストークンの正当性チェック.
    /// </summary>
    public void CheckAccessToken(string screen_name, string accessToken, string accessTokenSecret)
    {
        // m_State is shared with login, so if a token check and a login overlap, whichever
        // callback runs last decides the result.
        m_State = eState.Non;

        Twity.Oauth.consumerKey = TwitterKit.Unity.Settings.TwitterSettings.ConsumerKey;
        Twity.Oauth.consumerSecret = TwitterKit.Unity.Settings.TwitterSettings.ConsumerSecret;
        // Overwrites the shared Twity credentials with the tokens under test. They stay in place
        // after the check, so later requests are signed with them.
        Twity.Oauth.accessToken = accessToken;
        Twity.Oauth.accessTokenSecret = accessTokenSecret;
        string resources = "users/show";
        Dictionary<string, string> parms = new Dictionary<string, string>()
        {
            //取得したいユーザーのScreenNameを設定.
            {"screen_name", screen_name },
        };
        StartCoroutine(Twity.Client.Get(resources, parms, 
            (success, response) => 
            {
                // A successful users/show call is taken as proof that the tokens are valid, and
                // the response body is ignored.
                if (success == true) {
                    m_State = eState.Success;
                } else {
                    m_State = eState.Failure;
                }
            }));
    }
    
    /// <summary>
    /// エラーポップ.
    /// </summary>
    public void ErrorCodePopup()
    {
        // Shows one generic message whatever the stored error code is, and only when the last
        // request failed.
        if (IsFailure == false) {
            return;
        }

        AppManager appManager = SingletonMonoBehaviour<AppManager>.Instance;
        appManager.ErrorMessage(Menu_MessagePopup.eMode.OK_TAP
                                    , M_MESSAGE_MULTI_DICT.GetText("mesCom_Twitter_CommonError"), eRecoveryMode.NONE);
    }
}
