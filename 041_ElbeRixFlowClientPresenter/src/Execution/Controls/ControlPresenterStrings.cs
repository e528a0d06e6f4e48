using ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Camera;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ExternalApp;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Gps;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageViewer;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.MenuSelection;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.TimePicker;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls;

/// <summary>
/// The translated strings of every control, handed to the control presenter factory as one.
/// </summary>
public record ControlPresenterStrings(
    IFileGalleryStrings FileGalleryStrings,
    ICameraStrings CameraStrings,
    IGpsStrings GpsStrings,
    IListSelectionStrings ListSelectionStrings,
    IGridStrings GridStrings,
    ICalendarStrings CalendarStrings,
    IImageViewerStrings ImageViewerStrings,
    IUserStepStrings UserStepStrings,
    ISignatureStrings SignatureStrings,
    IMenuSelectionStrings MenuSelectionStrings,
    ITimePickerStrings TimePickerStrings,
    IDateTimeStrings DateTimeStrings,
    IExternalAppServiceStrings ExternalAppServiceStrings);
