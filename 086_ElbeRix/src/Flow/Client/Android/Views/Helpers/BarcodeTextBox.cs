/*
 * Edit box that takes a scanned string, writes it into its text and raises BarcodeScanned so
 * listeners can react. OnBarcodeScanned(string) is the entry point. When IsNumeric is set, a
 * string that does not parse as a decimal clears the box instead, and no event is raised.
 */
using System.Text;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace ElbeRix.Flow.Client.Android.Views.Helpers
{
    public class BarcodeTextBox : EditText, IBarCodeHandler
    {

        private StringBuilder barcodeBuilder;
        public bool InBarcode = false;
        public char PreAndPostfixChar { get; set; }

        public BarcodeTextBox(Context context)
            : base(context)
        {
            PreAndPostfixChar = (char)59;
            ((Activity)context).Window.SetSoftInputMode(SoftInput.AdjustPan);
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            // A disabled box returns false without passing the touch to the base, so it cannot be
            // tapped into editing.
            return Enabled && base.OnTouchEvent(e);
        }

        public event BarcodeScannedEventHandler BarcodeScanned;

        /// <summary>
        /// Raises BarcodeScanned from SetValueAndMoveNext; the string overload of the same name is
        /// the separate entry point that decides whether to get here.
        /// </summary>
        protected virtual void OnBarcodeScanned(BarcodeScannedEventArgs e)
        {
            if (BarcodeScanned != null)
            {
                BarcodeScanned(this, e);
            }
        }

        public bool IsNumeric { get; set; }

        public decimal DecimalValue { get; set; }

        public void OnBarcodeScanned(string text)
        {
            // Example: "12.5" parses and is written and raised, while "12a" fails and only empties
            // the box. Parsing follows the current culture's decimal format.
            if (IsNumeric)
            {
                decimal decimalValue;
                var result = decimal.TryParse(text, out decimalValue);
                if (result)
                {
                    SetValueAndMoveNext(text);
                }
                else
                {
                    Text = string.Empty;
                }
            }
            else
            {
                SetValueAndMoveNext(text);
            }
        }



        private void SetValueAndMoveNext(string text)
        {
            // The text is set before the event fires, so handlers already see the new value in
            // Text.
            Text = text;
            OnBarcodeScanned(new BarcodeScannedEventArgs {Data = text});
        }
    }
}
