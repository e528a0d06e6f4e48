using System.IO;
using Newtonsoft.Json;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Framework.Json
{
	/// <summary>
	/// Provides JSON serialization/deserialization by using JSON.NET library.
	/// </summary>
	public class JsonDotNetSerializer : ISerializer
	{
		/// <summary>
		/// Serializes the specified object into the specified <see cref="T:System.IO.TextWriter"/> by using JSON.NET.
		/// </summary>
		/// <param name="obj">The object to serialize.</param>
		/// <param name="writer">The <see cref="T:System.IO.TextWriter"/> to write the serialized object to.</param>
		public void Serialize(object obj, TextWriter writer)
		{
			// Flushed but not closed, so the caller keeps ownership of writer.
			var jsonWriter = new JsonTextWriter(writer);

			serializer.Serialize(jsonWriter, obj);

			jsonWriter.Flush();
		}

		/// <summary>
		/// Deserializes an object of the specified type from the specified <see cref="T:System.IO.TextReader"/>.
		/// </summary>
		/// <typeparam name="T">The type of object to deserialize.</typeparam>
		/// <param name="reader">The <see cref="T:System.IO.TextReader"/> to read the object from.</param>
		/// <returns>The deserialized object.</returns>
		public T Deserialize<T>(TextReader reader)
		{
			// Reads the whole input into memory before parsing, which leaves reader at its end.
			var input = reader.ReadToEnd();

			return serializer.Deserialize<T>(new JsonTextReader(new StringReader(input)));
		}

		/// <summary>
		/// The underlying <see cref="JsonSerializer"/>.
		/// </summary>
		protected readonly JsonSerializer serializer = new JsonSerializer();
	}

	/// <summary>
	/// Provides JSON serialization/deserialization by using JSON.NET library.
	/// Uses the $type element to indicate the type of the serialized object as opposed to the class name (default).
	/// </summary>
	public class JsonDotNetSerializerWithObjectTypeNameHandling
				: JsonDotNetSerializer, ISerializerWithObjectTypeNameHandling
	{
		/// <summary>
		/// Objects makes "$type" be written for every object, and read back for every object that
		/// carries it.
		/// </summary>
		public JsonDotNetSerializerWithObjectTypeNameHandling()
		{
			serializer.TypeNameHandling = TypeNameHandling.Objects;
		}
	}
}
