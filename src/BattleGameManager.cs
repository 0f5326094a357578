/*
 * Relays SimpleSync's callbacks into the game. Each synced or always-run update first logs a step
 * on the battle scene, then updates the app manager and then the battle scene, in that order. The
 * start and end hooks are empty.
 */
using UnityEngine;
using SimpleSync;

public class BattleGameManager : SimpleSyncBehaviour
{

	public override void OnSyncedStart ()
    {
	}

    public override void OnSyncedUpdate()
    {
        SingletonSceneBase<Scene_Battle>.Instance.StepLog("BattleGameManager OnSync");

        SingletonMonoBehaviour<AppManager>.Instance.SyncUpdate();
        SingletonSceneBase<Scene_Battle>.Instance.SyncUpdate();
    }

    public override void OnAlwaysUpdate()
    {
        SingletonSceneBase<Scene_Battle>.Instance.StepLog("BattleGameManager OnAlways");

        SingletonMonoBehaviour<AppManager>.Instance.AlwaysUpdate();
        SingletonSceneBase<Scene_Battle>.Instance.AlwaysUpdate();

    }
	
	public override void OnGameEnded ()
    {
		
	}

}
