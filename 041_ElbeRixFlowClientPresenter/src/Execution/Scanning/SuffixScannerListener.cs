/*
 * Extracts barcodes that end with a suffix character and whose keys arrive fast enough to come
 * from a scanner. Each key is timestamped with the injected clock, and a gap longer than the
 * maximum key period discards the buffer.
 */
using ElbeRix.Framework.Util;
using System;
using System.Text;

namespace ElbeRix.Flow.Client.Presenter.Execution.Scanning
{
    public class SuffixScannerListener : IWedgeScannerListener
    {
        private readonly StringBuilder _builder = new StringBuilder();

        private DateTime _timeSinceLastChar = DateTime.MinValue;

        private readonly Func<DateTime> _clock;

        private readonly double _maxKeyPeriodInSeconds;

        private readonly char _suffix;

        public SuffixScannerListener(Func<DateTime> clock, double maxKeyPeriodInSeconds, char suffix)
        {
            _clock = clock;
            _maxKeyPeriodInSeconds = maxKeyPeriodInSeconds;
            _suffix = suffix;
        }

        public IMaybe<ScannedValue> ReceiveKeyEvent(char c)
        {
            DateTime dateTime = _clock();
            // With a period of 0.05, a key arriving 0.2 seconds after the previous one starts a
            // new buffer; a very first key is measured against DateTime.MinValue.
            if (dateTime.Subtract(_timeSinceLastChar).TotalSeconds > _maxKeyPeriodInSeconds)
            {
                _builder.Clear();
            }

            _timeSinceLastChar = dateTime;
            if (c == _suffix)
            {
                // A suffix arriving with an empty buffer is swallowed and yields nothing.
                if (_builder.Length > 0)
                {
                    string value = _builder.ToString();
                    _builder.Clear();
                    return new ScannedValue(value).ToSome();
                }
            }
            else
            {
                _builder.Append(c);
            }

            return Actually.No<ScannedValue>();
        }

        public void Reset()
        {
            _builder.Clear();
        }
    }
}
