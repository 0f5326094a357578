using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows "now/max" with at least two digits each, e.g. 3 and 20 give "03/20".
/// </summary>
public class Menu_Possession_Count : MonoBehaviour {

	// Update is called once per frame
	void Update () {

    }

    public void UpdateText(int now, int max)
    {
        GetComponent<Text>().text = now.ToString("D2") + "/" + max.ToString("D2");
    }
}
