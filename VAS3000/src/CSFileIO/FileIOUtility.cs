// The maker's CSFileIO library is not in the repository; written from its callers: the pages
// save their [Serializable] covers with it and read them back with BinaryFormatter.
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace CSFileIO
{
    public static class FileIOUtility
    {
        public static void WriteToBinaryFile<T>(string filePath, T objectToWrite, bool append = false)
        {
            using (Stream stream = File.Open(filePath, append ? FileMode.Append : FileMode.Create))
            {
                new BinaryFormatter().Serialize(stream, objectToWrite);
            }
        }

        /// <summary>Answers default(T) (null) when the file cannot be read as a T or holds a type
        /// ConfigFileBinder refuses.</summary>
        public static T ReadFromBinaryFile<T>(string filePath)
        {
            try
            {
                using (Stream stream = File.Open(filePath, FileMode.Open, FileAccess.Read))
                {
                    return (T)new BinaryFormatter { Binder = new ConfigFileBinder() }.Deserialize(stream);
                }
            }
            catch (Exception)
            {
                return default(T);
            }
        }
    }

    /// <summary>
    /// Limits the types a BinaryFormatter may create while reading a settings file to those the
    /// program's own files hold.
    /// </summary>
    public sealed class ConfigFileBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // An unresolvable or disallowed type raises SerializationException. The readers
            // catch it and return null.
            Type type = Type.GetType(typeName + ", " + assemblyName, false);
            if (type == null || !IsAllowed(type))
                throw new SerializationException("Type not allowed: " + typeName);
            return type;
        }

        /// <summary>
        /// Allowed types are any type from the program's assembly (the covers, VersionInformation),
        /// primitives, enums, string, decimal and DateTime. Arrays and System.Collections.Generic
        /// types are allowed only when their element or type arguments are allowed, checked
        /// recursively.
        /// </summary>
        private static bool IsAllowed(Type type)
        {
            if (type.IsArray)
                return IsAllowed(type.GetElementType());
            if (type.Assembly == typeof(VAS3000.Adapter.IOCommon).Assembly)
                return true;
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime))
                return true;
            if (type.IsGenericType && type.Namespace == "System.Collections.Generic")
                return type.GetGenericArguments().All(IsAllowed);
            return false;
        }
    }
}
