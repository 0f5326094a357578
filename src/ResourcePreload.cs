/*
 * Preloads unit sprites, sound clips and effect prefabs through AssetBundleSystem and a
 * SoundDataXml, tagging each request with the instance's current cache type. PreloadUnit loads a
 * unit's deck and entry sprites, then runs PreloadUnit_Sub for the unit and its four linked
 * sub-unit ids. That step loads walk and attack sprites, the unit's sound lists and its skill
 * effects, and records the id so each unit is handled once per instance. The static switch
 * preloads a fixed battle set into the Global cache.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 前アセットバンドルの先読み
/// </summary>
public class ResourcePreload
{
    /// <summary>
    /// Holds the last value given to the switch below. A preload runs only when the value changes
    /// from false to true, so a second true call loads nothing, while false followed by true loads
    /// again.
    /// </summary>
    private static bool s_PreloadGlobal_BattleCommonCache;
    public static void SetPreloadGlobal_BattleCommonCache(bool enable)
    {
        if (s_PreloadGlobal_BattleCommonCache != enable)
        {
            s_PreloadGlobal_BattleCommonCache = enable;
            if (s_PreloadGlobal_BattleCommonCache == true)
            {
                // A fresh instance starts with an empty processed-unit list and the Temp cache
                // type.
                ResourcePreload preload = new ResourcePreload();
                preload.PreloadGlobal_BattleCommon();
            }
        }
    }

    public void PreloadGlobal_BattleCommon()
    {
        // Each request below reads m_CacheType at the moment it is made, so the type is set before
        // them and restored after.
        PushCacheType(AssetBundleSystem.eCacheType.Global);
        PreloadSound_BattleCommon();
        PreloadUnit_BattleCommon();
        PreloadEffect_BattleCommon();
        PopCacheType();
    }

    private void PreloadSound_BattleCommon()
    {
        // Each eBTSEID member's name is used directly as a sound file name.
        foreach (eBTSEID id in System.Enum.GetValues(typeof(eBTSEID)))
        {
            this.PreloadSound(id.ToString());
        }
        this.PreloadSound("SE_BT_skill_731_bar");
        this.PreloadSound("SE_BT_skill_731");
        this.PreloadSound("SE_BT_skill_728");
        this.PreloadSound("SE_BT_skill_719");
        this.PreloadSound("SE_BT_hgready");
    }

    private void PreloadUnit_BattleCommon()
    {
        PreloadUnit(1);
        PreloadUnit(3);
        PreloadUnit(5);
    }

    private void PreloadEffect_BattleCommon()
    {
        PreloadEffect("UI_star_fly01b");
        PreloadEffect("UI_star_fly01a");
        PreloadEffect("appear_aura01a");
        PreloadEffect("damage_king01a");
        PreloadEffect("dead_aura05a");
        PreloadEffect("dead_aura04a");
        PreloadEffect("dead_aura04b");
        PreloadEffect("dead_aura02a");
        PreloadEffect("dead_aura02b");
        PreloadEffect("dead_aura02c");
        PreloadEffect("dead_aura02d");
        PreloadEffect("tap_impact01a");
        PreloadEffect("tap_hit_impact01a");
        PreloadEffect("siga_heal_miss01a");
        PreloadEffect("unit_daiza_koware01a");
        PreloadEffect("unit_daiza_koware01b");
    }

    /// <summary>
    /// Cache type attached to every preload request from this instance; it is Temp unless a caller
    /// pushes another.
    /// </summary>
    AssetBundleSystem.eCacheType m_CacheType = AssetBundleSystem.eCacheType.Temp;

    public void PushCacheType(AssetBundleSystem.eCacheType cacheType)
    {
        m_CacheType = cacheType;
    }
    /// <summary>
    /// Always returns to Temp, not to the value held before the last push, so pushes do not nest.
    /// </summary>
    public void PopCacheType()
    {
        m_CacheType = AssetBundleSystem.eCacheType.Temp;
    }

    SoundDataXml m_SoundList = new SoundDataXml();

    public SoundDataXml GetSoundList()
    {
        return m_SoundList;
    }

    public void PreloadSound(string fileName)
    {
        m_SoundList.PreloadSoundClip(m_CacheType, fileName);
    }

    /// <summary>
    /// Unit ids already handled by PreloadUnit_Sub on this instance, so each id is processed at
    /// most once.
    /// </summary>
    List<int> m_PreloadUnit = new List<int>();

    /// <summary>
    /// Returns false when the id is not positive, has no unit parameters or was already preloaded
    /// by this instance. When the "unit" bundle is absent, the sub-unit ids are not visited.
    /// </summary>
    public bool PreloadUnit( int unit_id )
    {
        M_UNIT_PARAM unitP = PreloadUnit_Sub(unit_id);
        if (unitP == null)
        {
            return false;
        }

        if (AssetBundleSystem.IsExistsAssetBundle("unit") == true)
        {
            // Both names take a six-digit zero-padded id and a two-digit frame fixed at 0, so unit
            // 12 gives "unit_000012_anim_deck_00".
            AssetBundleSystem.Preload_Multi<Sprite>(
                m_CacheType,
                "unit"
                , string.Format("unit_{0:D6}_anim_deck_{1:D2}", unit_id, 0));

            AssetBundleSystem.Preload_Multi<Sprite>(
                m_CacheType,
                "unit"
                , string.Format("unit_{0:D6}_anim_entry_{1:D2}", unit_id, 0));

            PreloadUnit_Sub(unitP.m_SubUnitID);
            PreloadUnit_Sub(unitP.m_TapSkillSubUnitID);
            PreloadUnit_Sub(unitP.m_SecondAttackSubUnitID);
            PreloadUnit_Sub(unitP.m_DeadSkillSubUnitID);
        }

        return true;
    }

    private M_UNIT_PARAM PreloadUnit_Sub(int unit_id)
    {
        if (unit_id <= 0)
        {
            return null;
        }

        //下げたキャラは先にダウンロードしていないので処理を抜けるように変更
        M_UNIT_PARAM unitP = AppManager.GameData.GetUnitParam(unit_id);
        if (unitP == null)
        {
            return null;
        }

        // The id is recorded only after the parameter lookup succeeds, so an id with no data is
        // looked up again on a later call.
        if (m_PreloadUnit.Contains(unit_id) == true)
        {
            return null;
        }
        m_PreloadUnit.Add(unit_id);

        // The existence test names the "unit" bundle, but the walk and attack sprites are
        // requested from AppConfig.ASSET_BUNDLE_UNIT_SWITCH.
        if (AssetBundleSystem.IsExistsAssetBundle("unit") == true)
        {
            AssetBundleSystem.Preload_Multi<Sprite>(
                m_CacheType,
                AppConfig.ASSET_BUNDLE_UNIT_SWITCH
                , string.Format("unit_{0:D6}_{1}", unit_id, "anim_walk"));

            AssetBundleSystem.Preload_Multi<Sprite>(
                m_CacheType,
                AppConfig.ASSET_BUNDLE_UNIT_SWITCH
                , string.Format("unit_{0:D6}_{1}", unit_id, "anim_attack"));
        }

        if (AssetBundleSystem.IsExistsAssetBundle("sound") == true)
        {
            M_UNIT_ANIM ua = AppManager.GameData.GetUnitAnim(unit_id);

            //キャラSE
            m_SoundList.PreloadSoundClipList(m_CacheType, ua.m_SE01);
            m_SoundList.PreloadSoundClipList(m_CacheType, ua.m_SE02);
            m_SoundList.PreloadSoundClip(m_CacheType, ua.m_AppearanceSE);
            m_SoundList.PreloadSoundClip(m_CacheType, ua.m_AttackVoiceSE);
            m_SoundList.PreloadSoundClipList(m_CacheType, ua.m_SkillSE);
            m_SoundList.PreloadSoundClipList(m_CacheType, ua.m_TapSkillSE);
            m_SoundList.PreloadSoundClipList(m_CacheType, ua.m_DeadSkillSE);
            m_SoundList.PreloadSoundClipList(m_CacheType, ua.m_SkillLoopSE);
            m_SoundList.PreloadSoundClipList(m_CacheType, ua.m_TapSkillLoopSE);
            m_SoundList.PreloadSoundClipList(m_CacheType, ua.m_DeadSkillLoopSE);
        }

        //スキルタイプを登録
        PreloadUnit_Skill(unitP.m_SkillType);

        //キャラクターが飛び道具などの場合のとりあえずのかいっひ
        if (unit_id == 3 || unit_id == 4)
        {
            // Units 3 and 4 also get the HEALER skill effects, and units 5 and 6 the GUARD ones,
            // on top of their own skill type.
            PreloadUnit_Skill(SkillType.HEALER);
        }
        if (unit_id == 5 || unit_id == 6)
        {
            PreloadUnit_Skill(SkillType.GUARD);
        }

        //バフ特技のスキルタイプも登録しておくように
        if (unitP.m_TapSkillType != TapSkillType.TAP_SKILL_NONE)
        {
            // Looks for the SkillType whose name is "EF_" plus the tap skill's name, so a tap
            // skill named X maps to EF_X. If no member matches, no extra effects load.
            string sk_ext = "EF_" + unitP.m_TapSkillType.ToString();
            foreach (SkillType sk in System.Enum.GetValues(typeof(SkillType)))
            {
                if (sk.ToString() == sk_ext)
                {
                    this.PreloadUnit_Skill(sk);
                    break;
                }
            }
        }

        return unitP;
    }

    /// <summary>
    /// Walks the five effect lists of the skill data, skipping any that are null, and preloads
    /// every listed name. If there is no data for the type, nothing is loaded.
    /// </summary>
    public bool PreloadUnit_Skill(SkillType skillType)
    {
        M_SKILL_DATA sd = AppManager.GameData.GetSkillData(skillType);
        if (sd != null)
        {
            if (sd.m_StartEffect != null)
            {
                foreach (EffectInfo ei in sd.m_StartEffect)
                {
                    PreloadEffect(ei.name);
                }
            }
            if (sd.m_HitEffect != null)
            {
                foreach (EffectInfo ei in sd.m_HitEffect)
                {
                    PreloadEffect(ei.name);
                }
            }
            if (sd.m_StartHitEffect != null)
            {
                foreach (EffectInfo ei in sd.m_StartHitEffect)
                {
                    PreloadEffect(ei.name);
                }
            }
            if (sd.m_LandingEffect != null)
            {
                foreach (EffectInfo ei in sd.m_LandingEffect)
                {
                    PreloadEffect(ei.name);
                }
            }
            if (sd.m_ExtEffect != null)
            {
                foreach (EffectInfo ei in sd.m_ExtEffect)
                {
                    PreloadEffect(ei.name);
                } 
            }
        }

        return false;
    }

    /// <summary>
    /// エフェクト
    /// </summary>   
    public void PreloadEffect(string effectName)
    {
        // This class keeps no record of effect names, so a name reached through several skills is
        // requested each time.
        AssetBundleSystem.Preload_Single<GameObject>(
            m_CacheType,
            "effect"
            , effectName);
    }

}
