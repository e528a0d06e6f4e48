using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace ElbeRix.Common
{

	public static class DeepClone
	{
		/// <summary>
		/// Creates a deep clone of any serializable object.
		/// </summary>
		/// <typeparam name="T">Type of the object.</typeparam>
		/// <param name="source">Object to copy.</param>
		/// <returns>A deep copy of the object.</returns>
		/// <exception cref="ArgumentException">Type must be serializable.</exception>
		public static T Clone<T>(this T source)
		{
			// The check uses the compile-time T. Every object in the graph must also be
			// serializable, or Serialize throws.
			if (!typeof(T).IsSerializable)
			{
				throw new ArgumentException("The type must be serializable.", "source");
			}
			// Don't serialize a null object, simply return the default for that object
			if (ReferenceEquals(source, null)) return default(T);

			IFormatter formatter = new BinaryFormatter();
			Stream stream = new MemoryStream();
			using (stream)
			{
				formatter.Serialize(stream, source);
				// Rewinds so that Deserialize reads from the start of what was just written.
				stream.Seek(0, SeekOrigin.Begin);
				return (T)formatter.Deserialize(stream);
			}
		}
	}
}
