/*
 * Connects a Panasonic Toughpad barcode reader and re-raises each scan as a string event. Init
 * starts the Toughpad API with this object as its listener. When the API calls back
 * OnApiConnected, the first reader is enabled and this object subscribes to it, so OnRead forwards
 * scanned text through BarcodeScanned. Errors are shown through the resolved error service instead
 * of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cirrious.CrossCore;
using Android.OS;
using ElbeRix.Flow.Client.MvvmCross.Services.Interfaces;
using Java.Lang;
using Com.Panasonic.Toughpad.Android.Api;
using Com.Panasonic.Toughpad.Android.Api.Barcode;

namespace ElbeRix.Flow.Client.Android.ScannerSupport
{
    public class PanasonicScanner : Java.Lang.Object, IBarcodeListener, IToughpadApiListener
    {
        private IList<IBarcodeReader> readers;
        private IBarcodeReader reader;

        public void Init(global::Android.Content.Context context)
        {
            try
            {
                // The initialized check stops a repeated Init from initializing the API again; a
                // failure here passes false to ShowUserError, unlike the other handlers, which
                // pass true.
                if (!ToughpadApi.IsAlreadyInitialized)
                    ToughpadApi.Initialize(context, this);
            }
            catch (RuntimeException e)
            {
                Mvx.Resolve<IErrorService>().ShowUserError("Could not initialize Panasonic scanner: " + e.Message, false);
            }
        }

        public void Destroy()
        {
            try
            {
                if (ToughpadApi.IsAlreadyInitialized)
                    ToughpadApi.Destroy();
            }
            catch (RuntimeException e)
            {
                Mvx.Resolve<IErrorService>().ShowUserError("Destroy failed: " + e.Message, true);
            }
        }

        /// <summary>
        /// Both checks ignore case, so manufacturer "panasonic" with model "fz-g1" matches, while
        /// any model without the FZ prefix does not.
        /// </summary>
        public static bool IsPanasonicScannerDevice()
        {
            return
                string.Equals(Build.Manufacturer, "Panasonic", StringComparison.OrdinalIgnoreCase)
                && (Build.Model.StartsWith("FZ", StringComparison.OrdinalIgnoreCase));
        }

        #region IToughpadApiListener

        public void OnApiConnected(int p0)
        {
            try
            {
                readers = BarcodeReaderManager.BarcodeReaders;
                // First() throws on an empty reader list; the catch turns that into a user error
                // and leaves reader null, so OnApiDisconnected then skips Disable.
                reader = readers.First();
                reader.Enable(100);
                reader.AddBarcodeListener(this);
            }
            catch (System.Exception e)
            {
                Mvx.Resolve<IErrorService>().ShowUserError(e.Message, true);
            }
        }

        public void OnApiDisconnected()
        {
            try
            {
                if (reader != null)
                {
                    reader.Disable();
                }
            }
            catch (System.Exception e)
            {
                Mvx.Resolve<IErrorService>().ShowUserError(e.Message, true);
            }
        }
        #endregion

        #region IBarcodeListener

        public void OnRead(IBarcodeReader reader, BarcodeData barcodeData)
        {
            BarcodeData data = barcodeData;
            // Only the text of the scan is forwarded, and with no subscribers nothing is raised.
            BarcodeScanned?.Invoke(this, data.TextData);
        }

        #endregion

        public event EventHandler<string> BarcodeScanned;
    }
}
