/*
 * Adds files to a gallery asynchronously: each FileInputData is paired through a callback with an
 * IMaybe of a Task opening its stream, and a second callback takes a string to delete a temporary
 * file.
 */
using ElbeRix.Flow.Client.Presenter.Shared.FileProvider;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.Button
{
    public interface IFileGalleryButtonMutator
    {
        Task AddFiles(IEnumerable<FileInputData> files, Func<FileInputData, IMaybe<Task<Stream>>> openStream,
            Action<string> deleteTempFile);
    }
}
