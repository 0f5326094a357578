using UnityEngine;

/// <summary>
/// Basic tool to collect anonymous logs and statistics, no limitations. 
/// You don't strictly need this for Photon but it can help the Photon Team to help you resolve issues.
/// </summary>
public class SupportLogger : MonoBehaviour
{
    public bool LogTrafficStats = true;


    public void Start()
    {
        // The name check keeps a single logger. It survives scene loads, so each later scene that
        // has this component would otherwise add another one.
        if (GameObject.Find("PunSupportLogger") == null)
        {
            GameObject logger = new GameObject("PunSupportLogger");
            DontDestroyOnLoad(logger);

            SupportLogging log = logger.AddComponent<SupportLogging>();
            log.LogTrafficStats = this.LogTrafficStats;
        }
    }
}
