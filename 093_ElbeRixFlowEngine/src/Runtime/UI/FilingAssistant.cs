using ElbeRix.Flow.Engine.Runtime.Data;
using System.IO;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.UI {
    /// <summary>
    /// A type used for providing a defined interface used by client code to save a file.
    /// </summary>
    public class FilingAssistant {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="treasurer"></param>
        public FilingAssistant(ITreasurer treasurer) {
            Treasurer = treasurer;
        }

        /// <summary>
        /// A process-local instance of <see cref="ITreasurer"/>. Used to save a <see cref="Stream"/> as <see cref="Treasure"/>.
        /// </summary>
        private ITreasurer Treasurer { get; set; }

        /// <summary>
        /// Creates an instance of <see cref="FileReference"/> by copying a <see cref="Stream"/> to facility-retained
        /// temporary storage via <paramref name="writer"/> and <see cref="Treasurer"/> and returning the resulting
        /// <see cref="Treasure"/> via an instance of <see cref="FileReference"/>.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="writer"></param>
        /// <returns></returns>
        public async Task<FileReference> CreateFile(string name, System.Func<Stream, ValueTask> writer) {
            // The writer receives the stream to fill; the treasure exists only after it finishes,
            // and an exception from it propagates before any FileReference is made.
            Treasure treasure = await Treasurer.SaveTreasure(writer);
            // The same Treasurer is handed on so the reference can reach its treasure later within
            // this process.
            return new FileReference(name, treasure, Treasurer);
        }
    }
}
