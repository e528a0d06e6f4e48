/*
 * Turns each interaction item of a running execution into a pair of a new cursor Guid and an
 * IControlGroup, using the visitor pattern. Each Visit method wraps the item in a bridge, asks the
 * presenter factory for a presenter built on that bridge, and wraps the presenter in a selector;
 * WithId then puts the selector in a SingleControlGroup and pairs it with a new Guid. Grid, list
 * selection, list presentation, image selection, file gallery, subtask list and calendar items
 * build a group directly and pick their own Guid. The constructor sets every dependency once, and
 * each item reuses them, so the factory keeps no changing state between visits.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageViewer;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.StaticText;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Binary;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Camera;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.CheckBox;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ExternalApp;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.TimePicker;
using ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls.Logic;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Gps;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.RecordField;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.MenuSelection;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Header;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.NumericInput;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageSelection;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.TextInput;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Link;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature.Fullscreen;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.DatePicker;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ColumnChart;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Feedback;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution
{
  /// <summary>
  /// Factory that creates a mix of ControlGroup and ControlSelector instances.
  /// Most item types map to a single ControlSelector (wrapped individually in a SingleControlGroup).
  /// ListSelection maps to a ListSelectionGroup.
  /// </summary>
  internal class ControlSelectorFactory : IInteractionItemVisitor<(Guid, IControlGroup)>
  {
    /// <summary>
    /// Used by bridges that catch failures themselves: grid, camera, signature, subtask list, file
    /// gallery and calendar.
    /// </summary>
    private readonly IExceptionCatcher _exceptionCatcher;
    /// <summary>
    /// This delegate and the next two are passed only to SubTaskListBridge, which starts or creates
    /// jobs through them.
    /// </summary>
    private readonly Func<SubTask, Task<Job>> _startSubTask;
    private readonly Func<Errand, Task<Job>> _startErrand;
    private readonly Func<ItemCreationSubTask, Task<Job>> _createErrand;
    private readonly IControlCompletedListener _controlCompletedListener;
    /// <summary>
    /// Passed only to the numeric input and text input presenters.
    /// </summary>
    private readonly IControlMoveFocusListener _controlMovePreviousListener;
    private readonly ColorCode _buttonColorCode;
    /// <summary>
    /// Called once per list selection item at visit time, and the bool result goes to the group.
    /// </summary>
    private readonly Func<InteractionItem, bool> _isDominant;
    /// <summary>
    /// Passed only to ListSelectionGroup.
    /// </summary>
    private readonly bool _hasDefaultExit;
    /// <summary>
    /// Passed only to the grid and calendar bridges.
    /// </summary>
    private readonly Guid _executionId;
    /// <summary>
    /// The shared callback given to every bridge whose control can change a value, so any edit
    /// reaches the same handler.
    /// </summary>
    private readonly Action _controlValueChangedAction;
    private readonly IControlPresenterFactory _presenterFactory;
    private readonly IGridViewModeProvider _gridViewModeProvider;
    private readonly IControlGroupUpdateReceiver _updateReceiver;
    /// <summary>
    /// Passed as a delegate, so ExternalAppBridge reads the job identity whenever it calls it, not
    /// when the factory is built.
    /// </summary>
    private readonly Func<Guid> _currentJobIdentity;
    private readonly ColorCode _themeColorCode;
    private readonly IFeedbackService _errorFeedbackService;
    private readonly ExecutionMovement _lastMovement;
    private readonly IControlFocusHandler _controlFocusHandler;

    /// <summary>
    /// Only stores the arguments and checks none of them, so a null dependency fails only when a
    /// visit uses it.
    /// </summary>
    public ControlSelectorFactory(
      IControlPresenterFactory presenterFactory,
      IGridViewModeProvider gridViewModeProvider,
      IControlGroupUpdateReceiver updateReceiver,
      Guid executionId,
      Action controlValueChangedAction,
      IExceptionCatcher exceptionCatcher,
      Func<SubTask, Task<Job>> startSubTask,
      Func<Errand, Task<Job>> startErrand,
      Func<ItemCreationSubTask, Task<Job>> createErrand,
      IControlCompletedListener controlCompletedListener,
      IControlMoveFocusListener controlMovePreviousListener,
      ColorCode buttonColorCode,
      Func<InteractionItem, bool> isDominant,
      bool hasDefaultExit,
      Func<Guid> currentJobIdentity,
      ColorCode themeColorCode,
      IFeedbackService errorFeedbackService,
      ExecutionMovement lastMovement,
      IControlFocusHandler controlFocusHandler)
    {
      _exceptionCatcher = exceptionCatcher;
      _startSubTask = startSubTask;
      _startErrand = startErrand;
      _createErrand = createErrand;
      _controlCompletedListener = controlCompletedListener;
      _controlMovePreviousListener = controlMovePreviousListener;
      _buttonColorCode = buttonColorCode;
      _isDominant = isDominant;
      _hasDefaultExit = hasDefaultExit;
      _currentJobIdentity = currentJobIdentity;
      _themeColorCode = themeColorCode;
      _errorFeedbackService = errorFeedbackService;
      _lastMovement = lastMovement;
      _controlFocusHandler = controlFocusHandler;
      _executionId = executionId;
      _controlValueChangedAction = controlValueChangedAction;
      _presenterFactory = presenterFactory;
      _gridViewModeProvider = gridViewModeProvider;
      _updateReceiver = updateReceiver;
    }

    public (Guid, IControlGroup) Visit(NumericInputItem numericInput)
    {
      // The same bridge fills both of the first two presenter parameters. Focus is read once,
      // here, through GetFocus.
      var bridge = new NumericInputBridge(numericInput, _controlValueChangedAction);
      return WithId(new NumericInputSelector(_presenterFactory.CreateNumericInputPresenter(
          bridge, bridge, _controlCompletedListener, _controlMovePreviousListener,
          _controlFocusHandler.GetFocus(numericInput))));
    }

    public (Guid, IControlGroup) Visit(TextInputItem textInput)
    {
      var bridge = new TextInputBridge(textInput, _controlValueChangedAction);
      // The multiline flag is read from the bridge once, when the selector is built, so a later
      // change does not alter this selector.
      return WithId(new TextInputSelector(_presenterFactory.CreateTextInputPresenter(
          bridge, bridge, _controlCompletedListener, _controlMovePreviousListener,
          _controlFocusHandler.GetFocus(textInput)), bridge.IsMultiline()));
    }

    public (Guid, IControlGroup) Visit(CheckBoxItem checkBox)
    {
      var bridge = new CheckBoxBridge(checkBox, _controlValueChangedAction);
      return WithId(new CheckBoxSelector(_presenterFactory.CreateCheckBoxPresenter(bridge, bridge)));
    }

    public (Guid, IControlGroup) VisitGrid(GridItem grid)
    {
      // The same Guid is returned to the caller and passed into GridGroup.Create, so both use one
      // cursor id for the grid.
      var groupCursorId = Guid.NewGuid();
      // In Edit mode, one Receiver goes to the bridge as an IPublisher and to the group as an
      // ISubscribable, which links the two. Without the Edit flag, both get No and are not linked.
      var receiver = _presenterFactory.ControlPresenterMode.HasFlag(ControlPresenterModes.Edit)
          ? Actually.Yes(new Receiver())
          : Actually.No<Receiver>();

      var bridge = new GridBridge(grid, _executionId, _controlValueChangedAction,
          _exceptionCatcher, _buttonColorCode, receiver.Select(r => ((IPublisher)r).ToSome()).Otherwise(Actually.No<IPublisher>));
      return (groupCursorId, GridGroup.Create(
          groupCursorId, _presenterFactory, bridge, bridge, _gridViewModeProvider, _updateReceiver,
          _controlCompletedListener, _errorFeedbackService, receiver.Select(r => ((ISubscribable)r).ToSome()).Otherwise(Actually.No<ISubscribable>), _controlValueChangedAction));
    }

    public (Guid, IControlGroup) Visit(BinaryOptionInputItem binaryOptionInput)
    {
      var bridge = new BinaryBridge(binaryOptionInput, _controlValueChangedAction);
      return WithId(new BinarySelector(_presenterFactory.CreateBinaryPresenter(bridge, bridge)));
    }

    public (Guid, IControlGroup) Visit(ListSelectionItem listSelection)
    {
      var bridge = new ListSelectionBridge(listSelection, _controlValueChangedAction);
      // As with the grid, the returned id is also handed to the group.
      var groupCursorId = Guid.NewGuid();
      // Focus is passed as a lambda, so the group asks the focus handler when it needs to. Numeric
      // and text inputs read focus once instead.
      return (groupCursorId, ListSelectionGroup.Create(
          bridge, bridge, _presenterFactory, groupCursorId, _updateReceiver,
          _controlCompletedListener, _isDominant(listSelection), _hasDefaultExit, _errorFeedbackService,
          () => _controlFocusHandler.GetFocus(listSelection)));
    }

    public (Guid, IControlGroup) Visit(ListPresentationItem listPresentation)
    {
      var bridge = new ListPresentationBridge(listPresentation);
      // The bridge gets no value-changed callback, and the new Guid is returned but not given to
      // the group.
      return (Guid.NewGuid(), ListPresentationGroup.Create(bridge, _presenterFactory));
    }

    public (Guid, IControlGroup) Visit(MenuSelectionItem menuSelection)
    {
      var bridge = new MenuSelectionBridge(menuSelection, _controlValueChangedAction);
      // A new Receiver is created for each menu selection item, so two menus never share one.
      return WithId(new MenuSelectionSelector(_presenterFactory.CreateMenuSelectionPresenter(
          bridge, bridge, _controlCompletedListener, new Receiver(),
          _controlFocusHandler.GetFocus(menuSelection))));
    }

    public (Guid, IControlGroup) Visit(StaticTextItem staticText)
    {
      var bridge = new StaticTextBridge(staticText);
      return WithId(new StaticTextSelector(_presenterFactory.CreateStaticTextPresenter(bridge)));
    }

    public (Guid, IControlGroup) Visit(HeaderItem header)
    {
      var bridge = new HeaderBridge(header);
      return WithId(new HeaderSelector(_presenterFactory.CreateHeaderPresenter(bridge)));
    }

    public (Guid, IControlGroup) Visit(ImageViewerItem imageViewerItem)
    {
      var bridge = new ImageViewerBridge(imageViewerItem);
      return WithId(new ImageViewerSelector(_presenterFactory.CreateImageViewerPresenter(bridge)));
    }

    public (Guid, IControlGroup) Visit(CameraInputItem cameraInputItem)
    {
      var bridge = new CameraBridge(cameraInputItem, _controlValueChangedAction, _exceptionCatcher);
      return WithId(new CameraSelector(_presenterFactory.CreateCameraPresenter(bridge, bridge)));
    }

    public (Guid, IControlGroup) Visit(ImageSelectionItem imageSelectionItem)
    {
      var bridge = new ImageSelectionBridge(imageSelectionItem, _controlValueChangedAction);
      // This Guid is only returned. ImageSelectionGroup.Create does not receive it.
      var groupCursorId = Guid.NewGuid();
      return (groupCursorId, ImageSelectionGroup.Create(
          bridge, bridge, _presenterFactory, _controlCompletedListener));
    }

    public (Guid, IControlGroup) Visit(LinkItem linkItem)
    {
      var bridge = new LinkBridge(linkItem);
      return WithId(new LinkSelector(_presenterFactory.CreateLinkPresenter(bridge)));
    }

    public (Guid, IControlGroup) Visit(LocationInputItem locationInputItem)
    {
      var bridge = new GpsBridge(locationInputItem, _controlValueChangedAction);
      return WithId(new GpsSelector(_presenterFactory.CreateGpsPresenter(bridge, bridge)));
    }

    public (Guid, IControlGroup) Visit(RecordFieldItem recordFieldItem)
    {
      var bridge = new RecordFieldBridge(recordFieldItem);
      // The record field bridge gets no value-changed callback, and the presenter gets its own new
      // Receiver.
      return WithId(new RecordFieldSelector(_presenterFactory.CreateRecordFieldPresenter(bridge, new Receiver())));
    }

    public (Guid, IControlGroup) Visit(SignatureItem signatureItem)
    {
      var bridge = new SignatureBridge(signatureItem, _controlValueChangedAction, _exceptionCatcher);
      // One Receiver is shared by the fullscreen and inline signature presenters. The fullscreen
      // presenter must be created first, because the inline presenter takes it as an argument.
      var resultPublisher = new Receiver();
      ISignatureFullscreenPresenter fullscreenPresenter = _presenterFactory.CreateFullscreenSignaturePresenter(bridge, bridge, resultPublisher);
      return WithId(new SignatureSelector(_presenterFactory.CreateSignaturePresenter(bridge, bridge, fullscreenPresenter, resultPublisher)));
    }

    public (Guid, IControlGroup) Visit(SubTaskListItem subTaskListItem)
    {
      // The only bridge that gets the job-starting delegates and the theme colour rather than the
      // button colour.
      var bridge = new SubTaskListBridge(subTaskListItem, _exceptionCatcher, _startSubTask, _startErrand, _createErrand, _themeColorCode);
      // The group gets a new Guid that is only returned, like the list presentation group.
      return (Guid.NewGuid(), SubTaskListGroup.Create(bridge, bridge, _presenterFactory));
    }

    public (Guid, IControlGroup) Visit(TimePickerItem timePickerItem)
    {
      var bridge = new TimePickerBridge(timePickerItem, _controlValueChangedAction);
      return WithId(new TimePickerSelector(_presenterFactory.CreateTimePickerPresenter(bridge, bridge)));
    }

    public (Guid, IControlGroup) Visit(ExternalAppLauncherItem externalAppLauncherItem)
    {
      // The only bridge given the current-job delegate.
      var bridge = new ExternalAppBridge(externalAppLauncherItem, _currentJobIdentity, _controlValueChangedAction);
      return WithId(new ExternalAppSelector(_presenterFactory.CreateExternalAppPresenter(bridge, bridge)));
    }

    public (Guid, IControlGroup) Visit(FileGalleryItem fileGalleryItem)
    {
      var groupCursorId = Guid.NewGuid();
      var bridge = new FileGalleryBridge(fileGalleryItem, _controlValueChangedAction, _exceptionCatcher);
      // As with the grid, the returned Guid is also passed into the group.
      return (groupCursorId, FileGalleryGroup.Create(groupCursorId, _presenterFactory, bridge, bridge, _updateReceiver));
    }

    public (Guid, IControlGroup) Visit(DatePickerItem datePickerItem)
    {
      var bridge = new DatePickerBridge(datePickerItem, _controlValueChangedAction);
      return WithId(new DatePickerSelector(_presenterFactory.CreateDatePickerPresenter(bridge, bridge)));
    }

    public (Guid, IControlGroup) Visit(ButtonItem button)
    {
      // Built without the presenter factory. The label is the fixed text "OK", and the presenter's
      // action returns an already completed task, so this factory runs no work when the button is
      // used.
      var bridge = new ButtonBridge(button, _buttonColorCode, "OK");
      return WithId(new UserStepButtonSelector(new UserStepButtonPresenter(bridge, () => Task.CompletedTask)));
    }

    public (Guid, IControlGroup) Visit(ColumnChartItem columnChart)
    {
      var bridge = new ColumnChartBridge(columnChart);
      return WithId(new ColumnChartSelector(_presenterFactory.CreateColumnChartPresenter(bridge)));
    }

    public (Guid, IControlGroup) VisitCalendar(CalendarItem calendar)
    {

      // This Receiver is passed to the bridge and to whichever calendar group is built, linking
      // them for exit handling.
      var exitReceiver = new Receiver();
      var groupCursorId = Guid.NewGuid();
      var bridge = new CalendarBridge(calendar, _executionId, _controlValueChangedAction,
          _exceptionCatcher, _buttonColorCode, exitReceiver);

      // With the CollectiveExecution flag, CalendarGridGroup is built. It also gets the grid view
      // mode provider, the completion listener and the feedback service. Without the flag, the
      // simpler CalendarGroup is used with the same bridge, id and receiver.
      IControlGroup controlGroup = _presenterFactory.ControlPresenterMode.HasFlag(ControlPresenterModes.CollectiveExecution)
          ? CalendarGridGroup.Create(bridge, bridge, _presenterFactory,
          groupCursorId, _gridViewModeProvider, _updateReceiver, _controlCompletedListener, _errorFeedbackService, exitReceiver, _controlValueChangedAction)
          : CalendarGroup.Create(bridge, bridge, _presenterFactory,
          groupCursorId, _updateReceiver, exitReceiver, _controlValueChangedAction)
      ;
      return (groupCursorId, controlGroup);
    }

    /// <summary>
    /// Each call makes a new Guid, so visiting the same item twice gives two different cursor ids.
    /// </summary>
    private (Guid controlCursorId, IControlGroup) WithId(IControlGroup group)
    {
      return (Guid.NewGuid(), group);
    }

    private (Guid controlCursorId, IControlGroup) WithId(IControlSelector selector)
    {
      // Wraps a single selector so that callers always get an IControlGroup, whichever kind of
      // item was visited.
      return WithId(new SingleControlGroup(selector));
    }
  }
}
