/*
 * Presents a single-image camera control. An image comes from the device camera, a file picker or
 * the view through OnSave, is opened as a stream, written through the mutator, and then the view
 * is told the new value. The querist supplies the prompt and the stored image, which is handed to
 * the view lazily as a function that opens the stream. A busy flag is set around camera and save
 * work and pushed to the view, and Initialize also passes it, so a view set up mid-operation
 * starts in the right state. Edit opens the annotation screen through an injected action and
 * reloads the image whenever the publisher given to that action fires.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Camera;
using ElbeRix.Flow.Client.Presenter.Shared.FileProvider;
using ElbeRix.Framework.Util;
using static ElbeRix.Framework.Util.Monads;
using static ElbeRix.Framework.Util.MaybeExtensions;
using static ElbeRix.Framework.Util.Actually;
using System.IO;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Camera
{
    public class CameraPresenter : ControlPresenter<ICameraView>, ICameraPresenter
    {
        /// <summary>
        /// Last busy state sent to the view, also read by Initialize.
        /// </summary>
        private bool _busyProcessing = false;

        private readonly ICameraQuerist _querist;
        private readonly ICameraMutator _mutator;

        private readonly ICameraStrings _strings;

        private readonly ICameraService _cameraService;
        private readonly IFileProviderService _fileProviderService;
        private readonly IFilePicker _filePicker;

        /// <summary>
        /// Opens the annotation screen for an instance id, receiving the querist, the mutator and a
        /// publisher whose events make this presenter refresh.
        /// </summary>
        private readonly Action<CameraInstanceId, ICameraQuerist, ICameraMutator, IPublisher> _cameraAnnotationShowAction;

        public CameraPresenter(
            ICameraQuerist querist,
            ICameraMutator mutator,
            ICameraStrings strings,
            ICameraService cameraService,
            IFileProviderService fileProviderService,
            IFilePicker filePicker,
            Action<CameraInstanceId, ICameraQuerist, ICameraMutator, IPublisher> cameraAnnotationShowAction)
        {
            _querist = querist;
            _mutator = mutator;

            _strings = strings;

            _cameraService = cameraService;
            _fileProviderService = fileProviderService;
            _filePicker = filePicker;


            _cameraAnnotationShowAction = cameraAnnotationShowAction;


            OnStarted = new UICommand(Started);
            OnRequestCamera = new UICommand(RequestCamera);
            OnRequestFileSelector = new UICommand(SelectImage);
            OnSave = new UICommand<FileInputData>(Save);
            OnEdit = new ActionStartableCommand(Edit);
        }

        public IUICommand OnStarted { get; }
        public IUICommand OnRequestCamera { get; }
        public IUICommand OnRequestFileSelector { get; }
        public IUICommand<FileInputData> OnSave { get; }
        public IStartableCommand OnEdit { get; }

        public override void Initialize(ICameraView view) =>
            view.Initialize(_strings, _querist.Prompt(), _cameraService.IsCameraAvailable(), _busyProcessing);

        private Task Started()
        {
            // Sends the stored image as a lazy opener, or No when nothing is stored, so the view
            // reads the stream only if it needs it.
            View.Post(v => v.Started(
                _querist.HasValue() ?
                    Actually.Yes<Func<Task<Stream>>>(() => _querist.Value()) :
                    No<Func<Task<Stream>>>()));

            return Task.CompletedTask;
        }

        private void UpdateBusyStatus(bool status)
        {
            _busyProcessing = status;

            View.Post(v => v.UpdateProcess(_busyProcessing));
        }

        private async Task ChangeValue(FileInputData value)
        {
            // Returns without saving or updating the view when the input has neither a direct
            // stream nor a usable path.
            if (!GetFileStream(value).TryGetValue(out var streamTask)) return;

            var fileStream = await streamTask;

            await _mutator.Save(fileStream, value);

            // Closed only after the mutator has finished with it in Save.
            fileStream.Close();

            View.Post(view => view.UpdateValue(
                value,
                _querist.HasValue() ?
                    Actually.Yes<Func<Task<Stream>>>(() => _querist.Value()) :
                    No<Func<Task<Stream>>>()));
        }

        private async Task Save(FileInputData file)
        {
            UpdateBusyStatus(true);
            try
            {
                await ChangeValue(file);
            }
            finally
            {
                UpdateBusyStatus(false);
            }
        }

        private void Edit()
        {
            // Without a stored image there is nothing to annotate, so the action is not called.
            if (!_querist.HasValue()) return;

            var publisher = new SingleReceiver();

            publisher.Subscribe(Refresh);

            _cameraAnnotationShowAction(_querist.InstanceIdentifier(), _querist, _mutator, publisher);
        }

        private async Task RequestCamera()
        {
            UpdateBusyStatus(true);
            try
            {
                // A cancelled or empty capture yields No, so nothing is saved, but finally still
                // clears busy.
                if ((await _cameraService.TakePicture()).TryGetValue(out var file))
                    await ChangeValue(file);
            }
            finally
            {
                UpdateBusyStatus(false);
            }
        }

        private async Task SelectImage()
        {
            // Unlike RequestCamera, this does not toggle the busy flag.
            if ((await _filePicker.SelectImage()).TryGetValue(out var file))
                await ChangeValue(file);
        }

        private IMaybe<Task<Stream>> GetFileStream(FileInputData fileInput)
        {
            // The direct stream wins over the path: input with both set is read from
            // FileDirectStream, and a blank or whitespace path with no direct stream gives No.
            if (fileInput.FileDirectStream.TryGetValue(out var func))
                return func().ToSome();
            else if (!string.IsNullOrWhiteSpace(fileInput.FilePath))
                return _fileProviderService.GetFileStream(fileInput.FilePath);
            else
                return No<Task<Stream>>();
        }

        private void Refresh() => View.Post(v => v.Started(
                _querist.HasValue() ?
                    Actually.Yes<Func<Task<Stream>>>(() => _querist.Value()) :
                    No<Func<Task<Stream>>>()));
    }
}
