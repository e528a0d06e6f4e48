/*
 * Turns control presenters into view models, with one method per presenter kind. Every method
 * builds a new ControlViewModel subclass and passes it the shared focus callback, so the focus
 * command on any control it produces reports that control's presenter through the same delegate.
 * Only the grid table also receives the screen-width source, the text measurer provider, the
 * calculated-size state and the column-size lookup; no other method reads those four fields. The
 * view model classes shown here enrol with their presenter in their constructors, so for them
 * mapping a presenter is also what connects the two.
 */
namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
    using System;
    using Execution.Controls;
    using Execution.Controls.Binary;
    using Execution.Controls.Calendar.Adder;
    using Execution.Controls.Calendar.Blurbs;
    using Execution.Controls.Calendar.DatePicker;
    using Execution.Controls.Calendar.Row;
    using Execution.Controls.Camera;
    using Execution.Controls.CheckBox;
    using Execution.Controls.ColumnChart;
    using Execution.Controls.DatePicker;
    using Execution.Controls.ExternalApp;
    using Execution.Controls.FileGallery.Button;
    using Execution.Controls.FileGallery.Category;
    using Execution.Controls.FileGallery.File;
    using Execution.Controls.FileGallery.Header;
    using Execution.Controls.Gps;
    using Execution.Controls.Grid.Empty;
    using Execution.Controls.Grid.Header;
    using Execution.Controls.Grid.Record;
    using Execution.Controls.Grid.Table;
    using Execution.Controls.Header;
    using Execution.Controls.ImageSelection.Header;
    using Execution.Controls.ImageSelection.Row;
    using Execution.Controls.ImageViewer;
    using Execution.Controls.Link;
    using Execution.Controls.ListPresentation.Category;
    using Execution.Controls.ListPresentation.Item;
    using Execution.Controls.ListPresentation.List;
    using Execution.Controls.ListPresentation.Prompt;
    using Execution.Controls.ListSelection.Choice;
    using Execution.Controls.ListSelection.Disclosure;
    using Execution.Controls.ListSelection.Inline;
    using Execution.Controls.ListSelection.List;
    using Execution.Controls.ListSelection.Prompt;
    using Execution.Controls.MenuSelection;
    using Execution.Controls.NumericInput;
    using Execution.Controls.RecordField;
    using Execution.Controls.Signature;
    using Execution.Controls.StaticText;
    using Execution.Controls.SubTask.InlineErrand;
    using Execution.Controls.SubTask.InlineHeader;
    using Execution.Controls.SubTask.Item;
    using Execution.Controls.TextInput;
    using Execution.Controls.TimePicker;
    using ListSelectionFullscreen;
    using Misc;

    /// <summary>
    /// Implements IControlMapper over ControlViewModel, so every method returns the abstract base
    /// type; a caller that needs the concrete type can use the base's Accept with a visitor.
    /// </summary>
    internal class ControlViewModelMapper : IControlMapper<ControlViewModel>
    {
        /// <summary>
        /// Kept as a delegate and handed on without being called; the mapper never reads the width,
        /// so any reading of it happens inside the grid table view model.
        /// </summary>
        private readonly Func<int> _getScreenWidth;
        /// <summary>
        /// The single focus callback shared by every view model this mapper creates;
        /// ControlViewModel calls it with the control's own presenter when that control's focus
        /// command runs.
        /// </summary>
        private readonly Action<IControlPresenter> _presenterGotFocus;
        /// <summary>
        /// Read only by GridTable, together with the two grid sizing fields below.
        /// </summary>
        private readonly ITextMeasurerProvider _textMeasurerProvider;
        /// <summary>
        /// The same instance is passed to every grid table this mapper builds, so any state it
        /// keeps is shared by all of them.
        /// </summary>
        private readonly GridCalculatedSizeState _gridCalculatedSizeState;
        /// <summary>
        /// Also passed only to grid tables, and the same instance each time.
        /// </summary>
        private readonly IColumnSizeLookup _columnSizeLookup;

        /// <summary>
        /// Stores the five dependencies without checks; a null argument is not rejected here and is
        /// passed on to whatever view model later receives it.
        /// </summary>
        public ControlViewModelMapper(
            Func<int> getScreenWidth,
            Action<IControlPresenter> presenterGotFocus,
            ITextMeasurerProvider textMeasurerProvider,
            GridCalculatedSizeState gridCalculatedSizeState,
            IColumnSizeLookup columnSizeLookup)
        {
            _getScreenWidth = getScreenWidth;
            _presenterGotFocus = presenterGotFocus;
            _textMeasurerProvider = textMeasurerProvider;
            _gridCalculatedSizeState = gridCalculatedSizeState;
            _columnSizeLookup = columnSizeLookup;
        }

        /// <summary>
        /// This is the usual mapping: the presenter and the shared focus callback go into a new
        /// view model. Nothing is cached, so mapping the same presenter twice gives two separate
        /// view models, each with its own ControlId.
        /// </summary>
        public ControlViewModel Binary(IBinaryPresenter presenter) => new BinaryOptionViewModel(presenter, _presenterGotFocus);

        public ControlViewModel CalendarAdder(ICalendarAdderPresenter presenter) => new CalendarAdderViewModel(presenter, _presenterGotFocus);

        public ControlViewModel ListPresentationGroupedList(IListPresentationListPresenter presenter) => new ListPresentationListViewModel(presenter, _presenterGotFocus);

        public ControlViewModel CalendarBlurbs(ICalendarBlurbsPresenter presenter) => new CalendarBlurbsViewModel(presenter, _presenterGotFocus);

        public ControlViewModel CalendarDatePicker(ICalendarDatePickerPresenter presenter) => new CalendarDatePickerViewModel(presenter, _presenterGotFocus);

        public ControlViewModel CalendarRow(ICalendarRowPresenter presenter) => new CalendarRowViewModel(presenter, _presenterGotFocus);

        public ControlViewModel Camera(ICameraPresenter presenter) => new CameraViewModel(presenter, _presenterGotFocus);

        public ControlViewModel CheckBox(ICheckBoxPresenter presenter) => new CheckBoxViewModel(presenter, _presenterGotFocus);

        public ControlViewModel DatePicker(IDatePickerPresenter presenter) => new DatePickerViewModel(presenter, _presenterGotFocus);

        public ControlViewModel ExternalApp(IExternalAppPresenter presenter) => new ExternalAppViewModel(presenter, _presenterGotFocus);

        public ControlViewModel FileGalleryButton(IFileGalleryButtonPresenter presenter) => new FileGalleryButtonViewModel(presenter, _presenterGotFocus);

        public ControlViewModel FileGalleryCategory(IFileGalleryCategoryPresenter presenter) => new FileGalleryCategoryViewModel(presenter, _presenterGotFocus);

        public ControlViewModel FileGalleryFile(IFileGalleryFilePresenter presenter) => new FileGalleryFileViewModel(presenter, _presenterGotFocus);

        public ControlViewModel FileGalleryHeader(IFileGalleryHeaderPresenter presenter) => new FileGalleryHeaderViewModel(presenter, _presenterGotFocus);

        /// <summary>
        /// This view model enrols and starts OnInitialize in its constructor, so by the time this
        /// method returns the presenter has already been asked to initialize it.
        /// </summary>
        public ControlViewModel GenericNoDataIndicator(IGenericNoDataIndicatorPresenter presenter) => new GenericNoDataIndicatorViewModel(presenter, _presenterGotFocus);

        public ControlViewModel Gps(IGpsPresenter presenter) => new GpsViewModel(presenter, _presenterGotFocus);

        /// <summary>
        /// The grid view models are named through Controls.Grid because they sit in that child
        /// namespace, which has no using directive here.
        /// </summary>
        public ControlViewModel GridEmpty(IGridEmptyPresenter presenter) => new Controls.Grid.GridEmptyViewModel(presenter, _presenterGotFocus);

        public ControlViewModel GridHeader(IGridHeaderPresenter presenter) => new Controls.Grid.GridHeaderViewModel(presenter, _presenterGotFocus);

        public ControlViewModel GridRecord(IGridRecordPresenter presenter) => new Controls.Grid.GridRecordViewModel(presenter, _presenterGotFocus);

        /// <summary>
        /// The only mapping that passes more than the presenter and the focus callback; the
        /// screen-width delegate sits between the presenter and the callback, with the three sizing
        /// services after them.
        /// </summary>
        public ControlViewModel GridTable(IGridTablePresenter presenter) => new Controls.Grid.GridTableViewModel(presenter, _getScreenWidth, _presenterGotFocus, _textMeasurerProvider, _gridCalculatedSizeState, _columnSizeLookup);

        public ControlViewModel Header(IHeaderPresenter presenter) => new HeaderViewModel(presenter, _presenterGotFocus);

        public ControlViewModel ImageSelectionHeader(IImageSelectionHeaderPresenter presenter) => new ImageSelectionHeaderViewModel(presenter, _presenterGotFocus);

        public ControlViewModel ImageSelectionRow(IImageSelectionRowPresenter presenter) => new ImageSelectionRowViewModel(presenter, _presenterGotFocus);

        public ControlViewModel ImageViewer(IImageViewerPresenter presenter) => new ImageViewerViewModel(presenter, _presenterGotFocus);

        public ControlViewModel Link(ILinkPresenter presenter) => new LinkViewModel(presenter, _presenterGotFocus);

        public ControlViewModel ListPresentationCategory(IListPresentationCategoryPresenter presenter) => new ListPresentationCategoryViewModel(presenter, _presenterGotFocus);

        public ControlViewModel ListPresentationItem(IListPresentationItemPresenter presenter) => new ListPresentationItemViewModel(presenter, _presenterGotFocus);

        public ControlViewModel ListPresentationPrompt(IListPresentationPromptPresenter presenter) => new ListPresentationPromptViewModel(presenter, _presenterGotFocus);

        public ControlViewModel ListSelectionGroupedList(IListSelectionListPresenter presenter) => new ListSelectionListViewModel(presenter, _presenterGotFocus);

        public ControlViewModel ListSelectionChosenItem(IListSelectionChosenItemPresenter presenter) => new ListSelectionChosenItemViewModel(presenter, _presenterGotFocus);

        public ControlViewModel ListSelectionDisclosureButton(IListSelectionDisclosureButtonPresenter presenter) => new ListSelectionDisclosureButtonViewModel(presenter, _presenterGotFocus);

        public ControlViewModel ListSelectionInlineCategory(IListSelectionInlineCategoryPresenter presenter) => new ListSelectionInlineCategoryViewModel(presenter, _presenterGotFocus);

        /// <summary>
        /// Multi and single inline items share both the presenter interface and the view model
        /// class. Nothing in this mapping records which mode was asked for, so any difference can
        /// only come from the presenter.
        /// </summary>
        public ControlViewModel ListSelectionInlineItemMulti(IListSelectionInlineItemPresenter presenter) => new ListSelectionInlineItemViewModel(presenter, _presenterGotFocus);

        public ControlViewModel ListSelectionInlineItemSingle(IListSelectionInlineItemPresenter presenter) => new ListSelectionInlineItemViewModel(presenter, _presenterGotFocus);

        public ControlViewModel ListSelectionPrompt(IListSelectionPromptPresenter presenter) => new ListSelectionPromptViewModel(presenter, _presenterGotFocus);

        public ControlViewModel MenuSelection(IMenuSelectionPresenter presenter) => new MenuSelectionViewModel(presenter, _presenterGotFocus);

        public ControlViewModel NumericInput(INumericInputPresenter presenter) => new NumericViewModel(presenter, _presenterGotFocus);

        public ControlViewModel RecordField(IRecordFieldPresenter presenter) => new RecordFieldViewModel(presenter, _presenterGotFocus);

        public ControlViewModel Signature(ISignaturePresenter presenter) => new SignatureViewModel(presenter, _presenterGotFocus);

        public ControlViewModel StaticText(IStaticTextPresenter presenter) => new StaticTextViewModel(presenter, _presenterGotFocus);

        public ControlViewModel SubTaskInlineErrand(ISubTaskInlineErrandPresenter presenter) => new SubTaskInlineErrandViewModel(presenter, _presenterGotFocus);

        public ControlViewModel SubTaskInlineHeader(ISubTaskInlineHeaderPresenter presenter) => new SubTaskInlineHeaderViewModel(presenter, _presenterGotFocus);

        public ControlViewModel SubTaskListItem(ISubTaskListItemPresenter presenter) => new SubTaskListItemViewModel(presenter, _presenterGotFocus);

        /// <summary>
        /// Single-line and multi-line text inputs also map to the same TextInputViewModel with
        /// identical arguments, so the mapping carries no line mode.
        /// </summary>
        public ControlViewModel TextInput(ITextInputPresenter presenter) => new TextInputViewModel(presenter, _presenterGotFocus);
        public ControlViewModel TextInputMultiLine(ITextInputPresenter presenter) => new TextInputViewModel(presenter, _presenterGotFocus);

        public ControlViewModel TimePicker(ITimePickerPresenter presenter) => new TimerPickerViewModel(presenter, _presenterGotFocus);

        public ControlViewModel UserStepButton(IUserStepButtonPresenter presenter) => new UserStepButtonViewModel(presenter, _presenterGotFocus);

        /// <summary>
        /// Combined user step buttons get their own view model class, built from one presenter,
        /// rather than several UserStepButtonViewModel instances.
        /// </summary>
        public ControlViewModel CombinedUserStepButtons(ICombinedUserStepButtonsPresenter presenter) => new CombinedUserStepButtonsViewModel(presenter, _presenterGotFocus);

        /// <summary>
        /// Like every mapping except GridTable, ColumnChart gets no sizing services.
        /// </summary>
        public ControlViewModel ColumnChart(IColumnChartPresenter presenter) => new ColumnChartViewModel(presenter, _presenterGotFocus);
    }
}
