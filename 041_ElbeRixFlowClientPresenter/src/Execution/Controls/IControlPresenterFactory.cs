/*
 * Builds control presenters. Each method takes the control's querist and, for most controls, its
 * mutator, along with the listeners, subscriptions, load masks and callbacks that connect the
 * control to others. Some methods take objects built elsewhere, so those must exist first: the
 * disclosure button needs a list presenter, and the signature presenter needs a fullscreen
 * signature presenter. Grid, calendar-adder and calendar-row presenters take an async function
 * that builds detail presenters. The fullscreen signature factory takes a publisher for signature
 * updates, and the inline signature factory takes a subscribable for them.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Binary;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Adder;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Blurbs;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.DatePicker;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Row;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.CheckBox;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Empty;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Header;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Record;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Gps;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Header;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Link;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Choice;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Disclosure;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Inline;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.List;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Prompt;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.MenuSelection;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.NumericInput;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.ErrandList;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.InlineErrand;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.InlineHeader;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.Item;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.TextInput;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.TimePicker;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Camera;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.Header;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.File;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.Button;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.Category;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.RecordField;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature.Fullscreen;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ExternalApp;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.StaticText;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageViewer;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.Prompt;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.Category;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.Item;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.List;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageSelection.Header;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageSelection.Row;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.DatePicker;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ColumnChart;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls
{
    public interface IControlPresenterFactory
    {
        /// <summary>
        /// The mode this factory works in, as a ControlPresenterModes value, which callers can read
        /// but not set.
        /// </summary>
        ControlPresenterModes ControlPresenterMode { get; }

        /// <summary>
        /// Text input gets a completed listener, a listener for moving focus to the previous
        /// control, and a flag that asks it to take focus automatically.
        /// </summary>
        ITextInputPresenter CreateTextInputPresenter(
            ITextInputQuerist querist,
            ITextInputMutator mutator,
            IControlCompletedListener completedListener,
            IControlMoveFocusListener previousListener,
            bool shouldGetAutoFocus);

        /// <summary>
        /// Numeric input is wired the same way as text input.
        /// </summary>
        INumericInputPresenter CreateNumericInputPresenter(
            INumericInputQuerist querist,
            INumericInputMutator mutator,
            IControlCompletedListener completedListener,
            IControlMoveFocusListener previousListener,
            bool shouldGetAutoFocus);

        /// <summary>
        /// Static text takes only a querist; no mutator or listener is passed.
        /// </summary>
        IStaticTextPresenter CreateStaticTextPresenter(
            IStaticTextQuerist querist);

        /// <summary>
        /// The header also takes only a querist.
        /// </summary>
        IHeaderPresenter CreateHeaderPresenter(
            IHeaderQuerist querist);

        /// <summary>
        /// The record field takes its querist plus a subscribable for refreshing its value, and no
        /// mutator.
        /// </summary>
        IRecordFieldPresenter CreateRecordFieldPresenter(
            IRecordFieldQuerist querist,
            ISubscribable refreshValueSubscribable);

        /// <summary>
        /// The time picker takes a querist and a mutator, with no listeners.
        /// </summary>
        ITimePickerPresenter CreateTimePickerPresenter(
            ITimePickerQuerist querist,
            ITimePickerMutator mutator);

        /// <summary>
        /// GPS is wired like the time picker: a querist and a mutator only.
        /// </summary>
        IGpsPresenter CreateGpsPresenter(
            IGpsQuerist querist,
            IGpsMutator mutator);

        /// <summary>
        /// The link is read-only and gets just its querist.
        /// </summary>
        ILinkPresenter CreateLinkPresenter(
            ILinkQuerist querist);

        /// <summary>
        /// The check box takes a querist and a mutator only.
        /// </summary>
        ICheckBoxPresenter CreateCheckBoxPresenter(
            ICheckBoxQuerist querist,
            ICheckBoxMutator mutator);

        /// <summary>
        /// Pairs an IBinaryQuerist with an IBinaryMutator to produce an IBinaryPresenter.
        /// </summary>
        IBinaryPresenter CreateBinaryPresenter(
            IBinaryQuerist querist,
            IBinaryMutator mutator);

        /// <summary>
        /// The grid header shares the grid's observable load mask. Its scan handler receives the
        /// presenter, the scanned string and an Action.
        /// </summary>
        IGridHeaderPresenter CreateGridHeaderPresenter(
            IGridHeaderQuerist querist,
            IGridHeaderMutator mutator,
            IObservableLoadMask gridLoadMask,
            Action<IControlPresenter, string, Action> handleScanned);

        /// <summary>
        /// Presenter for an empty grid. It gets the load mask and a function that builds a detail
        /// presenter asynchronously from a row id and an editor kind.
        /// </summary>
        IGridEmptyPresenter CreateGridEmptyPresenter(
            IGridEmptyQuerist querist,
            IGridEmptyMutator mutator,
            IObservableLoadMask gridLoadMask,
            Func<Grid.GridRowId, GridDetailEditorKind, Task<IGridDetailPresenter>> createDetailPresenter);

        /// <summary>
        /// This method has the widest wiring: a detail-presenter builder, a subscribable carrying
        /// an optional row id for selection changes, the load mask, an action for when the grid is
        /// emptied, a completed listener, a scan handler, and an optional value-changed
        /// subscribable wrapped in IMaybe.
        /// </summary>
        IGridTablePresenter CreateGridTablePresenter(
            IGridTableQuerist querist,
            IGridTableMutator mutator,
            Func<Grid.GridRowId, GridDetailEditorKind, Task<IGridDetailPresenter>> createDetailPresenter,
            ISubscribable<IMaybe<Grid.GridRowId>> updateSelectnessSubscribable,
            IObservableLoadMask gridLoadMask,
            Action onGridEmptiedAction,
            IControlCompletedListener controlCompletedListener,
            Action<IControlPresenter, string, Action> handleScanned,
            IMaybe<ISubscribable> valueChangedSubscribable);

        /// <summary>
        /// The record form of the grid takes a plain selectness subscribable with no row id, and no
        /// load mask.
        /// </summary>
        IGridRecordPresenter CreateGridRecordPresenter(
            IGridRecordQuerist querist,
            IGridRecordMutator mutator,
            Func<Grid.GridRowId, GridDetailEditorKind, Task<IGridDetailPresenter>> createDetailPresenter,
            ISubscribable updateSelectnessSubscribable,
            IControlCompletedListener controlCompletedListener,
            Action<IControlPresenter, string, Action> handleScanned);

        /// <summary>
        /// Builds a detail presenter for one GridDetailEditorKind. Its return type is what the
        /// createDetailPresenter functions in this factory yield inside their Task.
        /// </summary>
        IGridDetailPresenter CreateGridDetailPresenter(
            IGridDetailQuerist querist,
            IGridDetailMutator mutator,
            GridDetailEditorKind kind,
            IObservableLoadMask loadMask);

        /// <summary>
        /// The camera takes a querist and a mutator.
        /// </summary>
        ICameraPresenter CreateCameraPresenter(
            ICameraQuerist querist,
            ICameraMutator mutator);

        /// <summary>
        /// The file gallery header is read-only and takes only its querist.
        /// </summary>
        IFileGalleryHeaderPresenter CreateFileGalleryHeaderPresenter(
            IFileGalleryHeaderQuerist querist);

        /// <summary>
        /// A single gallery file takes a querist and a mutator.
        /// </summary>
        IFileGalleryFilePresenter CreateFileGalleryFilePresenter(
            IFileGalleryFileQuerist querist,
            IFileGalleryFileMutator mutator);

        /// <summary>
        /// A gallery category takes a querist and a mutator.
        /// </summary>
        IFileGalleryCategoryPresenter CreateFileGalleryCategoryPresenter(
            IFileGalleryCategoryQuerist querist,
            IFileGalleryCategoryMutator mutator);

        /// <summary>
        /// A gallery button takes a querist and a mutator.
        /// </summary>
        IFileGalleryButtonPresenter CreateFileGalleryButtonPresenter(
            IFileGalleryButtonQuerist querist,
            IFileGalleryButtonMutator mutator);

        /// <summary>
        /// Menu selection gets a completed listener, a refresh subscribable and an auto-focus flag,
        /// but no listener for moving focus back.
        /// </summary>
        IMenuSelectionPresenter CreateMenuSelectionPresenter(
            IMenuSelectionQuerist querist,
            IMenuSelectionMutator mutator,
            IControlCompletedListener completedListener,
            ISubscribable refreshValueSubscribable,
            bool shouldGetAutoFocus);

        /// <summary>
        /// The list takes the shared ListSelection querist and mutator, subscribables for positions
        /// that are selected and deselected, an IPublisher for completion, and an auto-focus flag.
        /// </summary>
        IListSelectionListPresenter CreateListSelectionListPresenter(
            ListSelection.IListSelectionQuerist querist,
            ListSelection.IListSelectionMutator mutator,
            ISubscribable<ListSelection.ListSelectionPosition> positionSelected,
            ISubscribable<ListSelection.ListSelectionPosition> positionDeselected,
            IPublisher completed,
            bool shouldGetAutoFocus);

        /// <summary>
        /// The chosen-item display takes a querist and a mutator.
        /// </summary>
        IListSelectionChosenItemPresenter CreateListSelectionChosenItemPresenter(
            IListSelectionChosenItemQuerist querist,
            IListSelectionChosenItemMutator mutator);

        /// <summary>
        /// In the list-selection controls, the scan handler takes the presenter and a string, with
        /// no trailing Action as in the grid handlers.
        /// </summary>
        IListSelectionPromptPresenter CreateListSelectionPromptPresenter(
            IListSelectionPromptQuerist querist,
            IListSelectionPromptMutator mutator,
            Action<IControlPresenter, string> handleScanned);

        /// <summary>
        /// Takes an existing list presenter in place of a mutator, so the list presenter has to be
        /// created before this one.
        /// </summary>
        IListSelectionDisclosureButtonPresenter CreateListSelectionDisclosureButtonPresenter(
            IListSelectionDisclosureButtonQuerist querist,
            IListSelectionListPresenter listPresenter,
            Action<IControlPresenter, string> handleScanned);

        /// <summary>
        /// An inline item gets a selectness subscribable, a completed listener and a scan handler.
        /// </summary>
        IListSelectionInlineItemPresenter CreateListSelectionInlineItemPresenter(
            IListSelectionInlineItemQuerist querist,
            IListSelectionInlineItemMutator mutator,
            ISubscribable updateSelectnessSubscribable,
            IControlCompletedListener controlCompletedListener,
            Action<IControlPresenter, string> handleScanned);

        /// <summary>
        /// An inline category takes a querist, a mutator and a scan handler.
        /// </summary>
        IListSelectionInlineCategoryPresenter CreateListSelectionInlineCategoryPresenter(
            IListSelectionInlineCategoryQuerist querist,
            IListSelectionInlineCategoryMutator mutator,
            Action<IControlPresenter, string> handleScanned);

        /// <summary>
        /// A standalone date picker, separate from the calendar's picker, with a querist and a
        /// mutator.
        /// </summary>
        IDatePickerPresenter CreateDatePickerPresenter(
            IDatePickerQuerist querist,
            IDatePickerMutator mutator);

        /// <summary>
        /// The calendar's date picker gets a load mask, an async callback for updating the date, a
        /// value-changed subscribable, and an async publisher for blurb refreshes.
        /// </summary>
        ICalendarDatePickerPresenter CreateCalendarDatePickerPresenter(
            Calendar.DatePicker.ICalendarDatePickerQuerist querist,
            Calendar.DatePicker.ICalendarDatePickerMutator mutator,
            ILoadMask loadMask,
            Func<Task> updateDateAction,
            ISubscribable valueChangedSubscribable,
            IPublisherAsync blurbRefresher);

        /// <summary>
        /// The blurb list takes its querist and an async refresh subscribable.
        /// </summary>
        ICalendarBlurbsPresenter CreateCalendarBlurbsPresenter(
            Calendar.Blurbs.ICalendarBlurbsQuerist querist,
            ISubscribableAsync refreshSubscribable);

        /// <summary>
        /// The add-entry control gets a load mask, an async subscribable for enabledness updates,
        /// and the detail-presenter builder.
        /// </summary>
        ICalendarAdderPresenter CreateCalendarAdderPresenter(
            Calendar.Adder.ICalendarAdderQuerist querist,
            ICalendarAdderMutator mutator,
            ILoadMask loadMask,
            ISubscribableAsync updateEnablednessSubscribable,
            Func<Grid.GridRowId, GridDetailEditorKind, Task<IGridDetailPresenter>> createDetailPresenter);

        /// <summary>
        /// The image viewer takes only a querist.
        /// </summary>
        IImageViewerPresenter CreateImageViewerPresenter(
            IImageViewerQuerist querist);

        /// <summary>
        /// The list presentation prompt takes only a querist.
        /// </summary>
        IListPresentationPromptPresenter CreateListPresentationPromptPresenter(
            IListPresentationPromptQuerist querist);

        /// <summary>
        /// A list presentation category takes only a querist.
        /// </summary>
        IListPresentationCategoryPresenter CreateListPresentationCategoryPresenter(
            IListPresentationCategoryQuerist querist);

        /// <summary>
        /// A list presentation item takes only a querist.
        /// </summary>
        IListPresentationItemPresenter CreateListPresentationItemPresenter(
            IListPresentationItemQuerist querist);

        /// <summary>
        /// The whole list takes the shared ListPresentation querist.
        /// </summary>
        IListPresentationListPresenter CreateListPresentationListPresenter(
            ListPresentation.IListPresentationQuerist querist);

        /// <summary>
        /// A calendar row takes a querist, a mutator and the detail-presenter builder.
        /// </summary>
        ICalendarRowPresenter CreateCalendarRowPresenter(
            Calendar.Row.ICalendarRowQuerist querist,
            Calendar.Row.ICalendarRowMutator mutator,
            Func<Grid.GridRowId, GridDetailEditorKind, Task<IGridDetailPresenter>> createDetailPresenter);

        /// <summary>
        /// The image selection header takes only a querist.
        /// </summary>
        IImageSelectionHeaderPresenter CreateImageSelectionHeaderPresenter(
            IImageSelectionHeaderQuerist querist);

        /// <summary>
        /// An image selection row takes separate selectness subscribables for its left and right
        /// sides.
        /// </summary>
        IImageSelectionRowPresenter CreateImageSelectionRowPresenter(
            IImageSelectionRowQuerist querist,
            ISubscribable leftSelectnessChanged,
            ISubscribable rightSelectnessChanged);

        /// <summary>
        /// A subtask list item gets a load mask and a parameterless function that builds an errand
        /// list presenter when it is called.
        /// </summary>
        ISubTaskListItemPresenter CreateSubTaskListItemPresenter(
            ISubTaskListItemQuerist querist,
            ISubTaskListItemMutator mutator,
            IObservableLoadMask loadMask,
            Func<ISubTaskErrandListPresenter> createErrandListPresenter);

        /// <summary>
        /// The errand list takes a querist, a mutator and a load mask.
        /// </summary>
        ISubTaskErrandListPresenter CreateSubTaskErrandListPresenter(
            ISubTaskErrandListQuerist querist,
            ISubTaskErrandListMutator mutator,
            IObservableLoadMask loadMask);

        /// <summary>
        /// Uses the same querist and mutator types as the errand list, plus an int errand index.
        /// </summary>
        ISubTaskInlineErrandPresenter CreateSubtaskInlineErrandPresenter(
            ISubTaskErrandListQuerist querist,
            ISubTaskErrandListMutator mutator,
            int errandIndex,
            IObservableLoadMask loadMask);

        /// <summary>
        /// The inline subtask header takes only a querist.
        /// </summary>
        ISubTaskInlineHeaderPresenter CreateSubtaskInlineHeaderPresenter(
            ISubTaskInlineHeaderQuerist querist);

        /// <summary>
        /// Needs a fullscreen signature presenter that has already been built, and a subscribable
        /// for signature updates.
        /// </summary>
        ISignaturePresenter CreateSignaturePresenter(
            ISignatureQuerist querist,
            ISignatureMutator mutator,
            ISignatureFullscreenPresenter fullscreenPresenter,
            ISubscribable signatureUpdateSubscribable);

        /// <summary>
        /// Must be called before CreateSignaturePresenter, because that method takes this method's
        /// result. It uses the same querist and mutator types, plus an IPublisher for signature
        /// updates.
        /// </summary>
        ISignatureFullscreenPresenter CreateFullscreenSignaturePresenter(
            ISignatureQuerist querist,
            ISignatureMutator mutator,
            IPublisher signatureUpdatePublisher);

        /// <summary>
        /// The external app control takes a querist and a mutator.
        /// </summary>
        IExternalAppPresenter CreateExternalAppPresenter(
            IExternalAppQuerist querist,
            IExternalAppMutator mutator);

        /// <summary>
        /// The column chart takes only a querist.
        /// </summary>
        IColumnChartPresenter CreateColumnChartPresenter(
            IColumnChartQuerist querist);

        /// <summary>
        /// The no-data indicator takes no arguments.
        /// </summary>
        IGenericNoDataIndicatorPresenter CreateNoDataIndicatorPresenter();
    }
}
