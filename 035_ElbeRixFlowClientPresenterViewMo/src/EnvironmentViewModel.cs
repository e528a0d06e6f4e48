/*
 * A view model for environment information. It registers with its presenter and starts
 * initialization. The presenter's Initialize callback sets the server name, version and URL, then
 * starts the OnStarted step under a load mask. That step ends in Started, which supplies the QR
 * code bitmap. The QR code begins as empty.
 */
using ElbeRix.Flow.Client.Presenter.EnvironmentInfo;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.ViewModels
{
    public class EnvironmentViewModel<TBitmap> : ViewModel, IEnvironmentInfoView<TBitmap> where TBitmap : class
    {
        private readonly IEnvironmentInfoPresenter<TBitmap> _presenter;
        private IMaybe<TBitmap> _qrCode;

        public IEnvironmentStrings Strings { get; }
        public string ServerName { get; private set; }
        public string ServerVersion { get; private set; }
        public string ServerUrl { get; private set; }
        public IMaybe<TBitmap> QrCode
        {
            get => _qrCode;
            // QrCode is the only property here that raises PropertyChanged. The server fields are
            // assigned before OnStarted begins.
            set { _qrCode = value; RaisePropertyChanged(nameof(QrCode)); }
        }

        public EnvironmentViewModel(IEnvironmentInfoPresenter<TBitmap> presenter, IEnvironmentStrings strings)
        {
            // The QR code starts empty, so bindings see no value until Started supplies one.
            _qrCode = Actually.No<TBitmap>();
            Strings = strings;
            _presenter = presenter;
            _presenter.Enrol(this);
            _presenter.OnInitialize.Start();
        }

        void IEnvironmentInfoView<TBitmap>.Initialize(string serverName, string serverVersion, string serverUrl)
        {
            ServerName = serverName;
            ServerVersion = serverVersion;
            ServerUrl = serverUrl;

            // This second step starts only after the server details are stored, and it runs inside
            // the load mask.
            _presenter.OnStarted.InLoadMask(this).Start();
        }

        void IEnvironmentInfoView<TBitmap>.Started(TBitmap qrCode)
        {
            QrCode = qrCode.ToMaybe();
        }
    }
}
