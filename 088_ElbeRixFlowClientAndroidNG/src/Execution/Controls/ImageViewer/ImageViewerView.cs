/*
 * Shows a single image from a URI, with a progress bar until the image arrives or a broken-image
 * placeholder on failure. Initialize downloads the image to a local file on a background Java
 * thread, remembers the file path, then loads that file into the ImageView on the UI thread with
 * this view as the Glide listener. Once the image is shown, tapping it asks the presenter to open
 * that file in a file viewer.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using Bumptech.Glide;
using Bumptech.Glide.Load.Engine;
using Bumptech.Glide.Load.Resource.Bitmap;
using Bumptech.Glide.Request;
using Bumptech.Glide.Request.Target;
using Java.Lang;
using Java.Util.Concurrent;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageViewer;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.ImageViewer;

internal class ImageViewerView(
    Context context,
    IAttributeSet attrs) : ControlBase(
        context,
        attrs),
    IImageViewerView,
    IRequestListener
{
    /// <summary>
    /// Written on the download thread and read on the UI thread in OnResourceReady; it stays null
    /// until a download succeeds.
    /// </summary>
    private string? _filePath;

    private ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageViewer.IImageViewerPresenter? _presenter;
    protected override IControlPresenter? ControlPresenter => _presenter;

    public void Inject(IImageViewerPresenter presenter)
    {
        _presenter = presenter;
        // Runs the presenter's initialize step only after the presenter is stored, so Preview and
        // ControlPresenter can use it.
        _presenter.OnInitialize.Start();
    }

    public void Initialize(string uri,
        bool validUri,
        IImageViewerStrings strings)
    {
        // An invalid URI goes straight to the error state without starting any thread.
        if (validUri)
        {
            var thread = new Java.Lang.Thread(() =>
            {
                try
                {
                    // With no AppCompatActivity, or a destroyed one, the thread ends quietly: no
                    // image, no error, and the progress bar stays visible.
                    if (Activity is null || Activity.IsDestroyed)
                    {
                        return;
                    }

                    var futureTarget = Glide.With(this).AsFile().Load(uri).Submit();
                    // Blocks until the download finishes, which is why this runs on its own thread
                    // and not on the UI thread.
                    var result = futureTarget.Get();

                    if (result is Java.IO.File file)
                    {
                        _filePath = file.AbsolutePath;

                        // Glide targets and views must be touched on the UI thread, so the display
                        // load is marshalled through the activity.
                        Activity?.RunOnUiThread(() => { Glide.With(this).Load(file)
                            .Downsample(DownsampleStrategy.CenterInside)
                            .Listener(this)
                            .Into(ImageView); });
                    }
                    else
                    {
                        // Any exception here, including this one, is caught below and turns into
                        // the error placeholder.
                        throw new System.ArgumentException($"{result} is wrong class type");
                    }
                }
                catch
                {
                    Activity?.RunOnUiThread(SetError);
                }
            });
            thread.Start();
        }
        else
        {
            SetError();
        }
    }

    private void Preview(string path)
    {
        // Requires Inject to have been called first.
        _presenter!.OnRequestFileViewer.Run(path);
    }

    private ImageView ImageView => GetView<ImageView>(Resource.Id.imageView);
    private ProgressBar ProgressBar => GetView<ProgressBar>(Resource.Id.progressBar);
    private AppCompatActivity? Activity => Context as AppCompatActivity;

    public bool OnResourceReady(Java.Lang.Object? p0,
        Java.Lang.Object? p1,
        ITarget? p2,
        Bumptech.Glide.Load.DataSource? p3,
        bool p4)
    {
        ProgressBar.Visibility = ViewStates.Gone;
        // Clears the vertical padding that SetError may have applied.
        ImageView.SetPadding(PaddingLeft, 0, PaddingRight, 0);

        // The tap-to-preview listener is attached only when a downloaded file path exists.
        if (!string.IsNullOrEmpty(_filePath))
        {
            ImageView.SetOnClickListener(new ActionClickListener(() =>
            {
                Preview(_filePath);
            }));
        }
        
        return false;
    }

    public bool OnLoadFailed(GlideException? p0,
        Java.Lang.Object? p1,
        ITarget? p2,
        bool p3)
    {
        SetError();
        // Returning true tells Glide that the failure has been handled here.
        return true;
    }

    private void SetError()
    {
        ProgressBar.Visibility = ViewStates.Gone;
        ImageView.Clickable = false;

        // Gives the broken-image icon 48 dp of top and bottom padding and a dim gray tint.
        var smallPadding = ImageView.DpToPx(48);
        ImageView.SetImageDrawable(ContextCompat.GetDrawable(Context, Resource.Drawable.broken_image));
        ImageView.SetPadding(PaddingLeft, smallPadding, PaddingRight, smallPadding);
        ImageView.SetColorFilter(Color.DimGray, PorterDuff.Mode.SrcIn);
    }
}
