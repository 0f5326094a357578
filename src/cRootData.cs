/*
 * Holds a 2D position plus linked integer indices; the constructor leaves the links empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class cRootData
{
    public Vector2 m_Pos = new Vector2();
    public List<int> m_RootLink = new List<int>();

    public cRootData(float x, float y)
    {
        m_Pos.x = x;
        m_Pos.y = y;
    }
}
