/*
 * Acts as a file access stub for the web client. Deleting and reading files always fail, returning
 * false or None. Only GetFileType does real work, classifying an extension by its MIME type.
 */
namespace ElbeRix.Flow.Client.SharedWebComponents.Services;

using Framework;
using Framework.Util;
using Presenter.Execution.Controls.FileGallery;
using Presenter.Shared.FileProvider;
using System.IO;
using System.Threading.Tasks;

internal class WebFileProviderService : IFileProviderService
{
    public bool DeleteFile(string path)
    {
        return false;
    }

    public IMaybe<string> GetFileExtension(string path)
    {
        return Actually.No<string>();
    }

    public IMaybe<string> GetFileName(string path)
    {
        return Actually.No<string>();
    }

    public IMaybe<long> GetFileSize(string path)
    {
        return Actually.No<long>();
    }

    public IMaybe<Task<Stream>> GetFileStream(string path) => Actually.No<Task<Stream>>();

    public FileGalleryFileType GetFileType(string extension)
    {
        try
        {
            // An extension whose MIME type starts with image/ is Image. A known non-image type
            // falls through to Unknown, as does an unknown extension or an exception from the
            // lookup.
            if (MimeTypes.TryGetMimeType(extension, out var mime))
            {
                if (mime.StartsWith("image/"))
                {
                    return FileGalleryFileType.Image;
                }
            }
            else
            {
                return FileGalleryFileType.Unknown;
            }
        }
        catch
        {
            // do nothing
        }

        return FileGalleryFileType.Unknown;
    }
}
