/*
 * Defines the double dispatch used to tell control view models apart. Each control view model's
 * Accept passes itself to the Visit overload for its own type; GridTableViewModel does this, and
 * the overload's result comes back through Accept. Because T is covariant, a visitor returning a
 * derived type can be used where one returning a base type is expected. The Options enum has two
 * alias names that share values with earlier members.
 */
namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
    using Grid;

    /// <summary>
    /// A new control view model type needs its own overload here, and every implementing visitor
    /// must then handle it.
    /// </summary>
    public interface IControlViewModelVisitor<out T>
    {
        T Visit(ImageViewerViewModel imageViewer);
        T Visit(TextInputViewModel textInput);
        T Visit(UserStepButtonViewModel userStepButton);
        T Visit(CombinedUserStepButtonsViewModel combinedUserStepButtons);
        T Visit(PlaceholderViewModel placeholder);
        T Visit(HeaderViewModel header);
        T Visit(ListSelectionPromptViewModel listSelectionPromptViewModel);
        T Visit(ListSelectionInlineItemViewModel itemViewModel);
        T Visit(ListSelectionInlineCategoryViewModel categoryViewModel);
        T Visit(StaticTextViewModel staticTextViewModel);
        T Visit(TimerPickerViewModel timerPickerViewModel);
        T Visit(RecordFieldViewModel recordFieldViewModel);
        T Visit(BinaryOptionViewModel binaryOptionViewModel);
        T Visit(ListSelectionDisclosureButtonViewModel listSelectionDisclosureButtonViewModel);
        T Visit(GridTableViewModel gridTableViewModel);
        T Visit(CheckBoxViewModel checkBoxViewModel);
        T Visit(MenuSelectionViewModel menuSelectionViewModel);
        T Visit(DatePickerViewModel datePickerViewModel);
        T Visit(ColumnChartViewModel columnChartViewModel);
        T Visit(LinkViewModel linkViewModel);
        T Visit(NumericViewModel numericViewModel);
        T Visit(CameraViewModel cameraViewModel);
        T Visit(ExternalAppViewModel externalAppViewModel);
        T Visit(GpsViewModel gpsViewModel);
        T Visit(SignatureViewModel signatureViewModel);
        T Visit(ImageSelectionHeaderViewModel imageSelectionHeaderViewModel);
        T Visit(ImageSelectionRowViewModel imageSelectionRowViewModel);
        T Visit(CalendarRowViewModel calendarRowViewModel);
        T Visit(CalendarDatePickerViewModel calendarDatePickerViewModel);
        T Visit(CalendarBlurbsViewModel calendarBlurbsViewModel);
        T Visit(CalendarAdderViewModel calendarAdderViewModel);
        T Visit(FileGalleryHeaderViewModel fileGalleryHeaderViewModel);
        T Visit(FileGalleryFileViewModel fileGalleryFileViewModel);
        T Visit(FileGalleryCategoryViewModel fileGalleryCategoryViewModel);
        T Visit(FileGalleryButtonViewModel fileGalleryButtonViewModel);
        T Visit(SubTaskListItemViewModel subTaskListItemViewModel);
        T Visit(SubTaskInlineHeaderViewModel subTaskInlineHeaderViewModel);
        T Visit(SubTaskInlineErrandViewModel subTaskInlineErrandViewModel);
        T Visit(GenericNoDataIndicatorViewModel genericNoDataIndicatorViewModel);
        T Visit(GridEmptyViewModel gridEmptyViewModel);
        T Visit(GridHeaderViewModel gridHeaderViewModel);
        T Visit(GridRecordViewModel gridRecordViewModel);
        T Visit(ListPresentationCategoryViewModel listPresentationCategoryViewModel);
        T Visit(ListPresentationItemViewModel listPresentationItemViewModel);
        T Visit(ListPresentationPromptViewModel listPresentationPromptViewModel);
        T Visit(ListSelectionChosenItemViewModel listSelectionChosenItemViewModel);
        /// <summary>
        /// The list view model is named through its ListSelectionFullscreen qualifier and is
        /// distinct from the inline list selection types above.
        /// </summary>
        T Visit(ListSelectionFullscreen.ListSelectionListViewModel listSelectionListViewModel);
        T Visit(ListPresentationListViewModel listPresentationListViewModel);
    }    

    /// <summary>
    /// None is 0, OptionOne is 1 and OptionTwo is 2 by implicit numbering.
    /// </summary>
    public enum Options
    {
        None,
        OptionOne,
        OptionTwo,
        /// <summary>
        /// One and Two are aliases with the same values as OptionOne and OptionTwo, so a comparison
        /// cannot tell the names apart and formatting the value may print either name.
        /// </summary>
        One = OptionOne,
        Two = OptionTwo
    }
}
