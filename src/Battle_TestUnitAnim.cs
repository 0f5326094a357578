/*
 * Animates a unit's character sprite from per-unit animation data. LoadSprites fetches M_UNIT_ANIM
 * plus the walk and attack sprite arrays for a unit ID, and Update then advances a timer to choose
 * a frame, a direction row and a foot-anchored vertical position. Frame durations are in
 * hundredths of a second, and sheets hold 8 frames per direction row. The owning unit also calls
 * GetSpeed to shape its walking step, SetRotate* to set facing, and CalcOfs for head and body
 * offsets. Update does nothing until LoadSprites has set m_UnitParam.
 */
using UnityEngine;

public class Battle_TestUnitAnim : MonoBehaviour
{
	[SerializeField]
	private float	m_AnimMove_SpeedBase = 0.4f;	// 移動アニメーション再生速度の基準値
	[SerializeField]
	private M_UNIT_ANIM m_UnitAnim;
	[SerializeField]
	private GameObject m_ColliRect;

	private M_UNIT_PARAM	m_UnitParam;
	private Sprite[]		m_Sprites_Walk = null;		// 移動用
	private Sprite[]		m_Sprites_Attack = null;	// 攻撃用

	private bool	m_attack = false;
	/// <summary>
	/// Length of the walk cycle in seconds; it stays 1 when there is only one walk sprite.
	/// </summary>
	private float	m_AnimTimerMax = 1f;
	private float	m_AnimTimer = 0f;
	private float	m_AnimBlendTime = 0.5f;
	/// <summary>
	/// m_AnimBlendPos is the smoothed floating height actually applied. m_AnimBlend /
	/// m_AnimBlendTime is the weight that holds it back.
	/// </summary>
	private float	m_AnimBlendPos = 0f;
	private float	m_AnimBlend = 0f;

    /// <summary>
    /// Facing in degrees, kept within ±180, where 0 faces up (+y) and 180 faces down.
    /// </summary>
    private float	m_rotate = 0f;			// 向き

	public float	m_Ofs_Head = 0f;		// 頭オフセット
	public float	m_Ofs_Body = 0f;		// 体オフセット

	public M_UNIT_ANIM GetUnitAnim()
	{
		return m_UnitAnim;
	}

	// スプライト読み込み
	public void LoadSprites(M_UNIT_PARAM unitParam)
	{
		m_UnitParam = unitParam;

		// If the lookup throws, a default M_UNIT_ANIM carrying this unit ID is used instead.
		try
		{
			m_UnitAnim = AppManager.GameData.GetUnitAnim(m_UnitParam.m_UnitID);
		}
		catch
		{
			m_UnitAnim = new M_UNIT_ANIM();
			m_UnitAnim.m_UnitID = m_UnitParam.m_UnitID;
		}
		Debug.Log("json="+JsonUtility.ToJson(m_UnitAnim));

		m_Sprites_Walk = AppManager.Resource.LoadUnitAnims(m_UnitParam.m_UnitID,"anim_walk");
		m_Sprites_Attack = AppManager.Resource.LoadUnitAnims(m_UnitParam.m_UnitID,"anim_attack");

		// Anchors are percentages of sprite height measured from the top; a single-image walk gets
		// its feet at 95%.
		if(m_Sprites_Walk.Length <= 1)
		{
			// 移動画像が1枚であれば、足は95%
			m_UnitAnim.m_Anchor_Walk = 95f;
		}
		else
		{
			// 移動
			int animTime = 0;
			for( int i = 0; i < m_UnitAnim.m_Walk.Length; i++ )
			{
				animTime += m_UnitAnim.m_Walk[i];
			}
			// Durations are in hundredths; for example, {10,10,10,10} gives a 0.4 s cycle.
			m_AnimTimerMax = (float)animTime * 0.01f;
		}
		if(m_Sprites_Attack.Length <= 1)
		{
			// 攻撃画像が1枚であれば、足は95%
			m_UnitAnim.m_Anchor_Attack = 95f;
		}

		// 体オフセット
		CalcOfs();
	}

	// 体オフセット
	public void CalcOfs()
	{
		Vector3 scale = transform.localScale;

		// Pixels × 0.01 converts to units. For example, a 200 px sprite at scale 1 is 2 units;
		// with a walk anchor of 95 and a head anchor of 20, the head offset is 2 × 75 × 0.01 =
		// 1.5. This needs at least one walk sprite.
		float sprite_size = (float)m_Sprites_Walk[0].rect.height * 0.01f * scale.y;
	    m_Ofs_Head = sprite_size * (m_UnitAnim.m_Anchor_Walk - m_UnitAnim.m_Anchor_Head) * 0.01f;
	    m_Ofs_Body = sprite_size * (m_UnitAnim.m_Anchor_Walk - m_UnitAnim.m_Anchor_Body) * 0.01f;
		// 浮遊高さ
		if(m_UnitAnim.m_FloatingHeight > 0f)
		{
			m_Ofs_Head += m_UnitAnim.m_FloatingHeight;
			m_Ofs_Body += m_UnitAnim.m_FloatingHeight;
		}

		// 当たり範囲ライン
		Color lineColor = Color.cyan;
		// The touch rectangle is stored in pixels and converted with the same 0.01 factor.
		m_ColliRect.GetComponent<Line_Script>().MakeRect( m_UnitAnim.m_TouchRect.w * 0.01f, m_UnitAnim.m_TouchRect.h * 0.01f, lineColor );
		var colliPos=m_ColliRect.transform.localPosition;
		colliPos.x = m_UnitAnim.m_TouchRect.x * 0.01f;
		colliPos.y = m_UnitAnim.m_TouchRect.y * 0.01f;
		m_ColliRect.transform.localPosition = colliPos;

	}

    // Start is called before the first frame update
    public void Start()
    {
    }

	// 二次関数缓入缓出的等差数列点值
	public float GetPointEasing( float rate ) {
	    // Keeps the integer part and eases each half-unit interval with easeInOutQuad. For
	    // example, rate 1.3 gives rank 1 and t 0.6; rate 1.75 gives rank 1.5 and t 0.5.
	    float rank = Mathf.FloorToInt(rate);
	    float t = rate - rank;
	    t = t / 0.5f;
	    if(t > 1) {
	        rank += 0.5f;
	        t--;
	    }
	    rank += Util.easeInOutQuad(t, 0f, 1f, 1f) * 0.5f;
		return rank;
	}

	// アニメーションスピード：移動
	private float GetAnimSpeed_Move()
	{
		// Scales the walk animation with movement; for example, m_MoveSpeed 0.5 with a grid of 1
		// and a base of 0.4 gives 1.25×. A speed of 0 or less keeps the base rate.
		float animSpeed = m_UnitAnim.m_AnimSpeed_Move;
		if( m_UnitParam.m_MoveSpeed > 0f )
		{
			animSpeed *= m_UnitParam.m_MoveSpeed * AppManager.Instance.OneGridSize / m_AnimMove_SpeedBase;
		}
		return animSpeed;
    }

    // 速度を取得
    public float GetSpeed(float sec_speed, float deltaTime)
    {
		// 移動速度
		float move_speed = sec_speed * deltaTime;

		// 攻撃時は移動力補正しない
		if( m_attack == false && m_UnitAnim.m_MoveBlend != 0f )
		{
        	// Compares eased progress with linear progress over this frame's slice of the walk
        	// cycle. The ratio, blended by m_MoveBlend, scales the step so the unit surges and
        	// slows with its gait. It only reads m_AnimTimer and does not advance it.
        	float animTimerNow = m_AnimTimer / m_AnimTimerMax;
        	float animTimerNext = (m_AnimTimer + deltaTime * GetAnimSpeed_Move()) / m_AnimTimerMax;
        	float Timer1 = animTimerNow + (GetPointEasing(animTimerNow) - animTimerNow) * m_UnitAnim.m_MoveBlend;
        	float Timer2 = animTimerNext + (GetPointEasing(animTimerNext) - animTimerNext) * m_UnitAnim.m_MoveBlend;
        	// Guards the division when the animation does not advance.
        	if(animTimerNow < animTimerNext)
        	{
	        	float animMoveRate = (Timer2 - Timer1) / (animTimerNext - animTimerNow);
                move_speed *= animMoveRate;
            }
        }

        return move_speed;
    }

	// 攻撃タイミングの時間取得
	public float GetAttackTimmingTime()
	{
		// アニメーションの攻撃タイミングに
		float timing = 0f;

        // 攻撃アニメは1枚絵のみ
        if(m_Sprites_Attack.Length <= 1)
        {
        	// With a single attack image, the hit lands at 60% of the attack animation time.
        	timing = 0.6f;
        }
        else
        {
			// Attack timing adds up the attack timings up to m_AttackTimming
			// frames.
			for( int i = 0; i < m_UnitAnim.m_AttackTimming; i++ )
			{
				// Otherwise, the hit time is the summed duration of the first m_AttackTimming
				// attack frames.
				timing += m_UnitAnim.m_Attack[i];
			}
			timing *= 0.01f;
		}
		timing *= m_UnitParam.m_AttackAnimTime;

		return timing;
    }

	// 攻撃開始
	public void SetAttack( bool attack )
	{
		m_attack = attack;
		// Resetting the timer makes the attack, or the return to walking, start from frame 0.
		m_AnimTimer = 0f;
	}


    // 向きを取得
    public float GetRotate()
    {
    	return m_rotate;
    }
    // 向きを設定
    public void SetRotateFix( float rot )
    {
    	// Applies a single ±360 correction, so any input between -540 and 540 ends within ±180.
    	if(rot > 180f)
    	{
    		rot -= 360f;
    	}
    	if(rot < -180f)
    	{
    		rot += 360f;
    	}

    	m_rotate = rot;
    }
    // 向きを設定(補間)
    public float SetRotateChange( float rot )
    {
    	if(rot > 180f)
    	{
    		rot -= 360f;
    	}
    	if(rot < -180f)
    	{
    		rot += 360f;
    	}
    	rot = Util.AngleSub(rot, m_rotate);
    	// Moves 30% of the difference from Util.AngleSub on each call, so the facing converges
    	// over several frames.
    	m_rotate += rot * 0.3f;
    	m_rotate = Util.AngleNormalizePi(m_rotate);
    	return m_rotate;
    }

    // rotateからスプライトIndex
    private int GetRotateToSprIndex(ref bool flipX, Sprite[] sprites)
    {
    	// Maps |rotate| to one of seven direction rows, from 6 (facing up) to 0 (facing down); for
    	// example, -100 gives row 3.
    	float absRot = Mathf.Abs( m_rotate );
    	int SprPlusIndex = 0;

		if( absRot < 11.25f )		// 0
		{
			SprPlusIndex = 6;
		}
		else if( absRot < 33.75f )	// 22.5
		{
			SprPlusIndex = 5;
		}
		else if( absRot < 67.5f )	// 45
		{
			SprPlusIndex = 4;
		}
		else if( absRot < 112.5f )	// 90
		{
			SprPlusIndex = 3;
		}
		else if( absRot < 146.25f )	// 135
		{
			SprPlusIndex = 2;
		}
		else if( absRot < 168.75f )	// 157.5
		{
			SprPlusIndex = 1;
		}
		else						// 180
		{
			SprPlusIndex = 0;
		}

		// 右向きならflipXする
		if(m_rotate > 0 && SprPlusIndex != 0 && SprPlusIndex != 6)
		{
			if( sprites.Length < 80 )
			{
    			flipX = true;
	    	}
	    	else
	    	{
		    	SprPlusIndex = 12 - SprPlusIndex;
	    	}
		}

		return SprPlusIndex;
    }

    // アニメスプライトの更新
    private void UpdateAnimSprite( float updateTime )
    {
    	Sprite[] sprites = null;
    	int[] timming = null;
    	float attachor = 95f;
    	if( m_attack )
    	{
	        // Attack frames advance at m_AttackAnimTime and walk frames at GetAnimSpeed_Move.
	        m_AnimTimer += updateTime * m_UnitParam.m_AttackAnimTime;
	    	sprites = m_Sprites_Attack;
	    	timming = m_UnitAnim.m_Attack;
	    	attachor = m_UnitAnim.m_Anchor_Attack;
		}
		else
		{
	        m_AnimTimer += updateTime * GetAnimSpeed_Move();
	    	sprites = m_Sprites_Walk;
	    	timming = m_UnitAnim.m_Walk;
	    	attachor = m_UnitAnim.m_Anchor_Walk;
		}

    	float timmingNow = 0f;
    	int animNow = 0;
    	// 総アニメ時間を超えている確認
    	for(int i = 0;;i++)
    	{
    		timmingNow += (float)timming[i] * 0.01f;
    		if(m_AnimTimer <= timmingNow)
    		{
    			animNow = i;
    			break;
    		}
    		if(i >= timming.Length-1)
    		{
	    		// もし攻撃中であれば、歩きアニメに戻す
	    		if( m_attack )
	    		{
					m_attack = false;
			    	sprites = m_Sprites_Walk;
			    	timming = m_UnitAnim.m_Walk;
			    	attachor = m_UnitAnim.m_Anchor_Walk;
					m_AnimTimer = 0f;
				}
    			else
    			{
				    m_AnimTimer -= timmingNow;
				}
	    		timmingNow = 0f;
	    		i = -1;
    		}
    	}

		bool flipX = false;
		int spr_index = GetRotateToSprIndex(ref flipX, sprites);

        // アニメーションする
        spr_index = (spr_index * 8 + animNow);
        spr_index %= sprites.Length;

		SpriteRenderer sr = this.GetComponent<SpriteRenderer>();

        sr.sprite = sprites[spr_index];
        sr.flipX = flipX;

		// 足元を基準とする
		Vector3 scale = this.transform.localScale;
		Vector3 pos = this.transform.localPosition;

		float fix_scale = 0.01f * scale.y;
		// Shifts the sprite so its anchor sits at the local origin; for example, 200 px with an
		// anchor of 95 at scale 1 gives 200 × 0.45 × 0.01 = 0.9.
		pos.y = sr.sprite.rect.height * (attachor*0.01f - 0.5f);
		pos.y *= fix_scale;

		if(m_UnitAnim.m_FloatingHeight > 0f)
		{
			float addH = 0f;
			if( m_attack == false )
			{
				// While walking, a floating unit bobs in a sine wave over the walk cycle around
				// m_FloatingHeight. During an attack, addH holds the last blended height.
				addH = m_UnitAnim.m_FloatingHeight + Mathf.Sin(Mathf.PI*2f * m_AnimTimer / m_AnimTimerMax) * m_UnitAnim.m_FloatingRange;
				//	攻撃終了
				if(m_AnimBlend > 0f)
				{
					if(m_AnimBlend > updateTime)
					{
						m_AnimBlend -= updateTime;
					}
					else
					{
						m_AnimBlend = 0f;
					}
				}
			} 
			else
			{
				addH = m_AnimBlendPos;
				
			}
			// Equivalent to assigning addH × (1 − m_AnimBlend / m_AnimBlendTime).
			m_AnimBlendPos += (addH * (1f-m_AnimBlend/m_AnimBlendTime)) - m_AnimBlendPos;

			pos.y += m_AnimBlendPos;
		}
		else if(m_attack == false && m_UnitAnim.m_Walk.Length == m_UnitAnim.m_WalkOffset.Length)
		{
			pos.y += fix_scale * m_UnitAnim.m_WalkOffset[animNow];
		}

		this.transform.localPosition = pos;
    }

    // Update is called once per frame
    public void Update()
    {
    	// アニメなしの場合は何もしない
    	if(m_UnitParam != null)
    	{
    		// Uses AppManager's DeltaTime rather than Unity's Time.
    		UpdateAnimSprite(AppManager.Instance.DeltaTime);
		}
    }
}
