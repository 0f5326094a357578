/*
 * Lights the first star_on_num of five child stars named icon_star_1 to icon_star_5: a value of 3
 * turns stars 1 to 3 on and stars 4 and 5 off, and a missing child is skipped.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 突破時のSを表示する
/// </summary>
public class Menu_Profile_ExceededStar : MonoBehaviour
{

    public void SetExceededStar(int star_on_num)
    {
        for (int i = 0; i < 5; i++)
        {
            Transform obj = this.transform.Find("icon_star_" + (i + 1));
            if (obj != null)
            {
                obj.gameObject.GetComponent<Image_Change>().ChangeIndex(i < star_on_num ? 1 : 0);
            }
        }
    }
}
