/*
 * Keeps a single logo at the fixed path "logo.png" in the given files folder. Saving creates or
 * replaces that file and lets the caller's writer fill it. The path is also exposed so loaders can
 * read the file.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Impl;
using ElbeRix.Flow.Client.Presenter.Shared.Branding;

namespace ElbeRix.Flow.Client.Android.NG.Composition
{
    /// <summary>
    /// The server's logo, kept as one file in the app's files folder.
    /// </summary>
    public class LogoStore : ILogoStore, ILogoPathProvider
    {
        private readonly string _path;

        public LogoStore(string filesFolder)
        {
            _path = Path.Combine(filesFolder, "logo.png");
        }

        public async ValueTask SaveLogo(Func<Stream, ValueTask> writer)
        {
            // File.Create truncates an existing logo, and the stream is disposed even if the
            // writer throws, which can leave a partial file.
            await using var stream = File.Create(_path);
            await writer(stream);
        }

        public bool ContainsLogo() => File.Exists(_path);

        /// <summary>
        /// File.Delete does not throw when the file is missing.
        /// </summary>
        public void ClearLogo() => File.Delete(_path);

        public string GetPath() => _path;
    }
}
