/*
 * Declares a serializable record of per-unit debug settings, covering side, levels, invincibility
 * and attack toggles, and start and target positions. It also declares a unit debug scene whose
 * InitScene waits for the base init and the server, then sets the flag IsInit reports.
 */
using System;

using UnityEngine;
using UnityEngine.SceneManagement;

using Random = UnityEngine.Random;





[Serializable]
public class UNIT_DEBUG_DATA
{
    public int m_ID = 0;
    public int m_UniqNo = 0;
    public eFieldSide m_Side;
    public int m_ClassLV = 0;
    public int m_Level = 0;
    public int m_SkillLV = 0;
    public int m_StateMode = 0;
    public bool m_Invincible = false;
    public bool m_Attack = false;
    public bool m_KingInvincible = false;
    public bool m_KingAttack = false;

    public int m_State;

    public float m_StartPosX;
    public float m_StartPosY;
    public float m_TargetPosX;
    public float m_TargetPosY;
}

public class Scene_UnitDebug : SingletonSceneBase<Scene_UnitDebug>
{
    private bool m_bInit;
    
    public bool IsInit()
    {
        return m_bInit;
    }

    protected override bool InitScene()
    {
        if (!base.InitScene()) { return false; }

        if (!AppManager.Server.IsTaskEnd())
        {
            return false;
        }

        // Set only after the server is idle, so IsInit stays false while a request is running.
        m_bInit = true;

        return true;
    }

    protected override void ExecScene()
    {
       
    }

}


public class Scene_UnitSetting : SingletonSceneBase<Scene_UnitSetting>
{

}
