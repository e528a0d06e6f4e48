/*
 * Stores format-agnostic dictionary data directly in a Json.NET JObject: strings, booleans and
 * JSON nulls are plain properties, lists are bare arrays, and nested objects, dictionaries and
 * default-serialized values are wrapped as {"$type": marker, "$data": payload}. Every Write method
 * first removes the existing key, so rewriting a key replaces it. Read methods and GetValueType
 * rely on these wrappers, and child dictionaries are created around sub-objects with the same
 * JsonSerializer, so nested default-serialized values use the same settings.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Framework.Json
{
	/// <summary>
	/// JSON.NET-backed <see cref="IMutableFormattingDictionary"/> implementation.
	/// </summary>
	internal class JObjectFormattingDictionary : IMutableFormattingDictionary
	{
		private JObject jobject;

		/// <summary>
		/// Used both to turn arbitrary values into tokens on write and back into objects on read;
		/// passed on to every child dictionary.
		/// </summary>
		private JsonSerializer serializer;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:ElbeRix.Framework.Json.JObjectFormattingDictionary"/> class.
		/// </summary>
		/// <param name="jobject">The JObject.</param>
		public JObjectFormattingDictionary(JObject jobject, JsonSerializer serializer)
		{
			this.jobject = jobject;
			this.serializer = serializer;
		}

		/// <summary>
		/// Gets the underlying <see cref="JObject"/>.
		/// </summary>
		/// <value>The JObject.</value>
		public JObject JObject { get { return jobject; } }

		public void WriteString(string key, string value)
		{
			// JObject.Add rejects a name that already exists, so the old property is removed
			// first.
			Clear(key);

			jobject.Add(key, new JValue(value));
		}

		public void WriteBoolean(string key, bool value)
		{
			Clear(key);

			jobject.Add(key, new JValue(value));
		}

		public void WriteDefaultSerializedObject(string key, object value)
		{
			Clear(key);

			// A null value leaves the key absent instead of writing a JSON null.
			if (value == null)
				return;

			// Serializing into a JTokenWriter builds the token tree directly, which is then stored
			// under "$data" without a text round trip.
			var tokenWriter = new JTokenWriter();
			
			serializer.Serialize(tokenWriter, value);
			
			tokenWriter.Flush();

			jobject.Add(key, new JObject(new JProperty("$type", new JValue("defaultSerializedObject")),
						new JProperty("$data", tokenWriter.Token)));

			tokenWriter.Close();
		}

		public void WriteDictionary(string key, IDictionary<string, IFormattingDictionary> value)
		{
			Clear(key);

			// Every value must be a JObjectFormattingDictionary; the casts fail for any other
			// implementation.
			jobject.Add(key, new JObject( new JProperty("$type", new JValue("dictionary")),
										new JProperty("$data", new JObject(from p in value
												select new JProperty(p.Key, ((JObjectFormattingDictionary)p.Value).jobject)))));
		}

		public void WriteList(string key, IEnumerable<IFormattingDictionary> value)
		{
			Clear(key);

			// Lists have no "$type" wrapper; GetValueType recognises them by the Array token type
			// alone.
			jobject.Add(key, new JArray((from d in value
										select ((JObjectFormattingDictionary)d).jobject).ToArray()));
		}

		public string PackedTypeName
		{
			get
			{
				return jobject["$packedType"].Value<string>();
			}
		}

		public string UnpackedTypeName
		{
			get
			{
				return jobject["$unpackedType"].Value<string>();
			}
		}

		public IEnumerable<string> Keys
		{
			get
			{
				return from p in jobject.Properties()
						select p.Name;
			}
		}

		public FormattingDictionaryValueType GetValueType(string key)
		{
			var prop = jobject.Property(key);

			// Arrays are tested first; an object is then classified by its "$type" marker, e.g.
			// {"$type":"dictionary","$data":{...}} yields Dictionary. Other token types such as
			// numbers throw.
			if (prop.Value.Type == JTokenType.Array)
				return FormattingDictionaryValueType.List;

			if ((prop.Value.Type == JTokenType.Object) && ((((JObject)(prop.Value))["$type"]).Value<string>() == "defaultSerializedObject"))
				return FormattingDictionaryValueType.DefaultSerializedObject;

			if ((prop.Value.Type == JTokenType.Object) && ((((JObject)(prop.Value))["$type"]).Value<string>() == "dictionary"))
				return FormattingDictionaryValueType.Dictionary;

			if ((prop.Value.Type == JTokenType.Object) && ((((JObject)(prop.Value))["$type"]).Value<string>() == "object"))
				return FormattingDictionaryValueType.Object;

			if (prop.Value.Type == JTokenType.Boolean)
				return FormattingDictionaryValueType.Boolean;

			if (prop.Value.Type == JTokenType.String)
				return FormattingDictionaryValueType.String;

			if (prop.Value.Type == JTokenType.Null)
				return FormattingDictionaryValueType.Null;

			throw new NotImplementedException("Unrecognized JSON token.");
		}

		public string ReadString(string key)
		{
			return jobject[key].Value<string>();
		}

		public bool ReadBoolean(string key)
		{
			return jobject[key].Value<bool>();
		}

		public object ReadDefaultSerializedObject(string key)
		{
			// The payload is written back to compact text and parsed with the shared serializer,
			// whose settings decide the resulting type.
			var data = jobject[key].Value<JObject>()["$data"].ToString(Formatting.None);

			return serializer.Deserialize<object>(new JsonTextReader(new StringReader(data)));
		}

		public IEnumerable<IFormattingDictionary> ReadList(string key)
		{
			// Each array element must be a JSON object; the wrappers share this serializer.
			return (from t in (JArray)jobject[key]
					select new JObjectFormattingDictionary((JObject)t, serializer)).Cast<IFormattingDictionary>();
		}

		public Dictionary<string, IFormattingDictionary> ReadDictionary(string key)
		{
			return jobject[key].Value<JObject>()["$data"].Value<JObject>().Properties().ToDictionary(p => p.Name, p => (IFormattingDictionary)new JObjectFormattingDictionary((JObject)p.Value, serializer));
		}

		void Clear(string key)
		{
			var existingProp = jobject.Property(key);

			if (existingProp != null)
				existingProp.Remove();
		}


		public void WriteParent(IFormattingDictionary parent)
		{
			Clear("$parent");

			// The parent's JObject is embedded under "$parent"; HasParent tests only that this
			// property exists.
			jobject.Add("$parent", ((JObjectFormattingDictionary)parent).jobject);
		}

		public bool HasParent
		{
			get
			{
				return jobject.Property("$parent") != null;
			}
		}

		public IFormattingDictionary ReadParent()
		{
			return new JObjectFormattingDictionary((JObject)jobject["$parent"], serializer);
		}


		public void WriteObject(string key, IFormattingDictionary obj)
		{
			Clear(key);

			jobject.Add(key, new JObject(new JProperty("$type", new JValue("object")),
										new JProperty("$data", ((JObjectFormattingDictionary)obj).jobject)));
		}

		public IFormattingDictionary ReadObject(string key)
		{
			return new JObjectFormattingDictionary(jobject[key].Value<JObject>()["$data"].Value<JObject>(), serializer);
		}
	}
}
