using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ユニットウィンドウ画面の自ユニットの画像.
/// </summary>
public class Menu_Profile_UnitWindow_SkillPic : MonoBehaviour
{
	/// <summary>
	/// 更新の時間.
	/// </summary>
	[SerializeField]
	float m_ChangeTime = 0.8f;

	/// <summary>
	/// 初回の表示間.
	/// </summary>
	[SerializeField]
	float m_FirstWiatTime = 1.0f;

	/// <summary>
	/// 繰り返し表示の時間.
	/// </summary>
	[SerializeField]
	float m_LastWiatTime = 1.0f;

	/// <summary>
	/// 更新用Image.
	/// </summary>
	Image m_Image;

	/// <summary>
	/// 表示開始.
	/// </summary>
	int		m_Anim_No = 0;

	/// <summary>
	/// アニメ経過時間.
	/// </summary>
	float	m_AnimTime = 0.0f;

	/// <summary>
	/// ユニットのスキルアニメーション.
	/// </summary>
	Sprite[] m_Anim_00;

	/// <summary>
	/// ユニットのスキルアニメーション.
	/// </summary>
	Sprite[] m_Anim_01;

	/// <summary>
	/// ループ最初.
	/// </summary>
	bool		m_IsFirst = false;

	/// <summary>
	/// ループ終了.
	/// </summary>
	bool		m_IsLast = false;

	/// <summary>
	/// 表示数値テキスト.
	/// </summary>
	Text m_NoText;

	/// <summary>
	/// Setup.
	/// </summary>
	public void Setup(M_UNIT_PARAM unitParam, int animNo)
	{
		// スキルアニメは最終に1秒増設する.
		m_IsLast = false;
		m_IsFirst = true;

		// 1~3スキルの動画.
		m_Anim_00 = AppManager.Resource.LoadUnitSkillAnim((int)unitParam.m_UnitID);

		m_Image = this.GetComponent<Image>();

		m_NoText = this.GetComponentInChildren<Text>();

		this.ChangeAnim(animNo);
	}

	/// <summary>
	/// Change by script anim .
	/// </summary>
	public void ChangeAnim(int animNo)
	{
		// ループをリセット.
		m_Anim_No = animNo;
		m_AnimTime = 0.0f;

		UpdateAnimSprite(0.0f);

		// UPだと表示が伸びるのでスプライト依存にする.
		this.GetComponent<RectTransform>().sizeDelta = Util.SpriteToSize(m_Image.sprite);
	}

	/// <summary>
	/// Change by button anim.
	/// </summary>
	public void ClickChangeAnim(int animNo)
	{
		// SE再生.
		AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);

		this.ChangeAnim(animNo);
	}

	/// <summary>
	/// スプライトを更新.
	/// </summary>
	private void UpdateAnimSprite(float updateTime)
	{
		Sprite [] anim = null;

		// 1~3スキルの動画を表示.
		if (m_Anim_No == 0)
		{
			anim = m_Anim_00;
		}
		// MAXスキルを表示.
		else
		{
			anim = m_Anim_00;
		}

		// スキル動画を表示.
		Sprite sprite;
		if (anim.Length > 1 && 0.0f < m_ChangeTime)
		{
			// 経過時間.
			m_AnimTime += updateTime;

			// ループ回数計算.
			int jj = (int)(m_AnimTime / ((m_IsFirst == true) ? m_FirstWiatTime : m_ChangeTime));

			// ループ終了最後状態.
			if (m_IsLast == true)
			{
				// After the last frame is reached it is held until the last-wait time passes. The
				// overshoot is carried into the restart so no time is lost.
				jj = anim.Length - 1;

				// 最後の静止計算.
				if (m_LastWiatTime <= m_AnimTime)
				{
					// 最後の静止状態を超えた時間でリスタート.
					m_AnimTime -= m_LastWiatTime;
					jj = 0;

					// ループ始めからになる.
					m_IsFirst = true;
					m_IsLast = false;
				}
				// スプライト取得.
				sprite = anim[jj];
			}
			else
			{
				// ループカウントを超えたらループ計算.
				if (jj >= anim.Length-1)
				{
					// ループ回数を超えた場合.
					m_AnimTime -= m_ChangeTime * jj;

					// 繰り返し終了設定.
					m_IsLast = true;
				}

				// スプライトを取得.
				sprite = anim[jj];

				// 最初か過ぎていたら.
				if (m_IsFirst == true && 0 < jj)
				{
					// 最初過ぎる.
					m_AnimTime = m_ChangeTime;
					m_IsFirst = false;
				}
			}

			// ナンバー更新.
			m_NoText.text = (jj + 1).ToString();
		}
		// 順序表示設定.
		else
		{
			// 静止画.
			sprite = anim[0];

			m_NoText.text = "1";
		}

		// Image にスプライト設定.
		m_Image.sprite = sprite;
	}

	/// <summary>
	/// Update.
	/// </summary>
	void Update()
	{
		UpdateAnimSprite(Time.deltaTime);
	}
}
