/*
 * Combines several wedge scanner listeners: each key event goes to them in array order, and the
 * first value any of them yields is returned.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Scanning
{
    public class CompositeWedgeScannerListener : IWedgeScannerListener
    {
        private readonly IWedgeScannerListener[] _listeners;

        public CompositeWedgeScannerListener(params IWedgeScannerListener[] listeners)
        {
            _listeners = listeners;
        }

        public IMaybe<ScannedValue> ReceiveKeyEvent(char c)
        {
            IMaybe<ScannedValue> maybe = _listeners.Choose((IWedgeScannerListener listener) => listener.ReceiveKeyEvent(c)).FirstOrNone();
            if (maybe.IsSome())
            {
                // Resetting every listener, including the one that produced the value, drops
                // partial buffers so they cannot leak into the next barcode.
                Reset();
            }

            return maybe;
        }

        public void Reset()
        {
            _listeners.ForEach(delegate (IWedgeScannerListener listener)
            {
                listener.Reset();
            });
        }
    }
}
