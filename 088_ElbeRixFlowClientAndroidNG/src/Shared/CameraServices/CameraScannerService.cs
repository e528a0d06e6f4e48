/*
 * Scans one barcode with the ZXing mobile scanner after asking for the camera permission, and
 * returns the scanned text or nothing. TryScan requests the permission, inflates an overlay layout
 * chosen by the CameraScanOverlay value, wires its cancel and flash buttons to the scanner, then
 * registers a ZxingActivityLifeCycleHandler on the Application. It awaits the scan and then waits
 * for that handler to report that the scanner activity has stopped or been destroyed, and only
 * then unregisters it and returns. A denied permission, a missing inflater, a null scan result or
 * a scan exception all end as an empty result.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Runtime;
using Android.Views;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Shared.CameraScanner;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;
using ZXing.Mobile;
using Permission = Android.Content.PM.Permission;

namespace ElbeRix.Flow.Client.Android.NG.Shared.CameraServices
{
    public class CameraScannerService : ICameraScannerService
    {
        private readonly IExceptionCaughtLogger _exceptionCaughtLogger;
        private readonly Application _application;
        private readonly PermissionHandler _permissionHandler;
        private readonly Presenter.Shared.ICameraScannerServiceStrings _cameraStrings;
        /// <summary>
        /// The scanner needs only the camera permission, unlike the photo path in CameraService,
        /// which also needs storage permissions.
        /// </summary>
        private readonly IEnumerable<string> _requiredPerms = new List<string> { global::Android.Manifest.Permission.Camera };
        
        public CameraScannerService(IExceptionCaughtLogger exceptionCaughtLogger, 
            Application application,
            Presenter.Shared.ICameraScannerServiceStrings cameraStrings,
            PermissionHandler permissionHandler)
        {
            _application = application;
            // Runs in the constructor so ZXing is set up with the application before TryScan
            // creates any scanner.
            MobileBarcodeScanner.Initialize(application);
            
            _exceptionCaughtLogger = exceptionCaughtLogger;
            _cameraStrings = cameraStrings;
            _permissionHandler = permissionHandler;
        }

        /// <summary>
        /// True when the device declares any camera, front or back; a null PackageManager counts as
        /// no camera.
        /// </summary>
        public bool IsCameraScannerAvailable()
        {
            var context = Application.Context;
            return context.PackageManager?.HasSystemFeature(global::Android.Content.PM.PackageManager.FeatureCameraAny) ?? false;
        }
        
        public async Task<IMaybe<string>> TryScan(CameraScanOverlay overlay)
        {
            var result = await _permissionHandler.RequestPermissionAsync(_requiredPerms);
            // Only an explicit Denied stops the scan; any other permission result goes on to open
            // the scanner.
            if (result == Permission.Denied)
            {
                return Actually.No<string>();
            }
            
            var inflater = _application.ApplicationContext?.GetSystemService("layout_inflater") as LayoutInflater;
            // Without an inflater no overlay can be built, so the scan is abandoned before the
            // camera opens.
            if (inflater == null)
            {
                return new None<string>();
            }

            // QrCode maps to the progress overlay and Regular to the flash overlay; an unmapped
            // enum value throws instead of scanning without an overlay.
            var viewId = overlay switch
            {
                CameraScanOverlay.QrCode => global::ElbeRix.Flow.Client.Android.NG.Resource.Layout.ProgressQrOverlay,
                CameraScanOverlay.Regular => global::ElbeRix.Flow.Client.Android.NG.Resource.Layout.EnableFlashQrOverlay,
                _ => throw new ProgrammerSanityException("Missing implementing type of view"),
            };
            
            MobileBarcodeScanner scanner = new MobileBarcodeScanner();
            scanner.UseCustomOverlay = true;
            scanner.CustomOverlay = inflater.Inflate(viewId, null);
            
            // DoById does nothing when the layout has no such button, so an overlay may leave out
            // the cancel or flash button.
            scanner.CustomOverlay.DoById<global::Android.Widget.TextView>(global::ElbeRix.Flow.Client.Android.NG.Resource.Id.cancel_button, cancelButton =>
            {
                cancelButton.Text = _cameraStrings.Cancel;
                cancelButton.SetOnClickListener(new ActionClickListener(() => scanner.Cancel()));
            });
            
            scanner.CustomOverlay.DoById<global::Android.Widget.TextView>(global::ElbeRix.Flow.Client.Android.NG.Resource.Id.flash_button, flashButton =>
            {
                flashButton.Text = _cameraStrings.FlashLight;
                flashButton.SetOnClickListener(new ActionClickListener(() => scanner.ToggleTorch()));
            });

            // Scan can return before the ZXing activity has left the screen; this source is
            // completed by the lifecycle handler once that activity stops or is destroyed.
            var waitForActivityToComplete = new TaskCompletionSource();
            
            var handler = new ZxingActivityLifeCycleHandler(waitForActivityToComplete);
            _application.RegisterActivityLifecycleCallbacks(handler);

            var result2 = await StartScan(scanner);
            // Returning only after the scanner screen has gone keeps the caller from acting while
            // it is still on top, and the handler is unregistered only after it has fired.
            await waitForActivityToComplete.Task;
            _application.UnregisterActivityLifecycleCallbacks(handler);
            
            return result2;
        }

        /// <summary>
        /// A null scan result or null text becomes an empty result; any exception from the scan is
        /// logged and also becomes an empty result, so TryScan does not see scan errors.
        /// </summary>
        private async Task<IMaybe<string>> StartScan(IMobileBarcodeScanner scanner)
        {
            try
            {
                return Actually.IfNotNull((await scanner.Scan())?.Text);
            }
            catch (Exception e)
            {
                _exceptionCaughtLogger.Caught(e);      

                return Actually.No<string>();
            }
        }
    }

    internal static class ViewEx
    {
        public static void DoById<TViewType>(this View view, int resourceId, Action<TViewType> viewAction) where TViewType : View
        {
            // The wrapper of the found view is disposed when the action returns, so the action
            // must not keep the view for later use.
            using var viewNullable = view.FindViewById<TViewType>(resourceId);
            if (viewNullable != null)
            {
                viewAction(viewNullable);
            }
        }
    }
}
