/*
 * Abstract Unity component base for synchronized objects. It holds the player count and owner data
 * as public fields hidden from the Inspector. It declares the lifecycle, update, input and
 * disconnection callbacks as empty virtual methods, so a subclass overrides only the ones it
 * needs.
 */
using UnityEngine;

namespace SimpleSync
{
    public abstract class SimpleSyncBehaviour : MonoBehaviour, ISimpleSyncBehaviourGamePlay
                                                             , ISimpleSyncBehaviour
                                                             , ISimpleSyncBehaviourCallbacks
    {
        [HideInInspector]
        public int m_NumPlayers;
        [HideInInspector]
        public SimpleSyncPlayerInfo m_Owner;
        [HideInInspector]
        public SimpleSyncPlayerInfo m_LocalOwner;
        [HideInInspector]
        public int m_OwnerIndex = -1;

        public void SetGameInfo( SimpleSyncPlayerInfo _localOwner, int _numberOfPlayers )
        {
        }

		// callbacks.
        virtual public void OnSyncedStart() {}
        virtual public void OnSyncedStartLocalPlayer() {}
        virtual public void OnGamePaused() {}
        virtual public void OnGameUnPaused() {}
        virtual public void OnGameEnded() {}

        virtual public void OnPreSyncedUpdate() {}
        virtual public void OnSyncedUpdate() {}

        virtual public void OnAlwaysUpdate() {}

        virtual public void OnSyncedInput() {}
        virtual public void OnPlayerDisconnection( int _playerId ) {}
    }
}
