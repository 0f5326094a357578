/*
 * Pairs an integer id with a float length; the constructor sets both.
 */
using UnityEngine;

public class cLenBuf
{
    public int id;
    public float len;

    public cLenBuf(int _id, float _len)
    {
        id = _id;
        len = _len;
    }
}
