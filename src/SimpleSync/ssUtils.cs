/*
 * Small static helpers for the sync code. They cover reflection over a type's instance fields and
 * properties, appending integers and floats to a byte list, hashing a string to an MD5 hex digest,
 * and ordering Photon players by ID.
 */
using System.Text;
using System.Collections;
using System.Reflection;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace SimpleSync
{
	public class ssUtils
	{
		public static List<MemberInfo> GetMembersInfo(System.Type _type)
		{
			// Both public and non-public instance members are returned, fields first, then
			// properties.
			BindingFlags flags = BindingFlags.Instance | BindingFlags.FlattenHierarchy | BindingFlags.NonPublic | BindingFlags.Public;
			
			List<MemberInfo> result = new List<MemberInfo>();
			
			FieldInfo[] fields_info = _type.GetFields( flags );
			result.AddRange( fields_info );
			
			PropertyInfo[] properties_info = _type.GetProperties( flags );
			result.AddRange( properties_info );
			
			return result;
		}

		public static void GetBytes( int _value, List<byte> _bytes )
		{
			// Shifting out the low byte first gives little-endian order on any platform; for
			// example 0x01020304 becomes 04 03 02 01.
			_bytes.Add((byte)((_value) >>  0));
			_bytes.Add((byte)((_value) >>  8));
			_bytes.Add((byte)((_value) >> 16));
			_bytes.Add((byte)((_value) >> 24));
		}

		public static void GetBytes( long _value, List<byte> _bytes )
		{
			_bytes.Add((byte)((_value) >>  0));
			_bytes.Add((byte)((_value) >>  8));
			_bytes.Add((byte)((_value) >> 16));
			_bytes.Add((byte)((_value) >> 24));
			_bytes.Add((byte)((_value) >> 32));
			_bytes.Add((byte)((_value) >> 40));
			_bytes.Add((byte)((_value) >> 48));
			_bytes.Add((byte)((_value) >> 56));
		}

		public static string GetMd5Sum( string _str) {
			System.Text.Encoder enc = System.Text.Encoding.Unicode.GetEncoder();
			byte[] unicodeText = new byte[_str.Length * 2];
			// Encoding.Unicode is UTF-16 little-endian at two bytes per char, so the hash is taken
			// over that byte form of the string.
			enc.GetBytes( _str.ToCharArray(), 0, _str.Length, unicodeText, 0, true);

			// create md5 instance from the cryptography namespace
			System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
			byte[] result = md5.ComputeHash(unicodeText);

			System.Text.StringBuilder sBuilder = new System.Text.StringBuilder();

			// Loop through each byte of the hashed data 
			// and format each one as a hexadecimal string.
			for (int i = 0; i < result.Length; i++)
			{
			    // X2 gives two uppercase hex digits per byte, so the 16-byte MD5 hash becomes a
			    // 32-character string.
			    sBuilder.Append( result[i].ToString("X2") );
			}

			// Return the hexadecimal string.
			return sBuilder.ToString();
		}

		public static void GetBytes( float _value, List<byte> _bytes )
		{
			// Unlike the integer overloads, this keeps BitConverter's machine byte order.
			byte[] floatBytes = System.BitConverter.GetBytes(_value);
			_bytes.Add(floatBytes[0]);
			_bytes.Add(floatBytes[1]);
			_bytes.Add(floatBytes[2]);
			_bytes.Add(floatBytes[3]);
		}

        public class PlayerComparer : Comparer<PhotonPlayer>
        {
            public override int Compare(PhotonPlayer _x, PhotonPlayer _y)
            {
                // Subtracting IDs sorts players by ascending ID.
                return _x.ID - _y.ID;
            }
        }

        public static PlayerComparer m_PlayerComparer = new PlayerComparer();
    }
}
