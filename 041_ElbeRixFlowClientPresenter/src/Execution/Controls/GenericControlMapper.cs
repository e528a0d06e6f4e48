/*
 * Implements every method of IControlMapper<T> by handing the presenter to one function supplied
 * at construction, so a caller can treat all control kinds alike. A selector's Select<T> calls
 * exactly one mapper method with its presenter, as the selectors in this folder do, and that
 * method returns whatever the function makes of it. For example, passing new
 * GenericControlMapper<IControlPresenter>(p => p) to Select yields the presenter behind any
 * selector. The kind of control is lost on the way, because the function sees only an
 * IControlPresenter.
 */
using System;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Binary;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Adder;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Blurbs;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.DatePicker;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Row;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Camera;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.CheckBox;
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
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ColumnChart;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls
{
    /// <summary>
    /// Each method widens its specific presenter interface to IControlPresenter. This compiles only
    /// because every presenter type named here derives from IControlPresenter, so no runtime cast
    /// or type test happens. The mapper adds no behaviour and caches nothing, so mapping the same
    /// selector twice calls the function twice.
    /// </summary>
    public class GenericControlMapper<T> : IControlMapper<T>
    {
        /// <summary>
        /// The single function behind all mapping methods; its result and any exception it throws
        /// reach the caller unchanged. It is the only state and is set once, so one mapper can
        /// serve any number of selectors and repeated calls.
        /// </summary>
        private readonly Func<IControlPresenter, T> _func;

        /// <summary>
        /// The function is stored without a null check, so a null function surfaces only at the
        /// first mapping call, as a NullReferenceException.
        /// </summary>
        public GenericControlMapper(Func<IControlPresenter, T> func)
        {
            _func = func;
        }

        /// <summary>
        /// Like every method below, this passes the presenter through as it is; a null presenter
        /// reaches the function as null.
        /// </summary>
        public T Binary(IBinaryPresenter presenter)
        {
            return _func(presenter);
        }

        public T CalendarAdder(ICalendarAdderPresenter presenter)
        {
            return _func(presenter);
        }

        public T ListPresentationGroupedList(IListPresentationListPresenter presenter)
        {
            return _func(presenter);
        }

        public T CalendarBlurbs(ICalendarBlurbsPresenter presenter)
        {
            return _func(presenter);
        }

        public T CalendarDatePicker(ICalendarDatePickerPresenter presenter)
        {
            return _func(presenter);
        }

        public T CalendarRow(ICalendarRowPresenter presenter)
        {
            return _func(presenter);
        }

        public T Camera(ICameraPresenter presenter)
        {
            return _func(presenter);
        }

        public T CheckBox(ICheckBoxPresenter presenter)
        {
            return _func(presenter);
        }

        public T ListSelectionInlineCategory(IListSelectionInlineCategoryPresenter presenter)
        {
            return _func(presenter);
        }

        public T DatePicker(IDatePickerPresenter presenter)
        {
            return _func(presenter);
        }

        public T FileGalleryButton(IFileGalleryButtonPresenter presenter)
        {
            return _func(presenter);
        }

        public T FileGalleryCategory(IFileGalleryCategoryPresenter presenter)
        {
            return _func(presenter);
        }

        public T FileGalleryFile(IFileGalleryFilePresenter presenter)
        {
            return _func(presenter);
        }

        public T FileGalleryHeader(IFileGalleryHeaderPresenter presenter)
        {
            return _func(presenter);
        }

        public T Gps(IGpsPresenter presenter)
        {
            return _func(presenter);
        }

        public T GridEmpty(IGridEmptyPresenter presenter)
        {
            return _func(presenter);
        }

        public T GridHeader(IGridHeaderPresenter presenter)
        {
            return _func(presenter);
        }

        public T GridRecord(IGridRecordPresenter presenter)
        {
            return _func(presenter);
        }

        public T GridTable(IGridTablePresenter presenter)
        {
            return _func(presenter);
        }

        public T Header(IHeaderPresenter presenter)
        {
            return _func(presenter);
        }

        public T ImageSelectionHeader(IImageSelectionHeaderPresenter presenter)
        {
            return _func(presenter);
        }

        public T ImageSelectionRow(IImageSelectionRowPresenter presenter)
        {
            return _func(presenter);
        }

        public T ImageViewer(IImageViewerPresenter presenter)
        {
            return _func(presenter);
        }

        public T Link(ILinkPresenter presenter)
        {
            return _func(presenter);
        }

        public T ListPresentationCategory(IListPresentationCategoryPresenter presenter)
        {
            return _func(presenter);
        }

        public T ListPresentationItem(IListPresentationItemPresenter presenter)
        {
            return _func(presenter);
        }

        public T ListPresentationPrompt(IListPresentationPromptPresenter presenter)
        {
            return _func(presenter);
        }

        public T ListSelectionGroupedList(IListSelectionListPresenter presenter)
        {
            return _func(presenter);
        }

        public T ListSelectionChosenItem(IListSelectionChosenItemPresenter presenter)
        {
            return _func(presenter);
        }

        public T ListSelectionDisclosureButton(IListSelectionDisclosureButtonPresenter presenter)
        {
            return _func(presenter);
        }

        /// <summary>
        /// ListSelectionInlineItemMulti and ListSelectionInlineItemSingle take the same presenter
        /// type and forward it the same way. The function therefore receives identical input for
        /// either kind and cannot tell them apart unless the presenter itself carries the
        /// difference.
        /// </summary>
        public T ListSelectionInlineItemMulti(IListSelectionInlineItemPresenter presenter)
        {
            return _func(presenter);
        }

        public T ListSelectionInlineItemSingle(IListSelectionInlineItemPresenter presenter)
        {
            return _func(presenter);
        }

        public T ListSelectionPrompt(IListSelectionPromptPresenter presenter)
        {
            return _func(presenter);
        }

        public T MenuSelection(IMenuSelectionPresenter presenter)
        {
            return _func(presenter);
        }

        public T NumericInput(INumericInputPresenter presenter)
        {
            return _func(presenter);
        }

        public T RecordField(IRecordFieldPresenter presenter)
        {
            return _func(presenter);
        }

        public T StaticText(IStaticTextPresenter presenter)
        {
            return _func(presenter);
        }

        public T SubTaskInlineErrand(ISubTaskInlineErrandPresenter presenter)
        {
            return _func(presenter);
        }

        public T SubTaskInlineHeader(ISubTaskInlineHeaderPresenter presenter)
        {
            return _func(presenter);
        }

        public T Signature(ISignaturePresenter presenter)
        {
            return _func(presenter);
        }

        public T SubTaskListItem(ISubTaskListItemPresenter presenter)
        {
            return _func(presenter);
        }

        public T TextInput(ITextInputPresenter presenter)
        {
            return _func(presenter);
        }

        /// <summary>
        /// Reached from TimePickerSelector with the presenter that selector was built with.
        /// </summary>
        public T TimePicker(ITimePickerPresenter presenter)
        {
            return _func(presenter);
        }

        public T CombinedUserStepButtons(ICombinedUserStepButtonsPresenter presenter)
        {
            return _func(presenter);
        }

        /// <summary>
        /// Reached from UserStepButtonSelector; when that selector came from
        /// UserStepButtonPresenter.CreateSelector, the function receives that same presenter
        /// instance.
        /// </summary>
        public T UserStepButton(IUserStepButtonPresenter presenter)
        {
            return _func(presenter);
        }

        /// <summary>
        /// Shares ITextInputPresenter with TextInput and forwards it identically. A function that
        /// must treat multi-line input differently has to get that from the presenter, not from
        /// this mapper.
        /// </summary>
        public T TextInputMultiLine(ITextInputPresenter presenter)
        {
            return _func(presenter);
        }

        public T ExternalApp(IExternalAppPresenter presenter)
        {
            return _func(presenter);
        }

        public T ColumnChart(IColumnChartPresenter presenter)
        {
            return _func(presenter);
        }

        /// <summary>
        /// Reached from GenericNoDataIndicatorSelector, which wraps the presenter that shows a
        /// fixed text.
        /// </summary>
        public T GenericNoDataIndicator(IGenericNoDataIndicatorPresenter presenter)
        {
            return _func(presenter);
        }
    }
}
