/*
 * Turns a stream of keystrokes into scanned values by capturing the characters between a start
 * marker and an end marker. Each key is timestamped from the injected clock, and a gap longer than
 * the allowed period discards any partial capture. Only fast input, as from a wedge scanner, can
 * complete a value. Text outside markers is ignored.
 */
using ElbeRix.Framework.Util;
using System;
using System.Text;

namespace ElbeRix.Flow.Client.Presenter.Execution.Scanning
{
    /// <inheritdoc />
    public class TimerPrefixSuffixWedgeScannerListener : IWedgeScannerListener
    {
        private readonly StringBuilder _builder = new StringBuilder();
        private readonly Func<DateTime> _clock;
        private readonly double _maxKeyPeriodInSeconds;
        private readonly char _startFix;
        private readonly char _endFix;
        private bool _inBarcode;
        /// <summary>
        /// MinValue makes the first key's gap exceed any ordinary period, so it begins from a reset
        /// state.
        /// </summary>
        private DateTime _timeSinceLastChar = DateTime.MinValue;

        /// <summary>
        /// One character marks both the start and the end of a scan.
        /// </summary>
        public TimerPrefixSuffixWedgeScannerListener(Func<DateTime> clock, double maxKeyPeriodInSeconds, char fix)
            : this(clock, maxKeyPeriodInSeconds, fix, fix)
        {
        }

        public TimerPrefixSuffixWedgeScannerListener(Func<DateTime> clock, double maxKeyPeriodInSeconds, char startFix, char endFix)
        {
            _clock = clock;
            _maxKeyPeriodInSeconds = maxKeyPeriodInSeconds;
            _endFix = endFix;
            _startFix = startFix;
        }

        /// <inheritdoc />
        public IMaybe<ScannedValue> ReceiveKeyEvent(char c)
        {
            var now = _clock();
            // With a 0.05 s limit, keys typed 0.1 s apart reset before every key, so slow typing
            // never completes a scan.
            if (now.Subtract(_timeSinceLastChar).TotalSeconds > _maxKeyPeriodInSeconds)
                Reset();

            _timeSinceLastChar = now;
            if (_inBarcode)
            {
                // The end marker is checked before the start marker, so when both are the same
                // character it closes the scan.
                if (c == _endFix)
                {
                    var id = _builder.ToString();
                    _builder.Clear();
                    _inBarcode = false;
                    return new ScannedValue(id).ToSome();
                }

                // A second start marker drops the partial capture and begins again.
                if (c == _startFix)
                {
                    _builder.Clear();
                    _inBarcode = true;
                    return Actually.No<ScannedValue>();
                }

                _builder.Append(c);
            }
            else
            {
                if (c == _startFix)
                {
                    _builder.Clear();
                    _inBarcode = true;
                }
            }

            return Actually.No<ScannedValue>();
        }

        /// <inheritdoc />
        public void Reset()
        {
            _inBarcode = false;
            _builder.Clear();
        }
    }
}
