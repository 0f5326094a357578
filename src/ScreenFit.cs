using UnityEngine;

/// <summary>
/// Screen fit behaviour.
/// </summary>
public class ScreenFit : MonoBehaviour
{
    /// <summary>
    /// Type of the fit.
    /// </summary>
    public enum eFitType
    {
        NONE, /// <summary>
        /// The top.
        /// </summary>
        TOP, /// <summary>
        /// The bottom.
        /// </summary>
        BOTTOM,
    }

    /// <summary>
    /// The type of the fit.
    /// </summary>
    [SerializeField] eFitType m_FitType;

    /// <summary>
    /// Caps the edge offset at 8.1 units either way, so very tall screens keep the element from
    /// reaching the real edge.
    /// </summary>
    const float ALL_LIMIT = 8.1f;

    /// <summary>
    /// Gets the fit position.
    /// </summary>
    /// <returns>The fit position.</returns>
    /// <param name="type">Type.</param>
    public static Vector3 GetFitPos(eFitType type)
    {
        var pos = Vector3.zero;

        switch (type)
        {
            case eFitType.TOP:
                // CalcOrthographicSize(-1.0f) is taken as half the view height; TOP uses it as is
                // and BOTTOM uses its negative.
                pos.y = Util_Screen.CalcOrthographicSize(-1.0f);
                if (pos.y > ALL_LIMIT)
                {
                    pos.y = ALL_LIMIT;
                }
                break;
            case eFitType.BOTTOM:
                pos.y = -Util_Screen.CalcOrthographicSize(-1.0f);
                if (pos.y < -ALL_LIMIT)
                {
                    pos.y = -ALL_LIMIT;
                }
                break;
        }

        return pos;
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        this.transform.localPosition = GetFitPos(m_FitType);
        // Placed once at start; the component then disables itself, so later screen changes do not
        // move it again.
        this.enabled = false;
    }
}
