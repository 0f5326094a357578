/*
 * Loads assets from Resources under bundle name and asset name, and keeps them in a per-scene
 * cache or a resident cache keyed by type and asset name. The version check and download entry
 * points all start one routine, which marks the fixed bundle list as present and reports success,
 * so no bundle is ever fetched. Asynchronous work goes through AddCoroutine on the instance set in
 * Awake, which counts running routines for IsBusy and logs exceptions instead of letting them
 * escape. The static methods that start coroutines therefore need that instance to exist.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//--------------------------------------------------------------------------------
//	アセットバンドル管理
//	バンドルファイルは配布されないので、アプリのバンドルは全て端末にある扱い(ダウンロードするものは無い)。
//	バンドル内のアセットは Resources の "バンドル名/アセット名" から読む。
//--------------------------------------------------------------------------------
public class AssetBundleSystem : MonoBehaviour
{
	//	読み込んだアセットを保持する期間
	public enum eCacheType
	{
		None,		// 保持しない
		Temp,		// シーン切り替えまで
		Global,		// 常駐
	}

	//	アプリが使うバンドル
	private static readonly string[] cBundleList =
	{
		"setting", "sound", "effect", "event", "product", "item", "emblem", "stamp",
		"unit", "unit_high", "unit_low", "scenario_tw", "scenario_tb2",
	};

	private static AssetBundleSystem s_Instance;

	private static HashSet<string>	s_Exists	= new HashSet<string>();	// 端末にあるバンドル
	private static bool				s_Checked	= false;					// バージョンチェック済み
	private static int				s_BusyNum	= 0;						// 非同期処理中の数

	private static Dictionary<string, object> s_CacheTemp	= new Dictionary<string, object>();
	private static Dictionary<string, object> s_CacheGlobal	= new Dictionary<string, object>();

	void Awake()
	{
		s_Instance = this;
	}

	public static AssetBundleSystem GetInstance()
	{
		return( s_Instance );
	}

	//	ブート時の初期化。ダウンロード直後(keepBundle)はバンドルの状態を残す
	public static void Reset( bool keepBundle )
	{
		// Without keepBundle the presence set is emptied, so IsExistsAssetBundle is false for
		// every name until a version routine runs again; both caches are cleared in either case.
		if( !keepBundle )
		{
			s_Exists.Clear();
			s_Checked = false;
		}
		ClearCacheData( eCacheType.Temp );
		ClearCacheData( eCacheType.Global );
	}

	//	リソースサーバーが変わったのでバージョンチェックをやり直す
	public void ResetServerSetting()
	{
		s_Exists.Clear();
		s_Checked = false;
	}

	/********************************************************************************/
	/* バージョンチェックとダウンロード */
	/********************************************************************************/
	public static void CheckAllAssetBundleVersion( Action<string> ok, Action<string> ng, Action<string> progressText )
	{
		// This runs the same routine as the three entry points below it, but without a progress
		// bar.
		s_Instance.AddCoroutine( VersionRoutine( ok, null ) );
	}

	public static void DownloadAllAssetBundleVersion( bool all, Action<string> ok, Action<string> ng, Action<string> progressText, Action<float> progressBar )
	{
		s_Instance.AddCoroutine( VersionRoutine( ok, progressBar ) );
	}

	public static void AssetStreamBundleVersion( Action<string> ok, Action<string> ng, Action<string> progressText, Action<float> progressBar )
	{
		s_Instance.AddCoroutine( VersionRoutine( ok, progressBar ) );
	}

	public static void CheckAndDownloadAllAssetBundleVersion( Action<string> ok, Action<string> ng, Action<string> progressText, Action<float> progressBar )
	{
		s_Instance.AddCoroutine( VersionRoutine( ok, progressBar ) );
	}

	//	バンドル一覧を端末にあるものとして登録する。ダウンロードするものは無いので成功で終わる
	private static IEnumerator VersionRoutine( Action<string> ok, Action<float> progressBar )
	{
		// Because of this one-frame wait, ok is always called on a later frame, never during the
		// caller's own call.
		yield return null;
		// The list is added only once per check, so names removed by SetNotExistFile_Invalid stay
		// removed until Reset or ResetServerSetting clears s_Checked.
		if( !s_Checked )
		{
			s_Checked = true;
			foreach( string name in cBundleList )
			{
				s_Exists.Add( name );
			}
		}
		if( progressBar != null )
		{
			progressBar( 1.0f );
		}
		ok( "AssetBundle: nothing to download" );
	}

	public static bool IsExistsAssetBundle( string name )
	{
		return( s_Exists.Contains( name ) );
	}

	//	チェック済みで未ダウンロードが無い
	public static bool IsComplete()
	{
		// Since nothing is ever counted as missing, this is true once a version routine has run
		// after the last reset.
		return( s_Checked && GetNotExistFileNum() == 0 );
	}

	//	バックグラウンドでダウンロードするバンドルが残っているか
	public static bool IsAssetStreamBundleCheck()
	{
		return( false );
	}

	//	未ダウンロードのサイズと数 (ダウンロードするものは無い)
	public static long GetNotExistsAssetBundleSize()
	{
		return( 0 );
	}
	public static int GetNotExistFileNum()
	{
		return( 0 );
	}

	//	不要になったバンドル: ダウンロードしない、端末にあれば消す
	public static void SetNotExistFile_Invalid( string name )
	{
		// The name stays absent until a full check adds the list again.
		s_Exists.Remove( name );
	}

	/********************************************************************************/
	/* 非同期処理 */
	/********************************************************************************/
	public static bool IsBusy()
	{
		return( s_BusyNum > 0 );
	}
	public static int GetBusyNum()
	{
		return( s_BusyNum );
	}
	public static int GetBackGroundLoad()
	{
		return( s_BusyNum );
	}

	//	処理中の数に入れて実行する。例外はログに出してその処理を終える
	public void AddCoroutine( IEnumerator routine )
	{
		// The count rises before the coroutine starts, so IsBusy is already true when this call
		// returns.
		s_BusyNum++;
		StartCoroutine( BusyRoutine( routine ) );
	}
	private IEnumerator BusyRoutine( IEnumerator routine )
	{
		while( true )
		{
			bool next;
			try
			{
				// The routine is stepped by hand because C# does not allow a yield return inside a
				// try block that has a catch; on an exception the routine ends and the count still
				// drops.
				next = routine.MoveNext();
			}
			catch( Exception e )
			{
				Debug.LogError( e.ToString() );
				next = false;
			}
			if( !next )
			{
				break;
			}
			// Whatever the routine yields, e.g. null or a request, is passed on so that Unity
			// waits on it as usual.
			yield return routine.Current;
		}
		s_BusyNum--;
	}

	/********************************************************************************/
	/* キャッシュ */
	/********************************************************************************/
	public static void ClearCacheData( eCacheType type )
	{
		switch( type )
		{
			case eCacheType.Temp:	s_CacheTemp.Clear();	break;
			case eCacheType.Global:	s_CacheGlobal.Clear();	break;
		}
	}

	//	シーン用に読んだアセットはキャッシュに入っているので、手放すバンドルファイルは無い
	public static void PushTempCacheData()
	{
	}

	public static T GetCache_Single<T>( string name ) where T : UnityEngine.Object
	{
		return( GetCache( CacheKey<T>( name ) ) as T );
	}

	private static string CacheKey<T>( string name )
	{
		// For example, a Sprite named icon is keyed as Sprite/icon and its array form as
		// Sprite[]/icon; the bundle name is not part of the key, so the same name from two bundles
		// shares one entry.
		return( typeof(T).Name + "/" + name );
	}
	private static object GetCache( string key )
	{
		object obj;
		// The resident cache is checked first.
		if( s_CacheGlobal.TryGetValue( key, out obj ) || s_CacheTemp.TryGetValue( key, out obj ) )
		{
			return( obj );
		}
		return( null );
	}
	private static void SetCache( eCacheType type, string key, object obj )
	{
		// A failed load is never cached, so a missing asset is looked up in Resources again on
		// each request; type None caches nothing.
		if( obj == null )
		{
			return;
		}
		switch( type )
		{
			case eCacheType.Temp:	s_CacheTemp[key] = obj;		break;
			case eCacheType.Global:	s_CacheGlobal[key] = obj;	break;
		}
	}

	/********************************************************************************/
	/* 読み込み */
	/********************************************************************************/
	//	同期読み込み
	public static T LoadBlock_Single<T>( eCacheType type, string bundleName, string name ) where T : UnityEngine.Object
	{
		string key = CacheKey<T>( name );
		// Unity's overloaded null check also treats a cached object that has been destroyed as
		// missing, so it is loaded again.
		T asset = GetCache( key ) as T;
		if( asset == null )
		{
			asset = Resources.Load<T>( bundleName + "/" + name );
			SetCache( type, key, asset );
		}
		return( asset );
	}

	public static Sprite LoadBlock_Sprite( eCacheType type, string bundleName, string name )
	{
		return( LoadBlock_Single<Sprite>( type, bundleName, name ) );
	}

	//	同名の連番スプライト (無ければ空の配列)
	public static Sprite[] LoadBlock_Sprites( eCacheType type, string bundleName, string name )
	{
		return( LoadBlock_Multi<Sprite>( type, bundleName, name ) );
	}

	private static T[] LoadBlock_Multi<T>( eCacheType type, string bundleName, string name ) where T : UnityEngine.Object
	{
		string key = CacheKey<T[]>( name );
		// LoadAll gives an empty array, not null, when nothing matches, so an empty result is
		// cached and not reloaded.
		T[] assets = GetCache( key ) as T[];
		if( assets == null )
		{
			assets = Resources.LoadAll<T>( bundleName + "/" + name );
			SetCache( type, key, assets );
		}
		return( assets );
	}

	//	プレハブのインスタンスを生成
	public static GameObject LoadBlock_GameObject( eCacheType type, string bundleName, string name )
	{
		GameObject prefab = LoadBlock_Single<GameObject>( type, bundleName, name );
		if( prefab == null )
		{
			return( null );
		}
		// Each call makes a new instance owned by the caller; only the prefab itself is cached.
		return( UnityEngine.Object.Instantiate( prefab ) );
	}

	//	非同期読み込み。読めたアセット(無ければnull)をコールバックに返す
	public static void LoadAsync_Single<T>( eCacheType type, string bundleName, string name, Action<T> callback = null ) where T : UnityEngine.Object
	{
		s_Instance.AddCoroutine( LoadAsyncRoutine<T>( type, bundleName, name, callback ) );
	}
	private static IEnumerator LoadAsyncRoutine<T>( eCacheType type, string bundleName, string name, Action<T> callback ) where T : UnityEngine.Object
	{
		string key = CacheKey<T>( name );
		T asset = GetCache( key ) as T;
		if( asset == null )
		{
			ResourceRequest request = Resources.LoadAsync<T>( bundleName + "/" + name );
			while( !request.isDone )
			{
				yield return null;
			}
			// A missing asset gives null here, which the callback receives and which is not
			// cached.
			asset = request.asset as T;
			SetCache( type, key, asset );
		}
		if( callback != null )
		{
			// For a cached asset no yield happens, so the callback runs inside the StartCoroutine
			// call, before LoadAsync_Single returns.
			callback( asset );
		}
	}

	//	先読み (キャッシュに入れるだけ)
	public static void Preload_Single<T>( eCacheType type, string bundleName, string name ) where T : UnityEngine.Object
	{
		// With no callback, only the cache fill is left, and with type None nothing lasts beyond
		// the load.
		LoadAsync_Single<T>( type, bundleName, name );
	}
	public static void Preload_Multi<T>( eCacheType type, string bundleName, string name ) where T : UnityEngine.Object
	{
		s_Instance.AddCoroutine( PreloadMultiRoutine<T>( type, bundleName, name ) );
	}
	private static IEnumerator PreloadMultiRoutine<T>( eCacheType type, string bundleName, string name ) where T : UnityEngine.Object
	{
		// The one-frame wait moves the blocking LoadAll out of the caller's frame.
		yield return null;
		LoadBlock_Multi<T>( type, bundleName, name );
	}
}
