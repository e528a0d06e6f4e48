/*
 * Converts objects to text through a TextWriter and back through a TextReader.
 */
using System.IO;

namespace ElbeRix.Framework.Serialization {
	public interface ISerializer {
		void Serialize(object obj, TextWriter writer);
		T Deserialize<T>(TextReader reader);
	}
}
