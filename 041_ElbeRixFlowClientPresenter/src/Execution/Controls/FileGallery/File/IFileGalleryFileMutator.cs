/*
 * Changes a gallery file asynchronously: replace its content from a Stream or from a callback that
 * receives a Stream, remove it, or ensure its content is downloaded.
 */
using System;
using ElbeRix.Framework.Util;
using System.IO;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.File
{
    public interface IFileGalleryFileMutator
    {
        Task Replace(Stream stream);
        Task Replace(Func<Stream, ValueTask> func);
        Task Remove();
        Task EnsureDownloaded();
    }
}
