/*
 * Converts protobuf-net messages to and from in-memory streams.
 */
using System.IO;
using ProtoBuf;
using ProtoBuf.Meta;

using UnityEngine;

 public class ProtobufUtility
{
    public static MemoryStream Serialize(IExtensible msg)
    {
        MemoryStream ms = new MemoryStream();
        // Writing leaves the stream positioned at its end; rewind before reading it back.
        Serializer.Serialize(ms, msg);
        ms.Position = 0;
        return ms;
    }

    public static object Deserialize<T>(MemoryStream message)
    {
        try
        {
            return Serializer.Deserialize<T>(message);
        }
        catch (UnityException exp)
        {
            Debug.Log(exp.Message);
            return null;
        }
    }
}
