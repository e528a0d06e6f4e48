/*
 * Builds the presenter objects for each kind of flow control. The constructor captures platform
 * services, localized string groups, preferences and navigation callbacks into readonly fields.
 * Each Create method combines the querist, mutator and per-call hooks supplied by the caller with
 * the shared dependencies that presenter needs, and returns it through its interface. The fields
 * never change after construction, so Create methods can be called in any order and any number of
 * times, and each call returns a new presenter. Callbacks such as the row opener are forwarded
 * unchanged, so presenters built by one factory share the same navigation targets.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Binary;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Adder;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.DatePicker;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Blurbs;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Row;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.CheckBox;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Empty;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Header;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Record;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Camera;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ColumnChart;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.DatePicker;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ExternalApp;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.Button;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.File;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.Category;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.Header;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Gps;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Header;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageSelection.Header;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageSelection.Row;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageViewer;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Link;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.Category;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.Item;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.List;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.Prompt;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.List;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Choice;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Disclosure;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Inline;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Prompt;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.MenuSelection;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.NumericInput;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.RecordField;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature.Fullscreen;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.StaticText;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.ErrandList;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.InlineHeader;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.InlineErrand;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.Item;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.TextInput;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.TimePicker;
using ElbeRix.Flow.Client.Presenter.Preferences;
using ElbeRix.Flow.Client.Presenter.Services;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.CameraScanner;
using ElbeRix.Flow.Client.Presenter.Shared.Camera;
using ElbeRix.Flow.Client.Presenter.Shared.FileProvider;
using ElbeRix.Flow.Client.Presenter.Shared.Feedback;
using ElbeRix.Flow.Client.Presenter.Shared.Gps;
using ElbeRix.Flow.Client.Presenter.Shared.NFCReader;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls
{
    /// <summary>
    /// Holds only the references passed to its constructor and keeps no presenter it has built;
    /// every Create call constructs a new object with `new`.
    /// </summary>
    public class ControlPresenterFactory : IControlPresenterFactory
    {
        /// <summary>
        /// Passed to the grid table presenter and exposed through ControlPresenterMode; no other
        /// presenter built here receives it.
        /// </summary>
        private readonly ControlPresenterModes _controlPresenterModes;
        /// <summary>
        /// Passed only to file gallery file presenters, alongside the gallery annotation callback.
        /// </summary>
        private readonly FileGallery.File.AnnotationSupport _annotationSupport;
        /// <summary>
        /// Forwarded to signature presenters; its parameters pair a signature instance id with a
        /// fullscreen presenter, which callers can obtain from CreateFullscreenSignaturePresenter.
        /// </summary>
        private readonly Action<SignatureInstanceId, ISignatureFullscreenPresenter> _signatureShowAction;
        /// <summary>
        /// Reaches only camera presenters, together with the camera, file provider and file picker
        /// services.
        /// </summary>
        private readonly Action<CameraInstanceId, ICameraQuerist, ICameraMutator, IPublisher> _cameraAnnotationShowAction;
        /// <summary>
        /// Reaches only file gallery file presenters.
        /// </summary>
        private readonly Action<Guid, IFileGalleryFileQuerist, IFileGalleryFileMutator, FileExtensionType> _galleryAnnotationShowAction;
        /// <summary>
        /// Given only to grid table presenters, together with the table presenter and querist it
        /// expects as arguments.
        /// </summary>
        private readonly Action<GridInstanceId, IGridTablePresenter, IGridTableQuerist> _gridShowAllAction;
        /// <summary>
        /// Shared by the grid empty, grid table, grid record, calendar row and calendar adder
        /// presenters, so opening a row from any of them reaches the same handler.
        /// </summary>
        private readonly Action<GridInstanceId, GridRowId, IGridDetailPresenter> _gridOpenRowAction;
        /// <summary>
        /// Given only to list selection disclosure button presenters, which also receive the list
        /// presenter it is called with.
        /// </summary>
        private readonly Action<ListSelectionInstanceId, IListSelectionListPresenter> _listShowAction;
        /// <summary>
        /// Shared by sub-task list item presenters and inline errand presenters.
        /// </summary>
        private readonly Action<Guid> _openSubworkflowAction;
        /// <summary>
        /// Never handed to a presenter directly; CreateSubTaskListItemPresenter wraps it in a
        /// lambda that also supplies a newly created errand list presenter.
        /// </summary>
        private readonly Action<Guid, ISubTaskErrandListPresenter> _showErrandListAction;
        private readonly IExternalHandlingService _externalHandlingService;
        /// <summary>
        /// Bundle of per-control string groups; each Create method passes only the group its
        /// presenter uses, such as GridStrings or CalendarStrings.
        /// </summary>
        private readonly ControlPresenterStrings _controlPresenterStrings;
        /// <summary>
        /// Shared by the grid header, grid table, text input, numeric input, list selection prompt
        /// and list selection list presenters.
        /// </summary>
        private readonly ICameraScannerService _cameraScanner;
        private readonly ICameraService _cameraService;
        private readonly IFileProviderService _fileProviderService;
        /// <summary>
        /// Used by camera presenters and file gallery button presenters.
        /// </summary>
        private readonly IFilePicker _filePicker;
        /// <summary>
        /// Used by file gallery file presenters and image viewer presenters.
        /// </summary>
        private readonly IFilePreviewHandler _filePreviewHandler;
        private readonly IFileResizer _fileResizer;
        private readonly IFileReader _fileReader;
        private readonly IGpsService _gpsService;
        private readonly ILinkHandlingService _linkHandlingService;
        /// <summary>
        /// Record field and static text presenters get only its StaticTextFocusable value; text and
        /// numeric input presenters receive the whole object.
        /// </summary>
        private readonly IPreferences _preferences;
        private readonly INfcReaderService _nfcReaderService;
        /// <summary>
        /// Passed to numeric input and list selection list presenters.
        /// </summary>
        private readonly IFeedbackService _errorFeedbackService;
        /// <summary>
        /// Passed to the sub-task list item, errand list and inline errand presenters.
        /// </summary>
        private readonly IErrorDispatcher _errorDispatcher;
        private readonly IDialogViewer _dialogViewer;
        private readonly IFilePreviewStrings _filePreviewStrings;
        /// <summary>
        /// Passed to the file gallery button, calendar date picker and calendar blurbs presenters.
        /// </summary>
        private readonly IUIThreadRunner _uiThreadRunner;

        /// <summary>
        /// Stores each argument as the same reference it was given, without checks or conversion.
        /// Note that the previewStrings parameter lands in _filePreviewStrings. The callbacks must
        /// already be wired by the caller, because the factory only forwards them.
        /// </summary>
        public ControlPresenterFactory(
            ControlPresenterModes controlPresenterModes,
            FileGallery.File.AnnotationSupport annotationSupport,
            ControlPresenterStrings controlPresenterStrings,
            ICameraScannerService cameraScanner,
            ICameraService cameraService,
            IFileProviderService fileProviderService,
            IFilePicker filePicker,
            IFilePreviewHandler filePreviewHandler,
            IFileResizer fileResizer,
            IFileReader fileReader,
            IGpsService gpsService,
            ILinkHandlingService linkHandlingService,
            IExternalHandlingService externalHandlingService,
            IPreferences preferences,
            Action<GridInstanceId, IGridTablePresenter, IGridTableQuerist> gridShowAllAction,
            Action<GridInstanceId, GridRowId, IGridDetailPresenter> gridOpenRowAction,
            Action<ListSelectionInstanceId, IListSelectionListPresenter> listShowAction,
            Action<SignatureInstanceId, ISignatureFullscreenPresenter> signatureShowAction,
            Action<CameraInstanceId, ICameraQuerist, ICameraMutator, IPublisher> cameraAnnotationShowAction,
            Action<Guid, IFileGalleryFileQuerist, IFileGalleryFileMutator, FileExtensionType> galleryAnnotationShowAction,
            Action<Guid> openSubworkflowAction,
            Action<Guid, ISubTaskErrandListPresenter> showErrandListAction,
            INfcReaderService nfcReaderService,
            IFeedbackService errorFeedbackService,
            IErrorDispatcher errorDispatcher,
            IDialogViewer dialogViewer,
            IFilePreviewStrings previewStrings,
            IUIThreadRunner uiThreadRunner)
        {
            _controlPresenterModes = controlPresenterModes;
            _annotationSupport = annotationSupport;
            _signatureShowAction = signatureShowAction;
            _cameraAnnotationShowAction = cameraAnnotationShowAction;
            _galleryAnnotationShowAction = galleryAnnotationShowAction;
            _gridShowAllAction = gridShowAllAction;
            _gridOpenRowAction = gridOpenRowAction;
            _listShowAction = listShowAction;
            _openSubworkflowAction = openSubworkflowAction;
            _showErrandListAction = showErrandListAction;
            _controlPresenterStrings = controlPresenterStrings;
            _cameraScanner = cameraScanner;
            _cameraService = cameraService;
            _fileProviderService = fileProviderService;
            _filePicker = filePicker;
            _filePreviewHandler = filePreviewHandler;
            _fileResizer = fileResizer;
            _fileReader = fileReader;
            _gpsService = gpsService;
            _linkHandlingService = linkHandlingService;
            _externalHandlingService = externalHandlingService;
            _preferences = preferences;
            _nfcReaderService = nfcReaderService;
            _errorFeedbackService = errorFeedbackService;
            _errorDispatcher = errorDispatcher;
            _dialogViewer = dialogViewer;
            _filePreviewStrings = previewStrings;
            _uiThreadRunner = uiThreadRunner;
        }

        /// <summary>
        /// Returns the mode captured at construction; it cannot be changed afterwards.
        /// </summary>
        public ControlPresenterModes ControlPresenterMode { get => _controlPresenterModes; }

        public ITimePickerPresenter CreateTimePickerPresenter(ITimePickerQuerist querist, ITimePickerMutator mutator)
        {
            // Only the time picker string group is bound here; the querist and mutator come from
            // the caller.
            return new TimePickerPresenter(querist, mutator, _controlPresenterStrings.TimePickerStrings);
        }

        public IGpsPresenter CreateGpsPresenter(IGpsQuerist querist, IGpsMutator mutator)
        {
            // Combines the shared GPS service with the caller's querist and mutator, so every GPS
            // presenter built by this factory uses one service instance.
            return new GpsPresenter(querist, mutator, _gpsService, _controlPresenterStrings.GpsStrings);
        }

        public ILinkPresenter CreateLinkPresenter(ILinkQuerist querist)
        {
            // Read-only control: no mutator is taken, and link opening goes through the shared
            // link handling service.
            return new LinkPresenter(querist, _linkHandlingService);
        }

        public ICheckBoxPresenter CreateCheckBoxPresenter(ICheckBoxQuerist querist, ICheckBoxMutator mutator)
        {
            return new CheckBoxPresenter(querist, mutator);
        }

        /// <summary>
        /// The scan handler is supplied per call rather than stored, so each grid can route scanned
        /// text differently while sharing one scanner. Its third Action parameter distinguishes it
        /// from the two-argument list selection handlers.
        /// </summary>
        public IGridHeaderPresenter CreateGridHeaderPresenter(IGridHeaderQuerist querist, IGridHeaderMutator mutator, IObservableLoadMask gridLoadMask, Action<IControlPresenter, string, Action> handleScanned)
        {
            return new GridHeaderPresenter(querist, mutator, gridLoadMask, _cameraScanner, handleScanned);
        }

        /// <summary>
        /// Gets the shared row-opening callback but builds no detail presenter itself. The caller's
        /// createDetailPresenter function produces one asynchronously for a row id and editor kind.
        /// </summary>
        public IGridEmptyPresenter CreateGridEmptyPresenter(IGridEmptyQuerist querist, IGridEmptyMutator mutator, IObservableLoadMask gridLoadMask, Func<GridRowId, GridDetailEditorKind, Task<IGridDetailPresenter>> createDetailPresenter)
        {
            return new GridEmptyPresenter(querist, mutator, _controlPresenterStrings.GridStrings, gridLoadMask, _gridOpenRowAction, createDetailPresenter);
        }

        /// <summary>
        /// The only Create method that passes the presenter mode and the show-all callback.
        /// Selection updates arrive as optional row ids through updateSelectnessSubscribable.
        /// onGridEmptiedAction lets the caller react when the table reports it has become empty.
        /// </summary>
        public IGridTablePresenter CreateGridTablePresenter(
            IGridTableQuerist querist,
            IGridTableMutator mutator,
            Func<GridRowId, GridDetailEditorKind, Task<IGridDetailPresenter>> createDetailPresenter,
            ISubscribable<IMaybe<GridRowId>> updateSelectnessSubscribable,
            IObservableLoadMask gridLoadMask,
            Action onGridEmptiedAction,
            IControlCompletedListener controlCompletedListener,
            Action<IControlPresenter, string, Action> handleScanned,
            IMaybe<ISubscribable> valueChangedSubscribable)
        {
            // Arguments are positional and mix shared fields with per-call values. Keep this order
            // aligned with the GridTablePresenter constructor when adding a dependency.
            return new GridTablePresenter(
                _controlPresenterModes,
                querist,
                mutator,
                _controlPresenterStrings.GridStrings,
                _gridShowAllAction,
                _gridOpenRowAction,
                createDetailPresenter,
                updateSelectnessSubscribable,
                gridLoadMask,
                onGridEmptiedAction,
                controlCompletedListener,
                handleScanned,
                _cameraScanner,
                valueChangedSubscribable);
        }

        /// <summary>
        /// Unlike the table, its selection subscription carries no row id, so the record learns
        /// only that selection changed. It shares the row-opening callback with the other grid
        /// presenters.
        /// </summary>
        public IGridRecordPresenter CreateGridRecordPresenter(
            IGridRecordQuerist querist,
            IGridRecordMutator mutator,
            Func<GridRowId, GridDetailEditorKind, Task<IGridDetailPresenter>> createDetailPresenter,
            ISubscribable updateSelectnessSubscribable,
            IControlCompletedListener controlCompletedListener,
            Action<IControlPresenter, string, Action> handleScanned)
        {
            return new GridRecordPresenter(querist, mutator, _gridOpenRowAction, createDetailPresenter, updateSelectnessSubscribable, controlCompletedListener, handleScanned);
        }

        public IHeaderPresenter CreateHeaderPresenter(IHeaderQuerist querist)
        {
            // Takes only a querist; no service or string group is needed.
            return new HeaderPresenter(querist);
        }

        /// <summary>
        /// StaticTextFocusable is read from preferences at the moment of this call and passed in. A
        /// record field presenter therefore gets the setting in effect when it is created.
        /// </summary>
        public IRecordFieldPresenter CreateRecordFieldPresenter(IRecordFieldQuerist querist, ISubscribable refreshValueSubscribable)
        {
            return new RecordFieldPresenter(querist, refreshValueSubscribable, _preferences.StaticTextFocusable);
        }

        public IStaticTextPresenter CreateStaticTextPresenter(IStaticTextQuerist querist)
        {
            // Reads StaticTextFocusable the same way as CreateRecordFieldPresenter, so static text
            // and record fields are created with the same focus setting.
            return new StaticTextPresenter(querist, _preferences.StaticTextFocusable);
        }

        /// <summary>
        /// Receives the whole preferences object, unlike the static text presenters, along with the
        /// scanner and NFC reader. completedListener and previousListener let the input move focus
        /// forward or back; shouldGetAutoFocus is passed through unchanged.
        /// </summary>
        public ITextInputPresenter CreateTextInputPresenter(ITextInputQuerist querist, ITextInputMutator mutator, IControlCompletedListener completedListener, IControlMoveFocusListener previousListener, bool shouldGetAutoFocus)
        {
            return new TextInputPresenter(querist, mutator, _cameraScanner, completedListener, previousListener, _preferences, _nfcReaderService, shouldGetAutoFocus);
        }

        public INumericInputPresenter CreateNumericInputPresenter(INumericInputQuerist querist, INumericInputMutator mutator, IControlCompletedListener completedListener, IControlMoveFocusListener previousListener, bool shouldGetAutoFocus)
        {
            // Same dependencies as the text input presenter plus the error feedback service. The
            // parameter order differs: feedback comes after the NFC reader and before
            // shouldGetAutoFocus.
            return new NumericInputPresenter(querist, mutator, _cameraScanner, completedListener, previousListener, _preferences, _nfcReaderService, _errorFeedbackService, shouldGetAutoFocus);
        }

        public IBinaryPresenter CreateBinaryPresenter(IBinaryQuerist querist, IBinaryMutator mutator)
        {
            // Plain querist/mutator pair with no shared service.
            return new BinaryPresenter(querist, mutator);
        }

        public ICameraPresenter CreateCameraPresenter(ICameraQuerist querist, ICameraMutator mutator)
        {
            // The only presenter given the camera annotation callback; it also gets the camera,
            // file provider and file picker so it can capture or pick files.
            return new CameraPresenter(querist, mutator, _controlPresenterStrings.CameraStrings, _cameraService, _fileProviderService, _filePicker, _cameraAnnotationShowAction);
        }

        public IFileGalleryHeaderPresenter CreateFileGalleryHeaderPresenter(IFileGalleryHeaderQuerist querist)
        {
            return new FileGalleryHeaderPresenter(querist);
        }

        public IFileGalleryFilePresenter CreateFileGalleryFilePresenter(IFileGalleryFileQuerist querist, IFileGalleryFileMutator mutator)
        {
            // Gets the file provider, preview handler, dialog viewer and preview strings, plus the
            // gallery annotation callback and annotation support value used for annotating gallery
            // files.
            return new FileGalleryFilePresenter(querist, mutator, _fileProviderService, _filePreviewHandler, _dialogViewer, _filePreviewStrings, _galleryAnnotationShowAction, _annotationSupport);
        }

        public IFileGalleryCategoryPresenter CreateFileGalleryCategoryPresenter(IFileGalleryCategoryQuerist querist, IFileGalleryCategoryMutator mutator)
        {
            return new FileGalleryCategoryPresenter(querist, mutator);
        }

        public IFileGalleryButtonPresenter CreateFileGalleryButtonPresenter(IFileGalleryButtonQuerist querist, IFileGalleryButtonMutator mutator)
        {
            // Shares the camera, picker, resizer and file provider services with other file
            // controls, and is the only gallery presenter given the UI thread runner.
            return new FileGalleryButtonPresenter(querist, mutator, _controlPresenterStrings.FileGalleryStrings, _fileProviderService, _cameraService, _filePicker, _fileResizer, _uiThreadRunner);
        }

        public IMenuSelectionPresenter CreateMenuSelectionPresenter(IMenuSelectionQuerist querist, IMenuSelectionMutator mutator, IControlCompletedListener completedListener, ISubscribable refreshValueSubscribable, bool shouldGetAutoFocus)
        {
            // Note the argument order: the refresh subscription precedes the menu strings, while
            // completedListener comes after them.
            return new MenuSelectionPresenter(querist, mutator, refreshValueSubscribable, _controlPresenterStrings.MenuSelectionStrings, completedListener, shouldGetAutoFocus);
        }

        public IListSelectionChosenItemPresenter CreateListSelectionChosenItemPresenter(IListSelectionChosenItemQuerist querist, IListSelectionChosenItemMutator mutator)
        {
            return new ListSelectionChosenItemPresenter(querist, mutator);
        }

        public IListSelectionPromptPresenter CreateListSelectionPromptPresenter(IListSelectionPromptQuerist querist, IListSelectionPromptMutator mutator, Action<IControlPresenter, string> handleScanned)
        {
            // The scan handler here takes only the presenter and scanned text, without the
            // continuation Action used by grid handlers.
            return new ListSelectionPromptPresenter(querist, mutator, _cameraScanner, handleScanned);
        }

        public IListSelectionDisclosureButtonPresenter CreateListSelectionDisclosureButtonPresenter(IListSelectionDisclosureButtonQuerist querist, IListSelectionListPresenter listPresenter, Action<IControlPresenter, string> handleScanned)
        {
            // Receives an already built list presenter instead of creating one. Pressing the
            // button hands that presenter to the shared list show callback, so callers must build
            // the list first, for example via CreateListSelectionListPresenter.
            return new ListSelectionDisclosureButtonPresenter(querist, _controlPresenterStrings.ListSelectionStrings, listPresenter, _listShowAction, handleScanned);
        }

        public IListSelectionInlineItemPresenter CreateListSelectionInlineItemPresenter(IListSelectionInlineItemQuerist querist, IListSelectionInlineItemMutator mutator, ISubscribable updateSelectnessSubscribable, IControlCompletedListener controlCompletedListener, Action<IControlPresenter, string> handleScanned)
        {
            // Needs no shared dependency; selection changes and completion reach it through the
            // caller's subscribable and listener.
            return new ListSelectionInlineItemPresenter(querist, mutator, updateSelectnessSubscribable, controlCompletedListener, handleScanned);
        }

        public IListSelectionInlineCategoryPresenter CreateListSelectionInlineCategoryPresenter(IListSelectionInlineCategoryQuerist querist, IListSelectionInlineCategoryMutator mutator, Action<IControlPresenter, string> handleScanned)
        {
            return new ListSelectionInlineCategoryPresenter(querist, mutator, handleScanned);
        }

        public IDatePickerPresenter CreateDatePickerPresenter(IDatePickerQuerist querist, IDatePickerMutator mutator)
        {
            // Uses DateTimeStrings, while the calendar presenters below use CalendarStrings.
            return new DatePickerPresenter(querist, mutator, _controlPresenterStrings.DateTimeStrings);
        }

        /// <summary>
        /// Selection and deselection positions arrive through two subscriptions, and the completed
        /// publisher is how the list signals completion to the caller. It also shares the scanner
        /// and error feedback service.
        /// </summary>
        public IListSelectionListPresenter CreateListSelectionListPresenter(IListSelectionQuerist querist, IListSelectionMutator mutator, ISubscribable<ListSelectionPosition> positionSelected, ISubscribable<ListSelectionPosition> positionDeselected, IPublisher completed, bool shouldGetAutoFocus)
        {
            return new ListSelectionListPresenter(querist, mutator, _controlPresenterStrings.ListSelectionStrings, positionSelected, positionDeselected, _errorFeedbackService, _cameraScanner, completed, shouldGetAutoFocus);
        }

        public IGridDetailPresenter CreateGridDetailPresenter(IGridDetailQuerist querist, IGridDetailMutator mutator, GridDetailEditorKind kind, IObservableLoadMask loadMask)
        {
            // The editor kind and load mask come from the caller, matching the two values the
            // grid's createDetailPresenter functions receive.
            return new GridDetailPresenter(querist, mutator, kind, loadMask, _controlPresenterStrings.GridStrings);
        }

        public ICalendarDatePickerPresenter CreateCalendarDatePickerPresenter(ICalendarDatePickerQuerist querist, ICalendarDatePickerMutator mutator, ILoadMask loadMask, Func<System.Threading.Tasks.Task> updateDateAction, ISubscribable valueChangedSubscribable, IPublisherAsync blurbRefresher)
        {
            // updateDateAction is asynchronous and blurbRefresher is an asynchronous publisher.
            // The UI thread runner is passed along with them.
            return new CalendarDatePickerPresenter(querist, mutator, loadMask, updateDateAction, valueChangedSubscribable, blurbRefresher, _uiThreadRunner);
        }

        public IImageViewerPresenter CreateImageViewerPresenter(IImageViewerQuerist querist)
        {
            // Gets the preview handler and file reader, but no file provider, unlike the gallery
            // presenters.
            return new ImageViewerPresenter(querist, _filePreviewHandler, _fileReader, _controlPresenterStrings.ImageViewerStrings);
        }

        public IListPresentationPromptPresenter CreateListPresentationPromptPresenter(IListPresentationPromptQuerist querist)
        {
            return new ListPresentationPromptPresenter(querist);
        }

        public IListPresentationCategoryPresenter CreateListPresentationCategoryPresenter(IListPresentationCategoryQuerist querist)
        {
            return new ListPresentationCategoryPresenter(querist);
        }

        public IListPresentationItemPresenter CreateListPresentationItemPresenter(IListPresentationItemQuerist querist)
        {
            // Uses the shared link handling service, as link presenters do.
            return new ListPresentationItemPresenter(querist, _linkHandlingService);
        }

        public IListPresentationListPresenter CreateListPresentationListPresenter(IListPresentationQuerist querist)
        {
            // Reuses ListSelectionStrings rather than a list-presentation string group.
            return new ListPresentationListPresenter(querist, _linkHandlingService, _controlPresenterStrings.ListSelectionStrings);
        }

        public ICalendarRowPresenter CreateCalendarRowPresenter(ICalendarRowQuerist querist, ICalendarRowMutator mutator, Func<GridRowId, GridDetailEditorKind, Task<IGridDetailPresenter>> createDetailPresenter)
        {
            // Opens rows through the same shared callback as the grid presenters, with the
            // caller's createDetailPresenter supplying the detail view.
            return new CalendarRowPresenter(querist, mutator, _gridOpenRowAction, createDetailPresenter, _controlPresenterStrings.CalendarStrings);
        }

        public ICalendarBlurbsPresenter CreateCalendarBlurbsPresenter(ICalendarBlurbsQuerist querist, ISubscribableAsync refreshSubscribable)
        {
            // Refreshes arrive through an asynchronous subscription; the UI thread runner is
            // passed in alongside it.
            return new CalendarBlurbsPresenter(querist, refreshSubscribable, _uiThreadRunner);
        }

        public ICalendarAdderPresenter CreateCalendarAdderPresenter(ICalendarAdderQuerist querist, ICalendarAdderMutator mutator, ILoadMask loadMask, ISubscribableAsync updateEnablednessSubscribable, Func<GridRowId, GridDetailEditorKind, Task<IGridDetailPresenter>> createDetailPresenter)
        {
            // Enabledness updates arrive through an asynchronous subscription. Adding an entry
            // goes through the shared row-opening callback and the caller's detail presenter
            // factory.
            return new CalendarAdderPresenter(querist, mutator, _controlPresenterStrings.CalendarStrings, loadMask, updateEnablednessSubscribable, _gridOpenRowAction, createDetailPresenter);
        }

        public IImageSelectionHeaderPresenter CreateImageSelectionHeaderPresenter(IImageSelectionHeaderQuerist querist)
        {
            return new ImageSelectionHeaderPresenter(querist);
        }

        public IImageSelectionRowPresenter CreateImageSelectionRowPresenter(IImageSelectionRowQuerist querist, ISubscribable leftSelectnessChanged, ISubscribable rightSelectnessChanged)
        {
            // Separate left and right selection subscriptions let one row show two images whose
            // selection changes independently.
            return new ImageSelectionRowPresenter(querist, leftSelectnessChanged, rightSelectnessChanged);
        }

        public ISubTaskListItemPresenter CreateSubTaskListItemPresenter(ISubTaskListItemQuerist querist,
            ISubTaskListItemMutator mutator,
            IObservableLoadMask loadMask,
            Func<ISubTaskErrandListPresenter> createErrandListPresenter)
        {
            // The lambda calls createErrandListPresenter each time it runs, so every request to
            // show the errand list builds a new errand list presenter before _showErrandListAction
            // receives it with the id.
            return new SubTaskListItemPresenter(querist,
                mutator,
                loadMask,
                _openSubworkflowAction,
                (id) => _showErrandListAction(id, createErrandListPresenter()),
                _errorDispatcher);
        }

        public ISubTaskErrandListPresenter CreateSubTaskErrandListPresenter(ISubTaskErrandListQuerist querist, ISubTaskErrandListMutator mutator, IObservableLoadMask loadMask)
        {
            // Uses UserStepStrings, the group that also supplies the no-data text below.
            return new SubTaskErrandListPresenter(querist, mutator, loadMask, _controlPresenterStrings.UserStepStrings, _errorDispatcher);
        }

        public ISubTaskInlineErrandPresenter CreateSubtaskInlineErrandPresenter(ISubTaskErrandListQuerist querist, ISubTaskErrandListMutator mutator, int errandIndex, IObservableLoadMask loadMask)
        {
            // errandIndex selects one errand of the shared errand list querist and mutator.
            // Several inline errand presenters can therefore be built over the same list, one per
            // index.
            return new SubTaskInlineErrandPresenter(querist, mutator, errandIndex, _openSubworkflowAction, loadMask, _errorDispatcher);
        }

        public ISubTaskInlineHeaderPresenter CreateSubtaskInlineHeaderPresenter(ISubTaskInlineHeaderQuerist querist)
        {
            return new SubTaskInlineHeaderPresenter(querist);
        }

        public ISignaturePresenter CreateSignaturePresenter(ISignatureQuerist querist, ISignatureMutator mutator, ISignatureFullscreenPresenter fullscreenPresenter, ISubscribable signatureUpdateSubscribable)
        {
            // The fullscreen presenter and update subscription come from the caller. Pairing them
            // with a presenter from CreateFullscreenSignaturePresenter lets its publisher notify
            // this presenter when the signature changes.
            return new SignaturePresenter(querist, mutator, _controlPresenterStrings.SignatureStrings, fullscreenPresenter, _signatureShowAction, signatureUpdateSubscribable);
        }

        public ISignatureFullscreenPresenter CreateFullscreenSignaturePresenter(ISignatureQuerist querist, ISignatureMutator mutator, IPublisher signatureUpdatePublisher)
        {
            // signatureUpdatePublisher is the sending side of the update path whose receiving side
            // is given to CreateSignaturePresenter.
            return new SignatureFullscreenPresenter(querist, mutator, _controlPresenterStrings.SignatureStrings, signatureUpdatePublisher);
        }

        public IExternalAppPresenter CreateExternalAppPresenter(IExternalAppQuerist querist, IExternalAppMutator mutator)
        {
            // The only presenter that uses the external handling service.
            return new ExternalAppPresenter(querist, mutator, _externalHandlingService);
        }

        public IColumnChartPresenter CreateColumnChartPresenter(IColumnChartQuerist querist)
        {
            return new ColumnChartPresenter(querist);
        }

        public IGenericNoDataIndicatorPresenter CreateNoDataIndicatorPresenter()
        {
            // Takes no arguments; its text is read from UserStepStrings.NoData at each call.
            return new GenericNoDataIndicatorPresenter(_controlPresenterStrings.UserStepStrings.NoData);
        }
    }
}
