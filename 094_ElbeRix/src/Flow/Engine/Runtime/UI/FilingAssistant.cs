using System.IO;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
	public class FilingAssistant
	{
		internal FilingAssistant(ITreasurer treasurer)
		{
			Treasurer = treasurer;
		}

		private ITreasurer Treasurer { get; set; }

		/// <summary>
		/// Creates a new file within the underlying Treasurer. Filenames are sanitised automatically.
		/// </summary>
		/// <param name="name">The name of the file to be created.</param>
		/// <param name="writer">The action that writes the content.</param>
		/// <returns>A <see cref="FileReference"/> that represents the file object.</returns>
		public FileReference CreateFile(string name, System.Action<Stream> writer)
		{
			// The content is stored first; the reference only wraps the resulting treasure.
			Treasure treasure = Treasurer.SaveTreasure(writer);

			// This constructor sanitizes the name, as the summary above promises.
			return new FileReference(name, treasure, Treasurer);
		}

		/// <summary>
		/// Removes an original file from the underlying Treasurer.
		/// </summary>
		public void DeleteOriginalFile(string path)
		{
			Treasurer.DeleteOriginalFile(path);
		}
	}
}
