/*
 * Runs a unit's entry sequence on the battle stage. Setup places the unit at its start position
 * and picks a turn direction. Each Update then advances a timer through a turning phase and a
 * moving phase, after which it plays a set sound and destroys the object. Units given animation
 * sprites step through those frames while turning; other units drive Battle_StageUnitAnim's
 * rotation. Setup must run before the first Update, since Update reads m_Sprites, m_Player and
 * both positions.
 */
using UnityEngine;

//------------------------------------------------------------------------------
// バトルのステージに登場シーケンスで登場するユニット.
//------------------------------------------------------------------------------
public class Battle_EntryUnit : MonoBehaviour
{
  private Battle_Player m_Player;
  private UNIT_INFO    m_UnitInfo;
  [SerializeField]
  private GameObject   m_SprChara;
  private Sprite[]     m_Sprites;     // 3Dモデルを使わないキャラのアニメーションはスプライトで実装

  private Vector3  m_Pos;         // 初期座標
  private float    m_Rot;         // 初期座標から見たターゲット座標の向き
  private float    m_TargetRot;   // 回頭完了時の向き
  private Vector3  m_TargetPos;   // 目标坐标

  private float  m_Timer;
  private int    m_SEstep;

  //------------------------------------------------------------------------------
  // バトル開始. 
  //------------------------------------------------------------------------------
  void Awake()
  {
  }
  void Start()
  {
  }

  //------------------------------------------------------------------------------
  /**
  * @brief バトル開始前のUnitのセットアップ.
  */
  //------------------------------------------------------------------------------
  public void Setup(Battle_Player player, UNIT_INFO unitInfo, Vector3 startPos, Vector3 targetPos, Sprite[] animSprites)
  {
    m_Player   = player;
    m_UnitInfo = unitInfo;
    m_Pos      = startPos;
    m_TargetPos = targetPos;
    transform.position = m_Pos;
    m_Sprites = animSprites;

    // 初期座標から見たターゲット座標の方向(度)を求める.
    Vector3 vec = m_TargetPos - m_Pos;
    // Atan2(x, y) measures the angle from the +Y axis toward +X, so a target straight above gives
    // 0 and a target to the right gives a positive angle.
    m_Rot = Mathf.Atan2(vec.x, vec.y) * 180.0f / Mathf.PI;
    m_Rot = Util.AngleNormalizePi(m_Rot);

    // Only the side of the target is kept: on the right the unit turns from 180 to -360, on the
    // left from -180 to 360, which is a 540 degree sweep either way.
    if ( 0.0f < m_Rot )
    {  // ターゲットが右側にあるとき.
      m_Rot = 180.0f;
      m_TargetRot = m_Rot - 540.0f;
    }
    else
    {  // ターゲットが左側にあるとき.
      m_Rot = -180.0f;
      m_TargetRot = m_Rot + 540.0f;
    }

    // Units with frames disable the stage animation component, and Update sets their sprites
    // directly.
    if ( m_Sprites.Length != 0 )
    {  // アニメーションスプライトがセットされている場合
      m_SprChara.GetComponent<Battle_StageUnitAnim>().enabled = false;
    }
    else
    {  // 3Dモデルキャラの場合
      // m_Timer is reset only here; in the sprite branch it keeps its field default of zero.
      SetScale(m_UnitInfo.ParamCalc.GetSpriteSize());
      m_Timer = 0.0f;
      Battle_StageUnitAnim stageUnitAnim = m_SprChara.GetComponent<Battle_StageUnitAnim>();
      stageUnitAnim.SetRotateFix(m_Rot);
      stageUnitAnim.LoadSprites(m_UnitInfo.ParamCalc, player.IsUnitCharChange(m_UnitInfo));
      stageUnitAnim.Update();
    }
  }

  //------------------------------------------------------------------------------
  // ユニットの大きさを設定.
  //------------------------------------------------------------------------------
  private void SetScale(float scale)
  {
    // Only the Y scale is multiplied by ScaleLookingDown.
    m_SprChara.transform.localScale = new Vector3(scale, scale*Scene_Battle.Instance.ScaleLookingDown, 1.0f);
  }
  //------------------------------------------------------------------------------
  // ユニットのα値を設定.
  //------------------------------------------------------------------------------
  private void SetAlpha(float alpha)
  {
    Color col = m_SprChara.GetComponent<SpriteRenderer>().color;
    col.a = alpha;
    m_SprChara.GetComponent<SpriteRenderer>().color = col;
  }

  //------------------------------------------------------------------------------
  // ユニットの登場シーケンス.
  //------------------------------------------------------------------------------
  private void Update()
  {
    m_Timer += AppManager.Instance.DeltaTime;

    // The sequence lasts rotate time plus move time, and the object is destroyed once the timer
    // passes this total.
    float ALLTIME = AppGlobalParam.m_BattleEntry_RotateTime + AppGlobalParam.m_BattleEntry_MovingTime;

    if ( m_Timer < ALLTIME )
    {
      float t = 0.0f;

      Vector3 scale3D = new Vector3(2.5f, 2.5f, 1.0f);
      Vector3 scale2D = Vector3.one;

      // During the move, sprite units shrink from 1 to 0.2, while model units shrink from 2.5 to
      // 1.
      if ( m_Sprites.Length != 0 )
      { // アニメーションスプライトがセットされている場合
        scale2D = new Vector3(0.2f, 0.2f, 1.0f);
        scale3D = Vector3.one;
      }

      Vector3 nowScale = scale3D;
      float   alpha = 1.0f;

      if ( m_Timer < AppGlobalParam.m_BattleEntry_RotateTime )
      {  // 回頭中
        // m_SEstep makes each phase's sound play only on the first frame of that phase.
        if ( m_SEstep != 1 )
        {
          m_Player.PlaySE(Scene_Battle.eBM_SE.SE_BM_deck_takeoff_unit1);
          m_SEstep = 1;
        }

        t = m_Timer/AppGlobalParam.m_BattleEntry_RotateTime;

        if ( m_Sprites.Length != 0 )
        { // アニメーションスプライトがセットされている場合
          // For example, with 8 frames and t = 0.5 this picks frame 4. The clamp keeps the index
          // below the array length.
          int spriteNo = (int)(m_Sprites.Length * t);
            
          if ( m_Sprites.Length <= spriteNo )
          {
            spriteNo = m_Sprites.Length - 1;
          }

          m_SprChara.GetComponent<SpriteRenderer>().sprite = m_Sprites[spriteNo];
        }
        else
        { // 3Dモデルキャラの場合
          float rot = m_Rot;
          // The rotation is a linear step from m_Rot to m_TargetRot.
          rot += (m_TargetRot - m_Rot) * t;
          m_SprChara.GetComponent<Battle_StageUnitAnim>().SetRotateFix(rot);
          transform.localScale = nowScale;
        }
        
        SetAlpha(alpha);
      }
      else
      {  // 目標座標に向かって移動中
        if ( m_SEstep != 2 )
        {
          m_Player.PlaySE(Scene_Battle.eBM_SE.SE_BM_deck_takeoff_unit2);
          m_SEstep = 2;
        }

        // For example, with a rotate time of 0.5 and a move time of 1.0, a timer of 1.0 gives t =
        // 0.5.
        t = (m_Timer - AppGlobalParam.m_BattleEntry_RotateTime) / (ALLTIME - AppGlobalParam.m_BattleEntry_RotateTime);
         
        Vector3 pos = m_Pos;
        // The position uses the linear t. Scale and alpha use the eased t below, and alpha fades
        // from 1 toward 0.3.
        pos += (m_TargetPos - pos) * t;
        transform.position = pos;

        if ( m_Sprites.Length != 0 )
        { // アニメーションスプライトがセットされている場合
          m_SprChara.GetComponent<SpriteRenderer>().sprite = m_Sprites[m_Sprites.Length - 1];
        }
        else
        { // 3Dモデルキャラの場合
          m_SprChara.GetComponent<Battle_StageUnitAnim>().SetRotateFix(0.0f);
        }
        
        t = Util.easeInQuint(t, 0.0f, 1.0f, 1.0f);
        nowScale += (scale2D - nowScale) * t;
        transform.localScale = nowScale;

        alpha += (0.3f - alpha) * t;
        SetAlpha(alpha);
      }
    }
    else
    {  // 終了
      // This end branch runs on one frame only, because Destroy removes the object.
      m_Player.PlaySE(Scene_Battle.eBM_SE.SE_BM_deck_set_unit);
      Destroy(gameObject);
    }
  }
}
