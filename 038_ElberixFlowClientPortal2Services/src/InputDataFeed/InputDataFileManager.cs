/*
 * Locates the input-data folder from settings and lists and reads its files. Names ending in "ptl"
 * are returned in name order, which fixes the order the feed imports them.
 */
using Elberix.Flow.Client.Portal2.Misc;

namespace Elberix.Flow.Client.Portal2.Services.InputDataFeed
{
    public class InputDataFileManager : IInputDataFileManager
    {
        private readonly ISettings settings;

        public InputDataFileManager(ISettings settings)
        {
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
        }

        public bool InputDataFolderExists()
        {
            return !string.IsNullOrEmpty(settings.InputDataFolder) && Directory.Exists(settings.InputDataFolder);
        }

        public IEnumerable<FileInfo> GetAllFiles()
        {
            // Only the folder's top level is searched. The suffix test is case-sensitive and needs
            // no dot, so a name such as "aptl" also matches.
            return from fn in Directory.GetFiles(settings.InputDataFolder)
                let f = new FileInfo(fn)
                where f.Name.EndsWith("ptl")
                orderby f.Name
                select f;
        }

        public string GetFileContent(FileInfo fileEntry)
        {
            return File.ReadAllText(fileEntry.FullName);
        }
    }
}
