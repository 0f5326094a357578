/*
 * Drives one test unit through a per-frame state machine that waits for Scene_UnitTest to report
 * IsInit. INIT builds a UNIT_INFO from the serialized m_UnitData and sets up the sprite, shadow
 * and two debug lines. MOVE_WAIT polls the mouse, MOVE steps m_Pos toward m_TargetPos, ATTACK
 * starts the attack animation and a cooldown, and ATTACK_AFTER counts that cooldown down.
 * Animation, facing and head/body offsets all come from the Battle_TestUnitAnim on m_SprChara.
 * After the state step, Update copies m_Pos into the transform and recomputes scale, shadow,
 * offsets and debug circles every frame.
 */
using UnityEngine;

public class Battle_TestUnit : MonoBehaviour
{
	[SerializeField]
	private T_UNIT_DATA	m_UnitData;		// パラメータ

	[SerializeField]
	private UNIT_INFO		m_UnitInfo;		// パラメータ

	[SerializeField]
	private GameObject m_Node_Stage;

	[SerializeField]
	private GameObject m_SprCircle;
	[SerializeField]
	private GameObject m_SprShadow;
	[SerializeField]
	private GameObject m_SprChara;

	private Sprite[] m_Sprites;

	[SerializeField]
	private GameObject m_ImgBody;
	[SerializeField]
	private GameObject m_ImgHead;

    [SerializeField]
    private GameObject  m_DebugNode;
    /// <summary>
    /// The line objects are created in SetupUnitInfo. The cached values let Update rebuild a circle
    /// only when the parameter changes; because they start at 0, a parameter of 0 never triggers a
    /// draw.
    /// </summary>
    private GameObject	m_DebugAttackRange = null;
    private float		m_DebugAttackRangeValue = 0f;
    private GameObject  m_DebugColliSize = null;
    private float		m_DebugColliSize_Value = 0f;

    /// <summary>
    /// The logical position, written to transform.localPosition at the end of each Update;
    /// UnitMoveCalc sets z to half of y.
    /// </summary>
    public Vector3 m_Pos = Vector3.zero;
    public Vector3 m_TargetPos = Vector3.zero;
    public float m_Rot = 0f;

    /// <summary>
    /// Seconds left before ATTACK_AFTER returns the unit to MOVE_WAIT.
    /// </summary>
    public float m_WaitTime = 0f;

    public enum eState
    {
		INIT,				//!< 初期化
		MOVE_WAIT,			//!< 移動待機
		MOVE,				//!< 移動
		ATTACK,				//!< 攻撃
		ATTACK_AFTER,		//!< 攻撃後
		DEATH,				//!< 死亡
		SUICIDE,			//!< 自殺
	}
	public eState m_State = eState.INIT;

    /// <summary>
    /// Instantiates the named prefab through the resource manager, parents it to the given
    /// transform and zeroes its local position.
    /// </summary>
    private GameObject CreateLine( Transform parent, string lineName )
    {
        GameObject line = AppManager.Resource.Scene_Prefab(lineName);
        Util.SetParentAndLayer( line, parent.gameObject );
        line.transform.localPosition = Vector3.zero;
        return line;
    }

    void Awake()
    {
    }

    void Start()
    {
    }

	// ユニット情報
    public UNIT_INFO GetUnitInfo()
    {
        return m_UnitInfo;
    }
    // ユニットパラメータ
    public M_UNIT_PARAM GetUnitParamCalc()
    {
    	return GetUnitInfo().ParamCalc;
    }

	// 体座標
    public Vector3 GetPosBody()
    {
    	Vector3 pos = this.transform.localPosition;
		// The body height comes from m_Ofs_Body, which CalcOfs refreshes every Update, so the
		// value is current as of the last frame.
		pos.y += m_SprChara.GetComponent<Battle_TestUnitAnim>().m_Ofs_Body;
		return pos;
	}
	// 体オフセット
    public float GetPosBodyOfs()
    {
		return m_SprChara.GetComponent<Battle_TestUnitAnim>().m_Ofs_Body;
	}
	// 頭座標
    public Vector3 GetPosHead()
    {
    	Vector3 pos = this.transform.localPosition;
		pos.y += m_SprChara.GetComponent<Battle_TestUnitAnim>().m_Ofs_Head;
		return pos;
	}

	// ユニット当たりサイズ
    public float GetUnitSize()
    {
    	// Hit size is 86% of the unit's size parameter; for example, a size of 2 gives 1.72, and
    	// the half size is 0.86.
    	return 0.86f * GetUnitParamCalc().m_Size;
    }
	// ユニットの半分サイズ
    public float GetUnitHalfSize()
    {
    	return GetUnitSize() * 0.5f;
    }
    // ユニット情報を設定
    private void SetupUnitInfo( UNIT_INFO unitInfo )
    {
    	m_UnitInfo = unitInfo;

		// Order matters here: LoadSprites must run before SetupShadow, because GetUnitAnim returns
		// the animation data loaded there. Calling anim.Update once assigns the first sprite and
		// position right away.
		this.name = m_UnitInfo.ParamCalc.GetName();
        SetScale(m_UnitInfo.ParamCalc.m_Size);

        Battle_TestUnitAnim anim = m_SprChara.GetComponent<Battle_TestUnitAnim>();
        anim.LoadSprites( unitInfo.ParamCalc );
        anim.SetRotateFix( 180f );
        anim.enabled = true;
        SetAlpha( 1f );
        anim.Update();
        SetupShadow(m_UnitInfo.ParamCalc.m_Size);

        // 攻撃範囲ライン
        m_DebugAttackRange = CreateLine(m_DebugNode.transform, "Debug_Line");
        m_DebugAttackRange.name = "m_AttackRange";
        m_DebugAttackRange.GetComponent<LineRenderer>().widthMultiplier = 0.5f;

        // 当たり範囲ライン
        m_DebugColliSize = CreateLine(m_DebugNode.transform, "Debug_Line");
        m_DebugColliSize.name = "m_CollisionSize";
        m_DebugColliSize.GetComponent<LineRenderer>().widthMultiplier = 0.5f;
    }

    // キャラスケール
    private void SetScale(float scale)
    {
        // キャラ画像サイズ
        m_SprChara.transform.localScale    = new Vector3(scale, scale, 1f );

        // サークルスケール
        m_SprCircle.transform.localScale   = new Vector3(scale, scale, 1f);
    }

    // シャドウスケール
    private void SetupShadow(float scale)
    {
		// The shadow scale is the animation's shadow scale times the unit size. The alpha is
		// stored on a 0–255 scale, so 128 becomes about 0.5.
		M_UNIT_ANIM anim = m_SprChara.GetComponent<Battle_TestUnitAnim>().GetUnitAnim();
        // シャドウ表示位置
        m_SprShadow.transform.localScale  = new Vector3(anim.m_ShadowScale.x * scale, anim.m_ShadowScale.y * scale, 1f);
        Color shadow_color = m_SprShadow.GetComponent<SpriteRenderer>().color;
        shadow_color.a = anim.m_ShadowAlpha/255f;
        m_SprShadow.GetComponent<SpriteRenderer>().color = shadow_color;
    }

    // アルファ
    private void SetAlpha(float alpha)
    {
        // Color is a struct, so it is read, changed and written back rather than edited in place.
        Color color = m_SprChara.GetComponent<SpriteRenderer>().color;
    	color.a = alpha;
    	m_SprChara.GetComponent<SpriteRenderer>().color = color;
    }

    // パネルのローカル座標へ変換
    public Vector3 GetStageLocalPos(Vector3 worldPos)
    {
        // A plain subtraction of the stage RectTransform's world position; rotation and scale of
        // the stage are not taken into account.
        RectTransform rect = m_Node_Stage.GetComponent<RectTransform>();
        return worldPos - rect.position;
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing runs, including the transform sync, until the scene finishes initialising.
        if(SingletonSceneBase<Scene_UnitTest>.Instance.IsInit() == false)
        {
        	return;
        }
        switch(m_State)
        {
        case eState.INIT:					// 初期化
        	UnitInitExec();
        	break;
        case eState.MOVE_WAIT:				// 移動待機
			UnitWaitExec();
			break;
        case eState.MOVE:					// 移動
        	UnitMoveExec();
			break;
        case eState.ATTACK:					// 攻撃
        	AttackExec();
			break;
        case eState.ATTACK_AFTER:			// 攻撃後
        	AttackAfterExec();
			break;
        }

        // Applied after the state step so the transform reflects this frame's movement.
        this.transform.localPosition = m_Pos;

		#region オフセット再計算
		// 画像サイズ
        SetScale(m_UnitInfo.ParamCalc.m_Size);
        // シャドウ表示位置
        SetupShadow(m_UnitInfo.ParamCalc.m_Size);

		// 体オフセット
		m_SprChara.GetComponent<Battle_TestUnitAnim>().CalcOfs();
		m_ImgBody.transform.localPosition = new Vector3( 0f, m_SprChara.GetComponent<Battle_TestUnitAnim>().m_Ofs_Body, 0f );
		m_ImgHead.transform.localPosition = new Vector3( 0f, m_SprChara.GetComponent<Battle_TestUnitAnim>().m_Ofs_Head, 0f );
		#endregion

		#region デバッグ用ラインの描画
        // The attack range is in grid units and is scaled by OneGridSize, while the collision size
        // is drawn as is; both circles use 91 points.
        if( m_DebugAttackRange != null && m_DebugAttackRangeValue != m_UnitInfo.ParamCalc.m_AttackRange )
        {
	        m_DebugAttackRangeValue = m_UnitInfo.ParamCalc.m_AttackRange;
        	m_DebugAttackRange.GetComponent<Line_Script>().MakeCircle( 91, m_UnitInfo.ParamCalc.m_AttackRange * AppManager.Instance.OneGridSize, new Color(1f,0f,0f,0.9f) );
        }
        if( m_DebugColliSize_Value != m_UnitInfo.ParamCalc.m_CollisionSize )
        {
	        m_DebugColliSize_Value = m_UnitInfo.ParamCalc.m_CollisionSize;
        	m_DebugColliSize.GetComponent<Line_Script>().MakeCircle( 91, m_DebugColliSize_Value, new Color(1f,1f,0f,0.9f) );
        }

		#endregion
    }

    // 初期化
    private void UnitInitExec()
    {
	    UNIT_INFO unitInfo = new UNIT_INFO();
	    unitInfo.SetDataParam(m_UnitData);
        unitInfo.BattleCalcSetup();
        SetupUnitInfo(unitInfo);
        m_State = eState.MOVE_WAIT;
    }

    // 移動待機
    private bool UnitWaitExec()
    {
    	// Returns true when input changed the state this frame. A right-button release takes
    	// priority over a touch.
    	bool bRet = true;

		// 右クリックで検証する
		if(Input.GetMouseButtonUp(1))
		{
        	m_State = eState.ATTACK;
		}
		// 検証のために左クリックで行動とする
        else if(AppManager.Input.IsTouch())
        {
			// UI座標
			Vector3 targetPos = AppManager.Input.GetPos_UI();
			// The UI position is made relative to the stage so it shares m_Pos's space.
			m_TargetPos = GetStageLocalPos(targetPos);
        	m_State = eState.MOVE;
		}
		else
		{
			bRet = false;
		}
		return bRet;
	}
    // 移動
    private void UnitMoveExec()
    {
    	// UnitWaitExec is reused here so a new click redirects or interrupts the move; the unit
    	// only steps on frames with no input.
    	if(UnitWaitExec() == false)
    	{
	    	Vector2 sp = m_Pos;
	    	Vector2 ep = m_TargetPos;

	    	// Units per second: for example, m_MoveSpeed 2 × OneGridSize 0.5 × adjust 1 gives 1.0.
	    	float speed = GetUnitParamCalc().m_MoveSpeed * AppManager.Instance.OneGridSize * AppManager.Instance.m_MoveSpeedAdjust;

            // 移動処理
            if( UnitMoveCalc(sp, ep, speed) )
            {
                m_State = eState.MOVE_WAIT;
            }
        }
    }

    // 攻撃
    private void AttackExec()
    {
        // The cooldown is AttackSpeed divided by the adjust factor; for example, 1.2 with an
        // adjust of 2 gives 0.6 s.
        m_WaitTime = GetUnitParamCalc().m_AttackSpeed * (1f / AppManager.Instance.m_AttackSpeedAdjust);
        // 攻撃アニメ開始
        m_SprChara.GetComponent<Battle_TestUnitAnim>().SetAttack( true );
        m_State = eState.ATTACK_AFTER;
    }
    // 攻撃後
    private void AttackAfterExec()
    {
    	if(m_WaitTime > 0f)
    	{
			// Counts down by AppManager's FixedDeltaTime once per Update call.
			m_WaitTime -= AppManager.Instance.FixedDeltaTime;
		}
		// A separate check, so a cooldown that is already zero or negative leaves ATTACK_AFTER in
		// the same frame.
		if(m_WaitTime <= 0f)
		{
			m_State = eState.MOVE_WAIT;
		}
    }

	// 移動計算
	private bool UnitMoveCalc( Vector2 sp, Vector2 ep, float speed )
	{
		// Returns true only when the unit is already within 0.0001 of the target. A final step
		// lands exactly on the target but returns false, so the switch back to MOVE_WAIT happens
		// on the next frame.
		bool bRet = true;
        Vector2 dist;
        float distLen = 0f;
        float moveVal = 0f;

		var chara = m_SprChara.GetComponent<Battle_TestUnitAnim>();

        dist = (ep - sp);
        distLen = dist.magnitude;
        if(distLen > 0.0001f)
        {
    		Vector2 dir = dist.normalized;
            // GetSpeed turns the per-second speed into this frame's step, possibly modulated by
            // the walk cycle.
            moveVal = chara.GetSpeed(speed, AppManager.Instance.FixedDeltaTime);
            if(distLen > moveVal)
            {
                distLen = moveVal;
            }
            ep = sp + dir * distLen;
            // z follows y, so a unit lower on screen gets a smaller z.
            Vector3 miniPos = new Vector3(ep.x, ep.y, ep.y * 0.5f);

            m_Pos = miniPos;

			// ラジアンを角度に
			float val = Mathf.Atan2(dir.x, dir.y) * 180f / Mathf.PI;

			// Facing eases toward the movement direction instead of snapping.
			m_Rot = chara.SetRotateChange( val );
			
			bRet = false;
        }
        
        return bRet;
	}
}
