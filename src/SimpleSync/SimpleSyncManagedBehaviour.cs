/*
 * Keeps one synced behaviour's owner, local owner and disabled flag, and looks up its optional
 * game-play and callback interfaces once, so each call made on it later is a null check instead of
 * a cast. The static game-event methods pass one callback through ForEach, which visits the
 * general list and then every per-player list, skipping null and disabled entries. m_Owner and
 * m_LocalOwner must be set before OnSyncedStart runs, or the local-player start is never sent.
 */
using System.Collections.Generic;

namespace SimpleSync
{
    /// <summary>
    /// The manager's record of one synced behaviour: its owner, and whether it is still stepped.
    /// The calls go to the behaviour's game-play and callback interfaces, where it has them.
    /// </summary>
    public class SimpleSyncManagedBehaviour
    {
        public ISimpleSyncBehaviour m_SimpleSyncBehavior;
        /// <summary>
        /// Only ForEach reads this flag; the per-tick calls below run whatever its value.
        /// </summary>
        public bool m_Disabled;
        public SimpleSyncPlayerInfo m_Owner;
        public SimpleSyncPlayerInfo m_LocalOwner;

        ISimpleSyncBehaviourGamePlay m_GamePlay;
        ISimpleSyncBehaviourCallbacks m_Callbacks;

        public SimpleSyncManagedBehaviour(ISimpleSyncBehaviour _SimpleSyncBehavior)
        {
            m_SimpleSyncBehavior = _SimpleSyncBehavior;
            // The as casts give null when the behaviour lacks that interface, and the matching
            // calls then do nothing.
            m_GamePlay = _SimpleSyncBehavior as ISimpleSyncBehaviourGamePlay;
            m_Callbacks = _SimpleSyncBehavior as ISimpleSyncBehaviourCallbacks;
        }

        public void SetGameInfo(SimpleSyncPlayerInfo _localOwner, int _numberOfPlayers)
        {
            // Not guarded like the other calls, so this needs a non-null behaviour from the
            // constructor.
            m_SimpleSyncBehavior.SetGameInfo(_localOwner, _numberOfPlayers);
        }

        /// <summary>
        /// A behaviour owned by the local player also gets OnSyncedStartLocalPlayer.
        /// </summary>
        public void OnSyncedStart()
        {
            if (m_Callbacks == null) { return; }
            m_Callbacks.OnSyncedStart();
            // Owners are matched by Id, not by reference: an owner with id 2 and a separate
            // local-owner object with id 2 still match. If either owner is null, only
            // OnSyncedStart runs.
            if (m_Owner != null && m_LocalOwner != null && m_Owner.Id == m_LocalOwner.Id)
            {
                m_Callbacks.OnSyncedStartLocalPlayer();
            }
        }

        public void OnPreSyncedUpdate() { if (m_GamePlay != null) { m_GamePlay.OnPreSyncedUpdate(); } }
        public void OnSyncedInput() { if (m_GamePlay != null) { m_GamePlay.OnSyncedInput(); } }
        public void OnSyncedUpdate() { if (m_GamePlay != null) { m_GamePlay.OnSyncedUpdate(); } }
        public void OnAlwaysUpdate() { if (m_GamePlay != null) { m_GamePlay.OnAlwaysUpdate(); } }

        // The calls below go to every enabled behaviour: the general ones first, then each
        // player's in player order.
        public static void OnGameStarted(List<SimpleSyncManagedBehaviour> _general, Dictionary<byte, List<SimpleSyncManagedBehaviour>> _byPlayer)
        {
            ForEach(_general, _byPlayer, _mb => _mb.OnSyncedStart());
        }

        public static void OnGamePaused(List<SimpleSyncManagedBehaviour> _general, Dictionary<byte, List<SimpleSyncManagedBehaviour>> _byPlayer)
        {
            // These events go only to behaviours with the callbacks interface; OnGameStarted needs
            // no such check here because OnSyncedStart makes it itself.
            ForEach(_general, _byPlayer, _mb => { if (_mb.m_Callbacks != null) { _mb.m_Callbacks.OnGamePaused(); } });
        }

        public static void OnGameUnPaused(List<SimpleSyncManagedBehaviour> _general, Dictionary<byte, List<SimpleSyncManagedBehaviour>> _byPlayer)
        {
            ForEach(_general, _byPlayer, _mb => { if (_mb.m_Callbacks != null) { _mb.m_Callbacks.OnGameUnPaused(); } });
        }

        public static void OnGameEnded(List<SimpleSyncManagedBehaviour> _general, Dictionary<byte, List<SimpleSyncManagedBehaviour>> _byPlayer)
        {
            ForEach(_general, _byPlayer, _mb => { if (_mb.m_Callbacks != null) { _mb.m_Callbacks.OnGameEnded(); } });
        }

        public static void OnPlayerDisconnection(List<SimpleSyncManagedBehaviour> _general, Dictionary<byte, List<SimpleSyncManagedBehaviour>> _byPlayer, byte _playerId)
        {
            ForEach(_general, _byPlayer, _mb => { if (_mb.m_Callbacks != null) { _mb.m_Callbacks.OnPlayerDisconnection(_playerId); } });
        }

        static void ForEach(List<SimpleSyncManagedBehaviour> _general, Dictionary<byte, List<SimpleSyncManagedBehaviour>> _byPlayer, System.Action<SimpleSyncManagedBehaviour> _call)
        {
            for (int i = 0; i < _general.Count; ++i)
            {
                if (_general[i] != null && !_general[i].m_Disabled) { _call(_general[i]); }
            }
            // A null per-player map reaches only the general behaviours, while _general itself
            // must be non-null.
            if (_byPlayer == null) { return; }
            foreach (var _list in _byPlayer.Values)
            {
                for (int i = 0; i < _list.Count; ++i)
                {
                    if (_list[i] != null && !_list[i].m_Disabled) { _call(_list[i]); }
                }
            }
        }
    }
}
