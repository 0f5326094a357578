/*
 * A test scene that finishes initializing only after the base login checks pass and the server
 * reports its task finished; it does nothing per frame once running.
 */
using UnityEngine;
using UnityEngine.Networking;

public class Scene_UnitTest : SingletonSceneBase<Scene_UnitTest>
{

    bool	m_bInit = false;

    public bool IsInit()
    {
        return m_bInit;
    }
	protected override bool InitScene()
	{
        if( !base.InitScene() )
        {
            return false;
        }
        if (!AppManager.Server.IsTaskEnd())
        {
            return false;
        }

        m_bInit = true;
        return true;
    }


    protected override void ExecScene()
    {
	}
}
