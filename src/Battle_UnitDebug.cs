/*
 * Sets up a unit the same way as the test unit, but for Scene_UnitDebug, and automates its
 * movement. MOVE_WAIT puts the unit at y = -4.5 with a target at y = 5 on the same x, and MOVE
 * steps it upward and wraps it back once it passes 4.5, so it walks up the screen in a loop.
 * Callers can change the unit with SetUnitID and rebuild it with UnitInitExec; SetupUnitInfo
 * destroys and recreates the debug lines. Nothing in this class enters ATTACK, so m_State must be
 * set from outside for the attack states to run.
 */
using UnityEngine;

public class Battle_UnitDebug : MonoBehaviour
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
    private GameObject	m_DebugAttackRange = null;
    private float		m_DebugAttackRangeValue = 0f;
    private GameObject  m_DebugColliSize = null;
    private float		m_DebugColliSize_Value = 0f;

    public Vector3 m_Pos = Vector3.zero;
    public Vector3 m_StartPos = Vector3.zero;
    public Vector3 m_TargetPos = Vector3.zero;
    public float m_Rot = 0f;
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

    // SetUnitID
    public void SetUnitID(int id)
    {
    	// Takes effect at the next UnitInitExec, which rebuilds UNIT_INFO from m_UnitData.
    	m_UnitData.m_UnitID = id;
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

		// Unlike the test unit, the shadow here is scaled only in SetScale, not from the animation
		// data.
		this.name = unitInfo.ParamCalc.GetName();
        SetScale(unitInfo.ParamCalc.m_Size);

        Battle_TestUnitAnim anim = m_SprChara.GetComponent<Battle_TestUnitAnim>();
        anim.LoadSprites( unitInfo.ParamCalc );
        anim.SetRotateFix( 180f );
        anim.enabled = true;
        SetAlpha( 1f );
        anim.Update();

		// 作りなおす
        if(m_DebugAttackRange)
        {
        	Destroy(m_DebugAttackRange);
        }
		// 攻撃範囲ライン
        m_DebugAttackRange = CreateLine(m_DebugNode.transform, "Debug_Line");
        m_DebugAttackRange.name = "m_AttackRange";
        m_DebugAttackRange.GetComponent<LineRenderer>().widthMultiplier = 0.5f;
        
        if(m_DebugColliSize)
        {
        	Destroy(m_DebugColliSize);
		}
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

        // デバッグシャドウスケール
        m_SprShadow.transform.localScale   = new Vector3(scale, scale * 0.5f, 1f);
    }

    // アルファ
    private void SetAlpha(float alpha)
    {
        Color color = m_SprChara.GetComponent<SpriteRenderer>().color;
    	color.a = alpha;
    	m_SprChara.GetComponent<SpriteRenderer>().color = color;
    }

    // パネルのローカル座標へ変換
    public Vector3 GetStageLocalPos(Vector3 worldPos)
    {
        RectTransform rect = m_Node_Stage.GetComponent<RectTransform>();
        return worldPos - rect.position;
    }

    // Update is called once per frame
    void Update()
    {
        if(SingletonSceneBase<Scene_UnitDebug>.Instance.IsInit() == false)
        {
        	return;
        }
        switch(m_State)
        {
        case eState.INIT:					// 初期化
        	// Passing true moves to MOVE_WAIT once setup is done.
        	UnitInitExec(true);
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

        this.transform.localPosition = m_Pos;

		#region オフセット再計算
		// 体オフセット
		m_SprChara.GetComponent<Battle_TestUnitAnim>().CalcOfs();
		m_ImgBody.transform.localPosition = new Vector3( 0f, m_SprChara.GetComponent<Battle_TestUnitAnim>().m_Ofs_Body, 0f );
		m_ImgHead.transform.localPosition = new Vector3( 0f, m_SprChara.GetComponent<Battle_TestUnitAnim>().m_Ofs_Head, 0f );
		#endregion

		#region デバッグ用ラインの描画
        // The cached value is stored already multiplied by OneGridSize, so a change of grid size
        // also triggers a redraw.
        if( m_DebugAttackRange != null && m_DebugAttackRangeValue != m_UnitInfo.ParamCalc.m_AttackRange * AppManager.Instance.OneGridSize )
        {
	        m_DebugAttackRangeValue = m_UnitInfo.ParamCalc.m_AttackRange * AppManager.Instance.OneGridSize;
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
    public void UnitInitExec(bool flg = true)
    {
	    UNIT_INFO unitInfo = new UNIT_INFO();
	    unitInfo.SetDataParam(m_UnitData);
        unitInfo.BattleCalcSetup();
        SetupUnitInfo(unitInfo);
        // With flg false, the current state is kept, so the unit can be rebuilt without restarting
        // its walk.
        if(flg)
        {
        	m_State = eState.MOVE_WAIT;
		}
    }

    // 移動待機
    private bool UnitWaitExec()
    {
    	bool bRet = true;
    	// Each entry resets the unit to the bottom. The target at 5 lies beyond the 4.5 wrap
    	// threshold.
    	m_Pos.y = -4.5f;
    	m_TargetPos.x = m_Pos.x;
    	m_TargetPos.y = 5f;
    	m_State = eState.MOVE;
		return bRet;
	}
    // 移動
    private void UnitMoveExec()
    {
    	// Unlike the test unit, the speed is not multiplied by OneGridSize.
    	float speed = GetUnitParamCalc().m_MoveSpeed * AppManager.Instance.m_MoveSpeedAdjust;

        // 移動処理
        if( UnitMoveCalc(m_Pos, m_TargetPos, speed) )
        {
            m_State = eState.MOVE_WAIT;
        }
        // Wraps to the bottom once past 4.5, so the unit arrives at 5 only if a single step
        // carries it there from 4.5 or below.
        if(m_Pos.y > 4.5f)
        {
        	m_Pos.y = -4.5f;
        }
    }

    // 攻撃
    private void AttackExec()
    {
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
			// Counts down by FixedDeltaTime once per Update call.
			m_WaitTime -= AppManager.Instance.FixedDeltaTime;
		}
		if(m_WaitTime <= 0f)
		{
			m_State = eState.MOVE_WAIT;
		}
    }

	// 移動計算
	private bool UnitMoveCalc( Vector2 sp, Vector2 ep, float speed )
	{
		// Returns true only when the unit is already within 0.0001 of the target; any step taken
		// returns false.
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

			// Facing eases 30% per call toward the direction of travel, which is 0 here because
			// movement is straight up.
			m_Rot = chara.SetRotateChange( val );
			
			bRet = false;
        }
        
        return bRet;
	}
}
