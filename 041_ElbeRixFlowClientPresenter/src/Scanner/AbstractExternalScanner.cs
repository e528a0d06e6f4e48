/*
 * Base for external scanners. It keeps the registered receivers and delivers each scanned string
 * to them on the UI thread. Registration gives each receiver a fresh token, and unregistration
 * removes every entry carrying that token. Receivers are held through weak references, so a
 * collected receiver is simply skipped at delivery. Delivery walks the receivers newest-first and
 * stops at the first one that reports Handled.
 */
using ScanResult = ElbeRix.Flow.Client.Presenter.Scanner.ScanReceiverResult;
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Scanner
{
    public abstract class AbstractExternalScanner : IExternalScanner
    {
        private readonly IUIThreadRunner _runner;
        /// <summary>
        /// Entries leave this list only through UnregisterScannerReceiver, even after their weakly
        /// held receiver has been collected.
        /// </summary>
        private readonly List<ReceiverReference> _receivers = new List<ReceiverReference>();

        protected AbstractExternalScanner(IUIThreadRunner runner)
        {
            _runner = runner;
        }

        public abstract bool HasSettings { get; }
        public abstract void EditSettings(object context);
        public abstract void EnableScanner();
        public abstract void DisableScanner();
        public virtual void ReloadProfile() { }
        public abstract ScannerSettingsUpdateResult SetSettings(ScannerPreferences preferences);

        public void RegisterScannerReceiver(IExternalScannerReceiver receiver)
        {
            var token = ScannerToken.NewToken();
            _receivers.Add(new ReceiverReference(token, receiver));
            // The receiver must keep this token, because unregistration finds its entry by token
            // equality and not by object identity.
            receiver.ReceiverToken = token;
        }

        public void UnregisterScannerReceiver(IExternalScannerReceiver receiver)
        {
            _receivers.RemoveAll(r => r.Token.Equals(receiver.ReceiverToken));
        }

        public void OnScanned(string value)
        {
            // Delivery is queued on the UI-thread runner, so receivers run there and not on the
            // thread that reported the scan.
            _runner.Run(() => InvokeScanned(value));
        }

        private void InvokeScanned(string value)
        {
            // Reverse puts the latest registration first, and Where is evaluated lazily, so
            // receivers are asked one at a time. The first Handled ends the loop via return. For
            // example, with A registered before B, if B handles the value then A is never called.
            foreach (var reference in _receivers.Reverse<ReceiverReference>()
                .Where(reference => reference.Receiver.TryGetTarget(out var receiver) &&
                    receiver.OnScanReceived(value) == ScanResult.Handled))
            {
                return;
            }
        }

        private class ReceiverReference
        {
            public ReceiverReference(ScannerToken token, IExternalScannerReceiver receiver)
            {
                Token = token;
                Receiver = new WeakReference<IExternalScannerReceiver>(receiver);
            }

            public ScannerToken Token { get; }
            public WeakReference<IExternalScannerReceiver> Receiver { get; }
        }
    }
}
