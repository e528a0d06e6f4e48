/*
 * Reads a gallery's prompt, its files split into uncategorized files and categories, the add
 * rules, size mode and allowed suffixes. Per-file content and download state are looked up by a
 * file's Guid, the content through a Task and the download state synchronously.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Shared.FileProvider;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery
{
    public interface IFileGalleryQuerist
    {
        string Prompt();

        IEnumerable<FileGalleryFile> UncategorizedFiles();
        IEnumerable<FileGalleryFileCategory> Categories();

        bool AllowAdd();
        bool AllowAddMany();
        FileSizeMode SizeMode();
        IEnumerable<string> AllowedSuffixes();
        Task<Stream> GetFileStream(System.Guid fileIdentity);
        bool IsDownloading(System.Guid fileIdentity);
    }
}
