/*
 * Adds files to a file gallery from the camera, a file picker or files sent in through OnAddFiles.
 * Each batch may be resized according to the querist's size mode, either with a fixed mode or
 * after asking the user, before the mutator stores it along with callbacks to open and delete file
 * streams. A busy flag wraps camera, picker and resize work, and it is combined with the
 * single-file rule to tell the view when adding is blocked. When adding many is not allowed,
 * OnAddFiles drops batches of more than one file.
 */
using System.Linq;

using ElbeRix.Framework.Util;

using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Camera;
using ElbeRix.Flow.Client.Presenter.Shared.FileProvider;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.IO;

using static ElbeRix.Framework.Util.Monads;
using static ElbeRix.Framework.Util.MaybeExtensions;
using static ElbeRix.Framework.Util.EnumerableExtensions;
using static ElbeRix.Framework.Util.Actually;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.Button
{
    public class FileGalleryButtonPresenter : ControlPresenter<IFileGalleryButtonView>, IFileGalleryButtonPresenter
    {
        private readonly IFileGalleryButtonQuerist _querist;
        private readonly IFileGalleryButtonMutator _mutator;

        private readonly IFileGalleryStrings _strings;

        private readonly IFileProviderService _fileProviderService;
        private readonly ICameraService _cameraService;
        private readonly IFilePicker _filePicker;
        private readonly IFileResizer _fileResizer;

        private readonly IUIThreadRunner _uiThreadRunner;

        public FileGalleryButtonPresenter(
            IFileGalleryButtonQuerist querist,
            IFileGalleryButtonMutator mutator,
            IFileGalleryStrings strings,
            IFileProviderService fileProviderService,
            ICameraService cameraService,
            IFilePicker filePicker,
            IFileResizer fileResizer,
            IUIThreadRunner uiThreadRunner)
        {
            _querist = querist;
            _mutator = mutator;
            _strings = strings;

            _fileProviderService = fileProviderService;
            _cameraService = cameraService;
            _filePicker = filePicker;
            _fileResizer = fileResizer;

            _uiThreadRunner = uiThreadRunner;


            OnRequestCamera = new UICommand(RequestCamera);
            OnRequestFileSelector = new UICommand(RequestFileSelector);
            OnAddFiles = new UICommand<IEnumerable<FileInputData>>(AddFiles);
        }

        public IUICommand OnRequestCamera { get; }
        public IUICommand OnRequestFileSelector { get; }
        public IUICommand<IEnumerable<FileInputData>> OnAddFiles { get; }

        public override void Initialize(IFileGalleryButtonView view) =>
            view.Initialize(_strings,
                            _cameraService.IsCameraAvailable(),
                            _querist.HasFiles(),
                            _busy,
                            _querist.AllowAddMany(),
                            _querist.AllowedSuffixes().ToList());

        /// <summary>
        /// Read by Initialize and UpdateBusyStatus, and set only through UpdateBusyStatus.
        /// </summary>
        private bool _busy = false;

        private void UpdateBusyStatus(bool status)
        {
            _busy = status;

            // The view is blocked while busy or once a single-file gallery has a file:
            // AllowAddMany false with FileAdded true posts true even when idle.
            View.Post(v => v.UpdateProcess(_busy || (!_querist.AllowAddMany() && _querist.FileAdded())));
        }


        /// <summary>
        /// Busy is set before the work and cleared after it, also when func throws.
        /// </summary>
        private async Task PerformAsync(Func<Task> func)
        {
            UpdateBusyStatus(true);
            try
            {
                await func();
            }
            finally
            {
                UpdateBusyStatus(false);
            }
        }

        private async Task AddFiles(IEnumerable<FileInputData> files)
        {
            // A single-file gallery drops the whole batch when more than one file arrives, so
            // nothing is added.
            if (!_querist.AllowAddMany() && files.Count() > 1) return;

            await ReceiveAndResizeFileData(files);
        }

        private async Task ReceiveAndResizeFileData(IEnumerable<FileInputData> files)
        {
            if (_querist.SizeMode() == FileSizeMode.UserDecide &&
                AnyResizableFiles(files))
            {
                // Only asks the user and returns; the chosen mode later calls ResizeAddFiles,
                // which sets busy again, so the caller's busy flag clears while the prompt is
                // open.
                _uiThreadRunner.Run(() => View.Post(v => v.PromptSizeDecision(
                    async mode => await ResizeAddFiles(files, mode))));

                return;
            }

            // UserDecide reaches this point only when no file is resizable; UserDecide and None
            // add the files unchanged, and any other mode resizes all files with it.
            if (_querist.SizeMode() != FileSizeMode.UserDecide && 
                _querist.SizeMode() != FileSizeMode.None)
                await ResizeAddFiles(files, _querist.SizeMode());
            else
                await _mutator.AddFiles(files, GetFileStream, RemoveFile);
        }

        private async Task RequestCamera()
        {
            // A captured picture becomes a one-item sequence, and no picture completes without
            // adding anything.
            await PerformAsync(async () => await (await _cameraService.TakePicture())
                .Select(f => Yield(f))
                .Select(ReceiveAndResizeFileData)
                .Otherwise(Task.CompletedTask));
        }

        private async Task RequestFileSelector()
        {
            await PerformAsync(
                async () =>
                {
                    IMaybe<List<FileInputData>> result = No<List<FileInputData>>();

                    // When many are allowed the multi picker is used, otherwise a single file if
                    // AllowAdd; with neither, nothing is picked and the result stays No.
                    if (_querist.AllowAddMany())
                    {
                        result = await _filePicker.SelectFiles(_querist.AllowedSuffixes());
                    }
                    else if (_querist.AllowAdd())
                    {
                        (await _filePicker.SelectFile(_querist.AllowedSuffixes())).IfSome(
                            f => result = Yes(Yield(f).ToList()));
                    }

                    await result.Select(ReceiveAndResizeFileData).Otherwise(Task.CompletedTask);
                });
        }

        private async Task ResizeAddFiles(IEnumerable<FileInputData> files, FileSizeMode mode)
        {
            await PerformAsync(async () =>
            {
                // Each file is passed to ResizeFile with the mode, and the results are added as
                // one batch.
                var resizedFiles = await files.SelectAsync(file => _fileResizer.ResizeFile(file, mode));

                // GetFileStream and RemoveFile are handed to the mutator as callbacks to read and
                // delete stored files.
                await _mutator.AddFiles(resizedFiles, GetFileStream, RemoveFile);
            });
        }

        private void RemoveFile(string path) => _fileProviderService.DeleteFile(path);

        private bool AnyResizableFiles(IEnumerable<FileInputData> files) =>
            files.Any(x => _fileResizer.IsResizable(x));

        private IMaybe<Task<Stream>> GetFileStream(FileInputData fileInput)
        {
            // The direct stream takes precedence over FilePath, and with neither this returns No.
            if (fileInput.FileDirectStream.TryGetValue(out var func))
                return func().ToSome();
            else if (!string.IsNullOrWhiteSpace(fileInput.FilePath))
                return _fileProviderService.GetFileStream(fileInput.FilePath);
            else
                return No<Task<Stream>>();
        }
    }
}
