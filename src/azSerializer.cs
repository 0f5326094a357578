/*
 * Turns any BinaryFormatter-serializable object into Base64 text, and turns that text back into an
 * object, so objects can be stored where only strings fit.
 */
using UnityEngine;
using System.IO;
using System;
using System.Runtime.Serialization.Formatters.Binary;


//
//	このやり方はバイナリにして返しているのでもしかしたら全環境で動かない
//
public class azSerializer : MonoBehaviour
{
    public static string Serialize<T>(T serializableObject)
    {
        MemoryStream memoryStream = new MemoryStream();
        BinaryFormatter bf = new BinaryFormatter();
        bf.Serialize(memoryStream, serializableObject);
        // ToArray copies the whole written buffer, whatever the stream position.
        return Convert.ToBase64String(memoryStream.ToArray());
    }

    public static T Deserialize<T>(string serializedData)
    {
        BinaryFormatter bf = new BinaryFormatter();

        MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(serializedData));

        // The cast throws if the stored object is not a T.
        return (T)bf.Deserialize(memoryStream);
    }
}
