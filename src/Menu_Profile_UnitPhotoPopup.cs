/*
 * Shows a unit's photo as a looping sprite animation, with two buttons that switch between
 * animations and a highlight frame that glides onto the chosen button. Setup loads the frame
 * arrays and picks the character or item node, then calls ChangeAnim. ChangeAnim resets playback,
 * locks the chosen button and resizes the photo. Each frame, Update moves the highlight frame and
 * advances the sprite through UpdateAnimSprite. Setup must run before the first Update, because
 * m_Photo and the frame arrays are only assigned there.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu_Profile_UnitPhotoPopup : Menu_PopupWindowBase
{
    [SerializeField]
    private GameObject[] m_BtnAnim;
    [SerializeField]
    private GameObject m_BtnWaku;

    [SerializeField]
    private GameObject m_Node_Char;
    [SerializeField]
    private GameObject m_Node_Item;

    private GameObject m_Photo;
    private GameObject m_Effect;

    /// <summary>
    /// Index of the shown animation, 0 or 1. It selects both the frame array and the button the
    /// highlight frame moves toward.
    /// </summary>
    private int m_Anim_No;
    /// <summary>
    /// Seconds into the current animation; UpdateAnimSprite keeps it below one full loop.
    /// </summary>
    private float m_AnimTime;

    private Sprite[] m_Anim_00;
    private Sprite[] m_Anim_01;

    public void Setup(M_UNIT_PARAM unitParam, int animNo)
    {
        m_Anim_00 = AppManager.Resource.LoadUnitPhotoAnim(unitParam.m_UnitID, 0);

        if (unitParam.m_Feature != FeatureType.ITEM)
        {
            m_Anim_01 = AppManager.Resource.LoadUnitPhotoAnim(unitParam.m_UnitID, 1);

            m_Node_Char.SetActive(true);
            m_Node_Item.SetActive(false);
            m_Photo = Util.FindDeep(m_Node_Char, "photo");
        }
        else
        {
            // Item units load only animation 0, so the second button is hidden.
            m_BtnAnim[1].SetActive(false);

            m_Photo = Util.FindDeep(m_Node_Item, "photo");
            m_Node_Char.SetActive(false);
            m_Node_Item.SetActive(true);
            Util.GameObjectChildDestroy(Util.FindDeep(m_Node_Item, "item_eff"));
        }
        // Places the frame on the button of the animation that was current before this call (0 on
        // first use); Update then glides it to the button that ChangeAnim selects.
        m_BtnWaku.transform.localPosition = m_BtnAnim[m_Anim_No].transform.localPosition;
        ChangeAnim(animNo);
    }

    public void ChangeAnim(int animNo)
    {
        m_Anim_No = animNo;
        m_AnimTime = 0.0f;
        for (int i = 0; i < 2; ++i)
        {
            if (i == m_Anim_No)
            {
                // The chosen button stops taking clicks so it cannot be picked again, while the
                // other one stays clickable.
                m_BtnAnim[i].GetComponent<Image>().raycastTarget = false;
            }
            else
            {
                m_BtnAnim[i].GetComponent<Image>().raycastTarget = true;
            }
        }
        UpdateAnimSprite(0.0f);
        // Sizes the photo to match the first frame of the newly chosen animation, which
        // UpdateAnimSprite(0) has just assigned.
        m_Photo.GetComponent<RectTransform>().sizeDelta = Util.SpriteToSize(m_Photo.GetComponent<Image>().sprite);
    }

    public void ClickChangeAnim(int animNo)
    {
        AppManager.Audio.PlaySE( eResSE.SE_SELECT_SIMPLE );
        ChangeAnim(animNo);
    }

    private void UpdateAnimSprite(float updateTime)
    {
        Sprite[] animSprites;
        // Frames advance every 0.125 seconds, which is eight frames per second.
        float interval = 1.0f / 8.0f;
        if (m_Anim_No == 0)
        {
            animSprites = m_Anim_00;
        }
        else
        {
            animSprites = m_Anim_01;
        }
        Sprite now;
        // A single-frame animation always shows frame 0 and does not accumulate time.
        if(animSprites.Length > 1)
        {
            m_AnimTime += updateTime;
            int index = (int)(m_AnimTime / interval);
            if(index >= animSprites.Length )
            {
                int syou = index / animSprites.Length;
                // With 4 frames and m_AnimTime 0.6, index is 4, so syou is 1 and 0.5 is
                // subtracted, leaving 0.1 and index 0.
                m_AnimTime -= (interval * ((float)animSprites.Length * syou));
                index = index % (animSprites.Length);
            }
            now = animSprites[index];
        }
        else
        {
            now = animSprites[0];
        }
        m_Photo.GetComponent<Image>().sprite = now;
    }

    private void Update()
    {
        Vector3 target = m_BtnAnim[m_Anim_No].transform.localPosition;
        Vector3 now = m_BtnWaku.transform.localPosition;
        // Makes the easing depend on frame time: the frame moves 0.2^dTime of the remaining gap.
        // At 60 fps dTime is 1 and it moves 20%; at 30 fps dTime is 0.5 and it moves about 45%; at
        // 120 fps it moves 4%.
        float dTime = (1.0f / 60.0f) / Time.deltaTime;
        now += (target - now) * Mathf.Pow((0.2f), dTime);
        m_BtnWaku.transform.localPosition = now;

        UpdateAnimSprite(Time.deltaTime);
    }
}
