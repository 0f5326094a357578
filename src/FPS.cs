/*
 * Writes the frame rate (1/deltaTime, four decimals) to Text, plus background-load info.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPS : MonoBehaviour
{
	void Update()
	{
		GetComponent<Text>().text = string.Format("FPS:{0:f4}", 1 / Time.deltaTime);
		if (AssetBundleSystem.GetInstance() != null)
		{
			Text m_Text = GetComponent<Text>();
			m_Text.text += " " + AssetBundleSystem.GetBackGroundLoad();
		}
	}
}
