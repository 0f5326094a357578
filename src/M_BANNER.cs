/*
 * A banner row holds an icon name, a news link and a display window.
 */
using UnityEngine;

/**
 * [M] バナー情報
 */
[System.Serializable]
public class M_BANNER
{
    public int m_BannerID = 0;
    public string m_IconName;
    public string m_NewsUrl;
    public string m_StartDatetime;
    public string m_EndDatetime;
}
