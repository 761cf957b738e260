/*
 * Converts objects to byte arrays and back with BinaryFormatter. Bytes from ObjectToByteArray can
 * be passed to ByteArrayToObject to rebuild an equal object graph, as long as every type in the
 * graph can be serialized.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace SelbeBex.Statics
{
    public static class ClassSerialization
    {
        #region Serialize / Deserialize

        // Convert an object to a byte array
        public static byte[] ObjectToByteArray(Object obj)
        {
            try
            {
                // A null object gives a null array, not serialized bytes.
                if (obj == null)
                {
                    return null;
                }
                BinaryFormatter bf = new BinaryFormatter();
                MemoryStream ms = new MemoryStream();
                bf.Serialize(ms, obj);
                return ms.ToArray();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        // Convert a byte array to an Object
        public static Object ByteArrayToObject(byte[] arrBytes)
        {
            try
            {
                // Unlike ObjectToByteArray, this method does not check for a null array, so
                // reading its Length throws.
                MemoryStream memStream = new MemoryStream();
                BinaryFormatter binForm = new BinaryFormatter();
                memStream.Write(arrBytes, 0, arrBytes.Length);
                // Write leaves the stream position at the end, so the stream is rewound before
                // Deserialize reads from the start.
                memStream.Seek(0, SeekOrigin.Begin);
                Object obj = (Object)binForm.Deserialize(memStream);

                return obj;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
    }
}
