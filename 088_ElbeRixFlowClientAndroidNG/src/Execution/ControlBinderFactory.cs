/*
 * Builds Android view binders for control presenters: each method takes one kind of presenter,
 * wraps it in the matching binder, and returns that binder as an IControlBinder. The class
 * implements IControlMapper with IControlBinder as the result type, so there is one method per
 * control kind, and the method called decides which binder is built. The only shared state is the
 * icon resolver given to the constructor. Exactly three methods pass it on: SubTaskListItem,
 * SubTaskInlineHeader and ExternalApp. Nothing is cached, so every call creates a new binder, even
 * for the same presenter.
 */
namespace ElbeRix.Flow.Client.Android.NG.Execution
{
    using ElbeRix.Flow.Client.Android.NG.Execution.Controls.Binary;
    using ElbeRix.Flow.Client.Android.NG.Execution.Controls.Calendar.Adder;
    using ElbeRix.Flow.Client.Android.NG.Execution.Controls.Calendar.Blurbs;
    using ElbeRix.Flow.Client.Android.NG.Execution.Controls.Calendar.DatePicker;
    using ElbeRix.Flow.Client.Android.NG.Execution.Controls.Calendar.Row;
    using ElbeRix.Flow.Client.Android.NG.Execution.Controls.Camera;
    using ElbeRix.Flow.Client.Android.NG.Execution.Controls.CheckBox;
    using ElbeRix.Flow.Client.Android.NG.Execution.Controls.ColumnChart;
    using ElbeRix.Flow.Client.Android.NG.Execution.Controls.DatePicker;
    using ElbeRix.Flow.Client.Android.NG.Execution.Controls.ExternalApp;
    using ElbeRix.Flow.Client.Android.NG.Execution.Controls.FileGallery.Button;
    using ElbeRix.Flow.Client.Android.NG.Execution.Controls.FileGallery.Category;
    using ElbeRix.Flow.Client.Android.NG.Execution.Controls.FileGallery.File;
    using ElbeRix.Flow.Client.Android.NG.Execution.Controls.FileGallery.Header;
    using ElbeRix.Flow.Client.Android.NG.Execution.Controls.Grid.Empty;
    using ElbeRix.Flow.Client.Android.NG.Execution.Controls.Grid.Header;
    using ElbeRix.Flow.Client.Android.NG.Execution.Controls.Grid.Record;
    using ElbeRix.Flow.Client.Android.NG.Execution.Controls.Grid.Table;
    using ElbeRix.Flow.Client.Android.NG.Execution.Controls.Gps;
    using ElbeRix.Flow.Client.Android.NG.Execution.Controls.Header;
    using ElbeRix.Flow.Client.Android.NG.Execution.Controls.ImageSelection.Header;
    using ElbeRix.Flow.Client.Android.NG.Execution.Controls.ImageSelection.Row;
    using ElbeRix.Flow.Client.Android.NG.Execution.Controls.ImageViewer;
    using ElbeRix.Flow.Client.Android.NG.Execution.Controls.Link;
    using ElbeRix.Flow.Client.Android.NG.Execution.Controls.ListPresentation.Category;
    using ElbeRix.Flow.Client.Android.NG.Execution.Controls.ListPresentation.Item;
    using ElbeRix.Flow.Client.Android.NG.Execution.Controls.ListPresentation.Prompt;
    using ElbeRix.Flow.Client.Android.NG.Execution.Controls.ListSelection.Choice;
    using ElbeRix.Flow.Client.Android.NG.Execution.Controls.ListSelection.Disclosure;
    using ElbeRix.Flow.Client.Android.NG.Execution.Controls.ListSelection.Inline;
    using ElbeRix.Flow.Client.Android.NG.Execution.Controls.ListSelection.Prompt;
    using ElbeRix.Flow.Client.Android.NG.Execution.Controls.MenuSelection;
    using ElbeRix.Flow.Client.Android.NG.Execution.Controls.NoData;
    using ElbeRix.Flow.Client.Android.NG.Execution.Controls.NumericInput;
    using ElbeRix.Flow.Client.Android.NG.Execution.Controls.RecordField;
    using ElbeRix.Flow.Client.Android.NG.Execution.Controls.Signature;
    using ElbeRix.Flow.Client.Android.NG.Execution.Controls.StaticText;
    using ElbeRix.Flow.Client.Android.NG.Execution.Controls.SubTask;
    using ElbeRix.Flow.Client.Android.NG.Execution.Controls.SubTask.InlineErrand;
    using ElbeRix.Flow.Client.Android.NG.Execution.Controls.SubTask.InlineHeader;
    using ElbeRix.Flow.Client.Android.NG.Execution.Controls.TextInput;
    using ElbeRix.Flow.Client.Android.NG.Execution.Controls.TimePicker;
    using ElbeRix.Flow.Client.Android.NG.Execution.Controls.UserStepButton;
    using ElbeRix.Flow.Client.Android.NG.Shared.Graphics;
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
    using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Empty;
    using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Header;
    using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Record;
    using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table;
    using ElbeRix.Flow.Client.Presenter.Execution.Controls.Gps;
    using ElbeRix.Flow.Client.Presenter.Execution.Controls.Header;
    using ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageSelection.Header;
    using ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageSelection.Row;
    using ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageViewer;
    using ElbeRix.Flow.Client.Presenter.Execution.Controls.Link;
    using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.Category;
    using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.Item;
    using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.Prompt;
    using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Choice;
    using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.List;
    using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.List;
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

    /// <summary>
    /// The factory holds no per-control state, so one instance can serve any number of calls in any
    /// order. Adding a control kind to IControlMapper means adding a method here as well, or this
    /// class no longer satisfies the interface.
    /// </summary>
    public class ControlBinderFactory : IControlMapper<IControlBinder>
    {
        /// <summary>
        /// Set once in the constructor and never replaced, so every binder that receives it shares
        /// this same reference.
        /// </summary>
        private readonly IIconResolver _iconResolver;
        /// <summary>
        /// The resolver is stored as given, with no null check. Only the three binders that take a
        /// resolver ever receive it.
        /// </summary>
        public ControlBinderFactory(IIconResolver iconResolver)
        {
            _iconResolver = iconResolver;
        }

        /// <summary>
        /// Each method passes its presenter straight to the binder's constructor and does not
        /// inspect or transform it.
        /// </summary>
        public IControlBinder UserStepButton(IUserStepButtonPresenter presenter)
        {
            return new UserStepButtonViewBinder(presenter);
        }

        public IControlBinder TextInput(ITextInputPresenter presenter)
        {
            return new TextInputViewBinder(presenter);
        }

        /// <summary>
        /// Multi-line text input reuses the same binder type as single-line input. The same
        /// presenter interface reaches the same binder, so whatever tells the two apart is not
        /// decided here.
        /// </summary>
        public IControlBinder TextInputMultiLine(ITextInputPresenter presenter)
        {
            return new TextInputViewBinder(presenter);
        }

        /// <summary>
        /// Numeric input gets its own binder, separate from TextInputViewBinder, even though both
        /// are input fields.
        /// </summary>
        public IControlBinder NumericInput(INumericInputPresenter presenter)
        {
            return new NumericInputViewBinder(presenter);
        }

        public IControlBinder CheckBox(ICheckBoxPresenter presenter)
        {
            return new CheckBoxViewBinder(presenter);
        }

        public IControlBinder StaticText(IStaticTextPresenter presenter)
        {
            return new StaticTextViewBinder(presenter);
        }

        public IControlBinder Link(ILinkPresenter presenter)
        {
            return new LinkViewBinder(presenter);
        }

        public IControlBinder Header(IHeaderPresenter presenter)
        {
            return new HeaderViewBinder(presenter);
        }

        public IControlBinder RecordField(IRecordFieldPresenter presenter)
        {
            return new RecordFieldViewBinder(presenter);
        }

        /// <summary>
        /// The file gallery is split into four binders (button, header, file, category), each fed
        /// by its own presenter type. A gallery is therefore shown through several binders, not a
        /// single one.
        /// </summary>
        public IControlBinder FileGalleryButton(IFileGalleryButtonPresenter presenter)
        {
            return new FileGalleryButtonViewBinder(presenter);
        }

        public IControlBinder FileGalleryHeader(IFileGalleryHeaderPresenter presenter)
        {
            return new FileGalleryHeaderViewBinder(presenter);
        }

        public IControlBinder FileGalleryFile(IFileGalleryFilePresenter presenter)
        {
            return new FileGalleryFileViewBinder(presenter);
        }

        public IControlBinder FileGalleryCategory(IFileGalleryCategoryPresenter presenter)
        {
            return new FileGalleryCategoryViewBinder(presenter);
        }

        public IControlBinder Binary(IBinaryPresenter presenter)
        {
            return new BinaryViewBinder(presenter);
        }

        /// <summary>
        /// The grid is likewise split into header, table and record binders. GridEmpty, further
        /// down, completes the grid set.
        /// </summary>
        public IControlBinder GridHeader(IGridHeaderPresenter presenter)
        {
            return new GridHeaderViewBinder(presenter);
        }

        public IControlBinder GridTable(IGridTablePresenter presenter)
        {
            return new GridTableViewBinder(presenter);
        }

        public IControlBinder GridRecord(IGridRecordPresenter presenter)
        {
            return new GridRecordViewBinder(presenter);
        }

        public IControlBinder Camera(ICameraPresenter presenter)
        {
            return new CameraViewBinder(presenter);
        }

        public IControlBinder Gps(IGpsPresenter presenter)
        {
            return new GpsViewBinder(presenter);
        }

        public IControlBinder MenuSelection(IMenuSelectionPresenter presenter)
        {
            return new MenuSelectionViewBinder(presenter);
        }

        /// <summary>
        /// The list-selection prompt, disclosure button and chosen item each map to a separate
        /// binder, one for each list-selection presenter interface.
        /// </summary>
        public IControlBinder ListSelectionPrompt(IListSelectionPromptPresenter presenter)
        {
            return new ListSelectionPromptViewBinder(presenter);
        }

        public IControlBinder ListSelectionDisclosureButton(IListSelectionDisclosureButtonPresenter presenter)
        {
            return new ListSelectionDisclosureButtonViewBinder(presenter);
        }

        public IControlBinder ListSelectionChosenItem(IListSelectionChosenItemPresenter presenter)
        {
            return new ListSelectionChosenItemViewBinder(presenter);
        }

        /// <summary>
        /// The multi and single inline-item methods take the same presenter interface but build
        /// different binders. The choice between multi-select and single-select rows is made only
        /// by which method is called, not by anything in the presenter.
        /// </summary>
        public IControlBinder ListSelectionInlineItemMulti(IListSelectionInlineItemPresenter presenter)
        {
            return new ListSelectionInlineItemMultiViewBinder(presenter);
        }

        public IControlBinder ListSelectionInlineItemSingle(IListSelectionInlineItemPresenter presenter)
        {
            return new ListSelectionInlineItemSingleViewBinder(presenter);
        }

        /// <summary>
        /// Inline categories have their own presenter type, separate from the inline-item presenter
        /// shared by the two methods above.
        /// </summary>
        public IControlBinder ListSelectionInlineCategory(IListSelectionInlineCategoryPresenter presenter)
        {
            return new ListSelectionInlineCategoryViewBinder(presenter);
        }

        /// <summary>
        /// The plain date picker binder comes from the Controls.DatePicker namespace.
        /// CalendarDatePicker below uses a separate binder from Calendar.DatePicker.
        /// </summary>
        public IControlBinder DatePicker(IDatePickerPresenter presenter)
        {
            return new DatePickerViewBinder(presenter);
        }

        public IControlBinder TimePicker(ITimePickerPresenter presenter)
        {
            return new TimePickerViewBinder(presenter);
        }

        /// <summary>
        /// Fills the empty case of the grid with its own binder, so grid header, table, record and
        /// empty each have a distinct binder type.
        /// </summary>
        public IControlBinder GridEmpty(IGridEmptyPresenter presenter)
        {
            return new GridEmptyViewBinder(presenter);
        }

        /// <summary>
        /// The calendar is built from four binders: date picker, row, blurbs and adder, each with
        /// its own presenter interface.
        /// </summary>
        public IControlBinder CalendarDatePicker(ICalendarDatePickerPresenter presenter)
        {
            return new CalendarDatePickerViewBinder(presenter);
        }

        public IControlBinder CalendarRow(ICalendarRowPresenter presenter)
        {
            return new CalendarRowViewBinder(presenter);
        }

        public IControlBinder CalendarBlurbs(ICalendarBlurbsPresenter presenter)
        {
            return new CalendarBlurbsViewBinder(presenter);
        }

        public IControlBinder CalendarAdder(ICalendarAdderPresenter presenter)
        {
            return new CalendarAdderViewBinder(presenter);
        }

        /// <summary>
        /// This binder type is named without the "View" infix that most others carry. The method
        /// still returns it as an IControlBinder like the rest.
        /// </summary>
        public IControlBinder ImageViewer(IImageViewerPresenter presenter)
        {
            return new ImageViewerBinder(presenter);
        }

        /// <summary>
        /// List presentation has item, category and prompt binders here, plus the grouped list
        /// binder near the end of the class.
        /// </summary>
        public IControlBinder ListPresentationItem(IListPresentationItemPresenter presenter)
        {
            return new ListPresentationItemViewBinder(presenter);
        }

        public IControlBinder ListPresentationCategory(IListPresentationCategoryPresenter presenter)
        {
            return new ListPresentationCategoryViewBinder(presenter);
        }

        public IControlBinder ListPresentationPrompt(IListPresentationPromptPresenter presenter)
        {
            return new ListPresentationPromptViewBinder(presenter);
        }

        /// <summary>
        /// The image-selection header and row binders also lack the "View" infix and take only
        /// their presenter.
        /// </summary>
        public IControlBinder ImageSelectionHeader(IImageSelectionHeaderPresenter presenter)
        {
            return new ImageSelectionHeaderBinder(presenter);
        }

        public IControlBinder ImageSelectionRow(IImageSelectionRowPresenter presenter)
        {
            return new ImageSelectionRowBinder(presenter);
        }

        /// <summary>
        /// One of the three binders that receive the shared icon resolver along with the presenter.
        /// </summary>
        public IControlBinder SubTaskListItem(ISubTaskListItemPresenter presenter)
        {
            return new SubTaskListItemViewBinder(presenter, _iconResolver);
        }

        /// <summary>
        /// Unlike the list-item and inline-header binders on either side of it, the inline-errand
        /// binder is built without the icon resolver.
        /// </summary>
        public IControlBinder SubTaskInlineErrand(ISubTaskInlineErrandPresenter presenter)
        {
            return new SubTaskInlineErrandViewBinder(presenter);
        }

        /// <summary>
        /// Receives the same icon resolver instance as SubTaskListItem and ExternalApp.
        /// </summary>
        public IControlBinder SubTaskInlineHeader(ISubTaskInlineHeaderPresenter presenter)
        {
            return new SubTaskInlineHeaderViewBinder(presenter, _iconResolver);
        }

        public IControlBinder Signature(ISignaturePresenter presenter)
        {
            return new SignatureViewBinder(presenter);
        }

        /// <summary>
        /// The only binder outside the sub-task group that is given the icon resolver.
        /// </summary>
        public IControlBinder ExternalApp(IExternalAppPresenter presenter)
        {
            return new ExternalAppViewBinder(presenter, _iconResolver);
        }

        public IControlBinder ColumnChart(IColumnChartPresenter presenter)
        {
            return new ColumnChartViewBinder(presenter);
        }

        /// <summary>
        /// Combined user-step buttons have their own presenter and binder, separate from the single
        /// UserStepButton mapping at the top of the class.
        /// </summary>
        public IControlBinder CombinedUserStepButtons(ICombinedUserStepButtonsPresenter presenter)
        {
            return new CombinedUserStepButtonsViewBinder(presenter);
        }

        /// <summary>
        /// The Android ListSelection.List and ListPresentation.List namespaces have no using
        /// directive, while the Presenter namespaces with those names do. The binder type is
        /// therefore written relative to the enclosing Execution namespace.
        /// </summary>
        public IControlBinder ListSelectionGroupedList(IListSelectionListPresenter presenter)
        {
            return new Controls.ListSelection.List.ListSelectionListViewBinder(presenter);
        }

        /// <summary>
        /// Qualified the same way as the grouped list-selection binder above, for the same reason.
        /// </summary>
        public IControlBinder ListPresentationGroupedList(IListPresentationListPresenter presenter)
        {
            return new Controls.ListPresentation.List.ListPresentationListViewBinder(presenter);
        }

        /// <summary>
        /// The no-data indicator comes from the Controls.NoData namespace. Its binder name drops
        /// the "Indicator" that appears in the method and presenter names.
        /// </summary>
        public IControlBinder GenericNoDataIndicator(IGenericNoDataIndicatorPresenter presenter)
        {
            return new GenericNoDataViewBinder(presenter);
        }
    }
}
