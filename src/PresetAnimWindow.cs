/*
 * Drives a popup window's open and close animation and its input-blocking mask. Start finds the
 * root object (the parent unless SetRoot was called), its CanvasGroup and Image, and a child named
 * UI_Mask. ReStart then hides the window and blocks input. Update moves through TASK_WAIT, NONE,
 * OPEN and IDLE, while AnimClose, ActiveClose or SlideClose switch to CLOSE or SLIDE, which end by
 * deactivating or destroying the root. m_StartTime is shared by every timed state and is reset
 * when one begins.
 */
using UnityEngine;
using UnityEngine.UI;

public class PresetAnimWindow : MonoBehaviour
{
	[SerializeField] private bool		m_IsOpenSE = true;
	enum eState
	{
		NONE,
		TASK_WAIT,
		OPEN,
		IDLE,
		CLOSE,
		SLIDE,
	};
	
	eState				m_State = eState.TASK_WAIT;
	GameObject			m_Root;
	Image				m_RootImage;
	CanvasGroup m_CanvasGroup;
	GameObject			m_Mask;	// マスク
	
	float				m_StartTime = 0.0f;
	float				m_OpenTime = 0.3f;
	float				m_CloseTime = 0.2f;
	float				m_OpenWait = 0.0f;
	float				m_CloseAlpha = 1.0f;
	bool				m_CloseOne = false;	// 閉じるのは最初の一回だけ
	bool				m_ForceBlock = false;	// 強制的にマスクを有効にする

	Vector3				m_BaseScale = Vector3.one;
	/// <summary>
	/// Set only by ActiveClose; when true, Close deactivates the root instead of destroying it.
	/// </summary>
	bool				m_ActiveClose = false;
	bool				m_TaskWait = true;
	int					m_SlideMove = 0;
	
	void Awake()
	{
		// 初期スケールを保持しておく
		m_BaseScale = this.transform.localScale;
		
		// A zero scale captured here would leave the window at zero size when opened, so it falls
		// back to one.
		if ( m_BaseScale.x <= 0.0f )
		{
			m_BaseScale = Vector3.one;
		}
		
		m_StartTime = Time.time;
	}
	
	// ペアレントであるRootObjectを強制指定したい場合
	public void SetRoot( GameObject root )
	{
		m_Root = root;
	}
	
	// オープン待ち
	public void SetOpenWait( float openWait )
	{
		m_OpenWait = openWait;
	}
	
	// IsForceBlockを強制的に有効
	public void SetForceBlock( bool enable )
	{
		m_ForceBlock = enable;
	}
	
	// IsForceBlockを取得
	public bool IsForceBlock()
	{
		return m_ForceBlock;
	}
	
	// タスク待ち
	public void SetTaskWait( bool enable )
	{
		m_TaskWait = enable;
	}
	
	// 再スタートさせます
	public void ReStart()
	{
		// 全体マスク
		MaskBlock( true );
		
		// 隠しておく
		transform.localScale = Vector3.zero;
		
		// ステータス変更
		m_State = eState.TASK_WAIT;
		
		// 開始時間を更新
		m_StartTime = Time.time;
	}
	    // Start is called before the first frame update
    void Start()
    {
    	if ( m_Root == null )
		{
			// 親のRootObjectを自動取得
			m_Root = transform.parent.gameObject;
		}
	
    	m_CanvasGroup = m_Root.GetComponent<CanvasGroup>();
    	m_RootImage = m_Root.GetComponent<Image>();
    	if ( m_RootImage != null )
    	{
			// クローズ時のアルファ
			m_CloseAlpha = m_RootImage.color.a;
			
			// Open開始時は消しておく
			SetRootImageAlpha( 0.0f );
		}
		
        Transform trans = m_Root.transform.Find( "UI_Mask" );
        if ( trans != null )
        {
        	m_Mask = trans.gameObject;
        }
        
		ReStart();
    }

    // Update is called once per frame
    void Update()
    {
    	eState state = m_State;
    	
    	if ( state == eState.TASK_WAIT )
    	{
			// 強制終了無効 かつ 通信が終了している
			// or
			// 通信に依存していない
    		if ( m_ForceBlock == false &&
    			((m_TaskWait == true && AppManager.Server.IsTaskEnd() == true) || (m_TaskWait == false)) )
    		{
    			// m_StartTime is not reset here, so time spent waiting counts toward m_OpenWait.
    			m_State = eState.NONE;
    		}
    	}
    	else if ( state == eState.NONE )
    	{
    		// 待つ時間がある
    		if ( (Time.time - m_StartTime) > m_OpenWait )
    		{
    			AnimOpen();
    		}
    	}
    	else if ( state == eState.OPEN )
    	{
    		float time = (Time.time-m_StartTime)/m_OpenTime;

    		Vector3 scale = m_BaseScale;
    		
    		if ( time < 1.0f )
    		{
    			// x and y grow from 0 by easeOutBack over m_OpenTime (0.3 s), while z keeps the
    			// base value.
    			scale.x *= Util.easeOutBack( time, 0.0f, 1.0f, 1.0f, 1.0f );
    			scale.y *= Util.easeOutBack( time, 0.0f, 1.0f, 1.0f, 1.0f );
    		}
    		else
    		{
    			// Clamps so the image ends at exactly m_CloseAlpha and the final scale is the
    			// plain base scale.
    			time = 1.0f;
    			
    			m_State = eState.IDLE;
    			
    			// open終了マスク解除
				MaskBlock( false );
    		}
    		
    		transform.localScale = scale;
    		
    		SetRootImageAlpha( time * m_CloseAlpha );
    	}
    	else if ( state == eState.CLOSE )
    	{
			// The close clock restarts at the first Update after AnimClose, so timing counts from
			// that frame rather than from the call.
			if ( m_CloseOne == true )
			{
    			m_StartTime = Time.time;
    			m_CloseOne = false;
    		}
    			
    		float time = (Time.time-m_StartTime)/m_CloseTime;
    		if ( time < 1.0f )
    		{
    			// キャンバスのαがある場合は使用する。
    			if( m_CanvasGroup != null )
    			{
    				// With a CanvasGroup the whole window fades out at its current scale;
    				// otherwise it collapses vertically while the root image fades.
    				m_CanvasGroup.alpha = 1f-time;
    			}
    			else
    			{
    				Vector3 scale = m_BaseScale;
    				scale.y *= (1.0f - time);
    				transform.localScale = scale;
    				SetRootImageAlpha( m_CloseAlpha * (1.0f - time) );
    			}
    		}
    		else
    		{
    			Close();
    		}
		}
		else if ( state == eState.SLIDE )
		{
    		float time = (Time.time-m_StartTime)/m_CloseTime;
    		if ( time < 1.0f )
    		{
    			// キャンバスのαがある場合は使用する。
    			if( m_CanvasGroup != null )
    			{
    				m_CanvasGroup.alpha = 1f-time;
    			}
    			else
    			{
	    			Vector3 pos = transform.localPosition;
	    			// The offset grows linearly with time: move -1 gives x = -5.12 halfway
	    			// through.
	    			pos.x = 10.24f * m_SlideMove * time;
	    			transform.localPosition = pos;
	    			SetRootImageAlpha( m_CloseAlpha * (1.0f - time) );
    			}
    		}
    		else
    		{
    			Close();
    		}
		}
    }
    
    /// <summary>
    /// Uses whatever m_ActiveClose holds, so SlideClose and AnimClose destroy the root unless
    /// ActiveClose ran earlier.
    /// </summary>
    void Close()
    {
		if ( m_ActiveClose == true )
		{
			m_Root.SetActive( false );
		}
		else
		{
			Destroy( m_Root );
		}
	}

    void SetRootImageAlpha( float alpha )
    {
    	if ( m_RootImage != null )
    	{
    		Color c = m_RootImage.color;
    		c.a = alpha;
    		m_RootImage.color = c;
    	}
    }
    
    public bool IsOpenEnd()
    {
    	return ( m_State == eState.IDLE );
    }
    
    void AnimOpen()
    {
		m_StartTime = Time.time;
		
		// 開く
		m_State = eState.OPEN;
		
		if ( m_CanvasGroup != null )
		{
			m_CanvasGroup.alpha = 1.0f;
		}
		
		// 開くときだけ
		if ( m_IsOpenSE )
		{
			AppManager.Audio.PlaySE( eResSE.SE_WIN_OPEN );
	    }
    }
    
    // タスク待ちにする
    public void SetTaskBlock( bool enable )
    {
		// ステータス変更
		if ( enable == true )
		{
			// Switching to NONE opens once m_OpenWait has passed since m_StartTime was last reset,
			// which may be at once.
			m_State = eState.TASK_WAIT;
		}
		else
		{
			m_State = eState.NONE;
		}
	}
	
	public void ActiveClose( eResSE se )
	{
		m_ActiveClose = true;
		
		AnimClose( se );
	}
	
	public void SlideClose( eResSE se, int move )
	{
		if ( se != eResSE.SE_NUM )
		{
			AppManager.Audio.PlaySE( se );
		}
		
		// 全体マスク
		MaskBlock( true );
		
		// 時間リセット
		m_StartTime = Time.time;
		
		// スライドして閉じる
		m_State = eState.SLIDE;

		m_SlideMove = move;
		
		// αが設定されたとき
		if ( m_RootImage != null )
		{
			m_CloseAlpha = m_RootImage.color.a;
		}
	}
    	// フルスクリーン閉じる
	public void AnimClose( eResSE se )
	{
		// Repeated calls while closing are ignored, so the sound and the timer are not restarted;
		// SE_NUM means no sound.
		if ( m_State == eState.CLOSE )
		{
			return;
		}
	
		if ( se != eResSE.SE_NUM )
		{
			AppManager.Audio.PlaySE( se );
		}
		
		// 初回
		m_CloseOne = true;
		
		// 全体マスク
		MaskBlock( true );
		
		// 時間リセット
		m_StartTime = Time.time;
		
		// 閉じる
		m_State = eState.CLOSE;
	
		// αが設定されたとき
		if ( m_RootImage != null )
		{
			// Re-reads the current image alpha so the fade starts from what the window shows now.
			m_CloseAlpha = m_RootImage.color.a;
		}
	}
	
	//
	// レイキャストマスク
	//
	public void MaskBlock( bool value )
	{
		if ( m_Mask != null )
		{
			// Turning raycastTarget on lets the mask image catch pointer input and block what lies
			// behind; with no mask this does nothing and IsMaskBlock reports false.
			m_Mask.GetComponent<Image>().raycastTarget = value;
		}
	}
	
	//
	// レイキャストマスクステータス
	//
	public bool IsMaskBlock()
	{
		return ( m_Mask != null ) && ( m_Mask.GetComponent<Image>().raycastTarget );
	}
}
