using System;

namespace SimpleSync
{
    /// <summary>
    /// Names a stage unit in sent data by its player number and unique number, since the unit
    /// itself cannot be sent. -1 in both stands for no unit.
    /// </summary>
    [Serializable]
    public struct IdTag
    {
        public int playerNo;
        public int uniqNo;

        public IdTag(Battle_StageUnit _unit)
        {
            if (_unit == null)
            {
                playerNo = -1;
                uniqNo = -1;
            }
            else
            {
                playerNo = _unit.GetPlayer().GetPlayerNo();
                uniqNo = _unit.m_UniqNo;
            }
        }
    }
}
