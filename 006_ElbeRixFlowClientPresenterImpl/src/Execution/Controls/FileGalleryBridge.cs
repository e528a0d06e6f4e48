/*
 * Adapts a FileGalleryItem to the gallery's query and mutation interfaces. Uploads are written
 * through the item's FilingAssistant, appended to the item's Value list and announced through the
 * value-changed callback, and removals likewise fire the callback. Queries split Value into files
 * that some row of FileReferenceRowGroup lists and files that no row lists. Downloads are kept per
 * file identity in a shared dictionary, so a repeated request for an identity already stored gets
 * back the same task.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using ElbeRix.Flow.Client.Presenter.Shared.FileProvider;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls
{
    public class FileGalleryBridge : Bridge, IFileGalleryMutator, IFileGalleryQuerist
    {
        private readonly FileGalleryItem _item;
        private readonly Action _valueChangedAction;
        /// <summary>
        /// Holds one download task per file identity; nothing here removes entries, so a finished
        /// or faulted task stays and is handed back again for that identity.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, Task> _downloads = new ConcurrentDictionary<Guid, Task>();
        
        public FileGalleryBridge(FileGalleryItem item, Action valueChangedAction, IExceptionCatcher exceptionCatcher)
            : base(exceptionCatcher)
        {
            _item = item;
            _valueChangedAction = valueChangedAction;
        }

        /// <summary>
        /// The stored name joins FileName and FileExtension directly, e.g. "scan" and ".pdf" give
        /// "scan.pdf". Content comes either from a stream copied into the new file or from a writer
        /// delegate that fills it, and the reference is added and the callback fired only after
        /// CreateFile completes.
        /// </summary>
        public async Task<Guid> AddValue(IEither<Stream, Func<Stream, ValueTask>> either, FileInputData fileData)
        {
            var fileReference = await _item.FilingAssistant.CreateFile(fileData.FileName + fileData.FileExtension, async stream =>
            {
                await either.Match(async s =>
                {
                    // Flushing after the copy pushes buffered bytes into the file before this
                    // writer finishes.
                    await s.CopyToAsync(stream);
                    await stream.FlushAsync();
                }, async w => await w(stream));
            });
            _item.Value.Add(fileReference);
            _valueChangedAction();
            return fileReference.Identifier();
        }

        public void RemoveValue(Guid identity)
        {
            // LINQ First throws InvalidOperationException when no file has this identity, and the
            // callback then does not run.
            _item.Value.Remove(_item.Value.First(x => x.Identifier() == identity));
            _valueChangedAction();
        }

        public string Prompt()
        {
            return _item.Prompt;
        }

        /// <summary>
        /// Returns a deferred query that is evaluated again against Value on each enumeration. A
        /// file counts as uncategorized when no row references its identifier, and its stored name
        /// is split, e.g. "photo.jpg" gives Name "photo" and Extension ".jpg".
        /// </summary>
        public IEnumerable<FileGalleryFile> UncategorizedFiles()
        {
            return _item.Value
                .Where(f => !_item.FileReferenceRowGroup.FileReferenceRows.Any(y => y.FileReferences.Any(z => z.Identifier() == f.Identifier())))
                .Select(f => new FileGalleryFile
                {
                    Name = Path.GetFileNameWithoutExtension(f.Name),
                    Extension = Path.GetExtension(f.Name) ?? string.Empty,
                    FileReferenceIdentity = f.Identifier(),
                    IsDeletable = _item.IsAdded(f),
                });
        }

        /// <summary>
        /// Builds one category per row of FileReferenceRowGroup in row order; categories start
        /// collapsed unless AutoShow is set, and each file's IsDeletable comes from IsAdded on the
        /// item.
        /// </summary>
        public IEnumerable<FileGalleryFileCategory> Categories()
        {
            return _item.FileReferenceRowGroup.FileReferenceRows
                .Select(f => new FileGalleryFileCategory
                {
                    Name = f.GroupText,
                    DefaultCollapsed = !_item.AutoShow,
                    Files = f.FileReferences.Select(r => new FileGalleryFile
                    {
                        Name = Path.GetFileNameWithoutExtension(r.Name),
                        Extension = Path.GetExtension(r.Name) ?? string.Empty,
                        FileReferenceIdentity = r.Identifier(),
                        IsDeletable = _item.IsAdded(r),
                    }),
                });
        }

        public bool AllowAdd()
        {
            return _item.AllowAdd;
        }

        public bool AllowAddMany()
        {
            return _item.AllowAddMany;
        }

        public FileSizeMode SizeMode()
        {
            switch (_item.UploadImageSize)
            {
                case ImageSizeMode.Small:
                    return FileSizeMode.Small;
                case ImageSizeMode.Medium:
                    return FileSizeMode.Medium;
                case ImageSizeMode.Large:
                    return FileSizeMode.Large;
                case ImageSizeMode.Original:
                    return FileSizeMode.Original;
                case ImageSizeMode.None:
                    return FileSizeMode.None;
                default:
                    // Any value not matched above falls back to Original.
                    return FileSizeMode.Original;
            }
        }

        public IEnumerable<string> AllowedSuffixes()
        {
            return _item.AllowedSuffixes;
        }

        public Task<Stream> GetFileStream(Guid fileIdentity)
        {
            // First throws when the identity is not in Value.
            return _item.Value.First(x => x.Identifier() == fileIdentity).Read();
        }

        public Task EnsureDownloaded(Guid identity)
        {
            // A stored task is returned whether it is still running, completed or faulted.
            if (_downloads.TryGetValue(identity, out var value))
                return value;

            var task = AsyncTask(async () =>
            {
                // The download is driven by opening the file's stream, which is then closed at
                // once without reading any bytes here.
                using (var stream = await GetFileStream(identity))
                    stream.Close();
            });

            _downloads.TryAdd(identity, task);

            return task;
        }

        public bool IsDownloading(Guid fileIdentity)
        {
            // Identities never requested report false, as do downloads that have finished.
            return _downloads.TryGetValue(fileIdentity, out var task) && !task.IsCompleted;
        }
    }
}
