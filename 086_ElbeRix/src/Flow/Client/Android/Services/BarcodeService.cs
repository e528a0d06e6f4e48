/*
 * Turns key events and clipboard pastes from a barcode scanner into strings and passes each to the
 * callback. Typed scans are framed by ';': the first ';' key-up starts collecting, characters are
 * added, and the next ';' key-up delivers what was collected. A Ctrl+V paste delivers the second
 * ';'-separated part of the clipboard. With listenToEnter, characters typed outside a frame are
 * collected until an Enter key-up. ReceiveFromExternalScanner delivers its data directly and drops
 * any frame in progress.
 */
using System;
using System.Text;
using Android.Content;
using Android.Views;

namespace ElbeRix.Flow.Client.Android.Services
{
    public class BarcodeService
    {
        private readonly ClipboardManager clipboard;
        private string barcode;
        private StringBuilder barcodeBuilder;
        private bool InBarcode { get; set; }
        private readonly Action<string> callback;
        
        public BarcodeService(Context context, Action<string> callback)
        {
            // The clipboard is emptied so that old content is not read as a scan.
            clipboard = (ClipboardManager)context.GetSystemService(Context.ClipboardService);
            clipboard.Text = string.Empty;
            this.callback = callback;
            barcodeBuilder = new StringBuilder();
        }

        public void ResetListener()
        {
            clipboard.Text = string.Empty;
        }

        public void ReceiveFromExternalScanner(string data)
        {
            InBarcode = false;
            barcodeBuilder.Clear();

            OnBarcodeScanned(data);
        }

        public void Listen(Keycode keyCode, KeyEvent e, bool listenToEnter = false)
        {
            // GetUnicodeChar gives 0 for keys with no character, such as modifiers; these are
            // never added to the buffer.
            var pressedChar = (char)e.GetUnicodeChar(e.MetaState);
            // Tab is dropped before any other handling.
            if (pressedChar == '\t') return;

            if (e.Action == KeyEventActions.Up &&
                keyCode == Keycode.V &&
                e.HasModifiers(MetaKeyStates.CtrlOn) &&
                !string.IsNullOrWhiteSpace(clipboard.Text))
            {
                var pastedText = clipboard.Text;
                var pastedParts = pastedText.Split(';');
                // For example, "A;12345;B" delivers "12345"; text with no ';' is ignored.
                if (pastedParts.Length > 1)
                {
                    barcode = pastedParts[1];
                    SetPastedScanValue();
                }
            }

            if (e.Action == KeyEventActions.Up && pressedChar == ';')
            {
                SetSingeScannedKeyValue();
            }
            else if (InBarcode && pressedChar != 0)
            {
                barcodeBuilder.Append(pressedChar);
            }
            else if (!InBarcode && listenToEnter)
            {
                if (e.Action == KeyEventActions.Up && keyCode == Keycode.Enter)
                {
                    // Delivers even when the buffer is empty, for example when Enter is pressed on
                    // its own.
                    barcode = string.Empty;
                    OnBarcodeScanned(barcodeBuilder.ToString());
                    barcodeBuilder.Clear();
                }
                else if (pressedChar != 0)
                {
                    barcodeBuilder.Append(pressedChar);
                }
            }
        }

        private void SetPastedScanValue()
        {
            InBarcode = false;
            // Clearing the clipboard stops the same paste from being delivered twice.
            clipboard.Text = string.Empty;

            OnBarcodeScanned(barcode);

            //reset value
            barcode = string.Empty;
        }

        private void SetSingeScannedKeyValue()
        {
            //if we were already in a barode, finished
            if (InBarcode)
            {
                InBarcode = false;
                barcode = string.Empty;
                OnBarcodeScanned(barcodeBuilder.ToString());
                barcodeBuilder.Clear();
            }
            else
            {
                // A new builder drops anything collected before the opening ';'.
                barcodeBuilder = new StringBuilder();
                InBarcode = true;
            }
        }

        private void OnBarcodeScanned(string scannedBarcode)
        {
            callback(scannedBarcode);
        }
    }
}
