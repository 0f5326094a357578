/*
 * Displays the held count of item 40 with a refill timer. Setup fetches the held record and the
 * master data, then calls UpdateScore. UpdateScore first credits elapsed whole hours through
 * RecoveryItem, then writes m_StarNum as count over m_TypeValue, showing the timer below m_Max.
 * When m_Max exceeds m_TypeValue and the count reaches m_TypeValue, it instead shows the count in
 * orange over m_Max with the timer hidden.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Menu_StarRecovery : MonoBehaviour
{
	[SerializeField] private Text       m_StarNum   = null;
	[SerializeField] private Text        m_RemainTime = null;
	[SerializeField] private GameObject m_Timer     = null;

	private int		m_TimeIndex;
	private T_ITEM	m_T_ITEM;
	private M_ITEM	m_M_ITEM;

	public void Setup()
	{
		this.m_T_ITEM	= AppManager.UserData.FindHaveItemID( 40 );
		this.m_M_ITEM	= M_ITEM_DICT.Instance.Find( 40 );
		this.UpdateScore();
	}

	private void UpdateScore()
	{
		int	nHaveNum		= 0;
		int	nDefNum			= 0;
		string	stTimer		= "----";
		int tm				= (int)Time.time;

		//	リカバリ処理
		if( this.m_T_ITEM != null ) {
			RecoveryItem( this.m_T_ITEM, this.m_M_ITEM );
			nHaveNum		= this.m_T_ITEM.m_Num;
		}

		// nHaveNum is clamped to m_TypeValue with the excess kept in nDefNum; the two are summed
		// again below, so nTotal always equals the held count.
		if( nHaveNum>=this.m_M_ITEM.m_TypeValue ){
			nDefNum				= nHaveNum-this.m_M_ITEM.m_TypeValue;
			nHaveNum			= this.m_M_ITEM.m_TypeValue;
		}else if( this.m_T_ITEM != null ) {
			DateTime dtm		= DateTime.Parse( this.m_T_ITEM.m_ExpireDatetime );
			// The timer counts down to one hour after the stored expire time, matching the
			// one-per-hour credit in RecoveryItem.
			dtm					+= new TimeSpan( 1, 0, 0 );

			stTimer				= AppDateTime.GetRemainStringL_FromString( dtm.ToString("yyyy-MM-dd HH:mm:ss") );
		}else{
			stTimer				= "none";
		}

		//	表示値の設定
		string	stValue			= "0";
		int		nTotal			= nHaveNum+nDefNum;
		if( this.m_M_ITEM.m_TypeValue<this.m_M_ITEM.m_Max && nTotal>=this.m_M_ITEM.m_TypeValue ){
			stValue				= "<color=#FF8000>" + nTotal.ToString() + "</color>";
			stValue				+= "/" + this.m_M_ITEM.m_Max.ToString();
			if(this.m_Timer.GetActive()==true){
				this.m_Timer.SetActive( false );
			}
		}else{
			if( nTotal<this.m_M_ITEM.m_Max ){
				if( this.m_Timer.GetActive()==false ){
					this.m_Timer.SetActive( true );
				}
				this.m_RemainTime.text	= stTimer;
			}else if(this.m_Timer.GetActive()==true){
				this.m_Timer.SetActive( false );
			}
			stValue				= nTotal.ToString();
			stValue				+= "/" + this.m_M_ITEM.m_TypeValue.ToString();
		}
		this.m_StarNum.text		= stValue;
	}

	private bool RecoveryItem(T_ITEM t_item,M_ITEM m_item)
	{
		if(t_item.m_Num<m_item.m_TypeValue){

		 DateTime dt	= DateTime.Parse( this.m_T_ITEM.m_ExpireDatetime );
			 TimeSpan tm = AppDateTime.GetTimeSpan( dt );

			// Each whole hour in the span adds one. For example, 2.7 hours adds 2 and moves the
			// expire time forward exactly 2 hours, keeping the remaining 0.7 toward the next
			// credit.
			int	nHour	= (int)tm.TotalHours;

			if( nHour>0 ){
				t_item.m_Num += nHour;

				if(t_item.m_Num<m_item.m_TypeValue){
					dt	+= new TimeSpan(nHour, 0, 0);
					this.m_T_ITEM.m_ExpireDatetime	= dt.ToString("yyyy-MM-dd HH:mm:ss");
				}else{
					// Reaching m_TypeValue clamps the count and restarts the expire time at the
					// current time.
					t_item.m_Num = m_item.m_TypeValue;
					this.m_T_ITEM.m_ExpireDatetime	= AppDateTime.GetNowToString();
				}

				return true;
			}
		}
		return false;
	}

	private void Update()
	{
		if(this.m_T_ITEM==null){
			return;
		}

		//	タイマーの時間更新
		if( this.m_T_ITEM.m_Num<this.m_M_ITEM.m_TypeValue && this.m_TimeIndex != (int)Time.time ){
			this.UpdateScore();
		}
	}
}
