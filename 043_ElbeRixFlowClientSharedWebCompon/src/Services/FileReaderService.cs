/*
 * Reading files by path is unsupported; ReadFile throws NotSupportedException for any path.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.FileProvider;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.SharedWebComponents.Services;

internal class FileReaderService: IFileReader
{
    public Stream ReadFile(string path)
    {
        throw new NotSupportedException();
    }
}
