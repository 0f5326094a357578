/*
 * Drives a battle unit's sprite animation each frame. LoadSprites picks the animation data and the
 * walk and attack sprite sheets for the unit. Update then advances either the walk/attack cycle or
 * a tap sequence, and writes the chosen sprite, flip and height onto the SpriteRenderer. Frame
 * durations in the data are hundredths of a second, and m_AnimTimer is compared against their
 * running sums to find the current frame. Facing comes from m_rotate, is turned into a row of
 * eight frames, and is damped by a ring buffer of recent rows. LoadSprites must run first, because
 * Update returns early while m_Unit is null.
 */
using System;
using UnityEngine;
using Random = SimpleSync.ssRandom;
using UnityEngine.UI;

////////////////////////////////////////////////////////////////////////////////////////
public class Battle_StageUnitAnim : MonoBehaviour
{
    /// <summary>
    /// Owning unit, found three levels up the hierarchy in LoadSprites; it also gates Update until
    /// loading has happened.
    /// </summary>
    private Battle_StageUnit m_Unit;

    private M_UNIT_ANIM m_UnitAnim;

    private M_UNIT_PARAM m_UnitParam;

    private Sprite[] m_Sprites_Walk;

    private Sprite[] m_Sprites_Attack;

    private SpriteRenderer m_SpriteRenderer;

    private Animator m_SprCharaScaleAnimator;

    [SerializeField]
    private float m_AnimMove_SpeedBase = 0.4f;

    /// <summary>
    /// Length of one walk cycle in seconds, the sum of m_Walk times 0.01; it stays 1 when the walk
    /// sheet has one sprite or none.
    /// </summary>
    private float m_AnimTimerMax = 1f;

    private float m_AnimBlendTime = 0.5f;

    private float m_AnimSpeed = 1f;

    /// <summary>
    /// Attack state requested through SetAttack; m_AnimAttack below is whether the attack animation
    /// is actually showing, and it stays true until that animation reaches its last frame after
    /// this turns false.
    /// </summary>
    private bool m_attack;

    private bool m_AnimAttack;

    /// <summary>
    /// Seconds elapsed in the current walk or attack cycle, reset when an attack starts and reduced
    /// by one cycle each time the walk loops.
    /// </summary>
    private float m_AnimTimer;

    private float m_AnimBlendPos;

    private float m_AnimBlend;

    private float m_AnimSpeed_Attack;

    /// <summary>
    /// Facing in degrees, kept normalized by Util.AngleNormalizePi; its magnitude picks the angle
    /// row and its sign picks mirroring.
    /// </summary>
    private float m_rotate;

    private float m_JumpHeight;

    private float m_AdjY;

    private float m_RotateTimer;

    public M_UNIT_ANIM GetUnitAnim()
    {
        return m_UnitAnim;
    }

    private void PlaySE(string sound_id)
    {
        m_Unit.PlaySE(sound_id);
    }

    /// <summary>
    /// Walk frame index from the previous update, so a footstep sound fires only when the frame
    /// changes; -1 lets the first frame count.
    /// </summary>
    private int m_OldFramme = -1;

    public void LoadSprites( M_UNIT_PARAM unitParam , bool flg )
    {

        m_Unit = transform.parent.parent.parent.gameObject.GetComponent<Battle_StageUnit>();

        m_UnitParam = unitParam;

        int _unit_id = m_UnitParam.m_UnitID;

        // With flg set outside the tutorial, the animation id is swapped: own-side units map it
        // through GetUnitCharChange, opposing units use the next id. The resolved id then selects
        // both the data and the sheets.
        if ( flg && SingletonSceneBase<Scene_Battle>.Instance.m_isTutorialOn == false)
        {
            
            if(m_Unit.GetPlayer().GetFieldSide() == eFieldSide.MY)
            {
                _unit_id = m_Unit.GetPlayer().GetUnitCharChange(_unit_id);

                if(_unit_id == 11)
                {
                    unitParam.m_Name_JP = "バッグナー";
                }                
            }
            else
            {
                _unit_id = _unit_id + 1;
            }
        }

        // If the data lookup throws, a default M_UNIT_ANIM carrying only the id is used so loading
        // can continue.
        try
        {
            m_UnitAnim = AppManager.GameData.GetUnitAnim(_unit_id);
        }
        catch
        {
            m_UnitAnim = new M_UNIT_ANIM();
            m_UnitAnim.m_UnitID = _unit_id;
        }

        m_Sprites_Walk = AppManager.Resource.LoadUnitAnims(_unit_id, "anim_walk");
        m_Sprites_Attack = AppManager.Resource.LoadUnitAnims(_unit_id, "anim_attack");

        //待機アニメ
        if ( m_Sprites_Walk.Length <= 1 )
        {   m_UnitAnim.m_Anchor_Walk = 95;  }
        else
        {
            // Walk frame times are summed in hundredths, e.g. {10,10,10,10} gives 40 and a 0.4 s
            // cycle.
            int check = 0;
            for( int i = 0 ; i < m_UnitAnim.m_Walk.Length; ++i )
            {
                check += m_UnitAnim.m_Walk[i];
            }
            m_AnimTimerMax = (float)check * 0.01f;
        }

        // A single-sprite attack sheet gets the fixed anchor 95, as the walk sheet does above.
        if ( m_Sprites_Attack.Length <= 1 )
        {   m_UnitAnim.m_Anchor_Attack = 95;    }

        // Attack time scale: UpdateAnimSprite divides elapsed time by it, so 2 plays the attack at
        // half speed; SetAttack may replace it with a positive value.
        m_AnimSpeed_Attack = m_UnitParam.m_AttackAnimTime;

        
        // Empty second-loop sounds are filled from the first-loop list, so alternating loops play
        // the same sound when only m_SE01 is given; m_SE02 must be at least as long as m_SE01.
        for(int i=0;i<m_UnitAnim.m_SE01.Length;i++)
        {
            if(m_UnitAnim.m_SE01[i] != "" && m_UnitAnim.m_SE02[i] == "")
            {
                //後ろの指定がない場合は前で指定した音声を利用する
                m_UnitAnim.m_SE02[i] = m_UnitAnim.m_SE01[i];
            }
        }


        // CalcOfs reads the walk sheet and anchors, so it has to follow their loading.
        CalcOfs();

        m_SpriteRenderer = GetComponent<SpriteRenderer>();

        // Animator whose "tap_execute" bool Update polls to raise or lower the sprite.
        m_SprCharaScaleAnimator = m_Unit.GetSprCharaScaleAnim().GetComponent<Animator>();
        
        // アンロック前のキャラクターの場合、タッチエフェクトの表示切替を行う
        Battle_StageUnit unit = m_Unit;

        // The aura renderer is captured only when IsRootUnitID holds; setAnimSprite mirrors the
        // sprite onto it whenever it is set.
        if(unit.GetUnitInfo().IsRootUnitID())
        {
            this.m_chr_tap_aura_unit = m_Unit.GetSprTapChara().GetComponent<SpriteRenderer>();
        }

    }


    /// <summary>
    /// Head and body heights above the foot anchor, from anchor percentages of the first walk
    /// sprite. Example: a 200 px sprite at size 1 and scale 1 is 2 units tall; walk anchor 95 and
    /// head anchor 15 give 2 * 0.8 = 1.6. A positive floating height is added on top.
    /// </summary>
    public void CalcOfs()
    {
        Vector3 _scale = transform.localScale;

        float oneSpriteHeight = m_UnitParam.GetSpriteSize() * 0.01f * _scale.y;

        //キャラ自体の高さを一旦計算する
        float _height = m_Sprites_Walk[0].rect.height * oneSpriteHeight;

        //足元アンカー位置からのズレを求める
        m_Ofs_Head = _height * ( (m_UnitAnim.m_Anchor_Walk - m_UnitAnim.m_Anchor_Head) * 0.01f);
        m_Ofs_Body = _height * ( (m_UnitAnim.m_Anchor_Walk - m_UnitAnim.m_Anchor_Body) * 0.01f);

        if( 0 < m_UnitAnim.m_FloatingHeight )
        {
            m_Ofs_Head += m_UnitAnim.m_FloatingHeight;
            m_Ofs_Body += m_UnitAnim.m_FloatingHeight;
        }
    }

    /// <summary>
    /// Ring buffer of 3 * 30 = 90 recent angle rows; -1 marks an empty slot that no row matches.
    /// </summary>
    public static int m_DirStackMax = 3 * 30;
    public int[] m_DirStack = new int[m_DirStackMax];

    /// <summary>
    /// Called on Start and whenever an attack starts, so the next facing is accepted at once.
    /// </summary>
    public void DirStackClear()
    {
        for (int i = 0; i < m_DirStackMax; ++i)
        {
            m_DirStack[i] = -1;
        }
    }

    // Start is called before the first frame update
    public void Start()
    {
        DirStackClear();
    }

    /// <summary>
    /// Splits each whole unit into two eased half-steps. For rate 1.8, ret is 1 and the remainder
    /// 0.8 doubles to 1.6; that exceeds 1, so ret becomes 1.5 and 0.6 is eased and halved onto it.
    /// </summary>
    public float GetPointEasing(float rate)
    {
        float ret = Mathf.FloorToInt(rate);

        rate -= (float)ret;
        rate /= 0.5f;

        if (1f < rate)
        {
            ret += 0.5f;
            rate--;
        }
        ret += Util.easeInOutQuad(rate, 0f, 1f, 1f) * 0.5f;

        return ret;
    }

    /// <summary>
    /// Base animation speed scaled by move speed relative to m_AnimMove_SpeedBase; move speed 0.2
    /// with grid size 1 and base 0.4 halves it. A non-positive move speed leaves the base
    /// unchanged.
    /// </summary>
    private float GetAnimSpeed_Move()
    {
        float ret = m_UnitAnim.m_AnimSpeed_Move;

        if (0f < m_UnitParam.m_MoveSpeed)
        {
            ret *= (m_UnitParam.m_MoveSpeed * AppManager.Instance.OneGridSize) / m_AnimMove_SpeedBase;

        }
        return ret;
    }
    public float GetAdjY()
    {
        return m_AdjY;
    }
    /// <summary>
    /// Turns a per-second speed into this frame's distance. While walking with a nonzero
    /// m_MoveBlend, it scales that distance by how far the eased walk phase advances compared with
    /// the linear phase, so movement bunches into steps. When the phase does not advance, the
    /// distance is left unscaled.
    /// </summary>
    public float GetSpeed(float sec_speed, float deltaTime)
    {
        float ret = sec_speed * deltaTime;

        //動きが停止しているとき、
        //歩きモーションの常に同じペースで足をひいている分を動作速度にプラスする
        if (m_attack == false )//歩きのみ
        {
            if (m_UnitAnim.m_MoveBlend != 0.0f)
            {
                float prev = m_AnimTimer / m_AnimTimerMax;
                float next = (m_AnimTimer + deltaTime * GetAnimSpeed_Move()) / m_AnimTimerMax;

                float prev_blend = prev + (GetPointEasing(prev) - prev) * m_UnitAnim.m_MoveBlend;
                float next_blend = next + (GetPointEasing(next) - next) * m_UnitAnim.m_MoveBlend;

                if (prev < next)
                {
                    float prog = (next_blend - prev_blend) / (next - prev);
                    ret *= prog;
                }
            }

        }
        return ret;
    }

    /// <summary>
    /// Seconds from attack start to the hit frame: the times of the frames before the 1-based
    /// m_AttackTimming, times the attack scale. With {10,20,30}, m_AttackTimming 3 and scale 1,
    /// this is 0.3 s; a single-sprite sheet uses 0.6 times the scale.
    /// </summary>
    public float GetAttackTimmingTime()
    {
        float time = 0;

        if (m_Sprites_Attack.Length <= 1)
        {
            time = 0.6f;
        }
        else
        {
            //攻撃の攻撃力発生タイミング
            for (int i = 0; i < (m_UnitAnim.m_AttackTimming - 1); ++i)
            {
                time += m_UnitAnim.m_Attack[i];
            }
            time *= 0.01f;
        }
        time *= m_AnimSpeed_Attack;

        return time;
    }


    /// <summary>
    /// Ending an attack only clears m_attack; the attack animation plays to its last frame before
    /// UpdateAnimSprite switches back to walking.
    /// </summary>
    public void SetAttack(bool attack , float attackAnimSpeed )
    {
        m_attack = attack;

        if (m_attack)
        {
            m_AnimTimer = 0;
            m_AnimAttack = m_attack;

            if( attackAnimSpeed > 0f )
            {
                m_AnimSpeed_Attack = attackAnimSpeed;
            }

            DirStackClear();
        }


    }

    //タップ
    private int m_TapAnimAttackStep;
    private float m_TapAnimTimer;
    /// <summary>
    /// A nonzero m_TapAnimAttackStep routes Update to UpdateAnimSpriteTap until the sequence ends;
    /// with no tap frames nothing starts, but the effect time is still returned.
    /// </summary>
    public float SetTap() //戻り値はタップ演出の効果時間
    {
        if (m_UnitAnim.m_Tap.Length != 0 )
        {
            m_TapAnimAttackStep = 1;
            m_TapAnimTimer = 0f;
        }

        return GetTapEffectTime();
    }

    /// <summary>
    /// Sum of the first m_TapEffFrame tap frame times; 0 unless the tap list is longer than
    /// m_TapEffFrame.
    /// </summary>
    public float GetTapEffectTime()
    {
        float time = 0.0f;
        //エフェクト用の数で処理
        if (m_UnitAnim.m_Tap.Length > m_UnitAnim.m_TapEffFrame)
        {
            for (int i = 0; i < m_UnitAnim.m_TapEffFrame; ++i)
            {
                time += m_UnitAnim.m_Tap[i].m_SprTime * 0.01f;
            }
        }
        return time;
    }


    /// <summary>
    /// Modes 0, 1 and 2 each read their own list, any other mode gives ""; _no must lie inside the
    /// chosen list.
    /// </summary>
    public string GetSkillSE(int _mode, int _no)
    {
        string ret = "";

        switch (_mode)
        {
            case 0: // スキル
                ret = m_UnitAnim.m_SkillSE[_no];
                break;
            case 1: // スキル_キャラタップ
                ret = m_UnitAnim.m_TapSkillSE[_no];
                break;
            case 2: // 自爆技
                ret = m_UnitAnim.m_DeadSkillSE[_no];
                break;
        }
        return ret;
    }


    public string GetSkillLoopSE(int _mode, int _no)
    {
        string ret = "";

        switch (_mode)
        {
            case 0: // スキル
                ret = m_UnitAnim.m_SkillLoopSE[_no];
                break;
            case 1: // スキル_キャラタップ
                ret = m_UnitAnim.m_TapSkillLoopSE[_no];
                break;
            case 2: // 自爆技
                ret = m_UnitAnim.m_DeadSkillLoopSE[_no];
                break;
        }
        return ret;
    }

    public float GetRotate()
    {
        return m_rotate;
    }

    /// <summary>
    /// A rate of 0 disables the sound; otherwise it is returned when the random draw is at most the
    /// rate, else "".
    /// </summary>
    public string GetAppearanceSE()
    {
        //指定確率があって確率で実行
        if (AppGlobalParam.m_AppearanceSEPer != 0f && Random.rand_f32() <= AppGlobalParam.m_AppearanceSEPer)
        { return m_UnitAnim.m_AppearanceSE; }
        else
        { return ""; }
    }

    public string GetAttackVoiceSE()
    {
        if (AppGlobalParam.m_AttackVoiceSEPer != 0f && Random.rand_f32() <= AppGlobalParam.m_AttackVoiceSEPer)
        { return m_UnitAnim.m_AttackVoiceSE; }
        else
        { return ""; }
    }

    //向きを強制的に決める
    public void SetRotateFix(float rot)
    {
        // When a battle scene exists with the reverse flag set, 180 degrees is added so facing
        // matches the swapped background.
        if ( SingletonSceneBase<Scene_Battle>.IsInstance() )
        {
            //BGの入れ替わり状態を加味する
            if (SingletonSceneBase<Scene_Battle>.Instance.GetReverseFlg())
            { rot += 180f; }
        }

        m_rotate = Util.AngleNormalizePi(rot);
    }


    //指定角度まで回転する。戻り値は回転後の角度
    public float SetRotateChange(float rot)
    {
        // Eases toward the target by 30% of the shortest difference per call: from 0 toward 100
        // gives 30, and the next call gives 51.
        if (SingletonSceneBase<Scene_Battle>.IsInstance())
        {
            //BGの入れ替わり状態を加味する
            if (SingletonSceneBase<Scene_Battle>.Instance.GetReverseFlg())
            { rot += 180f; }
        }

        // Wraps the target once into -180..180 before taking the difference.
        if (180f < rot ) { rot -= 360f; }
        if (rot < -180f) { rot += 360f; }

        //-180～180の角度差分にする
        rot = Util.AngleSub(rot, m_rotate);

        m_rotate += rot * 0.3f;

        m_rotate = Util.AngleNormalizePi(m_rotate);

        return m_rotate;
    }

    //各アニメスピード設定
    public void SetAnimSpeed(float _speed)
    {
        m_AnimSpeed = _speed;
    }

    /// <summary>
    /// An index past the sheet's end is read as row*8+frame, and rows above 6 are mirrored back
    /// with flipX: index 75 is row 9, frame 3, which becomes row 3, index 27, flipped.
    /// </summary>
    private Sprite GetIndexToSprite( ref bool flipX , Sprite[] sprites , int index ) 
    {
        if (sprites.Length <= index )
        {
            int angleNo = index / 8;
            int rotateNo = index % 8;

            if (angleNo > 6 )
            {
                flipX = true;
                angleNo = 12 - angleNo;
            }

            index = angleNo * 8 + rotateNo;
        }

        return sprites[index];
    }


    /// <summary>
    /// Turns |m_rotate| into rows 6 (near 0°) down to 0 (near 180°). Positive angles other than
    /// rows 0 and 6 either flip (sheets under 80 sprites) or use rows 12 - angle. A row found
    /// anywhere in the last 90 entries is rejected and the previous row repeats, so the facing
    /// switches only to rows absent from the buffer.
    /// </summary>
    private int GetRotateToSprIndex( ref bool flipX , Sprite[] sprites )
    {
        //座標取得
        float rot = Mathf.Abs( m_rotate);

        //角度から角度インデックスに変換
        int angle = 0;
        if      (rot < 11.25f )     { angle = 6; }
        else if (rot < 33.75f )     { angle = 5; }
        else if (rot < 67.5f )      { angle = 4; }
        else if (rot < 112.5f )     { angle = 3; }
        else if (rot < 146.25f )    { angle = 2; }
        else if (rot < 168.75f )    { angle = 1; }
        else                        { angle = 0; }

        //右向きであれば左向きに反転させるように修正
        if (0f < m_rotate && angle != 0 && angle != 6 )
        {
            //回転状態が８種類~12種類の場合は左向きを多く使うので反転処理を行う
            if (sprites.Length < 80)
            {   flipX = true;   }
            else
            { angle = 12 - angle; }
        }

        //回転スタックに同じ角度が入っていなかった場合、新しく入れて角度を決定する。
        bool rotate_add = true;
        // Slot this call writes; the running count wraps through the buffer by modulo.
        int  dirStck_star = m_DirStackCount % m_DirStackMax;
        for (int i = 0; i < m_DirStackMax; ++i)
        {
            //リングバッファになるように修正
            int _i = ((m_DirStackMax + dirStck_star - i-1) % m_DirStackMax);
            if( m_DirStack[_i] == angle )
            {
                rotate_add = false;
                break;
            }
        }


        if (rotate_add == true)
        {
            m_DirStack[dirStck_star] = angle;
        }
        else
        {
            // The previous entry is copied forward, so the current facing holds.
            int _i = ((m_DirStackMax + dirStck_star -1) % m_DirStackMax);
            m_DirStack[dirStck_star] = m_DirStack[_i];
        }

        ++m_DirStackCount;
        return m_DirStack[dirStck_star];
    }

    /// <summary>
    /// These return the current sprite's rect edges as fractions of its texture size.
    /// </summary>
    public float GetXMin()
    {
        return m_SpriteRenderer.sprite.rect.xMin / (float)m_SpriteRenderer.sprite.texture.width;
    }
    public float GetXMax()
    {
        return m_SpriteRenderer.sprite.rect.xMax / (float)m_SpriteRenderer.sprite.texture.width;
    }
    public float GetYMin()
    {
        return m_SpriteRenderer.sprite.rect.yMin / (float)m_SpriteRenderer.sprite.texture.height;
    }
    public float GetYMax()
    {
        return m_SpriteRenderer.sprite.rect.yMax / (float)m_SpriteRenderer.sprite.texture.height;
    }
    public Vector2 GetCenter()
    {
        Vector2 v = m_SpriteRenderer.sprite.rect.center;
        v.x /= (float)m_SpriteRenderer.sprite.texture.width;
        v.y /= (float)m_SpriteRenderer.sprite.texture.height;
        return v;
    }

    public void SetJumpHeight(float _height)
    {
        m_JumpHeight = _height;
    }

    private void UpdateAnimSprite(float updateTime)
    {

        //スプライト

        Sprite[] sprites;
        int[] frames;

        float anchor_point = 95;

        //使用スプライトの決定

        if (m_AnimAttack)
        {
            // The attack timer runs at 1/scale; a non-positive scale holds it on the first frame.
            if (0 < m_AnimSpeed_Attack )
            {
                m_AnimTimer += updateTime * ( 1 / m_AnimSpeed_Attack);
            }
            else
            {
                m_AnimTimer = 0f;
            }

            sprites = m_Sprites_Attack;
            frames = m_UnitAnim.m_Attack;
            anchor_point = m_UnitAnim.m_Anchor_Attack;
        }
        else
        {
            //通常移動進行中のアニメ速度決定
            m_AnimTimer += updateTime * GetAnimSpeed_Move();

            sprites = m_Sprites_Walk;
            frames = m_UnitAnim.m_Walk;
            anchor_point = m_UnitAnim.m_Anchor_Walk;
        }

        //攻撃アニメが終わったら通常移動アニメに切り替える。
        float timer = 0;
        int cnt = 0;
        // Accumulates frame times until the running sum reaches the timer. With frames {10,10,10}
        // and a timer of 0.25, the sums are 0.1, 0.2 and 0.3, so cnt is 2.
        for (int i = 0; ; )
        {
            timer += frames[i] * 0.01f;

            if (m_AnimTimer <= timer)
            {
                cnt = i;
                break;
            }
            else
            {
                ++i;

                if (i >= frames.Length)
                {
                    //===========================================================================
                    //アニメ再生が最後までいったら
                    //攻撃アニメーションなら通常状態に戻す
                    if (m_AnimAttack)
                    {
                        // The attack is over, so the scan restarts on the walk lists.
                        if (m_attack == false)
                        {
                            //攻撃が終わっているので通常アニメーションに戻す
                            m_AnimAttack = false;
                            sprites = m_Sprites_Walk;
                            frames = m_UnitAnim.m_Walk;
                            anchor_point = m_UnitAnim.m_Anchor_Walk;
                        }
                        else
                        {
                            //攻撃中はアニメーションのタイマーを止めて、最後のスプライトで止まる
                            m_AnimTimer = timer;
                            cnt = frames.Length - 1;
                            break;
                        }
                    }
                    else
                    {
                        //攻撃中でなければループさせる
                        m_AnimTimer -= timer;
                    }

                    timer = 0;
                    i = 0;
                    // Loop parity picks the footstep sound list below.
                    ++m_LoopCount;
                }
            }
        }

        bool flip = false;
        // Row times eight plus frame; the modulo keeps it inside the sheet, so a one-sprite sheet
        // always uses index 0.
        int sprIndex = GetRotateToSprIndex( ref flip ,sprites ) * 8 + cnt;

        sprIndex %= sprites.Length;

        float walkOffset = 0;

        //攻撃アニメじゃなくて、ユニットの歩きスプライトがちゃんとあるとき。
        if (m_AnimAttack == false && m_UnitAnim.m_Walk.Length == m_UnitAnim.m_WalkOffset.Length )

        {
            // Per-frame walk offsets apply only when their list matches the walk frame list in
            // length.
            if (cnt < m_UnitAnim.m_WalkOffset.Length )
            {
                walkOffset = m_UnitAnim.m_WalkOffset[cnt];
            }
        }

        //システムとして再生するフレームコマ番号の更新、SEの再生
        setAnimSprite(sprites[sprIndex], flip, anchor_point, walkOffset , updateTime);
        // Footsteps play only on walk frame changes. Units that are not king, healer or guard
        // always play them, kings only while m_MoveControlExecFlag is set, and other healers and
        // guards never do.
        if (m_Unit && m_AnimAttack == false && m_OldFramme != cnt )
        {

            bool soundPlay = false;

            if( m_Unit.IsKing() == false && m_Unit.IsHealer() == false && m_Unit.IsGuard() == false )
            {
                //通常ユニットなら必ず再生する
                soundPlay = true;
            }
            else
            {
                //キングは行動中の時のみサウンド再生
                if (m_Unit.IsKing()   && m_Unit.m_MoveControlExecFlag == true )     {   soundPlay = true; }
            }

            if (soundPlay == true)
            {

                // Even loops use m_SE01 and odd loops m_SE02.
                string[] sound_ids = (m_LoopCount &1) == 0 ? m_UnitAnim.m_SE01 : m_UnitAnim.m_SE02;

                if (sound_ids[cnt] != "" )
                {

                    // Without a battle scene the sound plays; inside one, only while
                    // IsBattleSoundPlay allows it.
                    if ( SingletonSceneBase<Scene_Battle>.IsInstance()==false || SingletonSceneBase<Scene_Battle>.Instance.IsBattleSoundPlay() == true )
                    {
                        PlaySE(sound_ids[cnt]);
                    }
                }
            }
        }

        m_OldFramme = cnt;
    }

    /// <summary>
    /// Same cumulative scan over the m_Tap times, advanced at walk speed. Past the last frame it
    /// shows that frame, clears the step and resets the timer, so the next Update resumes normal
    /// animation. The own side uses the F index and the other side the B index; a nonzero sprite
    /// type reads from the attack sheet.
    /// </summary>
    private void UpdateAnimSpriteTap(float updateTime)
    {

        float anchor_point = 95;

        m_TapAnimTimer += updateTime * GetAnimSpeed_Move();

        float timer = 0;
        int cnt = 0;
        for (int i = 0; ; )
        {

            timer += m_UnitAnim.m_Tap[i].m_SprTime * 0.01f;

            if (m_TapAnimTimer <= timer)
            {
                cnt = i;
                break;
            }
            else
            {
                ++i;

                if (i >= m_UnitAnim.m_Tap.Length )
                {

                    cnt = (m_UnitAnim.m_Tap.Length - 1);

                    m_TapAnimAttackStep = 0;
                    m_TapAnimTimer = 0;


                    break;
                }
            }
        }

        //使用スプライトの決定
        Sprite spr = GetComponent<SpriteRenderer>().sprite;
        int _sprIndex;
        bool flip = false;
        if(m_Unit.GetPlayer().GetFieldSide() == eFieldSide.MY )
        {
            _sprIndex = m_UnitAnim.m_Tap[cnt].m_SprIndexF;
        }
        else
        {
            _sprIndex = m_UnitAnim.m_Tap[cnt].m_SprIndexB;
        }
        

        if (m_UnitAnim.m_Tap[cnt].m_SprType != 0 )
        {
            anchor_point = m_UnitAnim.m_Anchor_Attack;
            spr = GetIndexToSprite(ref flip, m_Sprites_Attack , _sprIndex );
        }
        else
        {
            anchor_point = m_UnitAnim.m_Anchor_Walk;
            spr = GetIndexToSprite(ref flip, m_Sprites_Walk , _sprIndex );
        }
        //システムとして再生するフレームコマ番号の更新
        setAnimSprite(spr, flip, anchor_point , 0 , updateTime);

    }

    /// <summary>
    /// Raises the sprite so the anchor percentage lands at the origin: height * (anchor/100 - 0.5)
    /// * 0.01 * scale.y, e.g. 200 px at anchor 95 and scale 1 gives 0.9. Floating or walk offset,
    /// jump height and tap lift are added after that.
    /// </summary>
    private void setAnimSprite(Sprite spr , bool flipX , float anchorPoint , float walkOffset , float updateTime)
    {
        m_SpriteRenderer.sprite = spr;
        m_SpriteRenderer.flipX  = flipX;

        Vector3 _scale = transform.localScale;

        Vector3 pos = transform.localPosition;

        float oneSpriteHeight = 0.01f * _scale.y;

        pos.y = (m_SpriteRenderer.sprite.rect.height * ( (anchorPoint * 0.01f) - 0.5f)) * oneSpriteHeight;

        // Floating units bob on a sine over the walk cycle, with amplitude m_FloatingRange around
        // m_FloatingHeight, and hold their last height during attacks; while m_AnimBlend is
        // positive the bob is scaled down by blend/blendTime.
        if (0 < m_UnitAnim.m_FloatingHeight)
        {
            float _diff;
            if (m_AnimAttack == false)
            {
                _diff = m_UnitAnim.m_FloatingHeight + (Mathf.Sin(Mathf.PI * 2f * m_AnimTimer / m_AnimTimerMax) * m_UnitAnim.m_FloatingRange);

                if (0f < m_AnimBlend)
                {
                    if (m_AnimBlend > updateTime)
                    {
                        m_AnimBlend -= updateTime;
                    }
                    else
                    {
                        m_AnimBlend = 0;
                    }
                }
            }
            else
            {
                _diff = m_AnimBlendPos;
            }

            // This reduces to m_AnimBlendPos = _diff * (1 - m_AnimBlend / m_AnimBlendTime).
            m_AnimBlendPos = m_AnimBlendPos + (_diff * (1f - (m_AnimBlend / m_AnimBlendTime)) - m_AnimBlendPos);

            pos.y += m_AnimBlendPos;
        }
        else
        {
            pos.y += oneSpriteHeight * walkOffset;
        }

        pos.y += m_JumpHeight;

        //タップによるキャラの移動
        float ofs = AppGlobalParam.m_TapOffsetYMax * m_TapOffsetYRate;

        pos.y += ofs;

        m_AdjY = -ofs;

        transform.localPosition = pos;

        // アンロック前のキャラクターを表示にした場合、オーラエフェクトに現在のスプライトとフリップを同期
        if(this.m_chr_tap_aura_unit != null)
        {
            this.m_chr_tap_aura_unit.sprite = this.m_SpriteRenderer.sprite;
            this.m_chr_tap_aura_unit.flipX = this.m_SpriteRenderer.flipX;
        }



    }

    /// <summary>
    /// Linear search over the animator's parameter names.
    /// </summary>
    public bool IsAnimatorParameter(Animator animator, string find_name)
    {
        // アニメータが持つパラメータ情報を指定して検索
        int count = animator.parameterCount;
        for (int i = 0; i < count; i++)
        {
            if (animator.GetParameter(i).name == find_name)
            {
                return true;
            }
        }
        return false;

    }


    /// <summary>
    /// While "tap_execute" is true the tap rate climbs 3 per second, reaching 1 in about 0.33 s,
    /// and it falls at the same rate otherwise. m_AnimSpeed scales the frame time passed to both
    /// animation paths.
    /// </summary>
    public void Update()
    {

        if(m_Unit == null )
        {   return; }

        // Update contents
        m_RotateTimer -= AppManager.Instance.DeltaTime;

        if (m_SprCharaScaleAnimator.GetBool("tap_execute") == true)
        {
            m_TapOffsetYRate += AppManager.Instance.DeltaTime * 3f;

            if (1f < m_TapOffsetYRate)
            {
                m_TapOffsetYRate = 1f;
            }
        }
        else
        {
            m_TapOffsetYRate -= AppManager.Instance.DeltaTime * 3f;

            if (0f > m_TapOffsetYRate)
            {
                m_TapOffsetYRate = 0f;
            }
        }

        //キャラの画像更新
        if (m_UnitParam != null)
        {
            //画像を更新
            if (m_TapAnimAttackStep == 0)
            {
                UpdateAnimSprite(AppManager.Instance.DeltaTime * m_AnimSpeed);
            }
            else
            {
                UpdateAnimSpriteTap(AppManager.Instance.DeltaTime * m_AnimSpeed);
            }

            // コントロールキャラにのみ、支配率に応じた色替え
            m_Unit.SetShader();
        }
    }

    /// <summary>
    /// Tap lift fraction in 0..1, moved by Update and used in setAnimSprite.
    /// </summary>
    private float m_TapOffsetYRate;

    private int m_LoopCount;

    /// <summary>
    /// Head and body heights written by CalcOfs.
    /// </summary>
    public float m_Ofs_Head;

    public float m_Ofs_Body;

    /// <summary>
    /// Total writes into m_DirStack; modulo 90 gives the next slot.
    /// </summary>
    public int m_DirStackCount;

    private UnityEngine.SpriteRenderer m_chr_tap_aura_unit; // オーラエフェクトSpriteRenderer（アンロック前のキャラ表示用）

    private UnityEngine.UI.Image m_colli_image; // タップ位置確認用
}
