/*
 * Adapts one gallery file to the file presenter's querist and mutator. Reads come from the wrapped
 * FileGalleryFile or, for download state and content, from the gallery querist keyed by the file's
 * reference identity. Changes go through the gallery mutator and are then reported to the supplied
 * delete and add callbacks.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.File;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter.Shared.FileProvider;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery
{
    public class FileGalleryFileBridge : IFileGalleryFileMutator, IFileGalleryFileQuerist
    {
        private readonly IFileGalleryQuerist _querist;
        private readonly IFileGalleryMutator _mutator;
        private readonly FileGalleryFile _file;
        private readonly Action _deleteAction;
        private readonly Action<FileGalleryFile> _addAction;

        public FileGalleryFileBridge(IFileGalleryQuerist querist, IFileGalleryMutator mutator,
            FileGalleryFile file,
            Action deleteAction, Action<FileGalleryFile> addAction)
        {
            _querist = querist;
            _mutator = mutator;
            _file = file;
            _deleteAction = deleteAction;
            _addAction = addAction;
        }

        /// <summary>
        /// Both Replace overloads wrap their input, either a ready stream or a function that writes
        /// into a stream, in the same Either and share ReplaceFile.
        /// </summary>
        public Task Replace(Stream stream)
        {
            return ReplaceFile(new Either<Stream, Func<Stream, ValueTask>>(stream));
        }

        public Task Replace(Func<Stream, ValueTask> func)
        {
            return ReplaceFile(new Either<Stream, Func<Stream, ValueTask>>(func));
        }

        /// <summary>
        /// The new content is stored before the old value is removed and the file's entry deleted.
        /// If AddValue fails, the old content and its entry stay in place.
        /// </summary>
        private async Task ReplaceFile(IEither<Stream, Func<Stream, ValueTask>> either)
        {
            Guid reference = await _mutator.AddValue(either, new FileInputData
            {
                FileName = Name(),
                FileExtension = Extension()
            });
            _mutator.RemoveValue(_file.FileReferenceIdentity);
            _deleteAction();
            // The replacement entry keeps this file's name and extension, takes the new reference
            // and is marked deletable even if the old entry was not.
            _addAction(new FileGalleryFile
            {
                Name = Name(), Extension = Extension(), FileReferenceIdentity = reference, IsDeletable = true
            });
        }

        /// <summary>
        /// Removal runs synchronously and returns an already completed task.
        /// </summary>
        public Task Remove()
        {
            _mutator.RemoveValue(_file.FileReferenceIdentity);
            _deleteAction();
            return Task.CompletedTask;
        }

        public Task EnsureDownloaded()
        {
            return _mutator.EnsureDownloaded(_file.FileReferenceIdentity);
        }

        public Guid FileIdentity()
        {
            return _file.FileReferenceIdentity;
        }

        public string Name()
        {
            return _file.Name;
        }

        public string Extension()
        {
            return _file.Extension;
        }

        public bool IsDeletable()
        {
            return _file.IsDeletable;
        }

        public bool IsDownloading()
        {
            return _querist.IsDownloading(_file.FileReferenceIdentity);
        }

        public Task<Stream> FileStream()
        {
            return _querist.GetFileStream(_file.FileReferenceIdentity);
        }

        public FileExtensionType GetExtensionType()
        {
            // The extension is upper-cased with all dots removed, so ".Docx" becomes "DOCX" and
            // maps to Docx.
            switch (_file.Extension.ToUpper().Replace(".", ""))
            {
                case "PDF":
                {
                    return FileExtensionType.Pdf;
                }

                case "DOC":
                {
                    return FileExtensionType.Doc;
                }

                case "DOCX":
                {
                    return FileExtensionType.Docx;
                }
            }

            // Anything but pdf, doc or docx is Unknown here, images included, since the presenter
            // recognises pictures separately.
            return FileExtensionType.Unknown;
        }
    }
}
