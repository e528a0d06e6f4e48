/*
 * Shows a photo control with a prompt, a take-photo button, a file button, a busy indicator and
 * the current picture. A tap on each goes to the presenter: the take button to OnRequestCamera,
 * the file button to OnRequestFileSelector, and the picture to OnEdit. Started and UpdateValue
 * both draw the picture through Show. Show opens the given stream and decodes it to a bitmap, or
 * clears the image when no stream is given.
 */
using Android.Content;
using Android.Util;
using System;
using System.IO;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Views;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter.Shared.FileProvider;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Camera;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Camera;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.Camera;

/// <summary>
/// A photo: its prompt, the buttons that take one or pick a file, and the picture taken.
/// </summary>
public class CameraView : ControlBase, ICameraView
{
    private ICameraPresenter _presenter = null!;

    public CameraView(Context context, IAttributeSet attrs) : base(context, attrs) { }

    protected override IControlPresenter ControlPresenter => _presenter;

    public void Inject(ICameraPresenter presenter)
    {
        _presenter = presenter;
        // The presenter is stored before OnInitialize starts, because every click handler wired in
        // Initialize reads it.
        _presenter.OnInitialize.Start();
    }

    public void Initialize(ICameraStrings strings, string prompt, bool canUseCamera, bool processing)
    {
        this.TextView(Resource.Id.cameraPrompt).Text = prompt;
        var camera = this.MaterialButton(Resource.Id.cameraTakeButton);
        // Gone, not Invisible, so a hidden camera button takes no room in the layout.
        camera.Visibility = canUseCamera ? ViewStates.Visible : ViewStates.Gone;
        camera.SetOnClickListener(new ActionClickListener(() => _presenter.OnRequestCamera.Run()));
        this.MaterialButton(Resource.Id.cameraFileButton).SetOnClickListener(new ActionClickListener(() => _presenter.OnRequestFileSelector.Run()));
        this.ImageView(Resource.Id.cameraImage).SetOnClickListener(new ActionClickListener(() => _presenter.OnEdit.Start()));
        // The indicator starts in the state passed in, before OnStarted runs.
        UpdateProcess(processing);
        _presenter.OnStarted.Run();
    }

    public Task UpdateValue(FileInputData data, IMaybe<Func<Task<Stream>>> fileStream) => Show(fileStream);

    public void UpdateProcess(bool busy) => this.ProgressBar(Resource.Id.cameraProgress).Visibility = busy ? ViewStates.Visible : ViewStates.Gone;

    public Task Started(IMaybe<Func<Task<Stream>>> value) => Show(value);

    private async Task Show(IMaybe<Func<Task<Stream>>> value)
    {
        var image = this.ImageView(Resource.Id.cameraImage);
        // The Maybe holds a function that opens the stream, so nothing is opened when there is no
        // picture.
        if (value.TryGetValue(out var open))
        {
            // await using disposes the stream once decoding ends, including when DecodeStream
            // throws.
            await using var stream = await open();
            image.SetImageBitmap(BitmapFactory.DecodeStream(stream));
        }
        else
        {
            // Without a value the image is cleared, so a picture from an earlier call does not
            // stay on screen.
            image.SetImageBitmap(null);
        }
    }
}
