/*
 * Adds a file from either a ready Stream or a callback receiving a Stream, together with its
 * FileInputData, yielding the new file's Guid through a Task; RemoveValue and EnsureDownloaded
 * also address files by Guid.
 */
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter.Shared.FileProvider;
using System;
using System.IO;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery
{
    public interface IFileGalleryMutator
    {
        Task<Guid> AddValue(IEither<Stream, Func<Stream, ValueTask>> either, FileInputData fileData);
        void RemoveValue(Guid identity);
        Task EnsureDownloaded(Guid identity);
    }
}
