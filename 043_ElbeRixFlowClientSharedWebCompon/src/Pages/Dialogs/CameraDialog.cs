/*
 * A Blazor dialog that drives a browser camera through an injected script helper. After the first
 * render it lists the cameras, selects the first one, and that selection starts its video. It then
 * waits for helper events reporting that the camera is enabled, permission is denied, no camera
 * exists, or a frame was captured. A captured frame arrives as a data URI and is decoded into a
 * SkiaSharp bitmap; closing the dialog with a captured picture encodes that bitmap as PNG and
 * passes it to the view model's save command. Shared flags, set by these handlers, decide which
 * controls the render tree shows.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using MudBlazor;
using ElbeRix.Flow.Client.Presenter.Shared.FileProvider;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;
using ElbeRix.Flow.Client.SharedWebComponents.Misc;
using ElbeRix.Framework.Util;
using SkiaSharp;
using SkiaSharp.Views.Blazor;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.SharedWebComponents.Services;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Dialogs
{
    /// <summary>
    /// Implements IKeyListener so that OnKeyDown receives keys once OnAfterRenderAsync registers
    /// this instance with KeyEventService.
    /// </summary>
    public class CameraDialog : ComponentBase, IAsyncDisposable, IKeyListener
    {
        /// <summary>
        /// SVG path markup passed as StartIcon to both the capture and retake buttons.
        /// </summary>
        private const string CameraIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><circle cx=\"12\" cy=\"12\" r=\"3.2\"/><path d=\"M9 2L7.17 4H4c-1.1 0-2 .9-2 2v12c0 1.1.9 2 2 2h16c1.1 0 2-.9 2-2V6c0-1.1-.9-2-2-2h-3.17L15 2H9zm3 15c-2.76 0-5-2.24-5-5s2.24-5 5-5 5 2.24 5 5-2.24 5-5 5z\"/>";

        /// <summary>
        /// Data URI of the last captured frame; empty means nothing captured. CloseDialog saves
        /// only when this is non-empty, and the non-Skia branch shows it in an img element.
        /// </summary>
        private string _frameUri = string.Empty;
        /// <summary>
        /// Set once in OnInitialized and true only for an in-process JS runtime; it picks the
        /// SKCanvasView branch over the plain video, img and canvas branch.
        /// </summary>
        private bool _supportsSkCanvas;
        /// <summary>
        /// Drives the video element's display through GetVideoStyle.
        /// </summary>
        private bool _isWebcamOpen = false;
        /// <summary>
        /// Switches the close icon, shows the captured canvas and replaces the capture button with
        /// the retake button.
        /// </summary>
        private bool _isPictureCaptured = false;
        /// <summary>
        /// Set only by the helper's camera-enabled event and cleared by StopWebCam; the capture
        /// button needs it.
        /// </summary>
        private bool _cameraEnabled = false;
        /// <summary>
        /// True from initialization until a helper event clears it; it shows the spinner and hides
        /// both action buttons and the no-camera alert.
        /// </summary>
        private bool _loadingCamera = false; 
        /// <summary>
        /// Bitmap decoded from the captured frame. OnPaintSurface draws it, ConvertCanvasToStream
        /// encodes it, and null leaves the canvas cleared.
        /// </summary>
        private SKBitmap _cameraPreviewBitmap;
        /// <summary>
        /// Set only by the reference capture in the Skia branch, so code that uses it must allow
        /// null.
        /// </summary>
        private SKCanvasView _canvasView;
        /// <summary>
        /// Null until the first render registers with KeyEventService; DisposeAsync disconnects
        /// only when it has a value.
        /// </summary>
        private Guid? _connectionId;
        /// <summary>
        /// Nothing in this class resets this once it is set, so the alert stays in place of the
        /// camera selector.
        /// </summary>
        private bool _permissionDenied;
        private string _selectedCameraId = string.Empty;

        [Inject]
        private CameraScriptHelper CameraScriptHelper { get; set; }


        [Inject]
        private KeyEventService KeyEventService { get; set; }

        [Inject]
        private IJSRuntime Js { get; set; }

        [Parameter]
        public CameraViewModel ViewModel { get; set; } = null!;
        [CascadingParameter]
        MudDialogInstance MudDialog { get; set; }

        /// <summary>
        /// The setter restarts the video only when the id changes. DetectCameras assigning the
        /// first camera therefore starts it, while picking the already selected camera again does
        /// nothing. The restart is queued through InvokeAsync and not awaited.
        /// </summary>
        public string SelectedCameraId
        {
            get => _selectedCameraId;
            set
            {
                if (_selectedCameraId != value)
                {
                    _selectedCameraId = value;
                    InvokeAsync(async () => await OnCameraSelected());
                }
            }
        }

        /// <summary>
        /// The tree is built by hand, so each sequence number must stay a fixed literal at its call
        /// site for Blazor's diffing to match elements between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudBlazor.MudDialog>(0);
            builder.AddComponentParameter(1, "Class", "cameraDialogContainer");
            builder.AddComponentParameter(2, "DefaultFocus", DefaultFocus.FirstChild);
            // A backdrop click goes through CloseDialog, so it saves a captured picture just like
            // the close button does.
            builder.AddComponentParameter(3, "OnBackdropClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CloseDialog()));
            builder.AddAttribute(4, "DialogContent", (RenderFragment)(content =>
            {
                content.OpenElement(5, "div");
                content.AddAttribute(6, "style", "margin: 0 0 6px 0; flex-direction:column");

                content.OpenElement(7, "div");
                content.AddAttribute(8, "style", "display: flex;");
                content.OpenComponent<MudIconButton>(9);
                content.AddComponentParameter(10, "Size", Size.Medium);
                content.AddComponentParameter(11, "Icon", CameraDialogIcon(_isPictureCaptured));
                content.AddComponentParameter(12, "Edge", Edge.Start);
                content.AddComponentParameter(13, "Style", "margin-left: auto");
                content.AddComponentParameter(14, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseDialog));
                content.CloseComponent();
                content.CloseElement();

                content.OpenElement(16, "div");
                // Shows at most one of three things: the permission alert, the camera selector
                // when cameras exist, or the no-camera alert. While loading with no cameras
                // listed, none of them is shown.
                if (_permissionDenied)
                {
                    content.OpenComponent<MudAlert>(17);
                    content.AddComponentParameter(18, "Severity", Severity.Warning);
                    content.AddComponentParameter(19, "Style", "margin-top: 16px;");
                    content.AddAttribute(20, "ChildContent", (RenderFragment)(alert =>
                    {
                        alert.OpenElement(21, "p");
                        alert.AddContent(22, ViewModel?.Strings?.CameraAccessBlockedText);
                        alert.CloseElement();
                        alert.OpenElement(24, "p");
                        alert.AddContent(25, ViewModel?.Strings?.EnableCameraPermissionsText);
                        alert.CloseElement();
                    }));
                    content.CloseComponent();
                }
                else if (!_permissionDenied && CameraScriptHelper.Cameras.Any())
                {
                    content.OpenComponent<MudSelect<string>>(26);
                    content.AddComponentParameter(27, "Label", ViewModel?.Strings?.SelectCamera);
                    content.AddComponentParameter(28, "Style", "margin-bottom: 16px;");
                    content.AddComponentParameter(29, "Value", SelectedCameraId);
                    // The selection goes through the SelectedCameraId setter, which restarts the
                    // video for the newly chosen camera.
                    content.AddComponentParameter(30, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { SelectedCameraId = value; }));
                    content.AddAttribute(31, "ChildContent", (RenderFragment)(select =>
                    {
                        foreach (var camera in CameraScriptHelper.Cameras)
                        {
                            select.OpenComponent<MudSelectItem<string>>(32);
                            select.AddComponentParameter(33, "Value", camera.Id);
                            select.AddAttribute(34, "ChildContent", (RenderFragment)(item => item.AddContent(35, camera.Label)));
                            select.CloseComponent();
                        }
                    }));
                    content.CloseComponent();
                }
                else if (!_loadingCamera && CameraScriptHelper.Cameras.Count == 0)
                {
                    content.OpenComponent<MudAlert>(36);
                    content.AddComponentParameter(37, "Severity", Severity.Warning);
                    content.AddComponentParameter(38, "Style", "margin-top: 16px;");
                    content.AddAttribute(39, "ChildContent", (RenderFragment)(alert =>
                    {
                        alert.OpenElement(40, "p");
                        alert.AddContent(41, ViewModel?.Strings?.NoCamerasText);
                        alert.CloseElement();
                    }));
                    content.CloseComponent();
                }
                content.CloseElement();

                content.OpenElement(43, "div");
                content.AddAttribute(44, "class", "cameraDialogCanvasContainer");
                // The spinner is added beside the canvas and video, not in place of them.
                if (_loadingCamera)
                {
                    content.AddMarkupContent(45, "<div class=\"splashLoadingRing\"><div></div><div></div><div></div><div></div></div>");
                }
                // Both branches render a video element with id videoFeed and an element with id
                // currentFrame, so the same ids exist whichever branch runs.
                if (_supportsSkCanvas)
                {
                    content.OpenComponent<SKCanvasView>(46);
                    content.AddComponentParameter(47, "id", "currentFrame");
                    content.AddComponentParameter(48, "width", ReturnWidth());
                    content.AddComponentParameter(49, "height", ReturnHeight());
                    content.AddComponentParameter(50, "style", GetCanvasStyle(_isPictureCaptured));
                    // Paints _cameraPreviewBitmap whenever the view is invalidated or re-rendered.
                    content.AddComponentParameter(51, "OnPaintSurface", new Action<SKPaintSurfaceEventArgs>(OnPaintSurface));
                    content.AddComponentReferenceCapture(52, value => _canvasView = (SKCanvasView)value);
                    content.CloseComponent();

                    content.OpenElement(54, "video");
                    content.AddAttribute(55, "id", "videoFeed");
                    content.AddAttribute(56, "class", "cameraCanvasSize");
                    content.AddAttribute(57, "style", GetVideoStyle(_isWebcamOpen));
                    content.CloseElement();
                }
                else
                {
                    // In this branch the captured frame is shown as an img from the data URI. The
                    // canvas below keeps the d-none class alongside the display rule from
                    // GetCanvasStyle.
                    if (!string.IsNullOrEmpty(_frameUri))
                    {
                        content.OpenElement(58, "img");
                        content.AddAttribute(59, "src", _frameUri);
                        content.AddAttribute(60, "alt", "Unable to display image.");
                        content.CloseElement();
                    }
                    content.OpenElement(61, "video");
                    content.AddAttribute(62, "id", "videoFeed");
                    content.AddAttribute(63, "class", "cameraCanvasSize");
                    content.AddAttribute(64, "style", GetVideoStyle(_isWebcamOpen));
                    content.AddAttribute(65, "width", ReturnWidth());
                    content.AddAttribute(66, "height", ReturnHeight());
                    content.CloseElement();

                    content.OpenElement(68, "canvas");
                    content.AddAttribute(69, "width", ReturnWidth());
                    content.AddAttribute(70, "height", ReturnHeight());
                    content.AddAttribute(71, "class", "d-none");
                    content.AddAttribute(72, "id", "currentFrame");
                    content.AddAttribute(73, "style", GetCanvasStyle(_isPictureCaptured));
                    content.CloseElement();
                    content.AddMarkupContent(74, "<br>");
                }
                content.CloseElement();

                content.OpenElement(76, "div");
                content.AddAttribute(77, "style", "display: flex; justify-content: center");
                // Retake appears once a picture is captured and restarts the video. Capture
                // appears only while the camera is enabled, and neither button shows during
                // loading.
                if (_isPictureCaptured && !_loadingCamera)
                {
                    content.OpenComponent<MudButton>(78);
                    content.AddComponentParameter(79, "Variant", Variant.Filled);
                    content.AddComponentParameter(80, "Color", Color.Primary);
                    content.AddComponentParameter(81, "Style", "margin-right: 6px");
                    content.AddComponentParameter(82, "StartIcon", CameraIcon);
                    content.AddComponentParameter(83, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, StartWebCam));
                    content.AddAttribute(84, "ChildContent", (RenderFragment)(button => button.AddContent(85, ViewModel?.Strings?.CameraRetakeImageText)));
                    content.CloseComponent();
                }
                else if (_cameraEnabled && !_loadingCamera)
                {
                    content.OpenComponent<MudButton>(86);
                    content.AddComponentParameter(87, "Variant", Variant.Filled);
                    content.AddComponentParameter(88, "Color", Color.Primary);
                    content.AddComponentParameter(89, "Style", "margin-right: 6px");
                    content.AddComponentParameter(90, "StartIcon", CameraIcon);
                    content.AddComponentParameter(91, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CaptureFrame));
                    content.AddAttribute(92, "ChildContent", (RenderFragment)(button => button.AddContent(93, ViewModel?.Strings?.CameraCaptureImageText)));
                    content.CloseComponent();
                }
                content.CloseElement();

                content.CloseElement();
            }));
            builder.CloseComponent();
        }

        //Solution for an issue when Blazor is loading the page and the camera width gets broken.
        //Code below returns the right values for camera size
        private static int ReturnWidth() => 320;

        /// <summary>
        /// Fixed at 320 by 240, matching the maximum sizes in GetCanvasStyle.
        /// </summary>
        private static int ReturnHeight() => 240;

        /// <summary>
        /// View model events are subscribed only when a ViewModel is set, while helper events are
        /// always subscribed. The loader starts on here and waits for an enabled, denied or
        /// no-camera event to turn it off.
        /// </summary>
        protected override void OnInitialized()
        {
            if (ViewModel != null)
            {
                ViewModel.PropertyChanged += OnPropertyChanged;
                ViewModel.OnClose += Close;
            }
            CameraScriptHelper.OnCameraEnabled += EnableCamera;
            CameraScriptHelper.OnImageChanged += ProcessImage;
            CameraScriptHelper.OnCameraPermissionDenied += HandleCameraPermissionDenied;
            CameraScriptHelper.OnNoCameraFound += HandleNoCameraFound;
            _supportsSkCanvas = Js is IJSInProcessRuntime;
            _loadingCamera = true;
            base.OnInitialized();
        }

        /// <summary>
        /// Camera detection and key registration run once, after the first render, when JS interop
        /// is available and the video element exists.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                await DetectCameras();
                _connectionId = KeyEventService.Connect(this, 2);
            }

            await base.OnAfterRenderAsync(firstRender);
        }

        /// <summary>
        /// async void because it handles an event. Any view model change re-renders through
        /// InvokeAsync, on the renderer's context.
        /// </summary>
        private async void OnPropertyChanged(object? sender, object? e)
        {
            await InvokeAsync(StateHasChanged);
        }

        private async Task OnCameraSelected()
        {
            await StartWebCam();
        }

        /// <summary>
        /// Clears to transparent and stops early when there is no bitmap. Otherwise it resizes the
        /// bitmap when it differs from e.Info, then fits the image into e.RawInfo keeping its
        /// aspect ratio and centring it. For example, a 320x240 image on a 640x360 raw surface
        /// gives scale min(2, 1.5) = 1.5, a 480x360 destination, x = 80 and y = 0.
        /// </summary>
        private void OnPaintSurface(SKPaintSurfaceEventArgs e)
        {
            e.Surface.Canvas.Clear(SKColors.Transparent);

            if (_cameraPreviewBitmap == null)
            {
                e.Surface.Canvas.Flush();
                return;
            }

            var resized = (_cameraPreviewBitmap.Info.Width != e.Info.Width || _cameraPreviewBitmap.Info.Height != e.Info.Height)
                ? _cameraPreviewBitmap.Resize(_cameraPreviewBitmap.Info.WithSize(e.RawInfo.Width, e.RawInfo.Height), SKFilterQuality.High)
                : _cameraPreviewBitmap;

            var image = SKImage.FromBitmap(resized);

            using var paint = new SKPaint();
            paint.FilterQuality = SKFilterQuality.High;
            paint.IsAntialias = true;

            var scale = Math.Min((float)e.RawInfo.Width / image.Width, (float)e.RawInfo.Height / image.Height);
            var x = (e.RawInfo.Width - scale * image.Width) / 2;
            var y = (e.RawInfo.Height - scale * image.Height) / 2;
            var destination = new SKRect(x, y, x + scale * image.Width, y + scale * image.Height);

            e.Surface.Canvas.DrawImage(image, destination, paint);
            e.Surface.Canvas.Flush();
        }

        /// <summary>
        /// Key repeats are ignored. Escape closes the dialog without saving and hides the video.
        /// Every path returns true.
        /// </summary>
        public ValueTask<bool> OnKeyDown(KeyboardEventArgs args, int id = -1)
        {
            if (args.Repeat)
            {
                return ValueTask.FromResult(true);
            }

            if (args.Key == "Escape")
            {
                MudDialog.Close();
                _isWebcamOpen = false;
            }

            return ValueTask.FromResult(true);
        }

        /// <summary>
        /// Shows the permission alert and stops the loader; the camera selector is no longer
        /// rendered.
        /// </summary>
        private void HandleCameraPermissionDenied(object? sender, EventArgs e)
        {
            _permissionDenied = true;
            _loadingCamera = false; // Stop loader
            InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Only stops the loader. With Cameras empty, the render tree then shows the no-camera
        /// alert.
        /// </summary>
        private void HandleNoCameraFound(object? sender, EventArgs e)
        {
            _loadingCamera = false;
            InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Raised once the video is running. It clears any captured state so the video and capture
        /// button show again.
        /// </summary>
        private void EnableCamera(object sender, EventArgs e)
        {
            _cameraEnabled = true;
            _isWebcamOpen = true;
            _isPictureCaptured = false;
            _loadingCamera = false;  // Stop loader
            InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Clears the previous frame and redraws the empty canvas before the helper deletes the
        /// picture and starts the chosen camera. The loader is turned on after StartVideo and stays
        /// until the camera-enabled event clears it.
        /// </summary>
        private async Task StartWebCam()
        {
            _frameUri = string.Empty;
            _cameraPreviewBitmap = null;
            _isPictureCaptured = false;
            _canvasView?.Invalidate();
            await CameraScriptHelper.DeletePicture();
            await CameraScriptHelper.StartVideo(_selectedCameraId);
            _loadingCamera = true;
            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Assigning the first camera id goes through the setter, which starts that camera's video.
        /// With no cameras, the loader stays on until the helper's no-camera event arrives.
        /// </summary>
        private async Task DetectCameras()
        {
            _loadingCamera = true;
            await CameraScriptHelper.DetectCameras();

            if (CameraScriptHelper.Cameras.Any())
            {
                SelectedCameraId = CameraScriptHelper.Cameras[0].Id;
            }
            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Clears _frameUri, so any save check made after this call finds no picture; CloseDialog
        /// saves before calling it.
        /// </summary>
        private async Task StopWebCam()
        {
            _isWebcamOpen = false;
            await CameraScriptHelper.StopVideo();
            _cameraEnabled = false;
            _frameUri = string.Empty;
            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Only sets flags here. The image data arrives later through OnImageChanged into
        /// ProcessImage, and the EventCallback from the button re-renders this component after this
        /// method finishes.
        /// </summary>
        private async Task CaptureFrame()
        {
            //Frame is returned on final callback in CameraScriptHelper on callback that indicates end of captured picture;
            await CameraScriptHelper.CaptureFrame();
            await CameraScriptHelper.StopVideo();
            _isPictureCaptured = true;
            _isWebcamOpen = false;
        }
        /// <summary>
        /// Returns one of two SVG paths for the top button: one before a picture is captured and
        /// the other after.
        /// </summary>
        private string CameraDialogIcon(bool isEdited)
        {
            if (!isEdited)
                return
    @"<path d=""M0 0h24v24H0V0z"" fill=""none""/><path d=""M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12 19 6.41z""/>";
            else
                return "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M17 3H5c-1.11 0-2 .9-2 2v14c0 1.1.89 2 2 2h14c1.1 0 2-.9 2-2V7l-4-4zm2 16H5V5h11.17L19 7.83V19zm-7-7c-1.66 0-3 1.34-3 3s1.34 3 3 3 3-1.34 3-3-1.34-3-3-3zM6 6h9v4H6z\"/>";
        }
        /// <summary>
        /// Saves only when a frame URI exists and a picture is captured. The PNG stream is created
        /// now, and the factory handed to the view model returns that same stream instance. The
        /// video is then stopped and the dialog closed, in that order.
        /// </summary>
        private async void CloseDialog()
        {
            if (_frameUri != string.Empty && _isPictureCaptured)
            {
                var photo = new FileInputData()
                {
                    FileName = $"camera-control-{Guid.NewGuid()}",
                    FileExtension = ".png",
                };

                var stream = ConvertCanvasToStream();
                photo.FileDirectStream = new Func<Task<Stream>>(() => Task.FromResult(stream)).ToSome();
                ViewModel?.SaveCommand.Execute(photo);
            }
                await StopWebCam();
            await InvokeAsync(() =>
            {
                MudDialog.Close();
            });
        }
        /// <summary>
        /// Handler for the view model's close event. It resets the flags and closes the dialog
        /// without saving and without calling StopWebCam.
        /// </summary>
        private void Close(object? sender, EventArgs args)
        {
            _isPictureCaptured = false;
            _isWebcamOpen = false;

            InvokeAsync(() =>
            {
                MudDialog.Close();
            });
        }

        /// <summary>
        /// Takes the base64 part after the first comma of the data URI, decodes it into the preview
        /// bitmap and marks the picture as captured. A string without a comma throws at the index.
        /// </summary>
        private void ProcessImage(object? sender, string imageString)
        {
            _frameUri = imageString;

            // Convert base64 string to bytes
            byte[] imageBytes = Convert.FromBase64String(_frameUri.Split(',')[1]);
            _cameraPreviewBitmap = SKBitmap.Decode(new MemoryStream(imageBytes));
            _isPictureCaptured = true;
            InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Encodes the preview bitmap as PNG and then drops it, so a second call returns
        /// Stream.Null, as it does when no bitmap exists.
        /// </summary>
        private Stream ConvertCanvasToStream()
        {
            if (_cameraPreviewBitmap == null) return Stream.Null;

            var data = _cameraPreviewBitmap.Encode(SKEncodedImageFormat.Png, 100);
            _cameraPreviewBitmap = null;
            return data.AsStream();
        }

        /// <summary>
        /// Stops the video before disposing the helper, then removes the view model handlers and
        /// the key listener registration if one was made.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            await StopWebCam();
            await CameraScriptHelper.DisposeAsync();

            if (ViewModel != null)
            {
                ViewModel.PropertyChanged -= OnPropertyChanged;
                ViewModel.OnClose -= Close;
            }
            if (_connectionId.HasValue)
            {
                KeyEventService.Disconnect(_connectionId.Value);
            }
        }

        /// <summary>
        /// Shows the canvas only once a picture is captured. Absolute positioning lays it over the
        /// container, and its maximum sizes match ReturnWidth and ReturnHeight.
        /// </summary>
        private string GetCanvasStyle(bool isPictureTaken)
        {
            return "display: " + (isPictureTaken ? "block" : "none") + "; position: absolute; max-width: 320px; max-height: 240px; aspect-ratio: 320 / 240 !important;";
        }

        /// <summary>
        /// Shows the video element only while the webcam is open.
        /// </summary>
        private string GetVideoStyle(bool isWebcamOpen)
        {
            return "display: " + (isWebcamOpen ? "block" : "none") + ";";
        }
    }
}
