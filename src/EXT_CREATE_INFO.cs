/*
 * Serializable holder pairing a function name with its float parameters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EXT_CREATE_INFO
{
    public string m_FuncName = null;
    public List<float> m_Param = new List<float>();
}
