/*
 * Scans a barcode with ZXing's MobileBarcodeScanner behind a custom overlay. TryScan first
 * requests camera permission and returns an empty result if it is denied. It then inflates the
 * overlay layout chosen by the CameraScanOverlay value and wires the overlay's cancel and flash
 * buttons to the scanner. StartScan awaits the scan and turns the result text into a maybe value.
 * Exceptions thrown while scanning are logged and become an empty result. The ViewEx helper looks
 * up a child view, runs an action on it and then disposes its managed wrapper.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using ElbeRix.Flow.Client.Android.MVP.Shared.Listeners;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.CameraScanner;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZXing;
using ZXing.Mobile;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.CameraServices
{
	public class CameraScannerService : ICameraScannerService
	{
        private readonly IExceptionCaughtLogger _exceptionCaughtLogger;
        private readonly Application _application;
        private readonly PermissionHandler _permissionHandler;
        private readonly ICameraScannerServiceStrings _cameraStrings;
        private readonly IEnumerable<string> _requiredPerms = new List<string> { "android.permission.CAMERA" };

        public CameraScannerService(IExceptionCaughtLogger exceptionCaughtLogger, Application application, ICameraScannerServiceStrings cameraStrings, PermissionHandler permissionHandler)
        {
            _application = application;
            // ZXing's scanner needs the application registered before a MobileBarcodeScanner is
            // used, so this runs once per service instance.
            MobileBarcodeScanner.Initialize(application);
            _exceptionCaughtLogger = exceptionCaughtLogger;
            _cameraStrings = cameraStrings;
            _permissionHandler = permissionHandler;
        }


        public bool IsCameraScannerAvailable()
        {
            // This feature flag is set for any camera, front or back.
            return Application.Context.PackageManager.HasSystemFeature("android.hardware.camera.any");
        }


        public async Task<IMaybe<string>> TryScan(CameraScanOverlay overlay)
        {
            var result = await _permissionHandler.RequestPermissionAsync(_requiredPerms);
            // A denied permission ends the attempt before any layout is inflated or scanner
            // created.
            if (result == Permission.Denied)
                return Actually.No<string>();


            var inflater = _application.ApplicationContext.GetSystemService(Context.LayoutInflaterService) as LayoutInflater;
            var overlayId = overlay switch
            {
                CameraScanOverlay.Default => Resource.Layout.Scan_Regular_Overlay,
                CameraScanOverlay.Barcode => Resource.Layout.Scan_Barcode_Overlay,
                _ => throw new ProgrammerSanityException("Missing implementing type of view"),
            };

            var scanner = new MobileBarcodeScanner
            {
                UseCustomOverlay = true,
                CustomOverlay = inflater.Inflate(overlayId, null)
            };

			// Both click lambdas capture this scanner instance. Cancel ends the pending Scan, and
			// ToggleTorch switches the flash while scanning.
			scanner.CustomOverlay.DoById<TextView>(Resource.Id.cancelButton, (cancelButton) =>
            {
                cancelButton.Text = _cameraStrings.Cancel;
                cancelButton.SetOnClickListener(new ActionClickListener(() => scanner.Cancel()));
            });

            scanner.CustomOverlay.DoById<TextView>(Resource.Id.flashButton, (flashButton) =>
            {
                flashButton.Text = _cameraStrings.FlashLight;
                flashButton.SetOnClickListener(new ActionClickListener(() => scanner.ToggleTorch()));
			});

            return await StartScan(scanner);
		}


        private async Task<IMaybe<string>> StartScan(MobileBarcodeScanner scanner)
        {
            try
            {
                var result = await scanner.Scan();
                // A null result or a result without text gives an empty maybe. Otherwise the
                // scanned text is returned.
                return Actually.If(result?.Text != null).Then(() => result.Text);
            }
            catch (Exception ex)
            {
                _exceptionCaughtLogger.Caught(ex);
                return Actually.No<string>();
            }
        }
    }


    static class ViewEx
    {
        /// <summary>
        /// The finally block disposes the C# wrapper even when the action throws. The null check
        /// covers an id that is not found in the view.
        /// </summary>
        public static void DoById<TViewType>( this View view, int resourceId, Action<TViewType> viewAction ) where TViewType : View
        {
            var viewObject = view.FindViewById<TViewType>( resourceId );

            try
            {
                viewAction( viewObject );
            }
            finally
            {
                viewObject?.Dispose();
            }
        }
    }
}
