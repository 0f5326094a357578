#define USER_MODEL

using UnityEngine;
using System;
using System.Collections;
using System.Net;
using System.Text;
using System.Threading;

using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Security.Cryptography;


#if !UNITY_EDITOR
using UnityEngine.UI;
#endif


#if USER_MODEL

using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using UnityEngine.Networking;

public class YoutubeAPI : IDisposable
{
    private string clientId;
    private string clientSecretStandalone;
    private string urlScheme;

    private string idToken;
    private string code;
    private string state;
    private string codeVerifier;
    private volatile string serverError;

    System.Threading.SynchronizationContext mainThreadContext;
    HttpListener listener;
    System.Threading.Thread httpThread;

    public List<YoutubeChanelList> ChannelLists = new List<YoutubeChanelList>();


    public YoutubeAPI(string clientId, string clientSecretStandalone, string urlScheme)
    {
        this.clientId = clientId;
        this.clientSecretStandalone = clientSecretStandalone;
        this.urlScheme = urlScheme;
        this.mainThreadContext = System.Threading.SynchronizationContext.Current;
    }

    public void OnSignIn(UnityEngine.Events.UnityAction<YoutubeChanelList> onSuccess, UnityEngine.Events.UnityAction<string> onError)
    {
        idToken = code = "";
        CoroutineHandler.StartStaticCoroutine(GetYoutubeMyChanels(onSuccess, onError));

    }

    System.Collections.IEnumerator GetYoutubeMyChanels(UnityEngine.Events.UnityAction<YoutubeChanelList> onSuccess, UnityEngine.Events.UnityAction<string> onError)
    {
        state = CreateRandomString();
        codeVerifier = CreateRandomString();
        string codeChallenge;
        using (var sha = SHA256.Create())
        {
            codeChallenge = Base64Url.Encode(sha.ComputeHash(Encoding.ASCII.GetBytes(codeVerifier)));
        }

        // httpサーバー開始
        serverError = null;
        LocalServer((c) => code = c);

        // ログインページを表示
        string redirect_uri = "http://localhost:8080";
        string URL = "https://accounts.google.com/o/oauth2/v2/auth?" +
                           $"response_type=code" +
                           $"&client_id={clientId}" +
                           $"&redirect_uri={redirect_uri}" +
                           $"&scope=https://www.googleapis.com/auth/youtube.readonly" +
                           $"&access_type=offline" +
                           $"&state={state}" +
                           $"&code_challenge={codeChallenge}" +
                           $"&code_challenge_method=S256";
        launchUrl(URL);

        yield return new WaitUntil(() => code != "" || serverError != null);
        if (code == "")
        {
            onError?.Invoke(serverError);
            yield break;
        }

        // リクエストトークン
        code = System.Uri.UnescapeDataString(code);

        string tokenUrl = "https://www.googleapis.com/oauth2/v4/token";
        var body = new Dictionary<string, string>
        {
            { "code", this.code },
            { "client_id", this.clientId },
            { "client_secret", this.clientSecretStandalone },
            { "redirect_uri", redirect_uri },
            { "grant_type", "authorization_code" },
            { "access_type", "offline" },
            { "code_verifier", this.codeVerifier },
        };

        UnityEngine.Networking.UnityWebRequest request = UnityEngine.Networking.UnityWebRequest.Post(tokenUrl, body);
        yield return request.SendWebRequest();
        var json = JsonNode.Parse(request.downloadHandler.text);
        if (json["error"].Count > 0)
        {
            Debug.LogError(request.downloadHandler.text);

            onError?.Invoke(request.downloadHandler.text);
            yield break;
        }

        this.idToken = json["access_token"].Get<string>();

        //チャンネルIDを取得する
        string infoUrl = "https://www.googleapis.com/youtube/v3/channels";
        infoUrl += "?part=id,snippet,contentDetails,brandingSettings";
        infoUrl += "&mine=true";

        request = UnityEngine.Networking.UnityWebRequest.Get(infoUrl);
        request.SetRequestHeader("Authorization", "Bearer " + this.idToken);
        yield return request.SendWebRequest();
        json = JsonNode.Parse(request.downloadHandler.text);

        if (json["error"].Count > 0)
        {
            Debug.LogError(request.downloadHandler.text);

            onError?.Invoke(request.downloadHandler.text);
            yield break;
        }


        if( json["items"].Count > 0 )
        {

            foreach (JsonNode item in json["items"])
            {
                var id = item["id"].Get<string>();
                var title = item["snippet"]["title"].Get<string>();
                
                ChannelLists.Add(new YoutubeChanelList()
                {
                    Id = id,
                    Title = title,
                });
            }
        }

        onSuccess?.Invoke(ChannelLists.First());
    }

    private static string CreateRandomString()
    {
        byte[] bytes = new byte[32];
        using (var rng = RandomNumberGenerator.Create())
        {
            rng.GetBytes(bytes);
        }
        return Base64Url.Encode(bytes);
    }

    void LocalServer(Action<string> onReceive)
    {
        string expectedState = this.state;

        ThreadStart innerThread = () =>
        {
            Debug.Log("LocalServer Start.");

            listener = new HttpListener();
            try
            {
                listener.Prefixes.Add("http://localhost:8080/");
                listener.Start();

                // リッスンしているポートへのリクエストを待つ
                HttpListenerContext context = listener.GetContext();
                while (!string.Equals(context.Request.QueryString["state"], expectedState, StringComparison.Ordinal))
                {
                    context.Response.StatusCode = 400;
                    context.Response.Close();
                    context = listener.GetContext();
                }

				if ( context is HttpListenerContext ) 
				{

					HttpListenerRequest req	= context.Request;
					HttpListenerResponse res	= context.Response;

					var _code = req.QueryString["code"] ?? "";
					

					onReceive(_code);

					res.ContentType = "text/html; charset=UTF-8";

					// レスポンスはアプリのURLスキームへ戻す処理とした。
					const string RESPONSE 			= @"
<html>
<body>
<script>
window.onload = function()
{
  location.href = ""${urlScheme}"";
}
</script>
<h2>${message}</h2>
</body>
</html>
";
					string response = RESPONSE.Replace("${urlScheme}", this.urlScheme);
					response = response.Replace("${message}", "");
					byte[] buf = Encoding.UTF8.GetBytes(response);
					res.OutputStream.Write(buf, 0, buf.Length);
					res.Close();
				}

				mainThreadContext.Post((_)=>{}, null);
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
                serverError = ex.Message;
            }
            finally
            {
                Debug.Log("LocalServer Stoped.");
                if (listener.IsListening)
                    listener.Close();


            }
        };

        httpThread = new Thread(innerThread);
        httpThread.Start();
    }
    void launchUrl(string url)
    {

        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
        using (AndroidJavaObject builder = new AndroidJavaObject("android.support.customtabs.CustomTabsIntent$Builder"))
        using (AndroidJavaObject customTabsIntent = builder.Call<AndroidJavaObject>("build"))
        using (AndroidJavaClass uri = new AndroidJavaClass("android.net.Uri"))
        using (AndroidJavaObject uriObject = uri.CallStatic<AndroidJavaObject>("parse", url))
        {
            customTabsIntent.Call("launchUrl", currentActivity, uriObject);
        }
    }

    public void Dispose()
    {
        if (listener != null && listener.IsListening)
        {
            listener.Close();
            httpThread.Join(TimeSpan.FromSeconds(3));
        }
    }

}

public static class Base64Url
{
    public static string StrEncode(string str)
    {
        return Encode(Encoding.UTF8.GetBytes(str));
    }

    public static string Encode(byte[] arg)
    {
        if (arg == null)
            throw new ArgumentNullException("arg");

        return FromBase64(Convert.ToBase64String(arg));
    }

    public static string FromBase64(string arg)
    {
        if (arg == null)
            throw new ArgumentNullException("arg");

        return arg.Replace("=", String.Empty).Replace('/', '_').Replace('+', '-');
    }

    // Base64エンコードされた文字列（のようなもの）をBase64にデコードする
    public static string ToBase64(string arg)
    {
        if (arg == null)
            throw new ArgumentNullException("arg");

        return arg.PadRight(arg.Length + (4 - arg.Length % 4) % 4, '=')
                 .Replace('_', '/').Replace('-', '+');
    }
    public static byte[] Decode(string arg)
    {
        return Convert.FromBase64String(ToBase64(arg));
    }
}

#endif
