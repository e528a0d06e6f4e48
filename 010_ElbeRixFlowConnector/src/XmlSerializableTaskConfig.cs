/*
 * Base for task configurations read from and written to XElement. ReadXElement first removes text
 * nodes that are blank apart from line breaks, then passes the element to the subclass's
 * ReadXElementImpl. WriteXElement serializes the instance into a new document and returns its
 * root.
 */
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework.Util;


namespace ElbeRix.Flow.Connector
{
	public abstract class XmlSerializableTaskConfig : IXmlSerializable
	{
		public void ReadXElement(XElement element)
		{
			if (element == null)
			{
				return;
			}

			// Value joins the text of all descendants, so one check covers the whole subtree.
			if (ContainsEscapeSequences(element.Value))
			{
				// The nodes are copied to a list first, so removing a text node does not disturb
				// the walk.
				RemoveEscapeSequences(element.Nodes().ToList());
			}

			ReadXElementImpl(element);
		}

		protected abstract void ReadXElementImpl(XElement element);

		public XElement WriteXElement()
		{
			var document = new XDocument();
			using (XmlWriter xw = document.CreateWriter())
			{
				var x = new XmlSerializer(GetType());
				// Because the class implements IXmlSerializable, the serializer calls the
				// subclass's WriteXml inside the root element it creates.
				x.Serialize(xw, this);
			}
			return document.Root;
		}

		private static IEnumerable<string> EscapeSequences
		{
			// A new list is built on each access.
			get { return new List<string>() { "\r", "\n" }; }
		}

		private static void RemoveEscapeSequences(IReadOnlyList<XNode> nodes)
		{
			for (var idx = 0; idx < nodes.Count(); idx++)
			{
				var element = nodes[idx] as XElement;
				if (element != null)
				{
					RemoveEscapeSequences(element.Nodes().ToList());
					// Child elements are walked recursively and are never removed themselves.
					continue;
				}
				var text = nodes[idx] as XText;
				if (text != null && ContainsEscapeSequences(text.Value))
				{
					RemoveEscapeSequences(text);
				}
			}
		}

		private static bool ContainsEscapeSequences(string value)
		{
			return EscapeSequences.Any(value.Contains);
		}

		private static void RemoveEscapeSequences(XText xText)
		{
			var withOutEscapeSequences = string.Empty;
			EscapeSequences.ForEach(s =>
			{
				withOutEscapeSequences = xText.Value.Replace(s, string.Empty);
			});

			// Only a node that is blank apart from line breaks is removed, for example a text node
			// holding just a line break and spaces. A node with other text keeps its value
			// unchanged.
			if (string.IsNullOrWhiteSpace(withOutEscapeSequences))
			{
				xText.Remove();
			}
		}

		public abstract XmlSchema GetSchema();

		public abstract void ReadXml(XmlReader reader);

		public abstract void WriteXml(XmlWriter writer);
	}

}
