/*
 * Reads a gallery file's Guid, name, extension, deletability and download state, opens its content
 * Stream through a Task, and classifies it as a FileExtensionType.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.File
{
    public interface IFileGalleryFileQuerist
    {
        Guid FileIdentity();
        string Name();
        string Extension();
        bool IsDeletable();
        bool IsDownloading();
        Task<Stream> FileStream();
        FileExtensionType GetExtensionType();
    }
}
