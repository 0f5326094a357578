/*
 * Coin cost row that passes use, held and divide flag to SetUseHave.
 */
using UnityEngine;

public class Menu_StepupCoinBox : Menu_StepupMaterial
{
	public void SetCoin( int use, int have, bool useDivide )
	{
		this.SetUseHave( use, have, useDivide );
	}
}
