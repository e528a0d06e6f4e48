using ElbeRix.Framework.Storage;
using System.Threading.Tasks;

namespace ElbeRix.Framework.DotNet.Storage
{
    /// <summary>
    /// A disk path to a file that already lives on disk, so there is nothing to load or release.
    /// </summary>
    public class FileDiskPath : IDiskPath
    {
        private readonly string _path;

        public FileDiskPath(string path)
        {
            _path = path;
        }

        public ValueTask<string> GetPath()
        {
            return new ValueTask<string>(_path);
        }

        public void Dispose()
        {
        }
    }
}
