using UnityEngine;

/// <summary>
/// Simple GUI to show difference between server timestamp and local environment ticks (which is used by many Photon callbacks).
/// </summary>
public class ServerTime : MonoBehaviour
{
    private void OnGUI()
    {
        GUILayout.BeginArea(new Rect(Screen.width/2-100, 0, 200, 30));
        // Both values are millisecond tick counts, so the label shows server time minus local time
        // in milliseconds.
        GUILayout.Label(string.Format("Time Offset: {0}", PhotonNetwork.ServerTimestamp - System.Environment.TickCount));
        if (GUILayout.Button("fetch"))
        {
            // Requests a fresh server timestamp so the offset can be checked again.
            PhotonNetwork.FetchServerTimestamp();
        }
        GUILayout.EndArea();
    }
}
