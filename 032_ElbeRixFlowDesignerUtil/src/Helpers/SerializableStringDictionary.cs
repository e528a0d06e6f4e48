/*
 * Lets a StringDictionary go through XmlSerializer by writing each entry as a Pair element with
 * Name and Value attributes and reading such elements back.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace ElbeRix.Flow.Designer.Util.Helpers
{
	/// <summary>
	/// Serializable version of <see cref="StringDictionary"/>
	/// </summary>
	public class SerializableStringDictionary : StringDictionary, IXmlSerializable
	{
		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			if (reader.IsEmptyElement)
			{
				reader.Read();
				return;
			}
			// The loop stops only at an end element named after the runtime type. Any node visited
			// without a Name attribute, including whitespace the reader reports, throws
			// FormatException.
			while (reader.Read() && (reader.NodeType != XmlNodeType.EndElement ||
									 reader.LocalName != GetType().Name))
			{
				var key = reader["Name"];
				if (key == null)
				{
					throw new FormatException();
				}

				this[key] = reader["Value"];
			}
		}

		public void WriteXml(XmlWriter writer)
		{
			// Keys are written lower-cased, because StringDictionary stores them that way.
			foreach (DictionaryEntry entry in this)
			{
				writer.WriteStartElement("Pair");
				writer.WriteAttributeString("Name", (string)entry.Key);
				writer.WriteAttributeString("Value", (string)entry.Value);
				writer.WriteEndElement();
			}
		}
	}
}
