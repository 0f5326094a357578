using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Project-wide helpers: hierarchy and UI shortcuts, resource loads, angles and easing curves,
/// arrays, parsing, links and the debug file log.
/// </summary>
public static class Util
{
	/// <summary>
	/// Tolerance of feq.
	/// </summary>
	const float FEQ_EPSILON = 0.0001f;

	/// <summary>
	/// File written by FileLog; null until FileLogInit runs with AppGlobalParam.m_FileLog on.
	/// </summary>
	static string s_FileLogPath = null;

	//=========================================================================
	// GameObject / UI
	//=========================================================================

	/// <summary>
	/// Puts child under parent keeping its local position, rotation and scale, and gives the whole
	/// child tree the parent's layer.
	/// </summary>
	public static void SetParentAndLayer( GameObject child, GameObject parent )
	{
		child.transform.SetParent( parent.transform, false );
		SetLayerRecursively( child, parent.layer );
	}

	public static void SetLayerRecursively( GameObject obj, int layer )
	{
		obj.layer = layer;
		foreach( Transform child in obj.transform )
		{
			SetLayerRecursively( child.gameObject, layer );
		}
	}

	/// <summary>
	/// A copy of obj, or null for null.
	/// </summary>
	public static GameObject CreateInstance( GameObject obj )
	{
		if( obj == null )
		{
			return null;
		}
		return GameObject.Instantiate( obj );
	}

	/// <summary>
	/// The first T on obj itself or below it, inactive ones included (fresh copies of inactive
	/// templates are searched before they are shown); null when there is none. Also callable as
	/// obj.GetComponentFirst&lt;T&gt;().
	/// </summary>
	public static T GetComponentFirst<T>( this GameObject obj ) where T : Component
	{
		return obj.GetComponentInChildren<T>( true );
	}

	/// <summary>
	/// Destroys every child of obj (at the end of the frame); obj itself stays. Null is ignored.
	/// </summary>
	public static void GameObjectChildDestroy( GameObject obj )
	{
		if( obj == null )
		{
			return;
		}
		foreach( Transform child in obj.transform )
		{
			GameObject.Destroy( child.gameObject );
		}
	}

	/// <summary>
	/// The object at path ("a/b") below parent, or null.
	/// </summary>
	public static GameObject FindObject( GameObject parent, string path )
	{
		if( parent == null )
		{
			return null;
		}
		Transform t = parent.transform.Find( path );
		return ( t != null ) ? t.gameObject : null;
	}

	/// <summary>
	/// The first descendant of parent named name, searched depth first; null when there is none.
	/// </summary>
	public static GameObject FindDeep( GameObject parent, string name )
	{
		if( parent == null )
		{
			return null;
		}
		foreach( Transform child in parent.transform )
		{
			if( child.name == name )
			{
				return child.gameObject;
			}
			GameObject found = FindDeep( child.gameObject, name );
			if( found != null )
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// Shows a button as usable (white, takes touches) or not (gray, lets touches through): its
	/// first Image and first Text.
	/// </summary>
	public static void SetBtnEnable( GameObject btn, bool enable )
	{
		Color col = enable ? Color.white : Color.gray;

		Image image = GetComponentFirst<Image>( btn );
		if( image != null )
		{
			image.raycastTarget = enable;
			image.color = col;
		}
		Text text = GetComponentFirst<Text>( btn );
		if( text != null )
		{
			text.color = col;
		}
	}

	/// <summary>
	/// Size in pixels of the sprite's rect, for RectTransform.sizeDelta.
	/// </summary>
	public static Vector2 SpriteToSize( Sprite sprite )
	{
		return new Vector2( sprite.rect.width, sprite.rect.height );
	}

	//=========================================================================
	// Resources
	//=========================================================================

	public static GameObject LoadResources( string path )
	{
		return Resources.Load( path ) as GameObject;
	}

	/// <summary>
	/// A new instance of the prefab at path, or null when there is no such prefab.
	/// </summary>
	public static GameObject CreateResources( string path )
	{
		return CreateInstance( LoadResources( path ) );
	}

	public static Sprite LoadSprite( string path )
	{
		return Resources.Load<Sprite>( path );
	}

	public static Sprite[] LoadSpriteAll( string path )
	{
		return Resources.LoadAll<Sprite>( path );
	}

	public static AudioClip LoadAudioClip( string path )
	{
		return Resources.Load<AudioClip>( path );
	}

	//=========================================================================
	// Numbers, angles, vectors
	//=========================================================================

	/// <summary>
	/// Float equality within a small tolerance.
	/// </summary>
	public static bool feq( float a, float b )
	{
		return Mathf.Abs( a - b ) < FEQ_EPSILON;
	}

	public static int IntTryParseDef( string str, int def )
	{
		int value;
		if( int.TryParse( str, out value ) )
		{
			return value;
		}
		return def;
	}

	/// <summary>
	/// Sine of an angle in degrees.
	/// </summary>
	public static float SinEx( float deg )
	{
		return Mathf.Sin( deg * Mathf.PI / 180.0f );
	}

	/// <summary>
	/// Degrees brought into -180 to 180.
	/// </summary>
	public static float AngleNormalizePi( float deg )
	{
		deg %= 360.0f;
		if( deg > 180.0f ) { deg -= 360.0f; }
		if( deg < -180.0f ) { deg += 360.0f; }
		return deg;
	}

	/// <summary>
	/// The turn from b to a in degrees, within -180 to 180.
	/// </summary>
	public static float AngleSub( float a, float b )
	{
		return AngleNormalizePi( a - b );
	}

	/// <summary>
	/// Direction of v in degrees measured from +Y, positive toward +X (the units' facing).
	/// </summary>
	public static float Vector2Rot( Vector2 v )
	{
		return Mathf.Atan2( v.x, v.y ) * 180.0f / Mathf.PI;
	}

	/// <summary>
	/// Angle in radians of the line from p1 to p2, measured from +X.
	/// </summary>
	public static float Calc2PointAngle( Vector2 p1, Vector2 p2 )
	{
		return Mathf.Atan2( p2.y - p1.y, p2.x - p1.x );
	}

	public static float CalcVec2Length( Vector2 p1, Vector2 p2 )
	{
		return ( p2 - p1 ).magnitude;
	}

	//=========================================================================
	// Easing: t time, b start value, c change, d duration
	//=========================================================================

	public static float easeOutQuad( float t, float b, float c, float d )
	{
		t /= d;
		return -c * t * ( t - 2.0f ) + b;
	}

	public static float easeInOutQuad( float t, float b, float c, float d )
	{
		t /= d / 2.0f;
		if( t < 1.0f ) { return c / 2.0f * t * t + b; }
		t -= 1.0f;
		return -c / 2.0f * ( t * ( t - 2.0f ) - 1.0f ) + b;
	}

	public static float easeOutCubic( float t, float b, float c, float d )
	{
		t = t / d - 1.0f;
		return c * ( t * t * t + 1.0f ) + b;
	}

	public static float easeInOutCubic( float t, float b, float c, float d )
	{
		t /= d / 2.0f;
		if( t < 1.0f ) { return c / 2.0f * t * t * t + b; }
		t -= 2.0f;
		return c / 2.0f * ( t * t * t + 2.0f ) + b;
	}

	public static float easeOutQuart( float t, float b, float c, float d )
	{
		t = t / d - 1.0f;
		return -c * ( t * t * t * t - 1.0f ) + b;
	}

	public static float easeInQuint( float t, float b, float c, float d )
	{
		t /= d;
		return c * t * t * t * t * t + b;
	}

	public static float easeOutSine( float t, float b, float c, float d )
	{
		return c * Mathf.Sin( t / d * ( Mathf.PI / 2.0f ) ) + b;
	}

	public static float easeInOutSine( float t, float b, float c, float d )
	{
		return -c / 2.0f * ( Mathf.Cos( Mathf.PI * t / d ) - 1.0f ) + b;
	}

	public static float easeOutCirc( float t, float b, float c, float d )
	{
		t = t / d - 1.0f;
		return c * Mathf.Sqrt( 1.0f - t * t ) + b;
	}

	/// <summary>
	/// s is the overshoot: larger values swing further past the end before settling.
	/// </summary>
	public static float easeOutBack( float t, float b, float c, float d, float s )
	{
		t = t / d - 1.0f;
		return c * ( t * t * ( ( s + 1.0f ) * t + s ) + 1.0f ) + b;
	}

	//=========================================================================
	// Arrays and objects
	//=========================================================================

	/// <summary>
	/// Appends item to array, growing it by one (a null array becomes a one-element array).
	/// </summary>
	public static void Push<T>( ref T[] array, T item )
	{
		System.Array.Resize( ref array, ( array == null ) ? 1 : array.Length + 1 );
		array[array.Length - 1] = item;
	}

	/// <summary>
	/// A copy of array in random order.
	/// </summary>
	public static T[] Shuffle<T>( T[] array )
	{
		T[] ret = (T[])array.Clone();
		for( int i = ret.Length - 1; i > 0; i-- )
		{
			int j = Random.Range( 0, i + 1 );
			T work = ret[i];
			ret[i] = ret[j];
			ret[j] = work;
		}
		return ret;
	}

	/// <summary>
	/// A full copy of a [Serializable] object graph, private fields included.
	/// </summary>
	public static T DeepCopy<T>( T obj )
	{
		using( MemoryStream stream = new MemoryStream() )
		{
			BinaryFormatter bf = new BinaryFormatter();
			bf.Serialize( stream, obj );
			stream.Position = 0;
			return (T)bf.Deserialize( stream );
		}
	}

	//=========================================================================
	// Outside links
	//=========================================================================

	public static void OpenWeb( string url )
	{
		Application.OpenURL( url );
	}

	/// <summary>
	/// Opens the mail app addressed to address (empty leaves the address for the user).
	/// </summary>
	public static void OpenMail( string address )
	{
		Application.OpenURL( "mailto:" + address );
	}

	//=========================================================================
	// Device checks (only an Android device can be rooted or USB-debugged here)
	//=========================================================================

	public static bool IsRootDevice()
	{
		if( Application.platform != RuntimePlatform.Android )
		{
			return false;
		}
		string[] suPaths = { "/system/bin/su", "/system/xbin/su", "/sbin/su", "/system/app/Superuser.apk" };
		foreach( string path in suPaths )
		{
			if( File.Exists( path ) )
			{
				return true;
			}
		}
		return false;
	}

	public static bool IsUSBDebbuging()
	{
		if( Application.platform != RuntimePlatform.Android )
		{
			return false;
		}
		using( AndroidJavaClass player = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" ) )
		using( AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>( "currentActivity" ) )
		using( AndroidJavaObject resolver = activity.Call<AndroidJavaObject>( "getContentResolver" ) )
		using( AndroidJavaClass settings = new AndroidJavaClass( "android.provider.Settings$Global" ) )
		{
			return settings.CallStatic<int>( "getInt", resolver, "adb_enabled", 0 ) == 1;
		}
	}

	//=========================================================================
	// File log (debug aid, on only with AppGlobalParam.m_FileLog)
	//=========================================================================

	/// <summary>
	/// Starts a new log file under the persistent data folder, dropping the last run's.
	/// </summary>
	public static void FileLogInit()
	{
		if( !AppGlobalParam.m_FileLog )
		{
			return;
		}
		s_FileLogPath = Path.Combine( Application.persistentDataPath, "FileLog.txt" );
		File.WriteAllText( s_FileLogPath, "" );
	}

	/// <summary>
	/// Adds one time-stamped line to the log file.
	/// </summary>
	public static void FileLog( string message )
	{
		if( s_FileLogPath == null )
		{
			return;
		}
		File.AppendAllText( s_FileLogPath, System.DateTime.Now.ToString( "yyyy-MM-dd HH:mm:ss.fff" ) + " " + message + "\n" );
	}
}
