/*
 * Turns each kind of control presenter into the Android view binder that displays it, with one
 * method per presenter kind as required by IControlMapper<IControlBinder>. Every method builds a
 * new binder around the presenter it is given and returns it as IControlBinder. The factory caches
 * nothing and keeps no per-control state, so calling one method twice with the same presenter
 * gives two separate binders. The only shared state is the icon resolver and image service passed
 * to the constructor. These are handed on unchanged to the few binders that take them, so every
 * such binder receives the same instances.
 */
using Android.App;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.Binary;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.Calendar.Adder;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.Calendar.Blurbs;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.Calendar.DatePicker;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.Calendar.Row;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.Camera;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.CheckBox;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.ColumnChart;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.DatePicker;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.ExternalApp;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.FileGallery.Button;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.FileGallery.Category;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.FileGallery.File;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.FileGallery.Header;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.Gps;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.Grid.Empty;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.Grid.Header;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.Grid.Record;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.Grid.Table;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.Header;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.ImageSelection.Header;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.ImageSelection.Row;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.ImageViewer;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.Link;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.ListPresentation.Category;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.ListPresentation.Item;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.ListPresentation.Prompt;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.ListSelection.Choice;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.ListSelection.Disclosure;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.ListSelection.Inline;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.ListSelection.Prompt;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.MenuSelection;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.NoData;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.NumericInput;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.RecordField;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.Signature;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.StaticText;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.SubTask;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.SubTask.InlineErrand;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.SubTask.InlineHeader;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.TextInput;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.TimePicker;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.UserStepButton;
using ElbeRix.Flow.Client.Android.MVP.Shared.Graphics;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Binary;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Adder;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Blurbs;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.DatePicker;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Row;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Camera;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.CheckBox;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ColumnChart;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.DatePicker;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ExternalApp;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.Button;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.Category;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.File;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.Header;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Gps;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Empty;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Header;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Record;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Header;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageSelection.Header;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageSelection.Row;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageViewer;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Link;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.Category;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.Item;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.Prompt;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Choice;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Disclosure;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Inline;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Prompt;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.MenuSelection;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.NumericInput;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.RecordField;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.StaticText;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.InlineErrand;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.InlineHeader;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.Item;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.TextInput;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.TimePicker;

namespace ElbeRix.Flow.Client.Android.MVP.Execution
{
    /// <summary>
    /// Creates <see cref="IControlBinder"/>s for each relevant set of presenters.
    /// </summary>
    public class ControlBinderFactory : IControlMapper<IControlBinder>
    {
        /// <summary>
        /// Passed to the sub-task list item, sub-task inline header and external app binders; no
        /// other mapping uses it.
        /// </summary>
        private readonly IIconResolver _iconResolver;
        /// <summary>
        /// FFImageLoading service shared by the image viewer and image selection row binders, the
        /// only two mappings that take it.
        /// </summary>
        private readonly FFImageLoading.IImageService _imageService;

        /// <summary>
        /// Neither argument is checked here, so a null is stored as given and later passed to every
        /// binder that takes it.
        /// </summary>
        public ControlBinderFactory(IIconResolver iconResolver, FFImageLoading.IImageService imageService)
        {
            _iconResolver = iconResolver;
            _imageService = imageService;
        }
        
        /// <summary>
        /// Each mapping below calls a binder constructor directly and returns the result, so there
        /// is no lookup, fallback or reuse. A presenter kind with no method here has no binder from
        /// this factory.
        /// </summary>
        public IControlBinder UserStepButton(IUserStepButtonPresenter presenter) => new UserStepButtonViewBinder(presenter);
        public IControlBinder TextInput(ITextInputPresenter presenter) => new TextInputViewBinder(presenter);
        /// <summary>
        /// Multi-line text input gets the same binder type and presenter type as TextInput. This
        /// factory makes no distinction between the two, so nothing here sets single-line or
        /// multi-line behaviour.
        /// </summary>
        public IControlBinder TextInputMultiLine(ITextInputPresenter presenter) => new TextInputViewBinder(presenter);
        public IControlBinder NumericInput(INumericInputPresenter presenter) => new NumericInputViewBinder(presenter);
        public IControlBinder CheckBox(ICheckBoxPresenter presenter) => new CheckBoxViewBinder(presenter);
        public IControlBinder StaticText(IStaticTextPresenter presenter) => new StaticTextViewBinder(presenter);
        public IControlBinder Link(ILinkPresenter presenter) => new LinkViewBinder(presenter);
        public IControlBinder Header(IHeaderPresenter presenter) => new HeaderViewBinder(presenter);
        public IControlBinder RecordField(IRecordFieldPresenter presenter) => new RecordFieldViewBinder(presenter);
        /// <summary>
        /// The four file gallery mappings wrap four distinct presenter interfaces (button, header,
        /// file and category), each in its own binder type, and none of them take the shared
        /// services.
        /// </summary>
        public IControlBinder FileGalleryButton(IFileGalleryButtonPresenter presenter) => new FileGalleryButtonViewBinder(presenter);
        public IControlBinder FileGalleryHeader(IFileGalleryHeaderPresenter presenter) => new FileGalleryHeaderViewBinder(presenter);
        public IControlBinder FileGalleryFile(IFileGalleryFilePresenter presenter) => new FileGalleryFileViewBinder(presenter);
        public IControlBinder FileGalleryCategory(IFileGalleryCategoryPresenter presenter) => new FileGalleryCategoryViewBinder(presenter);
        public IControlBinder Binary(IBinaryPresenter presenter) => new BinaryViewBinder(presenter);
        /// <summary>
        /// Grid header, table and record each map to their own binder; the empty-grid mapping
        /// further down is separate and also takes only the presenter.
        /// </summary>
        public IControlBinder GridHeader(IGridHeaderPresenter presenter) => new GridHeaderViewBinder(presenter);
        public IControlBinder GridTable(IGridTablePresenter presenter) => new GridTableViewBinder(presenter);
        public IControlBinder GridRecord(IGridRecordPresenter presenter) => new GridRecordViewBinder(presenter);
        public IControlBinder Camera(ICameraPresenter presenter) => new CameraViewBinder(presenter);
        public IControlBinder Gps(IGpsPresenter presenter) => new GpsViewBinder(presenter);
        public IControlBinder MenuSelection(IMenuSelectionPresenter presenter) => new MenuSelectionViewBinder(presenter);
        /// <summary>
        /// The list selection prompt, disclosure button and chosen item each have their own
        /// presenter interface and binder type.
        /// </summary>
        public IControlBinder ListSelectionPrompt(IListSelectionPromptPresenter presenter) => new ListSelectionPromptViewBinder(presenter);
        public IControlBinder ListSelectionDisclosureButton(IListSelectionDisclosureButtonPresenter presenter) => new ListSelectionDisclosureButtonViewBinder(presenter);
        public IControlBinder ListSelectionChosenItem(IListSelectionChosenItemPresenter presenter) => new ListSelectionChosenItemViewBinder(presenter);
        /// <summary>
        /// ListSelectionInlineItemMulti and ListSelectionInlineItemSingle accept the same presenter
        /// interface. Which binder the presenter gets depends only on which of the two methods the
        /// caller invokes, not on the presenter itself.
        /// </summary>
        public IControlBinder ListSelectionInlineItemMulti(IListSelectionInlineItemPresenter presenter) => new ListSelectionInlineItemMultiViewBinder(presenter);
        public IControlBinder ListSelectionInlineItemSingle(IListSelectionInlineItemPresenter presenter) => new ListSelectionInlineItemSingleViewBinder(presenter);
        /// <summary>
        /// Inline categories have a separate presenter interface from the inline items above.
        /// </summary>
        public IControlBinder ListSelectionInlineCategory(IListSelectionInlineCategoryPresenter presenter) => new ListSelectionInlineCategoryViewBinder(presenter);
        /// <summary>
        /// DatePicker and TimePicker here come from the Controls.DatePicker and Controls.TimePicker
        /// namespaces, separate from the calendar date picker mapped below.
        /// </summary>
        public IControlBinder DatePicker(IDatePickerPresenter presenter) => new DatePickerViewBinder(presenter);
        public IControlBinder TimePicker(ITimePickerPresenter presenter) => new TimePickerViewBinder(presenter);
        public IControlBinder GridEmpty(IGridEmptyPresenter presenter) => new GridEmptyViewBinder(presenter);
        /// <summary>
        /// The four calendar mappings (date picker, row, blurbs and adder) each have their own
        /// presenter interface and binder, and none take the shared services.
        /// </summary>
        public IControlBinder CalendarDatePicker(ICalendarDatePickerPresenter presenter) => new CalendarDatePickerViewBinder(presenter);
        public IControlBinder CalendarRow(ICalendarRowPresenter presenter) => new CalendarRowViewBinder(presenter);
        public IControlBinder CalendarBlurbs(ICalendarBlurbsPresenter presenter) => new CalendarBlurbsViewBinder(presenter);
        public IControlBinder CalendarAdder(ICalendarAdderPresenter presenter) => new CalendarAdderViewBinder(presenter);
        /// <summary>
        /// Unlike most mappings, the image viewer binder also receives the shared image service as
        /// a second constructor argument.
        /// </summary>
        public IControlBinder ImageViewer(IImageViewerPresenter presenter) => new ImageViewerBinder(presenter, _imageService);
        /// <summary>
        /// List presentation item, category and prompt each map to their own binder and take only
        /// the presenter.
        /// </summary>
        public IControlBinder ListPresentationItem(IListPresentationItemPresenter presenter) => new ListPresentationItemViewBinder(presenter);
        public IControlBinder ListPresentationCategory(IListPresentationCategoryPresenter presenter) => new ListPresentationCategoryViewBinder(presenter);
        public IControlBinder ListPresentationPrompt(IListPresentationPromptPresenter presenter) => new ListPresentationPromptViewBinder(presenter);
        /// <summary>
        /// The image selection header takes only the presenter, while the row below also gets the
        /// image service.
        /// </summary>
        public IControlBinder ImageSelectionHeader(IImageSelectionHeaderPresenter presenter) => new ImageSelectionHeaderBinder(presenter);
        public IControlBinder ImageSelectionRow(IImageSelectionRowPresenter presenter) => new ImageSelectionRowBinder(presenter, _imageService);
        /// <summary>
        /// The sub-task list item presenter is imported from the SubTask.Item presenter namespace,
        /// while its binder comes from the SubTask view namespace. It is one of three mappings that
        /// receive the icon resolver.
        /// </summary>
        public IControlBinder SubTaskListItem(ISubTaskListItemPresenter presenter) => new SubTaskListItemViewBinder(presenter, _iconResolver);
        /// <summary>
        /// The inline errand binder takes only the presenter, unlike the inline header next to it,
        /// which also gets the icon resolver.
        /// </summary>
        public IControlBinder SubTaskInlineErrand(ISubTaskInlineErrandPresenter presenter) => new SubTaskInlineErrandViewBinder(presenter);
        public IControlBinder SubTaskInlineHeader(ISubTaskInlineHeaderPresenter presenter) => new SubTaskInlineHeaderViewBinder(presenter, _iconResolver);
        public IControlBinder Signature(ISignaturePresenter presenter) => new SignatureViewBinder(presenter);
        /// <summary>
        /// External app is the third mapping that receives the icon resolver, after the sub-task
        /// list item and inline header.
        /// </summary>
        public IControlBinder ExternalApp(IExternalAppPresenter presenter) => new ExternalAppViewBinder(presenter, _iconResolver);
        public IControlBinder ColumnChart(IColumnChartPresenter presenter) => new ColumnChartViewBinder(presenter);
        /// <summary>
        /// The no-data indicator presenter maps to GenericNoDataViewBinder, imported from the
        /// Controls.NoData namespace.
        /// </summary>
        public IControlBinder GenericNoDataIndicator(IGenericNoDataIndicatorPresenter presenter) => new GenericNoDataViewBinder(presenter);
    }
}
