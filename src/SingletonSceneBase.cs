/*
 * A base for scene controllers that keeps one static instance per scene type. The instance is
 * found by searching loaded objects and cleared when the object is destroyed. Update runs a step
 * machine: poll InitScene, optionally change the BGM, wait for asset bundles, fade in unless
 * skipped, then call ExecScene every frame. The class also maps fixed-size GUI coordinates onto
 * letterboxed screens, passes the Android back button on only while executing, and parents popups
 * under a shared node.
 */
using UnityEngine;

#pragma warning disable 1591 // disable warning for missing API comments

public class SingletonSceneBase<T> : MonoBehaviour where T : MonoBehaviour
{
	/// <summary>
	/// Static fields are per closed generic type, so each T has its own slot.
	/// </summary>
	protected static T s_Instance;

	////////////////////////////////////////////////
	// BGM指定
	[SerializeField]
	private string			m_BgmName;

	[SerializeField]
	private bool			m_NetworkCheckSpeed;

	////////////////////////////////////////////////
	// 共通ポップアップノード
	[SerializeField]
	protected GameObject		m_PopupNode;

	////////////////////////////////////////////////
	// フェードのスキップ
	[SerializeField]
	protected	bool	m_FadeSkipFlag;
	
	/// <summary>
	/// Searches the scene on every call and overwrites the cache. When nothing is found it logs and
	/// returns null.
	/// </summary>
	public static T InstanceCreate()
    {
        s_Instance = (T)FindObjectOfType(typeof(T));

		if( s_Instance == null )
        {
            Debug.Log( typeof(T) + " is needed." );
		}
        return s_Instance;
    }

    /// <summary>
    /// Searches only while the cache is null, so repeated reads are cheap, but the result can still
    /// be null.
    /// </summary>
    public static T Instance
	{
		get
		{
			if( s_Instance == null )
			{
                InstanceCreate();
            }
			return s_Instance;
		}
	}
	
	//Awake
	protected virtual void Awake()
	{
        InstanceCreate();
    }

    /// <summary>
    /// シーン破棄
    /// シングルトンの参照をクリアしないと再シーン遷移不可能
    /// </summary>
    void OnDestroy()
	{
        s_Instance = null;
    }

    /// <summary>
    /// インスタンス確認
    /// </summary>
	public static bool IsInstance()
	{
		if( s_Instance == null )
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// ポップアップ共通ノードの取得
	/// </summary>
	public GameObject GetPopupNode()
	{
		return m_PopupNode;
	}

	/// <summary>
	/// ポップアップ共通ノードの差し替え
	/// </summary>
	public void SetPopupNode( GameObject node )
	{
		m_PopupNode		= node;
	}
	
	
	/// <summary>
	/// OnGUIのスケーラーを求める
	/// </summary>
	public static Vector2 GetGuiScaler()
	{
		// Example: a 1920x1080 screen with a 960x640 fixed size gives ratios 2.0 and 1.6875, and
		// both axes use 1.6875 so the whole layout fits.
		Vector2	scaler = new Vector2( Screen.width / AppManager.GUI_SCREEN_SIZE.x, Screen.height / AppManager.GUI_SCREEN_SIZE.y );
		
		// 小さい方を採用
		float minxy = (scaler.x < scaler.y) ? scaler.x : scaler.y;
		
		scaler.x = minxy;
		scaler.y = minxy;
		
		return scaler;
	}

	/// <summary>
	/// OnGUIの表示Rectを取得する
	/// </summary>
	public static Rect GetGuiRect(float x,float y,float w,float h)
	{
		Vector2 offset	= new Vector2(0.0f,0.0f);
		
		// GUIの倍率
		// これを補正しないとGUIが拡大された時に右と下がズレていく
		Vector2 guiScaler	= GetGuiScaler();
		
		// 基準サイズを固定して実機側で調整
		float sw	= AppManager.GUI_SCREEN_SIZE.x;
		float sh	= AppManager.GUI_SCREEN_SIZE.y;

		float	rate		= sw/sh;
		// This is the screen aspect divided by the fixed aspect; below 1 the screen is relatively
		// taller than the layout.
		float	rateCurrent	= ((float)Screen.width / (float)Screen.height) / rate;
		
		Rect viewRect	= new Rect( 0.0f, 0.0f, 1.0f, 1.0f );

		// 実機比率が固定比率以下なら上下黒帯になる
		// 固定比率が実機比率以下なら左右黒帯になる
		float	rateW;
		float	rateH;
		if( 1.0f > rateCurrent )
		{
			// 実機が4/6なので正方の横に合わせて4/6に縮小
			// 縦は4/6のままなので黒帯は上下になる
			viewRect.x			= 0.0f;
			viewRect.width		= 1.0f;
			viewRect.y			= (( 1.0f - rateCurrent )/2.0f);
			viewRect.height		= rateCurrent;
			
			rateW	= rateCurrent;
			rateH	= 1;
		}
		else
		{
			// 実機が6/4なので正方の横に合わせて横は6/4に拡大
			// 縦は6/4になるので黒帯は左右になる
			 rateCurrent = 1.0f/rateCurrent;
			viewRect.x			= ((1.0f-rateCurrent)/2.0f);
			viewRect.width		= rateCurrent;
			viewRect.y			= 0.0f;
			viewRect.height		= 1.0f;
			
			rateW	= rateCurrent;
			rateH	= 1;
		}

		// 黒帯も含めたstartを求める
		offset.x	= viewRect.x * Screen.width / guiScaler.x;
		offset.y	= viewRect.y * Screen.height / guiScaler.y;
		
		// GUIの画面にフィットさせる為に横幅と高さを等倍に変更
		// 固定サイズならこれで表示位置もサイズも正常になる
		rateW	= 1.0f;
		rateH	= 1.0f;
		
		x = offset.x + ( x * rateW );
		y = offset.y + ( y * rateH );
		
		rateW	= 1;
		rateH	= 1;
		
		return new Rect( x, y, w*rateW, h*rateH );
	}

	/// <summary>
	/// OnGUIの表示Rectを取得する
	/// 横サイズを拡大しないタイプ
	/// </summary>
	public static Rect GetGuiRectW(float x,float y,float w,float h)
	{
		Vector2 offset	= new Vector2(0.0f,0.0f);
		
		// GUIの倍率
		// これを補正しないとGUIが拡大された時に右と下がズレていく
		Vector2 guiScaler	= GetGuiScaler();
		
		float sw = AppManager.GUI_SCREEN_SIZE.x;
		float sh = AppManager.GUI_SCREEN_SIZE.y;
		
		float	rate		= sw/sh;
		float	rateCurrent	= ((float)Screen.width / (float)Screen.height) / rate;
		
		Rect viewRect	= new Rect( 0.0f, 0.0f, 1.0f, 1.0f );
		
		// 実機比率が固定比率以下なら上下黒帯になる
		// 固定比率が実機比率以下なら左右黒帯になる
		float	rateW;
		float	rateH;
		if( 1.0f > rateCurrent )
		{
			// 実機が4/6なので正方の横に合わせて4/6に縮小
			// 縦は4/6のままなので黒帯は上下になる
			viewRect.x			= 0.0f;
			viewRect.width		= 1.0f;
			viewRect.y			= (( 1.0f - rateCurrent )/2.0f);
			viewRect.height		= rateCurrent;
			
			rateW	= rateCurrent;
			rateH	= 1;
		}
		else
		{
			// 実機が6/4なので正方の横に合わせて横は6/4に拡大
			// 縦は6/4になるので黒帯は左右になる
			rateCurrent = 1.0f/rateCurrent;
			viewRect.x			= ((1.0f-rateCurrent)/2.0f);
			viewRect.width		= rateCurrent;
			viewRect.y			= 0.0f;
			viewRect.height		= 1.0f;
			
			rateW	= rateCurrent;
			rateH	= 1;
		}

		// 黒帯も含めたstartを求める
		offset.x	= viewRect.x * Screen.width / guiScaler.x;
		offset.y	= viewRect.y * Screen.height / guiScaler.y;
		
		// GUIの画面にフィットさせる為に横幅と高さを等倍に変更
		// 固定サイズならこれで表示位置もサイズも正常になる
		rateW	= 1.0f;
		rateH	= 1.0f;

		rateW	= 1;
		rateH	= 1;

		// Returns x, y, w and h as given; no letterbox offset is added here.
		return new Rect( x, y, w*rateW, h*rateH );
	}
	
	public bool IsStepExec()
	{
		// True only after init, the asset wait and any fade-in have finished.
		return m_BaseStep == eBaseSTEP.EXEC;
	}
	
	/// <summary>
	/// ログインチェック.
	/// </summary>
	protected bool CheckLogin()
    {
		// 通信中は何もさせない.
		if( !SingletonMonoBehaviour<AppManager>.Instance.IsQuery() )
		{
			return false;
		}
		// ゲーム側の準備が終わっていない場合は何もさせない.
		if( !AppManager.GameData.IsLoadStateOK() )
		{
			return false;
		}
		return true;
	}
	
	//-----------------------------------------------------
	// フェードステップ

	// ベースとなるステップ（初期化/フェードIN/実行/終了）
	private enum eBaseSTEP
	{
		/// <summary>
		/// Update moves one way through INIT, WAIT_BUSY, FADE_IN, FADE_WAIT and EXEC, or jumps from
		/// WAIT_BUSY straight to EXEC when the fade is skipped.
		/// </summary>
		INIT		= 0,
		WAIT_BUSY	,
		FADE_IN		,
		FADE_WAIT	,
		EXEC		,
		EXIT		,
	};
	
	private eBaseSTEP	m_BaseStep	= eBaseSTEP.INIT;

	//-----------------------------------------------------
	// AndroidBackFunc用
	private bool AndroidBackCallback()
	{
		// Back presses reach the subclass only during EXEC; earlier steps report false.
		if( m_BaseStep == eBaseSTEP.EXEC )
		{
			return AndroidBack();
		}
		return false;
	}
	
	// Androidの場合の戻るボタンが押された場合の処理
	protected virtual bool AndroidBack()
	{
		return false;
	}
	
	//-----------------------------------------------------
	// AndroidBackFunc用

	// Use this for initialization
	protected virtual void Start()
	{
		// Registers this scene's back handler with the app manager, bound to this GameObject, and
		// applies the serialized network speed-check flag.
		SingletonMonoBehaviour<AppManager>.Instance.PushAndroidBackFunc( new AndroidBackFunc( this.gameObject, AndroidBackCallback ) );

		AppManager.Server.NetwarkCheckTimeSpeed(m_NetworkCheckSpeed);
	}
	
	void Update()
	{
		switch( m_BaseStep )
		{
		case eBaseSTEP.INIT:
			// InitScene is polled every frame until it returns true. The BGM changes only when the
			// app allows scene BGM changes, a name is set, and the name differs from the current
			// track.
			if( InitScene() )
			{
				// BGM変更
				if( SingletonMonoBehaviour<AppManager>.Instance.SceneBGMChange && !string.IsNullOrEmpty( m_BgmName ) && AppManager.Audio.GetNameBGM() != m_BgmName )
				{
					AppManager.Audio.PlayBGM( AppManager.Resource.LoadAudioOnce("Sound/BGM/" + m_BgmName) );
				}
				
				m_BaseStep	= eBaseSTEP.WAIT_BUSY;
			}
			break;

		case eBaseSTEP.WAIT_BUSY:
			if( !AssetBundleSystem.IsBusy() )
			{
				// Waits for asset bundle loading to finish before revealing the scene.
				m_BaseStep	= ( !m_FadeSkipFlag ) ? eBaseSTEP.FADE_IN : eBaseSTEP.EXEC;
			}
			break;
			
		case eBaseSTEP.FADE_IN:
			// FadeIn is requested only once; FADE_WAIT then polls IsFade until it finishes.
			SingletonMonoBehaviour<AppManager>.Instance.FadeIn(0.3f);
			m_BaseStep	= eBaseSTEP.FADE_WAIT;
			break;
			
		case eBaseSTEP.FADE_WAIT:
			if( !SingletonMonoBehaviour<AppManager>.Instance.IsFade() )
			{
				m_BaseStep = eBaseSTEP.EXEC;
			}
			break;
			
		case eBaseSTEP.EXEC:
			ExecScene();
			break;
			
		case eBaseSTEP.EXIT:
			break;
			
		default:
			break;
		}
	}
	
	//---------------------------------------------------------------------------
	/*!
		@brief	継承シーンの初期化処理
		@param[in]	無し
		@retval		初期化が完了したらtrue
	*/
	//---------------------------------------------------------------------------
	protected virtual bool InitScene()
	{
		if( !CheckLogin() )			{ return false; }
		return true;
	}

	//---------------------------------------------------------------------------
	/*!
		@brief	継承シーンの実行タスク処理
		@param[in]	無し
		@retval		無し
	*/
	//---------------------------------------------------------------------------
	protected virtual void ExecScene()
	{
	}

	// キャッシュのアップデートチェックコントロール.
	protected bool CheckUpdateCashCtrl()
	{
		// キャッシュ更新処理
		if( AppServerUtil.gUpdate_CASH_CTRL > 0 )
		{
			// A value of 1 shows an update prompt that quits and 2 shows a reset message. Both are
			// then set to 99 so the popup appears once, and any positive value, including 99,
			// still returns true.
			if( AppServerUtil.gUpdate_CASH_CTRL == 1 )
			{
				string mes = string.Format( M_MESSAGE_MULTI_DICT.GetText("mesStart_UpdateExists"), AppServerUtil.gCASH_CTRL_SRC );
				SingletonMonoBehaviour<AppManager>.Instance.ErrorMessage
				(
					Menu_MessagePopup.eMode.UPDATE,
					mes,
					eRecoveryMode.QUIT
				);

				AppServerUtil.gUpdate_CASH_CTRL = 99;
			}
			else
			if( AppServerUtil.gUpdate_CASH_CTRL == 2 )
			{
				SingletonMonoBehaviour<AppManager>.Instance.ErrorMessage
				(
					Menu_MessagePopup.eMode.OK_TAP,
					M_MESSAGE_MULTI_DICT.GetText("dat00001"),
					eRecoveryMode.RESET
				);

				AppServerUtil.gUpdate_CASH_CTRL = 99;
			}

			return true;
		}
		return false;
	}



	//-----------------------------------------------------
	/// <summary>
	/// WebViewPopup生成(AppManager.Nativeのバージョンによっては使用できない)
	/// </summary>
	public GameObject PopupWebViewCore( GameObject parent, string url = null, string title = null )
	{
		// A null parent falls back to the shared popup node, as it also does in PopupWindow and
		// PopupEffect.
		if( parent == null )	{ parent = m_PopupNode; }
		return WebViewPopup.CreateWebViewPopup( parent, url, title ).gameObject;
	}


	//-----------------------------------------------------
	/// <summary>
	/// ポップアップ生成.
	/// </summary>
	public GameObject PopupWindow( string popup_name, GameObject parent )
	{
		if( parent == null )	{ parent = m_PopupNode; }
		return Menu_PopupWindowBase.CreatePrefab( parent, popup_name );
	}

	//-----------------------------------------------------
	/// <summary>
	/// エフェクト生成.
	/// </summary>
	public GameObject PopupEffect( string effect_name, GameObject parent )
	{
		if( parent == null )	{ parent = m_PopupNode; }
		GameObject goEffect = AppManager.Resource.Scene_Effect(effect_name);
		// The effect is deactivated while it is reparented and zeroed, then set back to its
		// earlier active state, so it is only reactivated once it is in place.
		bool active = goEffect.GetActive();
		goEffect.SetActive(false);
		goEffect.transform.SetParent( parent.transform );
		goEffect.transform.localPosition = Vector3.zero;
		goEffect.SetActive(active);
		return goEffect;
	}
}
