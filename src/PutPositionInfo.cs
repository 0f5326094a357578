/*
 * Groups a master unit, a sub unit, and positions each paired with a unit ID.
 */
using System.Collections.Generic;
using UnityEngine;

public class PutPosition
{
  public Vector3 m_Pos;
  public int     m_UnitID;
}

public class PutPositionInfo
{
  public UNIT_INFO               m_MasterInfo;
  public UNIT_INFO               m_SubInfo;
  public List<PutPosition>       m_Pos;
}
