/*
 * A loading indicator that spins constantly and fades its Image in or out. In shows an inactive
 * object at zero alpha and starts the fade-in. Out starts the fade-out only while the object is
 * active, and the object deactivates when alpha reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ロード回転
/// </summary>
public class Loading_Rot : MonoBehaviour	
{
	enum eState
	{
		NONE,
		IN,
		OUT,
	};

	eState m_State;

	public void In()
	{
		if( !this.gameObject.GetActive() ){
			Color col = this.GetComponent<Image>().color;
			col.a = 0f;
			this.GetComponent<Image>().color = col;
			this.gameObject.SetActive(true);
		}

		m_State = eState.IN;
	}

	public void Out()
	{
		if( this.gameObject.GetActive() ){
			m_State = eState.OUT;
		}
	}

	void	Update()
	{
		Vector3 rot = this.transform.localEulerAngles;
		rot.z -= Time.deltaTime * 360f;
		this.transform.localEulerAngles = rot;


		switch( m_State ){
			case eState.IN:{
				Color col = this.GetComponent<Image>().color;
				// Alpha changes by 5 per second, so a full fade takes 0.2 seconds.
				col.a += Time.deltaTime * 5f;
				if( col.a >= 1f ){
					m_State = eState.NONE;
					col.a = 1f;
				}
				this.GetComponent<Image>().color = col;
			}break;

			case eState.OUT:{
				Color col = this.GetComponent<Image>().color;
				col.a -= Time.deltaTime * 5f;
				if( col.a <= 0f ){
					m_State = eState.NONE;
					this.gameObject.SetActive(false);
					col.a = 0f;
				}
				this.GetComponent<Image>().color = col;
			}break;
		}
	}
}
