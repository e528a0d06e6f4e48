/*
 * Supplies two path helpers and a generic XML serialization helper that caches one XmlSerializer
 * per type argument T. The serializer is built lazily on the first access to Serializer, and every
 * Serialize and Deserialize overload goes through that cached instance.
 */
using System;
using System.Text;
using System.Reflection;
using System.IO;
using System.Xml.Serialization;

namespace ElbeRix.Framework.DotNet
{
    public static class Paths
    {
        public static string ApplicationDataPath
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            }
        }

        public static string ExecutablePath
        {
            get
            {
                // Location of the entry assembly, which is the full file path of the started
                // program rather than its folder.
                return Assembly.GetEntryAssembly().Location;
            }
        }
       
    }

    /// <summary>
    /// Because the class is static and generic, each closed type such as
    /// XmlSerializerFactory&lt;Foo&gt; holds its own serializer field.
    /// </summary>
    public static class XmlSerializerFactory<T>
    {
        private static XmlSerializer serializer;

        public static XmlSerializer Serializer
        {
            get
            {
                if (serializer == null)
                {
                    return serializer = new XmlSerializer(typeof(T));
                }
                else
                {
                    return serializer;
                }
            }
        }

        public static void Serialize(Stream stream, T o) 
        {
            Serializer.Serialize(stream, o);
        }

        /// <summary>
        /// Unlike the other Deserialize overloads this returns Object, so callers cast the result
        /// to T themselves.
        /// </summary>
        public static Object Deserialize(Stream stream) 
        {
            return Serializer.Deserialize(stream);
        }

        public static void Serialize(TextWriter writer, T o)
        {
            Serializer.Serialize(writer, o);
        }

        public static T Deserialize(TextReader reader)
        {
            return (T)Serializer.Deserialize(reader);
        }

        /// <summary>
        /// A StringWriter reports UTF-16, so the XML declaration in the returned string names
        /// utf-16 as its encoding.
        /// </summary>
        public static string SerializeToString(T o)
        {
            StringBuilder sb = new StringBuilder();
            StringWriter  sw = new StringWriter (sb);

            Serializer.Serialize(sw, o);

            return sb.ToString();
        }

        public static void Serialize(System.Xml.XmlWriter writer, T o)
        {
            Serializer.Serialize(writer, o);
        }

        public static T Deserialize(System.Xml.XmlReader reader)
        {
            return (T)Serializer.Deserialize(reader);
        }

    }
}
