/*
 * Draws a centred 400 by 100 box showing an animated "Connecting" label and Photon's detailed
 * connection state, and disables itself once the client is in a room.
 */
using UnityEngine;

/// <summary>
/// Basic GUI to show network status. For learning and debugging - not optimized in any way.
/// </summary>
public class ShowStatusWhenConnecting : MonoBehaviour
{
    public GUISkin Skin;
    
    
    void OnGUI()
    {
        if (Skin != null)
        {
            GUI.skin = Skin;
        }

        float width = 400;
        float height = 100;
        GUILayout.BeginArea(new Rect((Screen.width - width)/2, (Screen.height - height)/2, width, height), GUI.skin.box);
        // This label reads customStyles[0], so the active skin needs at least one custom style.
        GUILayout.Label("Connecting" + GetConnectingDots(), GUI.skin.customStyles[0]);
        GUILayout.Label("Status: " + PhotonNetwork.connectionStateDetailed);
        GUILayout.EndArea();
        
        if (PhotonNetwork.inRoom)
        {
            this.enabled = false;
        }
    }

    private string GetConnectingDots()
    {
        string strDots = "";
        // Cycles through 0 to 3 dots at three steps per second. At 1.2 s, 3.6 % 4 floors to 3
        // dots; at 1.5 s, 4.5 % 4 gives 0.5, which floors to 0 dots.
        int dotCount = Mathf.FloorToInt(Time.timeSinceLevelLoad*3f%4);
        for (int i = 0; i < dotCount; i++)
            strDots += " .";

        return strDots;
    }
}
