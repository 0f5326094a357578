//--------------------------------------------------------------------------------
//	アプリ設定
//--------------------------------------------------------------------------------
public static class AppConfig
{
	//	接続先サーバー種別 (CMSのリダイレクトで書き換わる)
	public static eServerType cServerType = eServerType.DEVELOP;

	//	リダイレクトで指定されたサーバー (空なら既定)
	public static string OverwriteServerHost = "";
	public static string OverwriteResource = "";

	//	APIサーバー: 既定はこのマシンのゲームサーバー、ポートは GAME_SERVER_PORT で変更可
	public static string cServerHost
	{
		get
		{
			// A non-empty redirect host wins outright, and the local default is built only when it
			// is null or empty.
			if( !string.IsNullOrEmpty( OverwriteServerHost ) )
			{
				return( OverwriteServerHost );
			}
			string port = System.Environment.GetEnvironmentVariable( "GAME_SERVER_PORT" );
			if( string.IsNullOrEmpty( port ) )
			{
				port = "8421";
			}
			return( "http://127.0.0.1:" + port + "/" );
		}
	}

	//	リソースサーバー
	public static string cServerResource
	{
		get
		{
			if( !string.IsNullOrEmpty( OverwriteResource ) )
			{
				return( OverwriteResource );
			}
			return( cServerHost + "resource/" );
		}
	}

	//	ルームバージョンの補正値 (同じ値のクライアント同士だけがマッチする)
	public const int cRoomVersionOfs = 0;

	//	PlayerPrefsの保存名
	public const string cPlayerPrefsDir = "AppPlayerPrefs";

	//	ショップの年齢制限
	public struct sShopAgeLimit
	{
		public int	age;			// この年齢未満が制限対象
		public bool	isAmerica;		// アメリカ向けの制限か

		public sShopAgeLimit( int _age, bool _isAmerica )
		{
			age = _age;
			isAmerica = _isAmerica;
		}
	}
	/// <summary>
	/// Three entries in rising age order: under 13 for the American rule, and under 16 and under 20
	/// for the others.
	/// </summary>
	public static readonly sShopAgeLimit[] SHOP_AGE_LIMIT =
	{
		new sShopAgeLimit( 13, true ),
		new sShopAgeLimit( 16, false ),
		new sShopAgeLimit( 20, false ),
	};

	//	アリーナ報酬の1日の受取上限回数
	public static int BATTLE_REWARD_LIMIT()
	{
		return( 10 );
	}
	//	受取回数リセットに使うエナジー数
	public static int BATTLE_REWARD_RESET()
	{
		return( 1 );
	}

	//	ユニットアニメのバンドル (オプションのユニット３Ｄ化で高画質側)
	public static string ASSET_BUNDLE_UNIT_SWITCH
	{
		// The option is read on every access, so changing it switches the bundle name for all
		// later loads.
		get { return( AppPlayerPrefs.Data.m_Option_UnitBandle ? "unit_high" : "unit_low" ); }
	}

	//	タワー撃破での時間追加 (バトルに実装なし)
	public static bool IsFeatureType_TOWER_AddTime()
	{
		return( false );
	}

	//	リプレイファイル: バトル結果で送ったユーザーIDとルーム名でリソースサーバーに置かれる
	public static string GetReplayFileName( int userId, string roomName )
	{
		// For example, user 42 in room R1 gives the resource URL followed by replay/42_R1.txt.
		return( cServerResource + "replay/" + userId.ToString() + "_" + roomName + ".txt" );
	}
}
