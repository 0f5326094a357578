/*
 * Wraps the Photon load-balancing peer behind ICommunicator, so the sync code can send and receive
 * events whether or not it is connected. The constructor decides once whether to go online. Unless
 * the client is both connected and in a room, it works offline: round-trip and resend counts
 * report 0, and each raised event goes straight back to the single stored listener with sender 0.
 */
using ExitGames.Client.Photon;
using UnityEngine;

namespace SimpleSync
{
    public class SimpleSyncCommunicator : ICommunicator
    {
        private LoadBalancingPeer m_LoadBalancingPeer;
        internal SimpleSyncCommunicator()
        {

            if (PhotonNetwork.connected && PhotonNetwork.inRoom)
            {
                m_LoadBalancingPeer = PhotonNetwork.networkingPeer;
            }else
            {
                Debug.LogWarning("ネットワークかルームに接続していません。オフラインモードで起動します。");
                m_Online = false;
            }
        }

        // オンラインかどうか
        private bool m_Online = true;
        public bool IsOnline()
        {
            return m_Online;
        }

        public int RoundTripTime()
        {
            return m_Online ? m_LoadBalancingPeer.RoundTripTime : 0;
        }

        public int CommandRepeatedCount()
        {
            return m_Online ? m_LoadBalancingPeer.ResentReliableCommands : 0;
        }

        public void OpRaiseEvent(byte _eventCode, object _message, bool _reliable, int[] _toPlayers)
        {
            if (m_Online)
            {
                // Online sends are dropped silently unless the peer is fully connected.
                if (m_LoadBalancingPeer.PeerState != PeerStateValue.Connected)
                    return;

                RaiseEventOptions opt = new RaiseEventOptions();
                opt.TargetActors = _toPlayers;
                m_LoadBalancingPeer.OpRaiseEvent(_eventCode, _message, _reliable, opt);
            }else {
                if (m_OnEventReceived != null){
                    m_OnEventReceived.Invoke( _eventCode, _message, 0 );
                }
            }
        }

        static private PhotonNetwork.EventCallback m_LastEventCallback = null;
        private OnEventReceived m_OnEventReceived = null;
        public void AddEventListener(OnEventReceived _onEventReceived)
        {
            if (m_Online)
            {
                // The previous handler is static and shared by every instance, so removing it
                // first keeps one Photon event subscription alive; each call replaces the listener
                // instead of adding another.
                if (m_LastEventCallback != null)
                    PhotonNetwork.OnEventCall -= m_LastEventCallback;

                m_LastEventCallback = (byte eventCode, object content, int senderId) =>
                {
                    _onEventReceived(eventCode, content, senderId);
                };
                PhotonNetwork.OnEventCall += m_LastEventCallback;
            }else {
                m_OnEventReceived = _onEventReceived;
            }
        }
    }
}
