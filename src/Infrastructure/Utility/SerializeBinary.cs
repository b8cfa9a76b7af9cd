/*
 * Wraps BinaryFormatter to turn objects into bytes and back, and can pass the bytes through the
 * GZip helpers. Each read path ends in DeSerialize(MemoryStream), which rewinds the stream before
 * reading and closes it afterwards, so callers can hand it a stream just written by Serialize.
 * TrySerialize and TryDeSerialize form a pair: non-serializable objects pass through unchanged,
 * and any byte[] is taken as serialized data.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace TaldeLix.Infrastructure.Utility
{
    /// <summary>
    /// 序列化
    /// </summary>
    public static class SerializeBinary
    {
        /// <summary>
        /// 普通序列化
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static MemoryStream Serialize(object obj)
        {
            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream ms = new MemoryStream(1000);
            // The stream is returned positioned at its end, not rewound; ToArray and DeSerialize
            // do not depend on the position.
            bf.Serialize(ms, obj);
            return ms;
        }

        /// <summary>
        /// 序列化并使用GZip压缩
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static byte[] SerializeAndCompress(object obj)
        {
            using (MemoryStream serms = Serialize(obj))
            {
                return GZip.CompressBytes(serms.ToArray());
            }
        }

        /// <summary>
        /// 序列化并使用GZip压缩，返回内存流
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static MemoryStream SerializeAndCompressToMemoryStream(object obj)
        {
            using (MemoryStream serms = Serialize(obj))
            {
                return GZip.CompressBytesToMemoryStream(serms.ToArray());
            }
        }


        /// <summary>
        /// 解压并反序列化
        /// </summary>
        /// <param name="arr"></param>
        /// <returns></returns>
        public static object DeCompressAndDeSerialize(byte[] arr)
        {
            using (MemoryStream decms = GZip.DecompressBytesToMemoryStream(arr))
            {
                return DeSerialize(decms);
            }
        }

        /// <summary>
        /// 解压内存流并反序列化
        /// </summary>
        /// <param name="ms"></param>
        /// <returns></returns>
        public static object DeCompressAndDeSerialize(MemoryStream ms)
        {
            // The caller's stream is disposed here, even though only its bytes are decompressed.
            using (ms)
            {
                using (MemoryStream decms = GZip.DecompressBytesToMemoryStream(ms.ToArray()))
                {
                    return DeSerialize(decms);
                }
            }
        }

        /// <summary>
        /// 将对象序列化为byte[]，不可序列化的对象原样返回
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static object TrySerialize(object obj)
        {
            // A null obj throws NullReferenceException here. IsSerializable reflects the
            // [Serializable] marking of the runtime type only, so serialization can still fail on
            // a member.
            Type objType = obj.GetType();
            if (objType.IsSerializable == false)
                return obj;

            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream ms = new MemoryStream();
            bf.Serialize(ms, obj);
            byte[] data = ms.ToArray();
            return data;
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static object TryDeSerialize(object data)
        {
            if (data == null)
                return null;
            // Any byte[] is deserialized, so a byte[] that was itself passed through TrySerialize
            // round-trips, while raw bytes that were never serialized are also handed to
            // BinaryFormatter rather than returned as they are.
            if (data is byte[])
            {
                return DeSerialize(new MemoryStream(data as byte[]));
            }

            return data;
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static object DeSerialize(MemoryStream stream)
        {
            // Rewinding lets a stream that was just written be read from its start; closing it
            // means the caller cannot reuse the stream afterwards.
            stream.Position = 0;
            BinaryFormatter serializer = new BinaryFormatter();
            object data = serializer.Deserialize(stream);
            stream.Close();
            return data;
        }

        public static object DeSerialize(byte[] data)
        {
            if (data == null)
                return null;
            return DeSerialize(new MemoryStream(data));
        }

        public static object DeepCopy(object obj)
        {
            if (obj == null)
                return null;

            // The copy is a full serialization round trip, so every object in the graph must be
            // serializable.
            return DeSerialize(SerializeBinary.Serialize(obj));
        }
    }
}
