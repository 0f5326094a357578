/*
 * Shows random tips from numbered message keys. PushMessage activates the object when a tip can be
 * picked, NextMessage picks one and shows it, and Update advances to another tip every 8 seconds
 * while the object is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageTips : MonoBehaviour	
{
	/// <summary>
	/// Static, so the last tip index carries over between instances; 0 means no tip has been shown
	/// yet.
	/// </summary>
	static int s_LabelIndex = 0;
	[SerializeField]
	private Text m_Text;

	private float m_NextTimer;
	const float cNextTimer = 8f;	// 8秒で勝手に変更

	private void Awake()
	{
	}

	void Update()
	{
		m_NextTimer += Time.deltaTime;
		if( m_NextTimer > cNextTimer ){
			Click_Next();
		}
	}

	public void PushMessage()
	{
		if( !this.gameObject.GetActive() ){
			if( NextMessage() ){
				this.gameObject.SetActive(true);
		  		this.GetComponent<PresetAnimButton>().ReleaseMouse();
			}
		}
	}

	private bool NextMessage()
	{
		// 最大数
		int labelMax = 0;
		m_NextTimer = 0f;
		if( M_MESSAGE_MULTI_DICT.IsText( "mesTips_000" ) ){
			// mesTips_000 holds the tip count; if the count is missing or zero, nothing is shown.
			labelMax = int.Parse( M_MESSAGE_MULTI_DICT.GetText( "mesTips_000" ) );
		}		
		if( labelMax <= 0 ){
			return false;
		}

		// ラベル選出
		if( labelMax > 1 ){
			// Adds a random 0 to max-1 offset to the previous zero-based index and wraps it. With
			// 5 tips, a last index of 5 and an offset of 2, the result is (4+2)%5+1 = 2; an offset
			// of 0 repeats the same tip.
			if( s_LabelIndex != 0 ){
				s_LabelIndex--;
				s_LabelIndex += Random.Range( 0, labelMax );
				s_LabelIndex %= labelMax;
				s_LabelIndex += 1;
			}else{
				s_LabelIndex = Random.Range( 0, labelMax ) + 1;
			}
		}else{
			s_LabelIndex = 1;
		}
		// Index 2 reads key mesTips_002.
		m_Text.text = M_MESSAGE_MULTI_DICT.GetText( string.Format( "mesTips_{0:D3}",  s_LabelIndex  ) );

		return true;
	}

	public void PopMessage()
	{
		if( this.gameObject.GetActive() ){
			this.gameObject.SetActive(false);
		}
	}

	public void Click_Next()
	{
		if( this.gameObject.GetActive() ){
			NextMessage();
		}
	}

}
