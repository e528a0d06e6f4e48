/*
 * Maps each kind of control presenter to a result of one caller-chosen type, with one method per
 * kind. Code that turns presenters into something else therefore implements a single interface
 * instead of testing types. Several methods share a presenter interface and differ only in the
 * variant they stand for, so the method that is called, not the presenter object, decides that
 * variant. Every member is abstract, so adding a control kind here stops each existing
 * implementation from compiling until it handles the new kind.
 */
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
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.List;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.Prompt;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Choice;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Disclosure;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Inline;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.List;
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

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls
{
    /// <summary>
    /// TResult is covariant, so a mapper that returns a derived type can be used wherever a mapper
    /// of its base type is expected.
    /// </summary>
    public interface IControlMapper<out TResult>
    {
        /// <summary>
        /// Handles the grouped button set; a single button goes to UserStepButton, which takes its
        /// own presenter interface.
        /// </summary>
        TResult CombinedUserStepButtons(ICombinedUserStepButtonsPresenter presenter);
        TResult UserStepButton(IUserStepButtonPresenter presenter);
        /// <summary>
        /// Both text methods take ITextInputPresenter, so the caller chooses single-line or
        /// multi-line by the method it invokes.
        /// </summary>
        TResult TextInput(ITextInputPresenter presenter);
        TResult TextInputMultiLine(ITextInputPresenter presenter);
        TResult NumericInput(INumericInputPresenter presenter);
        TResult CheckBox(ICheckBoxPresenter presenter);
        TResult Binary(IBinaryPresenter presenter);
        /// <summary>
        /// Grid presenters are split into header, table and record members, and GridEmpty appears
        /// further down; each takes its own presenter interface.
        /// </summary>
        TResult GridHeader(IGridHeaderPresenter presenter);
        TResult GridTable(IGridTablePresenter presenter);
        TResult GridRecord(IGridRecordPresenter presenter);
        TResult StaticText(IStaticTextPresenter presenter);
        TResult Link(ILinkPresenter presenter);
        TResult RecordField(IRecordFieldPresenter presenter);
        /// <summary>
        /// The four file-gallery members take separate presenter types for the header, a file, a
        /// button and a category.
        /// </summary>
        TResult FileGalleryHeader(IFileGalleryHeaderPresenter presenter);
        TResult FileGalleryFile(IFileGalleryFilePresenter presenter);
        TResult FileGalleryButton(IFileGalleryButtonPresenter presenter);
        TResult FileGalleryCategory(IFileGalleryCategoryPresenter presenter);
        TResult Header(IHeaderPresenter presenter);
        TResult Camera(ICameraPresenter presenter);
        TResult Gps(IGpsPresenter presenter);
        TResult MenuSelection(IMenuSelectionPresenter presenter);
        TResult ListSelectionPrompt(IListSelectionPromptPresenter presenter);
        TResult ListSelectionDisclosureButton(IListSelectionDisclosureButtonPresenter presenter);
        /// <summary>
        /// The name says GroupedList, but the parameter is the plain IListSelectionListPresenter.
        /// </summary>
        TResult ListSelectionGroupedList(IListSelectionListPresenter presenter);
        TResult ListSelectionChosenItem(IListSelectionChosenItemPresenter presenter);
        /// <summary>
        /// Multi and Single share IListSelectionInlineItemPresenter; as with text input, the method
        /// chosen carries the single- or multi-choice variant.
        /// </summary>
        TResult ListSelectionInlineItemMulti(IListSelectionInlineItemPresenter presenter);
        TResult ListSelectionInlineItemSingle(IListSelectionInlineItemPresenter presenter);
        TResult ListSelectionInlineCategory(IListSelectionInlineCategoryPresenter presenter);
        /// <summary>
        /// These are the plain date and time inputs, separate from CalendarDatePicker, which takes
        /// its own presenter interface.
        /// </summary>
        TResult DatePicker(IDatePickerPresenter presenter);
        TResult TimePicker(ITimePickerPresenter presenter);
        TResult GridEmpty(IGridEmptyPresenter presenter);
        /// <summary>
        /// The calendar members are not adjacent: the date picker and row are here, the blurbs and
        /// adder further down, and an implementation needs all four.
        /// </summary>
        TResult CalendarDatePicker(ICalendarDatePickerPresenter presenter);
        TResult CalendarRow(ICalendarRowPresenter presenter);
        TResult ImageViewer(IImageViewerPresenter presenter);
        /// <summary>
        /// As with list selection, the grouped list member takes the plain
        /// IListPresentationListPresenter.
        /// </summary>
        TResult ListPresentationItem(IListPresentationItemPresenter presenter);
        TResult ListPresentationCategory(IListPresentationCategoryPresenter presenter);
        TResult ListPresentationPrompt(IListPresentationPromptPresenter presenter);
        TResult ListPresentationGroupedList(IListPresentationListPresenter presenter);
        TResult CalendarBlurbs(ICalendarBlurbsPresenter presenter);
        TResult CalendarAdder(ICalendarAdderPresenter presenter);
        /// <summary>
        /// Image selection splits into a header member and a row member.
        /// </summary>
        TResult ImageSelectionHeader(IImageSelectionHeaderPresenter presenter);
        TResult ImageSelectionRow(IImageSelectionRowPresenter presenter);
        /// <summary>
        /// Sub-task controls come in list-item, inline-errand and inline-header forms, each with
        /// its own presenter interface.
        /// </summary>
        TResult SubTaskListItem(ISubTaskListItemPresenter presenter);
        TResult SubTaskInlineErrand(ISubTaskInlineErrandPresenter presenter);
        TResult SubTaskInlineHeader(ISubTaskInlineHeaderPresenter presenter);
        TResult Signature(ISignaturePresenter presenter);
        TResult ExternalApp(IExternalAppPresenter presenter);
        TResult ColumnChart(IColumnChartPresenter presenter);
        TResult GenericNoDataIndicator(IGenericNoDataIndicatorPresenter presenter);
    }
}
