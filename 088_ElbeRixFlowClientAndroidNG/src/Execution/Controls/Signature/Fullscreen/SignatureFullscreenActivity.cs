/*
 * Lets the user sign on a full-screen landscape pad and passes the picture to the presenter.
 * OnCreate reads the signature instance id from the intent and hands it to the injector together
 * with the activity. Inject enrols the view, keeps the unenroller for OnDestroy and starts
 * initialization. Initialize wires up the clear and save buttons and the pad's listener, then runs
 * the presenter's started step. Pad events turn the save button on after each finished stroke and
 * off after a clear.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Views;
using ElbeRix.Flow.Client.Android.NG.Execution.Controls.Signature.Fullscreen.Pad;
using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Android.NG.Shared.Dialog;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature.Fullscreen;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.Signature.Fullscreen
{
    /// <summary>
    /// The signature of a step, signed on the whole screen: its prompt, the pad, and the buttons
    /// that clear and save it. Saving hands the pad's picture to the presenter and closes.
    /// </summary>
    [Activity(Label = "", Theme = "@style/AppTheme.Execution", ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Landscape)]
    public class SignatureFullscreenActivity : EjectableLoggedInActivity, ISignatureFullscreenView, IOnSignedListener
    {
        private ISignatureFullscreenPresenter _presenter;
        private readonly SingleUse<Unenroller> _presenterUnenroller = new SingleUse<Unenroller>();

        private SignaturePad Pad => GetView<SignaturePad>(Resource.Id.signaturePad);

        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.signature_fullscreen);
            base.OnCreate(savedInstanceState);

            var instanceId = new SignatureInstanceId(Intent.Extras.GetString(ExecutionBundleKeys.SignatureInstanceIdKey));
            ViewInjector.Instance.Inject(instanceId, this);
        }

        public void Inject(ISignatureFullscreenPresenter presenter)
        {
            _presenter = presenter;
            _presenterUnenroller.Put(presenter.Enrol(this));
            _presenter.OnInitialize.Start();
        }

        public void Initialize(string prompt, string clear)
        {
            this.TextView(Resource.Id.signaturePrompt).Text = prompt;
            var clearButton = this.MaterialButton(Resource.Id.signatureClearButton);
            clearButton.Text = clear;
            // The clear tap goes to the presenter with a dialog viewer for this activity. The pad
            // itself is emptied through Clear.
            clearButton.SetOnClickListener(new ActionClickListener(() => _presenter.OnClear.Start(new DialogViewer(this))));
            this.MaterialButton(Resource.Id.signatureSaveButton).SetOnClickListener(new ActionClickListener(Save));
            Pad.SetOnSignedListener(this);
            _presenter.OnStarted.Run();
        }

        private async void Save()
        {
            // Tapping save on an empty pad does nothing and leaves the activity open.
            if (Pad.IsEmpty)
            {
                return;
            }

            // The PNG is taken before the await, so the presenter's factory returns this one
            // stream, positioned at its start.
            var png = Pad.GetSignaturePng();
            await _presenter.OnSave.Run(() => png);
            // Finish runs only after the presenter's save has completed.
            Finish();
        }

        /// <summary>
        /// An earlier signature is not loaded into the pad; the pad shows only the strokes it
        /// holds.
        /// </summary>
        public Task Started(IMaybe<Func<Task<Stream>>> value) => Task.CompletedTask;

        public void Clear() => Pad.Clear();

        public void OnStartSigning() { }

        public void OnSigned() => this.MaterialButton(Resource.Id.signatureSaveButton).Enabled = true;

        public void OnClear() => this.MaterialButton(Resource.Id.signatureSaveButton).Enabled = false;

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _presenterUnenroller.Do(u => u.Unenrol());
        }
    }
}
