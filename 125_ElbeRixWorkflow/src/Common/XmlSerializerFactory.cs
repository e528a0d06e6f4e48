/*
 * Keeps one XmlSerializer for each type argument T, built lazily on first use. The stream,
 * TextWriter/TextReader and XmlWriter/XmlReader overloads all go through it, so later calls reuse
 * it. Deserialize casts the result back to T.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace ElbeRix.Common
{
    /// <summary>
    /// Статический класс фабрики сериализаторов
    /// </summary>
    public static class XmlSerializerFactory<T>
    {
        /// <summary>
        /// This is a static field of a generic class, so each closed type, such as
        /// XmlSerializerFactory&lt;Credential&gt;, has its own cached instance.
        /// </summary>
        private static XmlSerializer serializer;
        public static XmlSerializer Serializer
        {
            get { return serializer ?? (serializer = new XmlSerializer(typeof(T))); }
        }

        #region Методы

        public static void Serialize(Stream stream, T o)
        {
            Serializer.Serialize(stream, o);
        }

        public static T Deserialize(Stream stream)
        {
            return (T)Serializer.Deserialize(stream);
        }

        public static void Serialize(TextWriter writer, T o)
        {
            Serializer.Serialize(writer, o);
        }

        public static T Deserialize(TextReader reader)
        {
            return (T)Serializer.Deserialize(reader);
        }

        public static void Serialize(XmlWriter writer, T o)
        {
            Serializer.Serialize(writer, o);
        }

        public static T Deserialize(XmlReader reader)
        {
            return (T)Serializer.Deserialize(reader);
        }

        #endregion
    }

}
