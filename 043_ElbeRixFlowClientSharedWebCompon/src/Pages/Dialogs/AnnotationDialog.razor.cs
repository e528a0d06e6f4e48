/*
 * Shows a modal dialog for annotating either a gallery file or a camera capture. On initialization
 * it looks up an annotation presenter through the injected view injector, wraps it in an
 * AnnotationViewModel, subscribes to its close event and starts it. The render tree shows a
 * spinner overlay while the view model is missing or busy and, for image extensions, hosts
 * ImageAnnotation bound to that view model. Both the view model's close event and the child's
 * close action close the cascaded MudDialog instance.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Camera;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.File;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;
using ElbeRix.Flow.Client.SharedWebComponents.Composition;
using ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Dialogs;

public class AnnotationDialog : ComponentBase, IDisposable
{
    /// <summary>
    /// Null until OnInitialized finds a presenter, and stays null when neither instance id is set
    /// or the lookup yields nothing.
    /// </summary>
    private AnnotationViewModel? _vm;
    [CascadingParameter] private MudDialogInstance MudDialog { get; set; } = null!;

    [Parameter] public CameraInstanceId? CameraInstanceId { get; set; }

    [Parameter] public Guid? GalleryInstanceId { get; set; }

    [Parameter] public FileExtensionType ExtensionType { get; set; }

    [Inject] private IViewInjector ViewInjector { get; set; } = null!;

    /// <summary>
    /// A missing view model counts as busy, so the overlay stays visible whenever no presenter was
    /// resolved.
    /// </summary>
    private bool IsBusy => _vm == null || _vm.IsBusy;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudDialog>(0);
        builder.AddComponentParameter(1, "Class", "annotationDialogContainer");
        builder.AddComponentParameter(2, "Style", "padding: 16px !important;");
        builder.AddAttribute(3, "DialogContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MudOverlay>(4);
            content.AddComponentParameter(5, "Visible", IsBusy);
            content.AddComponentParameter(6, "DarkBackground", true);
            content.AddComponentParameter(7, "Absolute", true);
            content.AddAttribute(8, "ChildContent", (RenderFragment)(overlay =>
            {
                overlay.OpenComponent<MudProgressCircular>(9);
                overlay.AddComponentParameter(10, "Color", Color.Primary);
                overlay.AddComponentParameter(11, "Indeterminate", true);
                overlay.CloseComponent();
            }));
            content.CloseComponent();

            // Only the Image extension type gets an annotation surface; any other type renders
            // just the overlay.
            if (ExtensionType == FileExtensionType.Image)
            {
                content.OpenComponent<ImageAnnotation>(12);
                content.AddComponentParameter(13, "ViewModel", _vm);
                content.AddComponentParameter(14, "CloseAction", (Action)CloseAction);
                content.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }

    protected override void OnInitialized()
    {
        // When no presenter is found the method returns before creating the view model.
        if (!GetPresenter().TryGetValue(out var presenter)) return;

        _vm = new AnnotationViewModel(presenter);
        // The handler is attached before Start, so a close raised once the view model is running
        // reaches the dialog.
        _vm.OnClosed += Close;
        _vm.Start();
    }

    private IMaybe<ElbeRix.Flow.Client.Presenter.Execution.Annotation.IAnnotationPresenter> GetPresenter()
    {
        // The gallery id wins: when both ids are set, the camera id is ignored.
        if (GalleryInstanceId != null)
        {
            return ViewInjector.GetGalleryAnnotationPresenter((Guid)GalleryInstanceId);
        }

        if (CameraInstanceId != null)
        {
            return ViewInjector.GetCameraAnnotationPresenter(CameraInstanceId);
        }

        return new None<ElbeRix.Flow.Client.Presenter.Execution.Annotation.IAnnotationPresenter>();
    }

    private void Close(object? sender, EventArgs e)
    {
        CloseAction();
    }

    private void CloseAction()
    {
        MudDialog.Close();
    }

    /// <summary>
    /// Only detaches the close handler; the view model is not disposed here.
    /// </summary>
    public void Dispose()
    {
        if (_vm != null)
        {
            _vm.OnClosed -= Close;
        }
    }
}
