/*
 * Fades the attached UI Image's alpha in a repeating four-phase cycle of m_Intarval seconds each:
 * fade in, hold opaque, fade out, hold transparent.
 */
using UnityEngine;

public class Menu_BgAnim : MonoBehaviour
{
    private float m_Intarval = 1.5f;
    int m_Step;
    float m_Time;
    void Update()
    {
        m_Time += SingletonMonoBehaviour<AppManager>.Instance.DeltaTime;
        // Leftover time carries across phases, so a long frame can skip phases; e.g. m_Time 3.2
        // leaves 0.2 and advances m_Step by two.
        while (m_Time > m_Intarval)
        {
            m_Time -= m_Intarval;
            m_Step = (m_Step + 1) % 4;
        }

        Color color = GetComponent<UnityEngine.UI.Image>().color;
        switch (m_Step)
        {
            case 0: color.a = m_Time / m_Intarval; break;
            case 1: color.a = 1.0f; break;
            case 2: color.a = 1.0f - m_Time / m_Intarval; break;
            case 3: color.a = 0.0f; break;
        }
        GetComponent<UnityEngine.UI.Image>().color = color;
    }
}
