/*
 * Extracts barcodes framed by the same character on both sides. The first fix character opens a
 * barcode, the following characters are buffered, and the next fix character closes it and returns
 * the buffered text.
 */
using ElbeRix.Framework.Util;
using System.Text;

namespace ElbeRix.Flow.Client.Presenter.Execution.Scanning
{
    public class PrefixSuffixWedgeScannerListener : IWedgeScannerListener
    {
        private readonly StringBuilder _builder = new StringBuilder();

        private readonly char _fix;

        private bool _inBarcode;

        public PrefixSuffixWedgeScannerListener(char fix)
        {
            _fix = fix;
        }

        public IMaybe<ScannedValue> ReceiveKeyEvent(char c)
        {
            if (_inBarcode)
            {
                // For fix '#', the keys #, A, B, # yield "AB", and two fixes in a row yield an
                // empty value; keys outside a barcode are ignored.
                if (c == _fix)
                {
                    string value = _builder.ToString();
                    _builder.Clear();
                    _inBarcode = false;
                    return new ScannedValue(value).ToSome<ScannedValue>();
                }

                _builder.Append(c);
            }
            else if (c == _fix)
            {
                _inBarcode = true;
            }

            return Actually.No<ScannedValue>();
        }

        public void Reset()
        {
            _inBarcode = false;
            _builder.Clear();
        }
    }
}
