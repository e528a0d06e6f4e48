/*
 * Moves objects to and from XML through XmlSerializer or a type's own IXmlSerializable methods.
 * Strings, streams or in-memory XDocument trees carry the XML. ReadXmlElement works on an
 * XmlReader positioned at an element, as inside a ReadXml implementation.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace ElbeRix.Common
{
	public static class XmlSerializerEx
	{
		public static T XmlSerializeClone<T>(this T source)
			where T : class, IXmlSerializable
		{
			if (source == null) throw new ArgumentNullException("source");
			// The clone is built with the parameterless constructor of the source's runtime type,
			// then filled by ReadXml from the XML that WriteXml produced in an in-memory document.
			var clone = Activator.CreateInstance(source.GetType()) as T;
			var doc = new XDocument();
			using (XmlWriter writer = doc.CreateWriter())
				source.WriteXml(writer);
			using (var reader = doc.CreateReader())
				clone.ReadXml(reader);

			return clone;
		}

		public static XElement WriteAsXElement(IXmlSerializable xmlSerializable)
		{
			var doc = new XDocument();
			using(var writer = doc.CreateWriter())
			{
				var serializer = new XmlSerializer(xmlSerializable.GetType());
				serializer.Serialize(writer, xmlSerializable);
			}

			return doc.Root;
		}

		public static T ReadFromXElement<T>(XElement element)
		{
			try
			{
				var serializer = new XmlSerializer(typeof(T));
				using (var reader = element.CreateReader())
					return (T)serializer.Deserialize(reader);
			}
			catch (Exception ex)
			{
				// Any failure, such as a root element the serializer does not expect, is rethrown
				// as NotSupportedException with the original as the inner exception.
				throw new NotSupportedException(string.Format("Unable to read {0} from XElement", typeof(T).Name), ex);
			}
		}

		public static void ReadXmlElement(this XmlReader reader, string startElementName, Action action)
		{
			// When the reader is not on this start element, nothing is consumed and action is not
			// run.
			if (!reader.IsStartElement(startElementName))
				return;

			// An empty element such as <name/> has no end tag, so the flag is read before
			// ReadStartElement moves past it, and the end read is skipped.
			bool isEmpty = reader.IsEmptyElement;
			reader.ReadStartElement(startElementName);
			if (isEmpty)
				return;
			action();
			reader.ReadEndElement();
		}

		public static string Serialize<T>(T source, XmlWriterSettings settings = null)
		{
			var stringBuffer = new System.Text.StringBuilder();
			using (var txtWriter = XmlWriter.Create(stringBuffer, settings ?? new XmlWriterSettings()))
			{
				var serializer = new XmlSerializer(typeof(T));
				serializer.Serialize(txtWriter, source);
			}

			return stringBuffer.ToString();
		}

		public static void Serialize<T>(T source, Stream target, XmlWriterSettings settings = null)
		{
			// With default settings, disposing the writer does not close target.
			using (var txtWriter = XmlWriter.Create(target, settings ?? new XmlWriterSettings()))
			{
				var serializer = new XmlSerializer(typeof (T));
				serializer.Serialize(txtWriter, source);
			}
		}

		public static T Deserialize<T>(string source)
		{
			// Null or empty text yields default(T) instead of a parse error.
			if (string.IsNullOrEmpty(source)) return default(T);

			using (var txtReader = XmlReader.Create(new StringReader(source)))
			{
				var serializer = new XmlSerializer(typeof(T));
				return (T) (serializer.Deserialize(txtReader));
			}
		}

		public static T Deserialize<T>(Stream source)
		{
			using (var txtReader = XmlReader.Create(source))
			{
				var serializer = new XmlSerializer(typeof (T));
				return (T) (serializer.Deserialize(txtReader));
			}
		}
	}
}
