/*
 * Shows a signature control inside a step: its prompt, the saved signature image, and a clear
 * button that is visible only while a signature exists. Tapping the card starts the presenter's
 * open step, and tapping the clear button starts its clear step. Started and Update both redraw
 * through Show.
 */
using Android.Content;
using Android.Util;
using System;
using System.IO;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Views;
using AndroidX.AppCompat.App;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Android.NG.Shared.Dialog;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.Signature;

/// <summary>
/// A signature: its prompt, the signature given, a button that opens the pad and one that clears it.
/// </summary>
public class SignatureView : ControlBase, ISignatureView
{
    private ISignaturePresenter _presenter = null!;

    public SignatureView(Context context, IAttributeSet attrs) : base(context, attrs) { }

    protected override IControlPresenter ControlPresenter => _presenter;

    public void Inject(ISignaturePresenter presenter)
    {
        _presenter = presenter;
        _presenter.OnInitialize.Start();
    }

    public void Initialize(string prompt)
    {
        this.TextView(Resource.Id.signaturePrompt).Text = prompt;
        this.MaterialCardView(Resource.Id.signatureCard).SetOnClickListener(new ActionClickListener(() => _presenter.OnOpen.Start()));
        // Context is cast to AppCompatActivity, so the view must be hosted in one before the
        // dialog viewer can be created.
        this.ImageButton(Resource.Id.signatureClear).SetOnClickListener(new ActionClickListener(() => _presenter.OnClear.Start(new DialogViewer((AppCompatActivity)Context))));
        _presenter.OnStarted.Run();
    }

    public Task Started(IMaybe<Func<Task<Stream>>> value) => Show(value);

    public Task Update(IMaybe<Func<Task<Stream>>> value) => Show(value);

    private async Task Show(IMaybe<Func<Task<Stream>>> value)
    {
        var image = this.ImageView(Resource.Id.signatureImage);
        this.ImageButton(Resource.Id.signatureClear).Visibility = value.IsSome() ? ViewStates.Visible : ViewStates.Gone;
        // When a signature exists, its factory yields a stream that is decoded to a bitmap and
        // disposed when the await using scope ends. When there is none, the image is set to null,
        // which clears it.
        if (value.TryGetValue(out var open))
        {
            await using var stream = await open();
            image.SetImageBitmap(BitmapFactory.DecodeStream(stream));
        }
        else
        {
            image.SetImageBitmap(null);
        }
    }
}
