/*
 * Describes a named custom property of type String or Table, with its table column names, and
 * converts it to and from a customProperty XML element. The XElement constructor and AsXElement
 * read and write the same shape, so a change to one needs the same change to the other. The
 * separate Value slot holds a parsed value, and GetValue decides which kind it is.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json;

namespace ElbeRix.Flow.Common
{
	public class CustomProperty
	{
		public enum CustomPropertyType
		{
			String,
			Table
		}
		public const string ELEMENT_NAME = "customProperty";

		private const string NAME_ATTRIBUTE = "name";
		private const string TYPE_ATTRIBUTE = "type";
		private const string COLUMNS_ELEMENT = "columns";
		private const string COLUMN_ELEMENT = "column";
		private const string COLUMN_NAME_ATTRIBUTE = "name";

		/// <summary>
		/// The parameterless constructor does not call this, so an object built with it starts with
		/// a null Columns list.
		/// </summary>
		private void Initialize(string name, CustomPropertyType type)
		{
			Name = name;
			Type = type;
			Columns = new List<string>();
		}

		public CustomProperty()
		{
		}

		public CustomProperty(string name, CustomPropertyType type)
		{
			Initialize(name, type);
		}

		public CustomProperty(XElement el)
		{
			var nameAttribute = el.Attribute(NAME_ATTRIBUTE);
			if (nameAttribute == null)
			{
				throw new Exception(string.Format("Custom property XML is missing '{0}' attribute", NAME_ATTRIBUTE));
			}

			var typeAttribute = el.Attribute(TYPE_ATTRIBUTE);
			if (typeAttribute == null)
			{
				throw new Exception(string.Format("Custom property XML is missing '{0}' attribute", TYPE_ATTRIBUTE));
			}

			// Enum.Parse is called without ignoreCase, so the type attribute must read exactly
			// String or Table; any other text throws.
			Initialize(nameAttribute.Value, (CustomPropertyType)System.Enum.Parse(typeof(CustomPropertyType), typeAttribute.Value));
			var columns = el.Element(COLUMNS_ELEMENT);
			if (columns != null)
			{
				// Only column children of the columns element are read, and a single column
				// without a name attribute aborts the whole parse.
				foreach (var element in columns.Elements(COLUMN_ELEMENT))
				{
					var nameAttr = element.Attribute(COLUMN_NAME_ATTRIBUTE);
					if (nameAttr == null)
					{
						throw new Exception(string.Format("Custom property table column is missing the '{0}' attribute", COLUMN_NAME_ATTRIBUTE));
					}
					Columns.Add(nameAttr.Value);
				}
			}
		}
		
		public string Name
		{
			get;
			private set;
		}

		public CustomPropertyType Type
		{
			get;
			private set;
		}
		
		public List<string> Columns
		{
			get;
			private set;
		}

		public void AddColumn(string tableColumn)
		{
			Columns.Add(tableColumn);
		}

		[JsonIgnore]
		public XElement AsXElement
		{
			get
			{
				var customPropertyElement = new XElement(
					ELEMENT_NAME,
					new XAttribute(NAME_ATTRIBUTE, Name),
					new XAttribute(TYPE_ATTRIBUTE, Type)
				);

				// The columns element is left out when there are no columns, and the XML
				// constructor reads a missing columns element as an empty list.
				if (Columns.Any())
				{
					customPropertyElement.Add(
						new XElement(COLUMNS_ELEMENT,
							Columns.Select(c => new XElement(COLUMN_ELEMENT, new XAttribute(COLUMN_NAME_ATTRIBUTE, c))))
					);
				}
				return customPropertyElement;
			}
		}
		
		/// <summary>
		/// Unlike the XML constructor, this ignores letter case, so 'table' and 'TABLE' both give
		/// Table.
		/// </summary>
		public static CustomPropertyType DecodeType(string type)
		{
			switch (type.ToUpperInvariant())
			{
				case "TABLE":
					return CustomPropertyType.Table;
				case "STRING":
					return CustomPropertyType.String;
				default:
					throw new System.Exception(string.Format("Unknown custom property type: {0}", type));
			}
		}

		public abstract class CustomPropertyValue
		{
			public static CustomPropertyValue GetValue(string value)
			{
				// Only a leading '[' triggers the JSON attempt, and any deserialization failure
				// keeps the raw text. For example, '[{"a":"1"}]' becomes a one-row table, while
				// '[oops' stays a string.
				if (value.StartsWith("["))
				{
					try
					{
						return new TableValue(JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(value));
					}
					catch
					{
						return new StringValue(value);
					}
				}
				return new StringValue(value);
			}
		}

		public class StringValue : CustomPropertyValue
		{
			public StringValue(string value)
			{
				Value = value;
			}

			public string Value { get; private set; }
		}

		public class TableValue : CustomPropertyValue
		{
			public TableValue(List<Dictionary<string, string>> value)
			{
				Value = value;
			}

			public List<Dictionary<string, string>> Value { get; private set; }
		}

		public CustomPropertyValue Value { get; set; }
	}
}
