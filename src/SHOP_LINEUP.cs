/*
 * Pairs one shop entry with a position that starts at the origin.
 */
using UnityEngine;

internal class SHOP_LINEUP
{
	#region members
	public SHOP_DATA					m_ShopData;
	public Vector3						m_Pos = Vector3.zero;
	#endregion
}
