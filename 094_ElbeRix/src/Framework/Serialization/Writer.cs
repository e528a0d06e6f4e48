using System.IO;

namespace ElbeRix.Framework.Serialization
{
	/// <summary>
	/// Provides a way of serializing <see cref="IFormattingDictionary"/> options.
	/// </summary>
	public abstract class Writer
	{
		/// <summary>
		/// Deserializes an object of the specified type from the specified <see cref="TextReader"/>.
		/// </summary>
		/// <typeparam name="T">The type.</typeparam>
		/// <param name="reader">The <see cref="TextReader"/>.</param>
		/// <returns>The object deserialized.</returns>
		public abstract T FastRead<T>(TextReader reader);

		/// <summary>
		/// Serializes the specified object into the specified <see cref="TextWriter"/>.
		/// </summary>
		/// <typeparam name="T">The type.</typeparam>
		/// <param name="obj">The object.</param>
		/// <param name="writer">The <see cref="TextWriter"/>.</param>
		public abstract void FastWrite<T>(T obj, TextWriter writer);

        /// <summary>
        /// Creates the formatting dictionary.
        /// </summary>
        /// <param name="unpackedTypeName">Name of the unpacked type.</param>
        /// <param name="packedTypeName">Name of the packed type.</param>
        /// <returns>A dictionary that supports the write operations.</returns>
        public abstract IMutableFormattingDictionary CreateFormattingDictionary( string unpackedTypeName, string packedTypeName );

		/// <summary>
		/// Serializes the specified <see cref="IFormattingDictionary"/> to its string representation.
		/// specific to an inheriting implementation.
		/// </summary>
		/// <param name="dictionary">The <see cref="IFormattingDictionary"/> to serialize.</param>
		/// <returns>The string representation of the specified <see cref="IFormattingDictionary"/>.</returns>
		public abstract string Write(IFormattingDictionary dictionary);

		/// <summary>
		/// Deserializes an <see cref="IFormattingDictionary"/> from the specified <see cref="TextReader"/>.
		/// </summary>
		/// <param name="reader">The <see cref="TextReader"/>.</param>
		/// <returns>The <see cref="IFormattingDictionary"/> deserialized.</returns>
		public abstract IFormattingDictionary Read(TextReader reader);

        /// <summary>
        /// Serializes specified <see cref="IFormattingDictionary"/> into specified <see cref="TextWriter"/>.
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        /// <param name="writer">The writer.</param>
        public abstract void WriteStream(IFormattingDictionary dictionary, TextWriter writer);
	}
}
