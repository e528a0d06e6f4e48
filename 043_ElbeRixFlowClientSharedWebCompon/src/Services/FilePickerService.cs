/*
 * File and image selection is not provided. Each of the three methods throws NotSupportedException
 * when called, before any task exists, so the exception reaches callers at the call itself.
 */
using ElbeRix.Flow.Client.Presenter.Shared.FileProvider;
using ElbeRix.Framework.Util;
using static ElbeRix.Framework.Util.MaybeExtensions;

namespace ElbeRix.Flow.Client.SharedWebComponents.Services;

internal class FilePickerService: IFilePicker
{
    public Task<IMaybe<FileInputData>> SelectFile(IEnumerable<string> allowedSuffixes)
    {
        throw new NotSupportedException();
    }

    public Task<IMaybe<List<FileInputData>>> SelectFiles(IEnumerable<string> allowedSuffixes)
    {
        throw new NotSupportedException();
    }

    public Task<IMaybe<FileInputData>> SelectImage()
    {
        throw new NotSupportedException();
    }
}
