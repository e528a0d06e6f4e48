/*
 * Reads the add button's rules and state: whether adding one or many files is allowed, the
 * FileSizeMode, the permitted suffixes, and whether a file was added or any files exist.
 */
using ElbeRix.Flow.Client.Presenter.Shared.FileProvider;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.Button
{
    public interface IFileGalleryButtonQuerist
    {
        bool AllowAdd();
        bool AllowAddMany();
        FileSizeMode SizeMode();
        IEnumerable<string> AllowedSuffixes();
        bool FileAdded();
        bool HasFiles();
    }
}
