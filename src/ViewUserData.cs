/*
 * Holds an integer ID paired with a float alive count.
 */
using UnityEngine;

public class ViewUserData{

	public int	m_ID;
	public float m_AliveCount;
}
