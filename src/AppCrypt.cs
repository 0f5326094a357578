/*
 * Gives an MD5 digest as lowercase hex and a reversible encoding for locally saved text, in which
 * the UTF-8 bytes are XORed with a repeating key and then Base64-encoded.
 */
using System;
using System.Text;

//--------------------------------------------------------------------------------
//	ローカル保存用の暗号化
//--------------------------------------------------------------------------------
public static class AppCrypt
{
	//	XORのキー
	private static readonly byte[] cPrefsKey = Encoding.UTF8.GetBytes( "AppCrypt_Prefs" );

	//	MD5ハッシュ (小文字16進)
	public static string GetMd5Hash( string text )
	{
		byte[] hash = System.Security.Cryptography.MD5.HashData( Encoding.UTF8.GetBytes( text ) );
		return( Convert.ToHexString( hash ).ToLowerInvariant() );
	}

	//	UTF-8をキーでXORしてBase64に
	public static string EncryptPrefs( string text )
	{
		return( Convert.ToBase64String( Xor( Encoding.UTF8.GetBytes( text ) ) ) );
	}
	//	EncryptPrefsの逆
	public static string DecryptPrefs( string text )
	{
		// Text that is not valid Base64 makes Convert.FromBase64String throw a FormatException.
		return( Encoding.UTF8.GetString( Xor( Convert.FromBase64String( text ) ) ) );
	}

	private static byte[] Xor( byte[] data )
	{
		for( int i = 0; i < data.Length; i++ )
		{
			// The key repeats every key-length bytes, and XORing twice restores the bytes, which
			// is how DecryptPrefs undoes EncryptPrefs; the array is changed in place.
			data[i] ^= cPrefsKey[ i % cPrefsKey.Length ];
		}
		return( data );
	}
}
