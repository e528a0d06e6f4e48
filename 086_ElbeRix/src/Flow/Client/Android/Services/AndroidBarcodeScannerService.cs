/*
 * Scans a barcode with the ZXing MobileBarcodeScanner over the current MvvmCross top activity once
 * camera permission is granted. ScanBarcode asks the permissions service for the camera, then
 * either runs DoScan or yields an empty string. DoScan can build a custom overlay whose labels
 * come from the session translations and whose buttons drive the same scanner instance. Every
 * outcome other than a decoded code, including cancel and errors, reaches the caller as an empty
 * string.
 */
using Android.App;
using Android.Views;
using Android.Widget;
using ElbeRix.Flow.Client.Android.Helpers;
using ElbeRix.Flow.Client.MvvmCross;
using ElbeRix.Flow.Client.MvvmCross.Services.Interfaces;
using System;
using System.Threading.Tasks;
using ZXing.Mobile;

namespace ElbeRix.Flow.Client.Android.Services
{
	public class AndroidBarcodeScannerService : IBarcodeScannerService
	{
		/// <summary>
		/// Label texts are kept on the instance, so when no runtime session exists the values from
		/// an earlier scan, or null, are used again.
		/// </summary>
		private string flashText;
		private string abortText;

		private Cirrious.CrossCore.Droid.Platform.IMvxAndroidCurrentTopActivity topActivityyResolver;

		public AndroidBarcodeScannerService()
		{
            topActivityyResolver = Cirrious.CrossCore.Mvx.Resolve<Cirrious.CrossCore.Droid.Platform.IMvxAndroidCurrentTopActivity>();
        }

        public async Task<string> DoScan(bool useCustomOverlay, bool isStandardScanArea)
		{
            var scanner = new MobileBarcodeScanner();
            var context = topActivityyResolver.Activity;
			if (useCustomOverlay)
			{
				scanner.UseCustomOverlay = useCustomOverlay;

				global::Android.Views.View customOverlay;
				if (App.Instance.State.HasRuntimeSession)
				{
					var translations = App.Instance.State.Session.Translations;
					flashText = translations.Flash;
					abortText = translations.Cancel;
				}
				if (isStandardScanArea)
				{
					customOverlay = LayoutInflater.FromContext(context).Inflate(Resource.Layout.customOverlay, null);
					// The buttons act on the scanner created above, so each overlay controls only
					// its own scan.
					customOverlay.DoById<TextView>(Resource.Id.cancelButton, (cancelButton) =>
					{
						// A blank translation leaves the label that the layout defines.
						if (!string.IsNullOrWhiteSpace(abortText))
						{
							cancelButton.Text = abortText;
						}
						cancelButton.Click += (sender, args) =>
						{
							scanner.Cancel();
						};
					});
					customOverlay.DoById<TextView>(Resource.Id.flashButton, (flashButton) =>
					{
						if (!string.IsNullOrWhiteSpace(flashText))
						{
							flashButton.Text = flashText;
						}
						flashButton.Click += (sender, args) =>
						{
							scanner.ToggleTorch();
						};
					});
				}
				else
				{
					// No cancel or flash buttons are wired on this overlay.
					customOverlay = LayoutInflater.FromContext(context).Inflate(Resource.Layout.customBlackScreenOverlay, null);
				}

				scanner.CustomOverlay = customOverlay;
			}

            // A null result and any exception both end in the empty string below.
            try
            {
                var result = await scanner.Scan(context);

                if (result != null)
                    return result.Text;
            }
            catch { }

            return string.Empty;
        }

        public async Task<string> ScanBarcode(bool useCustomOverlay, bool isStandardScanArea)
		{
			// The completion source is set only from one of the two callbacks, so the awaited
			// value is the scan text on grant and an empty string on denial.
			var tcs = new TaskCompletionSource<string>();
            var permissionService = Cirrious.CrossCore.Mvx.Resolve<IPermissionsService>();
            await permissionService.EnsurePermission(new[] { FlowPermission.Camera }, async () =>
            {
                tcs.SetResult(await DoScan(useCustomOverlay, isStandardScanArea));
            }, ()=> {
                tcs.SetResult(string.Empty);
            });

            return await tcs.Task;
        }
	}
}
