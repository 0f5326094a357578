/*
 * Central loader for sprites, prefabs, effects, text, audio and video. Most loaders split a
 * "bundle/.../name" path, using the first segment as the asset bundle name and the last as the
 * asset name. They load through AssetBundleSystem with a cache type and fall back to a local
 * resource or a default asset on a miss. Prefabs can also come from two ResourceCache instances,
 * one global and one per scene, which the Reset methods replace. Unit, item, emblem and stamp
 * loaders format IDs into file names, while the resident atlases are loaded once by LoadResAtlas
 * and indexed by eAtlas.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using System;
using System.Collections.Generic;

//--------------------------------------------------------------------------------
//	リソースキャッシュ制御
//--------------------------------------------------------------------------------
public class AppResource
{
	private static AppResource instance = null;

	/// <summary>
	/// Holds the sprites loaded from one path, addressed by an index that starts at m_Ofs. With
	/// offset 1, index 0 returns the default sprite and index 1 returns m_Sprites[0]. Valid indices
	/// run from m_Ofs to m_Ofs + GetNum() - 1, and larger ones throw IndexOutOfRangeException.
	/// </summary>
	class CResAtlas 
	{
		public string		m_Path;
		public int			m_Ofs;
		public Sprite[]		m_Sprites;

		public CResAtlas( int ofs, string path )
		{
			m_Path = path;
			m_Ofs = ofs;
			m_Sprites = Util.LoadSpriteAll( path );
		}
		/// <summary>
		/// Returns the raw sprite count, not adjusted by the offset.
		/// </summary>
		public int GetNum()
		{
			return( m_Sprites.Length );
		}
		public Sprite GetSprite( int index, Sprite def )
		{
			if( index < m_Ofs ) return( def );
			return( m_Sprites[ index - m_Ofs ] );
		}
	};
	private Sprite m_Empty;

	//	キャッシュ保持
	private ResourceCache m_Cache_Global = new ResourceCache();
	private ResourceCache m_Cache_Scene  = new ResourceCache();
	//	常駐メモリ
	private Dictionary<eAtlas, CResAtlas> m_ResidentAtlas = new Dictionary<eAtlas, CResAtlas>();

	/********************************************************************************/
	/* コンストラクタ */
	/********************************************************************************/
	public AppResource()
	{
		// The static field is overwritten by each new instance, so it refers to the most recently
		// constructed one.
		instance = this;
	}

	/// <summary>
	/// Replaces both caches, but unlike ResetCache_Scene it does not clear AssetBundleSystem's Temp
	/// cache.
	/// </summary>
	public void ResetCache_All()
	{
		// アプリが独自に持っているリソースキャッシュを破棄
		m_Cache_Global = new ResourceCache();
		m_Cache_Scene  = new ResourceCache();
	}
	/********************************************************************************/
	/* メニュー用リソースキャッシュ */
	/********************************************************************************/
	public void ResetCache_Global()
	{
		// アプリが独自に持っているリソースキャッシュを破棄
		m_Cache_Global = new ResourceCache();
	}

	/********************************************************************************/
	/* シーン用リソースキャッシュ */
	/********************************************************************************/
	public void ResetCache_Scene()
	{
		// アプリが独自に持っているリソースキャッシュを破棄
		m_Cache_Scene = new ResourceCache();
		// Bundleファイルに依存しているデータのマネージドキャッシュの破棄
		AssetBundleSystem.ClearCacheData(AssetBundleSystem.eCacheType.Temp);
	}

	/********************************************************************************/
	// 常駐読み込み
	/********************************************************************************/
	public void LoadResAtlas()
	{
		// Must run once before any GetResAtlas call. Lookups use the indexer, which throws
		// KeyNotFoundException for an atlas not yet added, and a second call throws
		// ArgumentException from Dictionary.Add on the repeated keys. m_Empty is the sprite
		// returned for indices below an atlas offset.
		m_Empty = Util.LoadSprite( "ResTexture/empty" );

		m_ResidentAtlas.Add( eAtlas.NUMBER_C,               new CResAtlas(0, "ResTexture/Atlas/number_c" ) );
		m_ResidentAtlas.Add( eAtlas.NUMBER_L_B,             new CResAtlas(0, "ResTexture/Atlas/number_l" ) );
		m_ResidentAtlas.Add( eAtlas.NUMBER_L_R,             new CResAtlas(0, "ResTexture/Atlas/number_l_r" ) );
		m_ResidentAtlas.Add( eAtlas.NUMBER_G,               new CResAtlas(0, "ResTexture/Atlas/number_g" ) );
		m_ResidentAtlas.Add( eAtlas.NUMBER_LV,              new CResAtlas(0, "ResTexture/Atlas/number_LV" ) );
		m_ResidentAtlas.Add( eAtlas.NUMBER_LV_ENEMY,        new CResAtlas(0, "ResTexture/Atlas/number_LV_enemy" ) );
		m_ResidentAtlas.Add( eAtlas.NUMBER_M,               new CResAtlas(0, "ResTexture/Atlas/number_m_1" ) );
		// From here on the atlases use offset 1, so index 0 yields the empty sprite; the number
		// atlases above use offset 0.
		m_ResidentAtlas.Add( eAtlas.ARENA_RANK,             new CResAtlas(1, "ResTexture/Atlas/arena_rank_icon" ) );
		m_ResidentAtlas.Add( eAtlas.UNIT_ICON_CLASS,        new CResAtlas(1, "ResTexture/Atlas/unit_icon_class" ) );
		m_ResidentAtlas.Add( eAtlas.UNIT_ICON_FEATURE,      new CResAtlas(1, "ResTexture/Atlas/unit_icon_feature" ) );
		m_ResidentAtlas.Add( eAtlas.UNIT_ICON_MAGIC,        new CResAtlas(1, "ResTexture/Atlas/unit_icon_magic" ) );
		m_ResidentAtlas.Add( eAtlas.UNIT_ICON_STATUS,       new CResAtlas(1, "ResTexture/Atlas/unit_icon_status" ) );
		m_ResidentAtlas.Add( eAtlas.UNIT_ICON_WEAPON,       new CResAtlas(1, "ResTexture/Atlas/unit_icon_weapon" ) );
		m_ResidentAtlas.Add( eAtlas.UNIT_PLATE_CLASS,       new CResAtlas(1, "ResTexture/Atlas/unit_plate_class" ) );
		m_ResidentAtlas.Add( eAtlas.UNIT_CLASS_00_FRAME,    new CResAtlas(1, "ResTexture/Atlas/unit_icon_frame01b" ) );
		m_ResidentAtlas.Add( eAtlas.UNIT_CLASS_FRAME,       new CResAtlas(1, "ResTexture/Atlas/unit_icon_frame01a" ) );
		m_ResidentAtlas.Add( eAtlas.UNIT_CLASS_PLATE,       new CResAtlas(1, "ResTexture/Atlas/unit_icon_plate01a" ) );
		m_ResidentAtlas.Add( eAtlas.DECK_ICON_CIRCLE,       new CResAtlas(1, "ResTexture/Atlas/battle_deck_unit_circle_all" ) );
		m_ResidentAtlas.Add( eAtlas.DECK_ICON_DOT,          new CResAtlas(1, "ResTexture/Atlas/battle_deck_unit_dot_all" ) );
		m_ResidentAtlas.Add( eAtlas.DECK_ICON_MASK,         new CResAtlas(1, "ResTexture/Atlas/battle_deck_unit_mask_all" ) );
	}
	public int GetResAtlasSprNum( eAtlas atlas )
	{
		CResAtlas lc_atlas = m_ResidentAtlas[atlas];
		return( lc_atlas.GetNum() );
	}
	public Sprite GetResAtlasSpr( eAtlas atlas, int index )
	{
		CResAtlas lc_atlas = m_ResidentAtlas[atlas];
		return( lc_atlas.GetSprite( index, m_Empty ) );
	}
	/// <summary>
	/// Assigns the sprite to a UI Image when one is present, otherwise to a SpriteRenderer. An
	/// object with neither is left unchanged.
	/// </summary>
	public void SetResAtlasSpr( GameObject gameObject, eAtlas atlas, int index )
	{
		Sprite sprite = GetResAtlasSpr( atlas, index );
		Image image = gameObject.GetComponent<Image>();
		if( image != null )
		{
			image.sprite = sprite;
			return;
		}
		SpriteRenderer renderer = gameObject.GetComponent<SpriteRenderer>();
		if( renderer != null )
		{
			renderer.sprite = sprite;
			return;
		}
	}

	/// <summary>
	/// Prefab非同期
	/// </summary>
	public void Global_PrefabAsync(string fileName)
	{
		m_Cache_Global.PrefabAsync( fileName );
	}

	/// <summary>
	/// メニュー用Prefab読み込み
	/// </summary>
	public GameObject Global_Prefab(string fileName)
	{
		string[] sa = fileName.Split('/');

		// When the lowercased first segment names an existing bundle, the prefab is loaded from
		// that bundle with the Global cache type. Any other path goes to the global ResourceCache.
		if( sa.Length > 1 && AssetBundleSystem.IsExistsAssetBundle(sa[0].ToLower()) )
		{
			return Global_EventPrefab(fileName);
		}

		return m_Cache_Global.Prefab(fileName);
	}

	/// <summary>
	/// シーン用Prefab読み込み
	/// </summary>
	public GameObject Scene_Prefab(string fileName)
	{
		string[] sa = fileName.Split('/');

		if( sa.Length > 1 && AssetBundleSystem.IsExistsAssetBundle(sa[0].ToLower()) )
		{
			return Scene_EventPrefab(fileName);
		}

		// A prefab already held by the global cache is returned from there, so the scene cache
		// only loads what the global cache lacks.
		if( m_Cache_Global.IsPrefab( fileName ) )
		{
			return( m_Cache_Global.Prefab(fileName) );
		}

		return m_Cache_Scene.Prefab(fileName);
	}

	public GameObject Global_EventPrefab(string fileName)
	{
		return( LoadGameObject_Single( AssetBundleSystem.eCacheType.Global, fileName ) );
	}
	
	public GameObject Scene_EventPrefab(string fileName)
	{
		return( LoadGameObject_Single( AssetBundleSystem.eCacheType.Temp, fileName ) );
	}

	public GameObject LoadGameObject_Single(AssetBundleSystem.eCacheType type, string fileName)
	{
		GameObject go = null;
		// Only the first and last segments are used: "effect/sub/fire" loads asset "fire" from
		// bundle "effect". A single-segment name or an unknown bundle returns null.
		string[] sa = fileName.Split('/');

		if( sa.Length > 1 && AssetBundleSystem.IsExistsAssetBundle(sa[0].ToLower()) )
		{
			go = AssetBundleSystem.LoadBlock_GameObject(type, sa[0].ToLower(), sa[sa.Length-1] );
		}
		return( go );
	}

	/*
		name : エフェクト名
	*/
	public GameObject ResEffect( string effectName )
	{
		return( m_Cache_Global.ResEffect(effectName) );
	}
	
	/*
		name : エフェクト名
	*/
	public GameObject Global_Effect( string effectName )
	{
		// The Global and Scene effect loaders differ only in the cache type they pass.
		return( LoadGameObject_Single(AssetBundleSystem.eCacheType.Global, "effect/" + effectName) );
	}
	
	/*
		name : エフェクト名
	*/
	public GameObject Scene_Effect( string effectName )
	{
		return( LoadGameObject_Single(AssetBundleSystem.eCacheType.Temp, "effect/" + effectName) );
	}

	/// <summary>
	/// Bundleファイルからスプライトを１つ読み込む
	/// </summary>
	/// <param name="type">読み込んだ時に、Bundleファイルデータを破棄するか？</param>
	/// <param name="fileName">BundleファイルのSubのパス名を含んだファイル名(本メソッド中でBundle名をpathで抽出)</param>
	public Sprite LoadSprite_Single(AssetBundleSystem.eCacheType type, string fileName)
	{
		Sprite sprite = null;
		string[] sa = fileName.Split('/');
		// Unlike the prefab loaders, the bundle name is not lowercased and a single-segment name
		// is not rejected, so "abc" uses "abc" as both bundle and sprite name.
		if( AssetBundleSystem.IsExistsAssetBundle(sa[0]) )
		{
			// 指定BundleIDにユーザー固有ファイルがあるかをチェック
			string file_nm = sa[sa.Length-1];
			// For a language-specific file, the name is first mapped by GetLanguageFile. Outside
			// JP the mapped name is tried first; on null, the name is replaced by the JP variant
			// built from the original segment, and the final load uses that. In JP the mapped name
			// is loaded once.
			if( AppManager.Instance.IsLanguageFile( file_nm ) )
			{
				file_nm = AppManager.Instance.GetLanguageFile( file_nm );
				if( AppManager.Instance.Language != eLanguage.JP )
				{
					sprite = AssetBundleSystem.LoadBlock_Sprite(type, sa[0], file_nm );
					if( sprite == null )
					{
						file_nm = AppManager.Instance.GetLanguageFileReplace( eLanguage.JP, sa[sa.Length-1] );
					}
				}
			}
			if( sprite == null )
			{
				sprite = AssetBundleSystem.LoadBlock_Sprite(type, sa[0], file_nm );
			}
		}
		return( sprite );
	}
	/// <summary>
	/// Bundleファイルからスプライトを１つ読み込む
	/// </summary>
	/// <param name="type">読み込んだ時に、Bundleファイルデータを破棄するか？</param>
	/// <param name="assetBundle">Bundle名</param>
	/// <param name="fileName">Sprite名</param>
	public Sprite LoadSprite_Single(AssetBundleSystem.eCacheType type, string assetBundle, string fileName)
	{
		return LoadSprite_Single( type, assetBundle + "/" + fileName );
	}

	/// <summary>
	/// Bundleファイルから関連するスプライトを読み込む
	/// </summary>
	/// <param name="type">読み込んだ時に、Bundleファイルデータを破棄するか？</param>
	/// <param name="fileName">BundleファイルのSubのパス名を含んだファイル名(本メソッド中でBundle名をpathで抽出)</param>
	public Sprite[] LoadSprite_Multi(AssetBundleSystem.eCacheType type, string fileName)
	{
		Sprite[] sprites = new Sprite[0];
		string[] sa = fileName.Split('/');
		if( AssetBundleSystem.IsExistsAssetBundle(sa[0]) )
		{
			// 指定BundleIDにユーザー固有ファイルがあるかをチェック
			string file_nm = sa[sa.Length-1];
			// Uses the same language fallback as LoadSprite_Single, with an empty array rather
			// than null meaning not found.
			if( AppManager.Instance.IsLanguageFile( file_nm ) )
			{
				file_nm = AppManager.Instance.GetLanguageFile( file_nm );
				if( AppManager.Instance.Language != eLanguage.JP )
				{
					sprites = AssetBundleSystem.LoadBlock_Sprites(type, sa[0], file_nm );
					if( sprites.Length == 0 )
					{
						file_nm = AppManager.Instance.GetLanguageFileReplace( eLanguage.JP, sa[sa.Length-1] );
					}
				}
			}
			if( sprites.Length == 0 )
			{
				sprites = AssetBundleSystem.LoadBlock_Sprites(type, sa[0], file_nm );
			}
		}
		return( sprites );
	}
	/// <summary>
	/// Bundleファイルから関連するスプライトを読み込む
	/// </summary>
	/// <param name="type">読み込んだ時に、Bundleファイルデータを破棄するか？</param>
	/// <param name="assetBundle">Bundle名</param>
	/// <param name="fileName">Sprite名</param>
	private Sprite[] LoadSprite_Multi(AssetBundleSystem.eCacheType type, string assetBundle, string fileName)
	{
		return( LoadSprite_Multi( type, assetBundle + "/" + fileName ) );
	}

	//	Bundleファイルからゲームオブジェを読み込む
	public GameObject LoadGameObject(AssetBundleSystem.eCacheType type, string fileName)
	{
		// When no bundle provides the object, the full path is passed to Util.CreateResources.
		GameObject prefab = LoadGameObject_Single(type, fileName);
		if( prefab == null )
		{
			prefab = Util.CreateResources( fileName );
		}
		return( prefab );
	}

	public TextAsset LoadTextAsset(string fileName)
	{
		TextAsset ta = null;

		string[] sa = fileName.Split('/');
		if( sa.Length > 1 && AssetBundleSystem.IsExistsAssetBundle(sa[0].ToLower()) )
		{
			// Bundle text is loaded with the Temp cache type. On a miss, Resources.Load is tried
			// with the unsplit path.
			ta = AssetBundleSystem.LoadBlock_Single<TextAsset>(AssetBundleSystem.eCacheType.Temp, sa[0].ToLower(), sa[sa.Length-1] );
		}

		if( ta == null )
		{
			ta = Resources.Load(fileName) as TextAsset;
		}

		return( ta );
	}
	
	/// <summary>
	/// Bundleファイルから指定ファイル名のオーディオを読み込む
	/// </summary>
	/// <param name="fileName">"BundleID/xxx.mp3"形式で受け取る</param>
	public AudioClip LoadAudioOnce( string fileName )
	{
		AudioClip ac = null;

		string[] sa = fileName.Split('/');
		if( sa.Length > 1 && AssetBundleSystem.IsExistsAssetBundle(sa[0].ToLower()) )
		{
			// Uses cache type None, unlike LoadAudioClip's Temp, and falls back to
			// Util.LoadAudioClip with the full path. LoadAudioClip has no fallback and returns
			// null on a miss.
			ac = AssetBundleSystem.LoadBlock_Single<AudioClip>(AssetBundleSystem.eCacheType.None, sa[0].ToLower(), sa[sa.Length-1] );
		}

		if( ac == null )
		{
			ac = Util.LoadAudioClip( fileName );
		}

		return( ac );
	}
	/// <summary>
	/// Bundleファイルから指定ファイル名のオーディオを読み込む
	/// </summary>
	/// <param name="fileName">"BundleID/xxx.mp3"形式で受け取る</param>
	public AudioClip LoadAudioClip( string fileName )
	{
		AudioClip ac = null;

		string[] sa = fileName.Split('/');
		if( sa.Length > 1 && AssetBundleSystem.IsExistsAssetBundle(sa[0].ToLower()) )
		{
			ac = AssetBundleSystem.LoadBlock_Single<AudioClip>(AssetBundleSystem.eCacheType.Temp, sa[0].ToLower(), sa[sa.Length-1] );
		}

		return( ac );
	}

	/// <summary>
	/// Eventバナーの動画読み込み
	/// </summary>
	/// <param name="fileName">"BundleID/xxx.mp4"形式で受け取る</param>
	public VideoClip LoadVideoClip( string fileName )
	{
		VideoClip ac = null;

		string[] sa = fileName.Split('/');
		if( sa.Length > 1 && AssetBundleSystem.IsExistsAssetBundle(sa[0].ToLower()) )
		{
			ac = AssetBundleSystem.LoadBlock_Single<VideoClip>(AssetBundleSystem.eCacheType.Temp, sa[0].ToLower(), sa[sa.Length-1] );
		}

		return( ac );
	}

	/// <summary>
	/// サウンドクリップを取得する
	/// </summary>
	/// <param name="fileName">"BundleID/xxx.mp3"形式で受け取る</param>
	public AudioClip GetAudioClip( string fileName )
	{
		AudioClip ac = null;

		string[] sa = fileName.Split('/');
		if( sa.Length > 1 && AssetBundleSystem.IsExistsAssetBundle(sa[0].ToLower()) )
		{
			// Only reads AssetBundleSystem's cache by asset name and loads nothing. The bundle
			// name is used just for the existence check.
			ac = AssetBundleSystem.GetCache_Single<AudioClip>( sa[sa.Length-1] );
		}
		
		return( ac );
	}

	/// <summary>
	/// シナリオ背景の読み込み
	/// </summary>
	public Sprite LoadScenarioSprite_TB2(string fileName)
	{
		// Both scenario helpers load a single sprite from a fixed bundle with the Temp cache type.
		return( LoadScenarioSprite( "scenario_tb2", fileName ) );
	}
	public Sprite LoadScenarioSprite_TW(string fileName)
	{
		return( LoadScenarioSprite( "scenario_tw", fileName ) );
	}
	public Sprite LoadScenarioSprite(string bandleName, string fileName)
	{
		return( LoadSprite_Single( AssetBundleSystem.eCacheType.Temp, bandleName, fileName ) );
	}

	/// <summary>
	/// ストーリーエピソードボタンスプライトの読み込み
	/// </summary>
	public Sprite[] LoadStoryEpisodes(int chapter)
	{
		// The chapter is formatted to two digits, so chapter 3 reads "chapter03_episode_btn". A
		// miss falls back to chapter 1's sprites.
		Sprite[] sprites = LoadSprite_Multi(AssetBundleSystem.eCacheType.None, "scenario_tw", string.Format("chapter{0:D2}_episode_btn", chapter) );
		// チャプターごとのリソースが無い場合、チャプター1のボタンを表示する
		if(sprites.Length == 0)
		{
			sprites = LoadSprite_Multi(AssetBundleSystem.eCacheType.Temp, "scenario_tw", string.Format("chapter{0:D2}_episode_btn", 1) );
		}
		return sprites;
	}

	/// <summary>
	/// バナー画像の読み込み
	/// </summary>
	public Sprite LoadProductName(string iconName)
	{
		// The icon name goes through GetLanguageFile here, before LoadSprite_Single applies its
		// own language handling.
		return( LoadSprite_Single(AssetBundleSystem.eCacheType.Temp, "product", AppManager.Instance.GetLanguageFile(iconName) ) );
	}
	/// <summary>
	/// バナー画像の読み込み(複数)
	/// </summary>
	public Sprite[] LoadProductNameMulti(string iconName)
	{
		return( LoadSprite_Multi(AssetBundleSystem.eCacheType.Temp, "product", AppManager.Instance.GetLanguageFile(iconName) ) );
	}

	/// <summary>
	/// エンブレムアイコンの読み込み
	/// </summary>
	public Sprite LoadEmblemIcon(int emblem_id)
	{
		// IDs are zero-padded to six digits, so 12 becomes "emblem_000012". A miss retries ID 0,
		// and the emblem_id != 0 test ends the recursion, returning null if that is missing too.
		Sprite sprite = LoadSprite_Single(AssetBundleSystem.eCacheType.Global, "emblem", string.Format("emblem_{0:D6}", emblem_id) );
		if( sprite == null && emblem_id != 0) sprite = LoadEmblemIcon(0);
		return( sprite );
	}

	/// <summary>
	/// アイテム画像の読み込み
	/// </summary>
	public Sprite LoadItemName(string iconName)
	{
		return( LoadSprite_Single(AssetBundleSystem.eCacheType.Global, "item", iconName) );
	}
	public Sprite LoadItemIcon( int item_id,int sub_id=0 )
	{
		// Item 42 with sub 3 gives "item_00042_03". A miss falls back to item 0, sub 0.
		Sprite sprite = LoadItemName( string.Format("item_{0:D5}_{1:D2}", item_id, sub_id) );
		if( sprite == null && item_id != 0 ) sprite = LoadItemIcon(0,0);
		return( sprite );
	}

	//	SHOP商品用イメージ取得
	public Sprite LoadShopIcon( string iconName )
	{
		// Any name containing "item_" anywhere is read from the item bundle. Every other name is
		// loaded as a product image.
		if( iconName.IndexOf("item_") != -1 ) return( AppManager.Resource.LoadItemName( iconName ) );
		return( AppManager.Resource.LoadProductName( iconName ) );
	}

	/// <summary>
	/// ガチャ画像の読み込み
	/// </summary>
	public Sprite LoadGachaImage(int gacha_id, string str_plus = null)
	{
		// ID 7 with suffix "_b" gives "gacha_0007_b", which is then loaded as a language-mapped
		// product sprite.
		string path = string.Format("gacha_{0:D4}", gacha_id);

		if (str_plus != null) path += str_plus;

		return LoadProductName(path);
	}

	/// <summary>
	/// ユニットアイコンの読み込み
	/// </summary>
	public Sprite LoadUnitIcon(int unit_id)
	{
		// The ID is first mapped through GetOriginUnitID, and the file name uses the mapped value.
		// A miss retries unit 0.
		unit_id = M_UNIT_PARAM.GetOriginUnitID( unit_id );
		Sprite sprite = LoadSprite_Single(AssetBundleSystem.eCacheType.Global, "unit", string.Format("unit_{0:D6}_icon", unit_id) );
		if( sprite == null && unit_id != 0 ) sprite = LoadUnitIcon(0);
		return( sprite );
	}

	/// <summary>
	/// ユニットピクチャの読み込み
	/// </summary>
	public Sprite LoadUnitPict(int unit_id, int ptn=0)
	{
		unit_id = M_UNIT_PARAM.GetOriginUnitID( unit_id );
		Sprite sprite = LoadSprite_Single(AssetBundleSystem.eCacheType.None, "unit", string.Format("unit_{0:D6}_pict_{1:D2}", unit_id, ptn) );
		if( sprite == null )
		{
			// The fallback is unit 0, pattern 0, loaded with the Temp cache type. It is not
			// recursive, so a missing fallback returns null.
			sprite = LoadSprite_Single(AssetBundleSystem.eCacheType.Temp, "unit", string.Format("unit_{0:D6}_pict_{1:D2}", 0, 0) );
		}
		return( sprite );
	}

	/// <summary>
	/// ユニットデザインの読み込み
	/// </summary>
	public Sprite LoadUnitDesign( int unit_id, int ptn=0 )
	{
		unit_id = M_UNIT_PARAM.GetOriginUnitID( unit_id );
		Sprite sprite = LoadSprite_Single(AssetBundleSystem.eCacheType.None, "unit", string.Format("unit_{0:D6}_design{1:D2}", unit_id, ptn) );
		if( sprite == null ) 
		{
			sprite = LoadSprite_Single(AssetBundleSystem.eCacheType.Temp, "unit", string.Format("unit_{0:D6}_design{1:D2}", 0, 0) );
		}
		return( sprite );
	}

	/// <summary>
	/// ユニットピクチャフォトの読み込み
	/// </summary>
	public Sprite[] LoadUnitPhotoAnim(int unit_id, int ptn)
	{
		unit_id = M_UNIT_PARAM.GetOriginUnitID( unit_id );
		Sprite[] sprite = LoadSprite_Multi(AssetBundleSystem.eCacheType.None, "unit", string.Format("unit_{0:D6}_anim_photo_{1:D2}", unit_id, ptn) );
		// With no animation frames, returns a one-element array holding the unit's pattern 0
		// picture, which may itself be the unit 0 fallback or null.
		if( sprite.Length == 0 )
		{
			sprite = new Sprite[1];
			sprite[0] = LoadUnitPict( unit_id, 0 );
		}
		return( sprite );
	}

	/// <summary>
	/// ユニットスキルの読み込み
	/// </summary>
	public Sprite[] LoadUnitSkillAnim(int unit_id)
	{
		unit_id = M_UNIT_PARAM.GetOriginUnitID( unit_id );
		Sprite[] sprite = LoadSprite_Multi(AssetBundleSystem.eCacheType.None, "unit", string.Format("unit_{0:D6}_skill", unit_id) );
		if( sprite.Length == 0 )
		{
			// Falls back to the shared "unit_dummy_skill" frames, so the result can still be empty
			// if those are missing.
			sprite = LoadSprite_Multi(AssetBundleSystem.eCacheType.None, "unit", "unit_dummy_skill" );
		}
		return( sprite );
	}

	/// <summary>
	/// ユニットエントリー画像の読み込み
	/// </summary>
	public Sprite[] LoadUnitEntryAnim(int unit_id, int ptn)
	{
		unit_id = M_UNIT_PARAM.GetOriginUnitID( unit_id );
		// Entry and deck animations use the Temp cache type, while the photo and skill animations
		// use None; all three share the picture fallback.
		Sprite[] sprite = LoadSprite_Multi(AssetBundleSystem.eCacheType.Temp, "unit", string.Format("unit_{0:D6}_anim_entry_{1:D2}", unit_id, ptn) );
		if( sprite.Length == 0 )
		{
			sprite = new Sprite[1];
			sprite[0] = LoadUnitPict( unit_id, 0 );
		}
		return( sprite );
	}

	/// <summary>
	/// ユニットデッキアニメの読み込み
	/// </summary>
	public Sprite[] LoadUnitDeckAnim(int unit_id, int ptn)
	{
		unit_id = M_UNIT_PARAM.GetOriginUnitID( unit_id );
		Sprite[] sprite = LoadSprite_Multi(AssetBundleSystem.eCacheType.Temp, "unit", string.Format("unit_{0:D6}_anim_deck_{1:D2}", unit_id, ptn) );
		if( sprite.Length == 0 )
		{
			sprite = new Sprite[1];
			sprite[0] = LoadUnitPict( unit_id, 0 );
		}
		return( sprite );
	}

	/// <summary>
	/// ユニットキャラアニメの読み込み
	/// </summary>
	public Sprite[] LoadUnitAnims( int unit_id, string anim_type )
	{
		unit_id = M_UNIT_PARAM.GetOriginUnitID( unit_id );
		// These frames come from the bundle named by AppConfig.ASSET_BUNDLE_UNIT_SWITCH rather
		// than "unit". A miss falls back to the unit icon instead of the picture.
		Sprite[] sprite = LoadSprite_Multi(AssetBundleSystem.eCacheType.Temp, AppConfig.ASSET_BUNDLE_UNIT_SWITCH, string.Format("unit_{0:D6}_{1}", unit_id, anim_type) );
		if( sprite.Length == 0 )
		{
			sprite = new Sprite[1];
			sprite[0] = LoadUnitIcon( unit_id );
		}
		return( sprite );
	}

	/// <summary>
	/// スタンプアニメーションを取得
	/// </summary>
	public Sprite[] LoadStampAnims( int stamp_no )
	{
		Sprite[] sprite = LoadSprite_Multi(AssetBundleSystem.eCacheType.Temp, "stamp", string.Format("chat_stamp{0:D2}", stamp_no) );
		// Stamp numbers are padded to two digits. A miss retries stamp 0, after which an empty
		// array is returned.
		if( sprite.Length == 0 && stamp_no != 0 )
		{
			sprite = LoadStampAnims(0);
		}
		return( sprite );
	}

	/// <summary>
	/// バナー画像の読み込み
	/// </summary>
	public Sprite LoadEventBannerImage( int special_id, int sub_id, int type )
	{
		string color = "a";
		// Type 2 maps to "b" and type 3 to "c", while 1 and any other value keep "a". Special 5,
		// sub 12, type 2 gives "eb_0005_0012b_XX" before language mapping.
		switch( type )
		{
		case 1:	color = "a";	break;
		case 2:	color = "b";	break;
		case 3:	color = "c";	break;
		}
		return( LoadSprite_Single(AssetBundleSystem.eCacheType.Temp, "product", AppManager.Instance.GetLanguageFile( string.Format("eb_{0:D4}_{1:D4}" + color + "_XX", special_id, sub_id) ) ) );
	}
};
