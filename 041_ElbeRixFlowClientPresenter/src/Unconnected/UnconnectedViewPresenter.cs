/*
 * Drives the screen shown before any server connection exists. It initializes the view with
 * scanner availability, connection history and the configured server URL, and lets the user scan
 * or read an address. A typed address, a PIN or a deep link is turned into a connection attempt. A
 * successful connect moves the view to login and records the server in history; a failure shows a
 * dialog or requests credentials and retries. Busy state is tracked here and mirrored to the view.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Cloud;
using ElbeRix.Flow.Client.Presenter.DeepLink;
using ElbeRix.Flow.Client.Presenter.Login;
using ElbeRix.Flow.Client.Presenter.Scanner;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.CameraScanner;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Flow.Client.Presenter.Shared.NFCReader;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Unconnected
{
    public class UnconnectedViewPresenter
        : PagePresenter<IUnconnectedView>
            , IUnconnectedViewPresenter
            , IDeepLinkReceiver
    {
        private readonly IAppSource _appSource;
        private readonly IFlowCloudService _cloudService;
        private readonly ICameraScannerService _scannerService;
        private readonly IUnconnectedViewStrings _strings;
        private readonly IFlowServerConnectionHistory _history;
        private readonly IExternalScanner _externalScanner;
        private readonly IDeepLinkService _deepLinkService;
        private readonly INfcReaderService _nfcReaderService;
        private readonly IRequestCredentialService _requestCredentialService;
        private readonly IDialogViewer _dialogViewer;
        private readonly IUserIdMemory _userIdMemory;
        private readonly IAppConfigurationService _appConfigurationService;

        /// <summary>
        /// Mirrors the busy indicator last posted to the view; only UpdateBusyness changes it, so
        /// redundant posts are skipped.
        /// </summary>
        private bool _busy;

        /** Behavior */

        public UnconnectedViewPresenter(
            IAppSource appSource,
            IFlowCloudService cloudService,
            ICameraScannerService scannerService,
            IUnconnectedViewStrings strings,
            IFlowServerConnectionHistory history,
            IExternalScanner externalScanner,
            IDeepLinkService deepLinkService,
            INfcReaderService nfcReaderService,
            IRequestCredentialService requestCredentialService,
            IDialogViewer dialogViewer,
            IUserIdMemory userIdMemory,
            IAppConfigurationService appConfigurationService
        )
        {
            _appSource = appSource;
            _cloudService = cloudService;
            _scannerService = scannerService;
            _strings = strings;
            _history = history;
            _externalScanner = externalScanner;
            _deepLinkService = deepLinkService;
            _nfcReaderService = nfcReaderService;
            _requestCredentialService = requestCredentialService;
            _dialogViewer = dialogViewer;
            _userIdMemory = userIdMemory;
            _appConfigurationService = appConfigurationService;

            // OnInitialize and OnConnect run their work through ActionStartableCommand, while the
            // scanner and NFC requests are UICommands over async methods.
            OnInitialize = new ActionStartableCommand(Initialize);
            OnRequestServerAddressQrScanner = new UICommand(RequestServerAddressQrScanner);
            OnConnect = new ActionStartableCommand<string>(Connect);
            OnRequestNfcReader = new UICommand(RequestNfcReader);
        }

        /** Commands */

        public IStartableCommand OnInitialize { get; }
        public IUICommand OnRequestServerAddressQrScanner { get; }
        public ActionStartableCommand<string> OnConnect { get; }
        public IUICommand OnRequestNfcReader { get; }

        /** Request Resolution */

        private void Initialize()
        {
            var canUseCamera = _scannerService.IsCameraScannerAvailable();
            var canUseNfc = _nfcReaderService.IsNfcReaderAvailable();

            View.Post(
                view => view.Initialize(
                    isCameraScannerAvailable: canUseCamera,
                    isNfcReaderAvailable: canUseNfc,
                    history: _history.GetHistoricalFlowServerConnections().ToList(),
                    externalScanner: _externalScanner,
                    serverAddress: _appConfigurationService.GetServerUrl()
                )
            );


            // Posted after the initial view setup so the busy indicator shows the current flag
            // from the start.
            View.Post(view => view.UpdateBusyness(_busy));

            // Registers this presenter for server deep links; matching events arrive in Receive.
            _deepLinkService.Receive(this, DeepLinkType.AppLinkConnectServer);
        }

        /// <summary>
        /// Skips posting when the value is unchanged, for example a second UpdateBusyness(true)
        /// while already busy.
        /// </summary>
        private void UpdateBusyness(bool status)
        {
            if (_busy == status)
            {
                return;
            }

            _busy = status;
            View.Post(v => v.UpdateBusyness(_busy));
        }

        /// <summary>
        /// The finally clears the flag even when the task throws. Calls nest when Connect leads to
        /// CheckPin and TryConnect, and each level sets the flag on entry and clears it in its own
        /// finally.
        /// </summary>
        private async Task WhileBusy(Func<Task> task)
        {
            try
            {
                UpdateBusyness(true);
                await task.Invoke();
            }
            finally
            {
                UpdateBusyness(false);
            }
        }

        private async Task RequestServerAddressQrScanner()
        {
            if (!_scannerService.IsCameraScannerAvailable()) return;

            var scanned = await _scannerService.TryScan(CameraScanOverlay.QrCode);

            ReceiveScannerResult(scanned);
        }

        /// <summary>
        /// Shared by the QR scanner and the NFC reader: an empty result is ignored, and a value is
        /// posted to the view as a scanned address without being validated here.
        /// </summary>
        private void ReceiveScannerResult(IMaybe<string> scanned)
        {
            scanned.IfSome(
                scan => View.Post(
                    view => view.AddressScanCompleted(scan)
                )
            );
        }

        /// <summary>
        /// Returns void so it fits Action&lt;string&gt; for OnConnect and for the deep-link
        /// callback, which means callers cannot await it.
        /// </summary>
        private async void Connect(string address)
        {
            await WhileBusy(
                async () =>
                {
                    var normalized = address.Trim();
                    // Input made only of digits once spaces are dropped counts as a PIN: for
                    // example, "12 34" passes the test as "1234", and CheckPin still receives "12
                    // 34". Empty or all-space input also takes this branch, because All is true
                    // for an empty sequence.
                    if (normalized.Replace(" ", "").All(char.IsDigit))
                    {
                        await CheckPin(normalized);
                    }
                    else if (!FlowServerAddress.IsValid(normalized))
                    {
                        // Input that is neither a PIN nor accepted by FlowServerAddress.IsValid
                        // only shows the invalid-address message, with no details and no command.
                        _dialogViewer.ShowMessageDialog(
                            _strings.InvalidAddress,
                            Actually.No<string>(),
                            Actually.No<IStartableCommand>()
                        );
                    }
                    else
                    {
                        await TryConnect(new FlowServerAddress(normalized));
                    }
                }
            );
        }

        private async Task CheckPin(string pin)
        {
            await WhileBusy(
                async () =>
                {
                    // The cloud service resolves the PIN to an address. Match connects on success,
                    // while an error shows its message and returns a completed task, so both
                    // branches yield a Task to await.
                    await (await _cloudService.GetAddressByPin(pin))
                        .Match(
                            TryConnect,
                            error =>
                            {
                                _dialogViewer.ShowMessageDialog(
                                    error.Message,
                                    Actually.No<string>(),
                                    Actually.No<IStartableCommand>()
                                );
                                return Task.CompletedTask;
                            }
                        );
                }
            );
        }

        private async Task TryConnect(FlowServerAddress address)
        {
            await WhileBusy(
                async () =>
                {
                    var connect = await _appSource.Connect(address);

                    connect.Switch(
                        () =>
                        {
                            // The history entry takes the server name the app source reports after
                            // connecting, and it is written only on success.
                            View.Post(view => view.TransitionToLoginView());
                            _history.RegisterFlowServerConnection(
                                new HistoricalFlowServerConnection(
                                    address: address,
                                    serverName: _appSource.CurrentServerName()
                                )
                            );
                        },
                        failure => HandleFailure(failure, address)
                    );
                }
            );
        }

        private async Task RequestNfcReader()
        {
            if (!_nfcReaderService.IsNfcReaderAvailable()) return;

            var scanned = await _nfcReaderService.TryRead(Actually.Yes(_strings.ServerNfcInfoMessage));

            ReceiveScannerResult(scanned);
        }

        /// <summary>
        /// Handles the four Failure cases in order: an error message becomes a dialog, with details
        /// only when they are non-empty; the second and third cases are ignored; a challenge
        /// requests credentials of the given authentication type and then retries TryConnect with
        /// the same address.
        /// </summary>
        private void HandleFailure(Failure failure, FlowServerAddress address)
        {
            failure.Switch(
                errorMessage => _dialogViewer.ShowMessageDialog(
                    errorMessage.Message,
                    errorMessage.Details.ToMaybeIfNotEmpty(),
                    Actually.No<IStartableCommand>()
                ),
                _ => { },
                _ => { },
                challenge => _requestCredentialService.RequestCredentials(
                    challenge.AuthenticationType,
                    (type, user) =>
                    {
                        // For Basic authentication a supplied user id is remembered before the
                        // retry; other types retry without storing anything.
                        if (type == HttpAuthenticationType.Basic && user.TryGetValue(out var userId))
                        {
                            _userIdMemory.Put(userId);
                        }

                        return TryConnect(address);
                    }
                )
            );
        }

        /// <summary>
        /// Handles only server-connect links. It asks the user with a yes/no dialog and connects to
        /// the link's server value on Yes. Handled is returned as soon as the dialog is shown,
        /// before any answer is given.
        /// </summary>
        public DeepLinkReceiverResult Receive(DeepLinkEvent deepLinkEvent)
        {
            if (deepLinkEvent.Type == DeepLinkType.AppLinkConnectServer)
            {
                // The link's server value goes through Connect, so it faces the same PIN and
                // address rules as typed input.
                string serverUrl = deepLinkEvent.Parameters["server"];
                _dialogViewer.ShowQuestionDialog(
                    "Awaiting user decision",
                    $"Do you want to try connect to: {serverUrl}",
                    true,
                    "Yes",
                    "No",
                    () => Connect(serverUrl),
                    () => { },
                    true
                );

                return DeepLinkReceiverResult.Handled;
            }

            return DeepLinkReceiverResult.NotHandled;
        }
    }
}
