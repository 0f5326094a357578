/*
 * Packs a player's id, tick and checksum string into a compact byte array for sending, and unpacks
 * it again. The layout is one id byte, then a four-byte tick in BitConverter's machine byte order,
 * then the checksum's ASCII bytes.
 */
using System;
using System.Collections.Generic;

namespace SimpleSync
{
    public class SyncedInfo
    {
        const int CHECKSUM_LENGTH = 32;
        
        public byte m_PlayerId;
        public int m_Tick;
        public string m_Checksum;

        public SyncedInfo() { }
        public SyncedInfo(byte _playerId, int _tick, string _checksum)
        {
            m_PlayerId = _playerId;
            m_Tick= _tick;
            m_Checksum = _checksum;
        }

        public static byte[] Encode(SyncedInfo _info)
        {
            List<byte> bytes = new List<byte>();

            bytes.Add(_info.m_PlayerId);

            // With a null checksum the tick is not written either, and Decode then returns tick 0
            // and a null checksum.
            if (_info.m_Checksum != null)
            {
                bytes.AddRange(BitConverter.GetBytes(_info.m_Tick));
                bytes.AddRange(System.Text.Encoding.ASCII.GetBytes(_info.m_Checksum));
            }

            return bytes.ToArray();
        }
        public static SyncedInfo Decode(byte[] _infoBytes)
        {
            SyncedInfo result = new SyncedInfo();

            int i = 0;
            result.m_PlayerId = _infoBytes[i++];

            if (i < _infoBytes.Length)
            {
                result.m_Tick = BitConverter.ToInt32(_infoBytes, i);
                i += 4;

                if (i < _infoBytes.Length)
                {
                    // Exactly 32 characters are read, so a full message is 1 + 4 + 32 = 37 bytes;
                    // the 32-character hex string from ssUtils.GetMd5Sum fits this length.
                    result.m_Checksum = System.Text.Encoding.ASCII.GetString(_infoBytes, i, CHECKSUM_LENGTH);
                }
                else
                {
                    result.m_Checksum = "";
                }
            }

            return result;
        }
    }
}
