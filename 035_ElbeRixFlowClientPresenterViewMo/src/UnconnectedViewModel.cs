/*
 * Backs the screen shown before a server is chosen. The constructor enrols with the presenter and
 * starts its initialize operation, and the presenter then fills the history list and the prefilled
 * address through Initialize. Connecting starts the presenter's connect operation either with the
 * text in ServerAddressOrPin or, from a history entry, with that entry's address. Busy state goes
 * to the base load mask, and the presenter's request to move to login is raised again as
 * TransitionedToLoginView.
 */
using ElbeRix.Flow.Client.Presenter.Scanner;
using ElbeRix.Flow.Client.Presenter.Unconnected;
using ElbeRix.Flow.Client.Presenter.ViewModels.Unconnected;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace ElbeRix.Flow.Client.Presenter.ViewModels
{
    public class UnconnectedViewModel
        : ViewModel, 
          IUnconnectedView,
          IView,
          IExternalScannerReceiver
    {
        private readonly IUnconnectedViewPresenter _presenter;
        private readonly Cmd _connectCmd;

        public UnconnectedViewModel(IUnconnectedViewPresenter presenter)
        {
            _presenter = presenter;
            _presenter.Enrol(this);
            _presenter.OnInitialize.Start();
            // The lambda reads ServerAddressOrPin when the command runs, not when it is built, so
            // later edits made by the view are used.
            _connectCmd = new Cmd(() => presenter.OnConnect.Start(ServerAddressOrPin));
        }

        public event EventHandler TransitionedToLoginView;

        public IReadOnlyList<HistoricalFlowServerViewModel> PreviousServers { get; private set; }

        public ICommand ConnectCommand => _connectCmd;

        /// <summary>
        /// False before Initialize, while the list is still null, and also when the history is
        /// empty.
        /// </summary>
        public bool HasPreviousServers => PreviousServers?.Count > 0;

        public string ServerAddressOrPin { get; set; }

        ScannerToken IExternalScannerReceiver.ReceiverToken
        {
            get; set;
        }

        void IUnconnectedView.AddressScanCompleted(string address)
        {
            
        }

        public void UpdateBusyness(bool busy)
        {
            SetLoadMaskBusyness(busy);
        }

        void IUnconnectedView.Initialize(bool isCameraScannerAvailable, bool isNfcReaderAvailable, IReadOnlyList<HistoricalFlowServerConnection> history, IExternalScanner externalScanner, IMaybe<string> serverAddress)
        {
            var serverCommandModels = history.Select(server => new HistoricalFlowServerViewModel(server, Connect));
            PreviousServers = serverCommandModels.ToList();
            ServerAddressOrPin = serverAddress.Otherwise(() => string.Empty);
        }

        private void Connect(HistoricalFlowServerConnection hist)
        {
            _presenter.OnConnect.Start((string)hist.Address);
        }

        ScanReceiverResult IExternalScannerReceiver.OnScanReceived(string value)
        {
            return ScanReceiverResult.Ignore;
        }

        void IView.TransitionToLoginView()
        {
            TransitionedToLoginView?.Invoke(this, EventArgs.Empty);
        }
    }
}
