/*
 * Connects the gallery's add-file button to the gallery-wide querist and mutator. AddFiles filters
 * the chosen files by name and allowed suffix, stores each opened stream through the mutator and
 * reports every stored file to a callback. The remaining methods pass the button's settings and
 * file-presence checks through to the querist.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.Button;
using ElbeRix.Flow.Client.Presenter.Shared.FileProvider;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery
{
    public class FileGalleryButtonBridge : IFileGalleryButtonMutator, IFileGalleryButtonQuerist
    {
        private readonly IFileGalleryQuerist _querist;
        private readonly IFileGalleryMutator _mutator;
        private readonly Action<FileGalleryFile> _fileAddedAction;

        public FileGalleryButtonBridge(IFileGalleryQuerist querist, IFileGalleryMutator mutator,
            Action<FileGalleryFile> fileAddedAction)
        {
            _querist = querist;
            _mutator = mutator;
            _fileAddedAction = fileAddedAction;
        }

        public async Task AddFiles(IEnumerable<FileInputData> files,
            Func<FileInputData, IMaybe<Task<Stream>>> openStream, Action<string> deleteTempFile)
        {
            List<(FileInputData file, Guid reference)> addedFiles = new List<(FileInputData, Guid)>();
            foreach (FileInputData file in files)
            {
                // Files with an empty name or a suffix outside the allowed list are skipped
                // entirely, including temp-file cleanup.
                if (!string.IsNullOrEmpty(file.FileName) && FileAllowed(file.FileExtension))
                {
                    // When no stream can be opened the file is not stored, but a temp file is
                    // still deleted below.
                    if (openStream(file).TryGetValue(out Task<Stream> streamSource))
                    {
                        Stream fileStream = await streamSource;
                        Guid reference = await _mutator.AddValue(
                            new Either<Stream, Func<Stream, ValueTask>>(fileStream), file);
                        addedFiles.Add((file, reference));
                        // The stream is closed only after AddValue has completed and returned the
                        // new reference.
                        fileStream.Close();
                    }

                    if (file.IsTempFile) deleteTempFile?.Invoke(file.FilePath);
                }
            }

            // Callbacks run after every file has been stored, in input order, with each entry
            // marked deletable.
            foreach ((FileInputData file, Guid reference) in addedFiles)
            {
                _fileAddedAction(new FileGalleryFile
                {
                    Name = file.FileName, Extension = file.FileExtension, FileReferenceIdentity = reference,
                    IsDeletable = true
                });
            }
        }

        private bool FileAllowed(string extension)
        {
            // An empty suffix list allows every extension.
            if (!AllowedSuffixes().Any()) return true;

            // One leading dot is dropped and the comparison ignores case, so ".PDF" matches an
            // allowed "pdf".
            extension = extension.StartsWith(".")
                ? extension.Substring(1, extension.Length - 1)
                : extension;
            return AllowedSuffixes().Contains(extension, StringComparer.OrdinalIgnoreCase);
        }

        public bool AllowAdd()
        {
            return _querist.AllowAdd();
        }

        public bool AllowAddMany()
        {
            return _querist.AllowAddMany();
        }

        public FileSizeMode SizeMode()
        {
            return _querist.SizeMode();
        }

        public IEnumerable<string> AllowedSuffixes()
        {
            return _querist.AllowedSuffixes();
        }

        public bool FileAdded()
        {
            // Only uncategorized files count here, while HasFiles also considers categories.
            return _querist.UncategorizedFiles().Any();
        }

        public bool HasFiles()
        {
            return _querist.UncategorizedFiles().Any() || _querist.Categories().Any();
        }
    }
}
