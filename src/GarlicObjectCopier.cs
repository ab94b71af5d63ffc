/*
 * Deep-copies an object by serializing it with BinaryFormatter into a memory stream and
 * deserializing the result, as an extension method on any type.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public static class GarlicObjectCopier {
    public static T Clone<T>(this T source) {
        // The check uses the static type T, so a non-serializable T is rejected even when source
        // is null.
        if (!typeof(T).IsSerializable) {
            throw new ArgumentException("The type must be serializable.", "source");
        }

        if (Object.ReferenceEquals(source, null)) {
            return default(T);
        }

        IFormatter formatter = new BinaryFormatter();
        Stream stream = new MemoryStream();
        using (stream) {
            formatter.Serialize(stream, source);
            stream.Seek(0, SeekOrigin.Begin);
            return (T)formatter.Deserialize(stream);
        }
    }
}
