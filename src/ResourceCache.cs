/*
 * Caches loaded GameObject prefabs by the hash of their resource path and instantiates copies from
 * the cache. A path is loaded synchronously on first use, or asynchronously by ASyncResources,
 * which stores a null placeholder until its coroutine fills the entry. CreateResources loads
 * synchronously when it meets a null entry, so it works whether or not the async load has
 * finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResourceCache
{
	// キャッシュ済
	public bool IsResources( string resourceName )
	{
		// Returns true for a pending async entry too, since only the key is checked.
		int key = resourceName.GetHashCode();
		if ( m_CacheGameObject.ContainsKey( key ) )
		{
			return true;
		}
		return false;
	}
	
	// リソースを作成
	public GameObject CreateResources( string resourceName, bool cacheOnly = false )
	{
    	// ハッシュ値を求める
    	int key = resourceName.GetHashCode();
		
  	    GameObject baseGameObject;

		if ( m_CacheGameObject.ContainsKey( key ) )
		{
			// A cached entry can be null while an async load is pending, or if it found nothing;
			// a null entry is loaded synchronously and stored before instantiation.
			baseGameObject = m_CacheGameObject[key];
			if ( baseGameObject == null )
			{
				baseGameObject = Util.LoadResources( resourceName );
				m_CacheGameObject[key] = baseGameObject;
			}
		}
		else
		{
			// リソースのロード
			baseGameObject = Util.LoadResources( resourceName );
			
			// キャッシュする
			m_CacheGameObject.Add( key, baseGameObject );
		}

		// プレハブのコピーを生成.
		if ( cacheOnly == false )
		{
			return Util.CreateInstance( baseGameObject );
		}
		
		// With cacheOnly the load only fills the cache and nothing is instantiated.
		return null;
	}
		
	//
	// Prefabのキャッシュを非同期で行う
	//
	public void ASyncResources( string resourceName  )
	{
    	// ハッシュ値を求める
    	int key = resourceName.GetHashCode();
		
		// 既に非同期リクエスト済み
		if ( m_CacheGameObject.ContainsKey( key ) )
		{
			return;
		}
		
		// 非同期リクエストした時点でnullを入れてキャッシュリクエストの重複を防ぐ
		m_CacheGameObject.Add( key, null );
	
		AssetBundleSystem.GetInstance().AddCoroutine( LoadAsync( resourceName ) );
    }

    private IEnumerator LoadAsync( string resourceName )
    {
        var request = Resources.LoadAsync<GameObject >( resourceName );
        
        // Polls once per frame until the load completes.
        while ( !request.isDone )
        {
            yield return 0;
        }

    	// ハッシュ値を求める
	    int key = resourceName.GetHashCode();
		// Stores null when nothing is found or the asset is not a GameObject, and CreateResources
		// then loads it synchronously.
		m_CacheGameObject[key] = request.asset as GameObject;
    }
    
	public bool IsPrefab( string prefabName )
	{
		// The Prefab helpers prepend a folder, so "Window" becomes "Prefabs/Window".
		return IsResources( "Prefabs/" + prefabName  );
	}		
	//
	// 非同期での生成リクエスト
	//
	public void PrefabAsync( string prefabName  )
	{
		ASyncResources( "Prefabs/" + prefabName  );
	}		
	
	//
	// プレファブを生成
	//
	public GameObject Prefab( string prefabName, bool cacheOnly = false )
	{
		return CreateResources( "Prefabs/" + prefabName, false  );
	}		

	//
	// エフェクトの生成
	//
	public GameObject Effect( string effectName, bool cacheOnly = false )
	{
		return CreateResources( "Effect/" + effectName, false );
	}
	
	//
	// エフェクトの生成
	//
	public GameObject ResEffect( string effectName, bool cacheOnly = false )
	{
		return CreateResources( "ResEffect/" + effectName, false );
	}

	Dictionary<int, GameObject> m_CacheGameObject = new Dictionary<int, GameObject>();
}
