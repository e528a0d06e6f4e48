/*
 * Shows a button that opens a dialog for capturing the signature held by a SignatureViewModel. The
 * dialog loads the model's PNG into a SignatureCapture. Accept writes the drawn PNG back to
 * Model.Value, Cancel closes without saving, and Clear blanks the canvas. ShowSignatureCapture
 * completes when the dialog is dismissed.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls;
using System.Threading.Tasks;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.Binding.Droid.Views;
using Android.Util;
using ElbeRix.Flow.Client.Core.Entities;
using ElbeRix.Flow.Client.Android.Views.Execution.Controls;
using ElbeRix.Flow.Client.Core.Contracts;

namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls
{
	public class SignatureView : MvxLinearLayout, IExecutionControl
	{
		SignatureViewModel model;

		public SignatureView (Context context, IAttributeSet attrs) : base (context, attrs)
		{
		}

		public SignatureViewModel Model 
		{
			get { return model; }
			set 
			{
				model = value;
				Visibility = model != null ? ViewStates.Visible : ViewStates.Gone;
			}
		}

		protected override void OnFinishInflate ()
		{
			// The inflated layout must contain a Button with Resource.Id.Show, because the click
			// handler is attached to it here.
			var show = FindViewById<Button> (Resource.Id.Show);
			show.Click += (s, e) => ShowSignatureCapture();
			base.OnFinishInflate ();
		}

		async Task ShowSignatureCapture()
		{
			// When the model is disabled, pressing the button does nothing.
			if (Model.IsEnabled)
			{
				var dialog = new Dialog (Context);
				dialog.SetTitle (model.Prompt);
				dialog.SetContentView (Resource.Layout.SignatureCapture);
				var lp = dialog.Window.Attributes;
				// Widens the dialog window to the full screen width so the drawing area is as
				// large as possible.
				lp.Width = WindowManagerLayoutParams.MatchParent;
				dialog.Window.Attributes = lp;

				var tcs = new TaskCompletionSource<object>();
				// Dismissal by Accept, by Cancel or by any other path completes the awaited task.
				dialog.DismissEvent += (sender, args) => tcs.TrySetResult(null);
				dialog.Show ();

				var signatureCapture = dialog.FindViewById<SignatureCapture> (Resource.Id.Signature);
				signatureCapture.SetPngData(Model.Value);

				var acceptButton = dialog.FindViewById<Button> (Resource.Id.Accept);
				var cancelButton = dialog.FindViewById<Button> (Resource.Id.Cancel);
				var clearButton = dialog.FindViewById<Button> (Resource.Id.Clear);

				acceptButton.Click += async (s, e) => {
					var model = Model;
					// The PNG is read before Dismiss, so Value is set by the time the awaiting
					// method resumes.
					model.Value = await signatureCapture.GetPngData ();
					dialog.Dismiss ();
				};
				cancelButton.Click += (s, e) => 
				{
					dialog.Dismiss();
				};
				clearButton.Click += (s, e) => 
				{
					signatureCapture.SetPngData(null);
				};
				await tcs.Task;
			}
		}


	}
}
