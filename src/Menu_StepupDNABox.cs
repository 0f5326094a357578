/*
 * Two-layer DNA cost bar. Bar A shows the base amount and bar B the held item's share, both as
 * fractions of the required amount. The item icon and the use/have label are set through
 * SetUseHave.
 */
using UnityEngine;
using UnityEngine.UI;


public class Menu_StepupDNABox : Menu_StepupMaterial
{
	[SerializeField] protected Image m_BarImageB;

	private float m_BarA_fillAmount;
	private float m_BarB_fillAmount;


	public void SetDna( int use, int def_cont, int item_id, int item_have )
	{
		int hava_val = def_cont + item_have;
		Sprite spr = AppManager.Resource.LoadItemIcon( item_id, 0 );
		transform.Find( "pict_icon_R/pict_icon" ).GetComponent<Image>().sprite = spr;
		this.SetUseHave( use, hava_val, false );

		// Example: use 10, def_cont 4 and item_have 3 give fills of 0.4 and 0.3.
		m_BarA_fillAmount = (float)def_cont / (float)use;
		m_BarB_fillAmount = (float)item_have / (float)use;

		m_BarImage.fillAmount = m_BarA_fillAmount;
		Image.OriginHorizontal dir = Image.OriginHorizontal.Right;

		// When base plus item covers the need, bar B fills completely from the left; otherwise it
		// fills its share from the right.
		if ( use <= hava_val ) {
			m_BarB_fillAmount = 1;
			dir = Image.OriginHorizontal.Left;
		}
		m_BarImageB.fillOrigin = (int)dir;

		UpdateBarCore( m_BarImage, m_BarA_fillAmount );
		UpdateBarCore( m_BarImageB, m_BarB_fillAmount );
	}

	protected override void UpdateBar( float rate )
	{
		// The animated rate only draws a bar up to its own target, never past it.
		if ( m_BarA_fillAmount > rate ) {
			UpdateBarCore( m_BarImage, rate );
		}
		if ( m_BarB_fillAmount > rate ) {
			UpdateBarCore( m_BarImageB, rate );
		}

	}

	private void UpdateBarCore( Image image, float rate )
	{
		// A rate of zero or less hides the bar; a rate above 1 is clamped to full.
		if ( rate <= 0 ) {
			if ( image.gameObject.GetActive()==true ) {
				image.gameObject.SetActive( false );
			}
		} else {
			if ( rate > 1f ) {
				rate = 1f;
			}

			image.fillAmount = rate;
			if ( image.gameObject.GetActive()==false ) {
				image.gameObject.SetActive( true );
			}
		}
	}
}
