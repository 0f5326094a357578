/*
 * Builds the pickup animation for one gacha unit result. Create instantiates the prefab, routes
 * its audio to the sound-effect mixer group and calls Setup. Setup takes the unit from the reward
 * itself or, for a converted reward, from its clone. It fills the picture, class plate, name, new
 * badge, jingle and capsule, then sets the animator's pickup, reward and pattern parameters.
 * Callers then use the skip, falloff and status methods to step through the animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu_GachaUnit : MonoBehaviour
{
    [SerializeField] private AudioClip[] m_UnitAudios;

    public static Menu_GachaUnit Create(GameObject rootObject, M_REWARD_APPLY rewardObject, bool reward)
    {
        var root = AppManager.Resource.Global_Prefab("event/UI_gacha_unit");//ピックアップ排出演出
        PresetAudioOutput.SetAudioMixerGroupChildrens(eAudio.AUDIO_SE, root);
        Util.SetParentAndLayer(root, rootObject);
        root.transform.localPosition = Vector3.zero;
        var ret = root.GetComponent<Menu_GachaUnit>();
        ret.Setup(rewardObject, reward);
        return ret;
    }

    private void Setup(M_REWARD_APPLY rewardObject, bool reward)
    {
        T_UNIT_DATA unit_data = null;
        M_UNIT_PARAM unit_param = null;
        // Unit rewards carry the unit directly; otherwise the clone's bind data is used, and with
        // no clone nothing unit-specific is shown.
        if (rewardObject.m_ApplyType == eApplyType.UNIT)
        {
            unit_data = rewardObject.m_BindData.m_T_UNIT;
            unit_param = rewardObject.m_BindData.m_M_UNIT_PARAM;
        }
        else if (rewardObject.m_Clone != null)
        {
            unit_data = rewardObject.m_Clone.m_BindData.m_T_UNIT;
            unit_param = rewardObject.m_Clone.m_BindData.m_M_UNIT_PARAM;
        }

        var capsule_root = transform.Find("Capsule_RTCamera/capsule_root").gameObject;
        // Old capsule children are cleared before the new capsule is created below.
        Util.GameObjectChildDestroy(capsule_root);

        var pickup_cap = false;
        var mvp = 0;

        if (unit_data != null)
        {
            var is_new = rewardObject.IsUnit_New();
            var num = rewardObject.GetTotalNum();
            // The count stamp appears only outside reward mode and for more than one unit, and it
            // is hidden when no sprite exists for that count.
            if (!reward && num > 1)
            {
                pickup_cap = true;
                var img = transform.Find("pickup_node/stamp");
                var tex = Menu_GachaResultWindow.GachaBonusSpriteText(num);
                if (tex != null)
                {
                    img.GetComponent<Image>().sprite = tex;
                    img.gameObject.SetActive(true);
                }
                else
                {
                    img.gameObject.SetActive(false);
                }

            }

            var unit_sprite = AppManager.Resource.LoadUnitPict(unit_data.m_UnitID, 0);
            transform.Find("char/unit_img").GetComponent<Image>().sprite = unit_sprite;

            AppManager.Resource.SetResAtlasSpr(transform.Find("unit_name_plate").gameObject, eAtlas.UNIT_PLATE_CLASS, unit_param.m_ClassID);
            AppManager.Resource.SetResAtlasSpr(transform.Find("unit_name_plate/icon_class").gameObject, eAtlas.UNIT_ICON_CLASS, unit_param.m_ClassID);

            transform.Find("unit_name_plate/text_name").GetComponent<Text>().text = unit_param.GetName();

            if (rewardObject.IsUnit_New())
            {
                transform.Find("unit_name_plate/new_scale").gameObject.SetActive(true);
            }

            // Class IDs pick a jingle one-based, and higher IDs use the last clip. With three
            // clips, class 2 plays clip 1 and class 5 plays clip 2.
            if (unit_param.m_ClassID <= m_UnitAudios.Length)
            {
                transform.Find("SE_jingle").GetComponent<AudioSource>().clip =
                    m_UnitAudios[unit_param.m_ClassID - 1];
            }
            else
            {
                transform.Find("SE_jingle").GetComponent<AudioSource>().clip = m_UnitAudios[m_UnitAudios.Length - 1];
            }
            Menu_GachaCapsule.Create(capsule_root, unit_param, 1, 1);

            // Sets the animation pattern: 2 from class 4 up, 1 for class 3, otherwise 0.
            if (unit_param.m_ClassID >= 4)
            {
                mvp = 2;
            }else if (unit_param.m_ClassID >= 3)
            {
                mvp = 1;
            }
        }
        GetComponent<Animator>().SetBool("pickup", pickup_cap);
        GetComponent<Animator>().SetBool("reward", reward);
        GetComponent<Animator>().SetInteger("pattern", mvp);
    }

    public void OffCapsule()
    {
        transform.Find("Capsule_RTCamera").gameObject.SetActive(false);
    }

    public void SetAnimSkip()
    {
        GetComponent<Animator>().SetBool("skip", true);
    }

    public void SetAnimOut()
    {
        GetComponent<Animator>().SetBool("falloff", true);
    }

    /// <summary>
    /// Counts as looping when the base layer's current state is named "loop" or is itself a looping
    /// clip.
    /// </summary>
    public bool IsAnimLoop()
    {
        var aotor = GetComponent<Animator>();
        var stateinfo = aotor.GetCurrentAnimatorStateInfo(0);
        if (stateinfo.IsName("loop"))
        {
            return true;
        }
        return stateinfo.loop;
    }

    public bool IsAnimOut()
    {
        return GetComponent<Animator>().GetBool("end");
    }
}
