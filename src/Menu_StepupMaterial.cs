/*
 * Shows a material requirement as a fill bar and a count label. SetUseHave stores the counts,
 * fills the bar with the have-to-use ratio and turns the label red when more is needed than held.
 * StartDownEffect then lets Update animate the bar and the label down over time using those stored
 * counts. UpdateBar clamps every fill value and hides the bar at zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu_StepupMaterial : MonoBehaviour {
	[SerializeField]
	protected GameObject m_TextNum;
	[SerializeField]
	protected Image m_BarImage;
	int m_ItemHave;
	int m_ItemUse;
	float m_StartTime;
	float m_EffectTime;
	/// <summary>
	/// When true the label reads have/use, otherwise only use.
	/// </summary>
	bool m_useDivide;

	/// <summary>
	/// ゲージ管理.
	/// </summary>
	public void SetUseHave( int use, int have, bool useDivide ) {
		m_ItemHave = have;
		m_ItemUse = use;
		m_useDivide = useDivide;
		// A zero or negative use shows a full bar rather than dividing by zero.
		if( m_ItemUse > 0 ) {
			UpdateBar( (float)m_ItemHave / (float)m_ItemUse );
		} else {
			UpdateBar( 1f );
		}
		m_TextNum.GetComponent<Text>().text = ( m_useDivide ) ? ( have.ToString() + "/" + use.ToString() ) : use.ToString();
		if( use > have ) {
			m_TextNum.GetComponent<Text>().color = Color.red;
		} else {
			m_TextNum.GetComponent<Text>().color = Color.white;
		}
	}

	/// <summary>
	/// バー更新.
	/// </summary>
	/// <param name="rate">フィルレート</param>
	protected virtual void UpdateBar(float rate) {
		// A zero or negative rate hides the bar instead of showing an empty fill.
		if(rate <= 0f) {
			if(m_BarImage.gameObject.GetActive()) {
				m_BarImage.gameObject.SetActive(false);
			}
		}
		else {
			if(rate > 1f) {
				rate = 1f;
			}
			m_BarImage.fillAmount = rate;
			if(!m_BarImage.gameObject.GetActive()) {
				m_BarImage.gameObject.SetActive(true);
			}
		}
	}

	public void StartDownEffect( float effectTime ) {
		m_StartTime = Time.time;
		m_EffectTime = effectTime;
	}

	void Update() {
		if( m_EffectTime <= 0f ) return;

		float rate = ( Time.time - m_StartTime ) / m_EffectTime;
		if( rate > 1f ) {
			rate = 1f;
			m_EffectTime = 0f;
		}
		// Example: have 10, use 4, halfway through the effect consumes 2, so the label reads 8/2
		// and the bar sits at 0.5.
		int ha = m_ItemHave;
		int use = Mathf.FloorToInt( (float)m_ItemUse * rate );
		UpdateBar( 1f-rate );
		ha -= use;
		use = m_ItemUse - use;
		m_TextNum.GetComponent<Text>().text = ( m_useDivide ) ? ( ha.ToString() + "/" + use.ToString() ) : use.ToString();
	}
}
