/*
 * Renders an image-capture control: a prompt, a clickable preview image, a library button and a
 * camera button. After the first render a JavaScript module reports whether the device is mobile.
 * Desktops then get a button that opens CameraDialog, and mobiles get a label around a hidden file
 * input with capture set. A picked file goes to the model's SaveCommand. Whenever the model is
 * bound or raises OnValueUpdated, the preview shows the stored image or falls back to the
 * placeholder icon. Repaints depend on _shouldRender, which is raised before the re-renders this
 * class requests and cleared after each render.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using ElbeRix.Flow.Client.Presenter.Shared.FileProvider;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;
using ElbeRix.Flow.Client.SharedWebComponents.Pages.Dialogs;
using ElbeRix.Flow.Client.SharedWebComponents.Services;
using ElbeRix.Flow.Client.SharedWebComponents.Misc;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls;

public class CameraControl : BaseControl<CameraViewModel>
{
    #region Services
    
    [Inject] private ShowBlobImageService ShowBlobImageService { get; set; } = null!;
    [Inject] private IJSRuntime Js { get; set; } = null!;
    [Inject] private IDialogService DialogService { get; set; } = null!;
    
    #endregion

    #region Fields
    
    /// <summary>
    /// Empty at first, this holds the imported CheckDevice.js module after the first render until
    /// Dispose releases it.
    /// </summary>
    private IMaybe<IJSObjectReference> _module = Actually.No<IJSObjectReference>();
    private bool _isMobile;
    /// <summary>
    /// Random suffixes keep these element ids distinct when several camera controls share a page,
    /// so JavaScript and label lookups reach this instance's elements.
    /// </summary>
    private readonly string _elementId = "cameraFileSelection-" + Guid.NewGuid().ToShortGuid();
    private readonly string _cameraPreviewElementId = "cameraPreview-" + Guid.NewGuid().ToShortGuid();
    private readonly string _captureInputElementId = "CaptureImageInput-" + Guid.NewGuid().ToShortGuid();
    /// <summary>
    /// ShouldRender returns this flag, so a StateHasChanged only repaints when the code has raised
    /// it first.
    /// </summary>
    private bool _shouldRender;

    #endregion

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        if (TryGetViewModel(out CameraViewModel model))
        {
            #region ControlPrompt

            __builder.OpenComponent<ControlPrompt>(0);
            __builder.AddComponentParameter(1, "Prompt", model.Prompt);
            __builder.CloseComponent();

            #endregion
            
            __builder.AddMarkupContent(2, "\r\n    ");
            
            #region div
            
            __builder.OpenElement(3, "div");
            __builder.AddAttribute(4, "class", "cameraInlineContainer");
            
            #region div
            
            __builder.OpenElement(5, "div");
            
            #region div
            
            __builder.OpenElement(6, "div");
            __builder.AddAttribute(7, "class", "cameraInlineCanvasContainer");
            // A click on the preview edits an existing image, or opens the file picker when there
            // is none.
            __builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CanvasPreviewClicked));
            
            #region img
            
            __builder.OpenElement(9, "img");
            __builder.AddAttribute(10, "id", _cameraPreviewElementId);
            __builder.AddAttribute(11, "class", "cameraInlineCanvasPreview");
            __builder.AddAttribute(12, "alt", "camera-preview");
            // This is the placeholder source; ShowBlobImageService later swaps the picture by this
            // element's id.
            __builder.AddAttribute(13, "src", "camera-preview-icon.svg");
            __builder.CloseElement();

            #endregion

            __builder.CloseElement();
            
            #endregion
            
            __builder.CloseElement();

            #endregion

            __builder.AddMarkupContent(14, "\r\n        ");

            #region div
            
            __builder.OpenElement(15, "div");
            __builder.AddAttribute(16, "style", "display: flex; justify-content: flex-start; margin-top: 4px;");
            
            #region MudButton

            __builder.OpenComponent<MudButton>(17);
            __builder.AddComponentParameter(18, "StartIcon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M15 2H6c-1.1 0-2 .9-2 2v16c0 1.1.9 2 2 2h12c1.1 0 2-.9 2-2V7l-5-5zM6 20V4h8v4h4v12H6zm10-10v5c0 2.21-1.79 4-4 4s-4-1.79-4-4V8.5c0-1.47 1.26-2.64 2.76-2.49 1.3.13 2.24 1.32 2.24 2.63V15h-2V8.5c0-.28-.22-.5-.5-.5s-.5.22-.5.5V15c0 1.1.9 2 2 2s2-.9 2-2v-5h2z\"/>");
            __builder.AddComponentParameter(19, "Color", Color.Primary);
            // Pressing Enter on this button opens the library input that its for attribute points
            // at.
            __builder.AddComponentParameter(20, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, OpenFileSelection));
            __builder.AddComponentParameter(21, "for", _elementId);
            __builder.AddComponentParameter(22, "aria-label", "library");
            __builder.AddAttribute(23, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment) ((__builder2) =>
            {
                #region InputFile

                __builder2.OpenComponent<InputFile>(24);
                __builder2.AddComponentParameter(25, "id", _elementId);
                __builder2.AddComponentParameter(26, "OnChange", EventCallback.Factory.Create(this, new Action<InputFileChangeEventArgs>(OnFileSelected)));
                __builder2.AddComponentParameter(27, "multiple", "false");
                // The library input is limited to JPEG and PNG by extension, while the mobile
                // capture input accepts any image type.
                __builder2.AddComponentParameter(28, "accept", ".jpg, .jpeg, .png");
                __builder2.AddComponentParameter(29, "class", "absolute overflow-hidden z-2 fileFileDropArea cameraLibrary");
                // With tabindex -1 the input stays out of the tab order, so the button is the
                // keyboard stop.
                __builder2.AddComponentParameter(30, "tabindex", "-1");
                __builder2.CloseComponent();

                #endregion
                
                __builder2.AddMarkupContent(31, "\r\n                ");
                __builder2.AddContent(32, model.Strings.Library);
            }));
            __builder.CloseComponent();

            #endregion

            // _isMobile is false until detection finishes, so the first render shows the desktop
            // button. The two branches use separate sequence ranges, 33–40 and 41–58, so the
            // renderer can tell them apart when the layout flips.
            if (!_isMobile)
            {
                #region MudButton

                __builder.OpenComponent<MudButton>(33);
                __builder.AddComponentParameter(34, "Style", "margin-left: 16px;");
                __builder.AddComponentParameter(35, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><circle cx=\"12\" cy=\"12\" r=\"3.2\"/><path d=\"M9 2L7.17 4H4c-1.1 0-2 .9-2 2v12c0 1.1.9 2 2 2h16c1.1 0 2-.9 2-2V6c0-1.1-.9-2-2-2h-3.17L15 2H9zm3 15c-2.76 0-5-2.24-5-5s2.24-5 5-5 5 2.24 5 5-2.24 5-5 5z\"/>");
                __builder.AddComponentParameter(36, "Color", Color.Primary);
                __builder.AddComponentParameter(37, "aria-label", "camera");
                // On the desktop path the camera is used inside CameraDialog instead of through a
                // file input.
                __builder.AddComponentParameter(38 , "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenCamera));
                __builder.AddAttribute(39, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment) ((__builder2) =>
                {
                    __builder2.AddContent(40, model.Strings.Camera);
                }));
                __builder.CloseComponent();

                #endregion
            }
            else
            {
                #region div

                __builder.OpenElement(41, "div");
                __builder.AddAttribute(42, "style", "display: block;");
                
                #region MudButton

                __builder.OpenComponent<MudButton>(43);
                // Rendered as a label, a tap on this button activates the hidden capture input it
                // targets.
                __builder.AddComponentParameter(44, "HtmlTag", "label");
                __builder.AddComponentParameter(45, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><circle cx=\"12\" cy=\"12\" r=\"3.2\"/><path d=\"M9 2L7.17 4H4c-1.1 0-2 .9-2 2v12c0 1.1.9 2 2 2h16c1.1 0 2-.9 2-2V6c0-1.1-.9-2-2-2h-3.17L15 2H9zm3 15c-2.76 0-5-2.24-5-5s2.24-5 5-5 5 2.24 5 5-2.24 5-5 5z\"/>");
                __builder.AddComponentParameter(46, "Color", Color.Primary);
                __builder.AddComponentParameter(47, "aria-label", "camera");
                // This id has a random suffix, so each camera control on one mobile page has a
                // label that targets its own input.
                __builder.AddComponentParameter(48, "for", _captureInputElementId);
                __builder.AddAttribute(49, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment) ((__builder2) =>
                {
                    #region InputFile
                    
                    __builder2.OpenComponent<InputFile>(50);
                    __builder2.AddComponentParameter(51, "id", _captureInputElementId);
                    __builder2.AddComponentParameter(52, "OnChange", EventCallback.Factory.Create(this, new Action<InputFileChangeEventArgs>(OnFileSelected)));
                    __builder2.AddComponentParameter(53, "type", "file");
                    __builder2.AddComponentParameter(54, "accept", "image/*");
                    // The capture attribute asks mobile browsers to open the camera directly
                    // instead of a file chooser.
                    __builder2.AddComponentParameter(55, "capture", true);
                    __builder2.AddComponentParameter(56, "hidden", true);
                    __builder2.CloseComponent();
                    
                    #endregion
                    
                    __builder2.AddMarkupContent(57, "\r\n                        ");
                    __builder2.AddContent(58, model.Strings.Camera);
                }));
                __builder.CloseComponent();

                #endregion

                __builder.CloseElement();

                #endregion
            }

            __builder.CloseElement();
            
            #endregion
            
            __builder.CloseElement();

            #endregion
        }
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            // The module is imported once; FindResponsiveness skips detection when the import
            // yields no module.
            _module = await Js.ImportModule("./_content/ElbeRix.Flow.Client.SharedWebComponents/CheckDevice.js");
            await FindResponsiveness();
            await InvokeAsync(StateHasChanged);
        }

        // The flag is reset after every render, so later StateHasChanged calls, including those
        // from PropertyChanged in the base, repaint only if code raises it again.
        _shouldRender = false;
        await base.OnAfterRenderAsync(firstRender);
    }

    private async Task FindResponsiveness()
    {
        if (_module.TryGetValue(out var module))
        {
            // The result of isDevice picks the layout, and the flag is raised so the following
            // StateHasChanged really re-renders with the matching buttons.
            _isMobile = await module.InvokeAsync<bool>("isDevice");
            _shouldRender = true;
            await InvokeAsync(StateHasChanged);
        }
    }

    protected override bool ShouldRender() => _shouldRender;

    protected override void UnregisterEvents(CameraViewModel model)
    {
        model.OnValueUpdated -= Restore;
    }
    
    protected override void RegisterEvents(CameraViewModel model)
    {
        model.OnValueUpdated += Restore;
        // This also runs when a model is bound, so a model that already holds an image shows it
        // without waiting for OnValueUpdated.
        HandleValueRendering();
    }

    private async Task OpenFileSelection(KeyboardEventArgs args)
    {
        // Holding Enter down sends repeated key events, and only the first one opens the picker.
        if (args.Repeat)
        {
            return;
        }

        if (args.Key == "Enter")
        {
            // For Enter, the library input's id is passed to the JavaScript function
            // onClickElement; any other key is ignored.
            await Js.InvokeVoidAsync("onClickElement", _elementId);
        }
    }

    private void Restore(object? _, EventArgs __) => HandleValueRendering();

    private void HandleValueRendering()
    {
        if (!TryGetViewModel(out CameraViewModel model))
        {
            return;
        }

        // Switch takes the first handler when Value holds a stream source, and the second when
        // Value is empty, which resets the preview to the placeholder icon.
        model.Value.Switch
        (
            RestoreImage,
            async () =>
            {
                _shouldRender = true;
                await ShowBlobImageService.SetImage(_cameraPreviewElementId, "camera-preview-icon.svg");
                await InvokeAsync(StateHasChanged);
            }
        );
    }

    private async void RestoreImage(Func<Task<Stream>> source)
    {
        // The source is wrapped in a new delegate, so the stream is only requested when ShowImage
        // asks for the data.
        await ShowBlobImageService.ShowImage(_cameraPreviewElementId, async () => await source.Invoke());
        _shouldRender = true;
        await InvokeAsync(StateHasChanged);
    }
    
    private void OpenCamera()
    {
        if (!TryGetViewModel(out CameraViewModel model))
        {
            return;
        }
        
        // The dialog has an empty title and shows neither header nor close button, and
        // CameraDialog receives this same view model as its ViewModel parameter.
        var options = new DialogOptions { CloseButton = false, NoHeader = true};
        var parameter = new DialogParameters { { "ViewModel", model } };
        DialogService.Show<CameraDialog>(string.Empty, parameter, options);
    }

    private void OnFileSelected(InputFileChangeEventArgs e)
    {
        if (!TryGetViewModel(out CameraViewModel model))
        {
            return;
        }

        var input = new FileInputData
        {
            FileName = Path.GetFileName(e.File.Name),
            FileExtension = Path.GetExtension(e.File.Name),
            FileDirectStream = new Func<Task<Stream>>(() => Task.FromResult(e.File.OpenReadStream(long.MaxValue))).ToSome()
        };

        model.SaveCommand.Execute(input);
    }

    private void CanvasPreviewClicked()
    {
        if (!TryGetViewModel(out CameraViewModel model))
        {
            return;
        }

        // A control that already holds an image goes to the edit flow; only an empty control opens
        // the file picker.
        if (model.Value.IsSome())
        {
            model.EditCommand.Execute(null);
            return;
        }

        Js.InvokeVoidAsync("onClickElement", _elementId);
    }

    protected override async ValueTask Dispose(CameraViewModel model)
    {
        // After the module is released the field is set back to empty, so a second Dispose call
        // finds nothing to dispose.
        if (_module.TryGetValue(out var module))
        {
            await module.DisposeAsync();
            _module = Actually.No<IJSObjectReference>();
        }
        
        model.OnValueUpdated -= Restore;
    }
}
