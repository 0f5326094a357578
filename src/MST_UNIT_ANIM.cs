/*
 * Per-unit animation data covers chance-state position and scale, anchor offsets, touch area,
 * shadow, frame timings and sound names. Loaded rows go into a dictionary keyed by m_UnitID, and
 * the first row wins on a duplicate ID. Find first maps the requested ID through
 * M_UNIT_PARAM.GetOriginUnitID, so every unit ID mapped to the same origin reads that origin's
 * entry.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[System.Serializable]
public class M_TAP_ANIM
{
	public int m_SprType;
	public int m_SprIndexF;
	public int m_SprIndexB;
	public int m_SprTime;

	public M_TAP_ANIM()
	{

	}
}

[System.Serializable]
public class SimpleRect
{
    public float x, y, w, h;
    public SimpleRect( float _x, float _y, float _w, float _h)
    {
        x = _x;    
        y = _y;    
        w = _w;    
        h = _h;    
    }
}

[System.Serializable]
public class M_UNIT_ANIM
{
	
	public int		m_UnitID		= 0;	// 座標を取得するユニットのID

	public Vector2	m_ChanceDef_Pos	= new Vector2( 0.0f, 0.0f);	// チャンス開始状態の座標
	public Vector2	m_ChanceDef_Scl = new Vector2( 1.0f, 1.0f);	// チャンス開始状態の拡大率
	public Vector2	m_ChanceUp_Pos	= new Vector2( 0.0f, 0.0f);	// チャンス中状態の座標
	public Vector2	m_ChanceUp_Scl = new Vector2( 1.0f, 1.0f);	// チャンス中状態の拡大率
	public float	m_Anchor_Head	= 5.0f;	// アンカー付近にこのオフセットを加えた場所が顔扱い
	public float	m_Anchor_Body	= 50.0f;	// アンカー付近にこのオフセットを加えた場所が身体扱い
	public float	m_Anchor_Walk	= 75.0f;	// アンカー付近にこのオフセットを加えた場所が足扱い
	public float	m_Anchor_Attack	= 75.0f;	// アンカー付近にこのオフセットを加えた場所が攻撃場所

	public float	m_AnimSpeed_Move	= 1.0f;	// 歩行速度

	public float	m_MoveBlend		= 0.0f;	// 移動中の加速・減速係数 0.0f=加減速なし 1.0f=最大値

	public SimpleRect	m_TouchRect	= new SimpleRect( 0.0f, 0.0f, 80.0f, 120.0f);	// タップ判定範囲(スプライトのピボット位置からの相対サイズ)
	public float		m_FloatingHeight	= 0.0f;	// 浮遊高度
	public Vector2		m_ShadowScale	= new Vector2( 1.0f, 1.0f);	// 影の拡大率
	public float		m_ShadowAlpha	= 192.0f;	// 影のアルファ

	/// <summary>
	/// Eight frame times, one per direction in the order given, so the array is read by direction
	/// index.
	/// </summary>
	public int[]	m_Walk	= new int[]{ 13, 13, 13, 13, 13, 13, 13, 13 };		// 歩行のフレーム時間（左・左上・上・右上・右・右下・下・左下）
	public int[]	m_WalkOffset = new int[1]{ 0 };		// 歩行のオフセット
	public int[]	m_Attack	= new int[]{ 13, 13, 13, 13, 13, 13, 13, 13 };	// 攻撃のフレーム時間（左・左上・上・右上・右・右下・下・左下）
	public M_TAP_ANIM[]	m_Tap = {}; //タップ時のアニメーション配列
	public int		m_TapEffFrame	= 0;	// タップ時に出すエフェクトのタイミング(カメラのフレーム)

	/// <summary>
	/// Eight slots, one sound name per terrain effect; empty strings are the defaults.
	/// </summary>
	public string[]	m_SE01	= new string[ 8]{ "", "", "", "", "", "", "", ""};	// 地形効果各のSE
	public string[]	m_SE02	= new string[ 8]{ "", "", "", "", "", "", "", ""};	// 地形効果各のSE

	public int				m_AttackTimming		= 6;	// 攻撃発動タイミング

	public float			m_FloatingRange		= 0.1f;	// 浮遊アニメ幅

	public string			m_AppearanceSE		= "";	// 登場時効果音

	public string			m_AttackVoiceSE		= "";	// 攻撃時ボイス
	public string[]			m_SkillSE			= new string[] { "", "", "" }; // 発動エフェクト
	public string[]			m_TapSkillSE		= new string[] { "", "", "" }; // タップ発動エフェクト
	public string[]			m_DeadSkillSE		= new string[] { "", "", "" }; // 死亡時発動エフェクト
	public string[]			m_SkillLoopSE		= new string[] { "", "", "" }; // 発動エフェクト
	public string[]			m_TapSkillLoopSE	= new string[] { "", "", "" }; // タップ発動エフェクト
	public string[]			m_DeadSkillLoopSE	= new string[] { "", "", "" }; // 死亡時発動エフェクト

    public Vector2[]			m_PutPos			= new Vector2[0]; // 配置可能単位

	/// <summary>
	/// Setup has an empty body; it is called from the constructor and again for each loaded row.
	/// </summary>
	public void Setup()
	{
	}

	public M_UNIT_ANIM()
	{
		Setup();
	}
}

public class M_UNIT_ANIM_DICT : DB_TASK_TEMPLATE
{
	protected	static	M_UNIT_ANIM_DICT	s_Instance = null;
	public	static	M_UNIT_ANIM_DICT	Instance { get{
		if( s_Instance == null){
			s_Instance = new M_UNIT_ANIM_DICT();
		}
		return s_Instance;
	}}
	
	protected	Dictionary<int, M_UNIT_ANIM>		m_Dictionary;

	public M_UNIT_ANIM_DICT() : base( "Setting/M_UNIT_ANIM"){}

	#region bablic accessors
	public	Dictionary<int, M_UNIT_ANIM>	GetDictionary()
	{
		return m_Dictionary;
	}

	/// <summary>
	/// Unlike the other Find methods, it uses the indexer, so an origin ID with no entry throws
	/// KeyNotFoundException instead of returning null.
	/// </summary>
	public M_UNIT_ANIM	Find( int id)
	{
		id = M_UNIT_PARAM.GetOriginUnitID( id);
		return m_Dictionary[ id];
	}
	#endregion
	
	override protected	void	ResourceJson( string json)
	{
		m_Dictionary	= new Dictionary< int, M_UNIT_ANIM>();
		
		foreach( var	param	in JsonHelper.ListFromJson<M_UNIT_ANIM>(json))
		{
			param.Setup();
			if(!m_Dictionary.ContainsKey(param.m_UnitID))
			{
				m_Dictionary.Add( param.m_UnitID, param);
			}
			else
			{
				Debug.LogError( "error m_UnitID:" + param.m_UnitID);
			}
		}
    }
}
