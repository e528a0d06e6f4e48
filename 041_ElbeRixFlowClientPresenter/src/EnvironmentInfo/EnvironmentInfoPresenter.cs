/*
 * Fills an environment-info page with server details. OnInitialize posts the server name, version
 * and URL to the view. OnStarted then builds a QR code of the server URL asynchronously and posts
 * the bitmap. The TBitmap parameter leaves the image type to the generator and the view.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.EnvironmentInfo
{
    public class EnvironmentInfoPresenter<TBitmap> : PagePresenter<IEnvironmentInfoView<TBitmap>>,
        IEnvironmentInfoPresenter<TBitmap>
    {
        private readonly IEnvironmentInfoQuerist _querist;
        private readonly IQrCodeGenerator<TBitmap> _qrCodeGenerator;

        public EnvironmentInfoPresenter(
            IEnvironmentInfoQuerist querist,
            IQrCodeGenerator<TBitmap> qrCodeGenerator)
        {
            _querist = querist;
            _qrCodeGenerator = qrCodeGenerator;

            OnInitialize = new ActionStartableCommand(Initialize);
            OnStarted = new UICommand(Started);
        }

        public IStartableCommand OnInitialize { get; }
        public IUICommand OnStarted { get; }

        private void Initialize() =>
            View.Post(
                view => view.Initialize(
                    _querist.ServerName(),
                    _querist.ServerVersion(),
                    _querist.ServerUrl()));

        private async Task Started()
        {
            // ServerUrl is queried again here rather than reused from Initialize, so the code
            // holds the URL as it is when the page starts.
            var qrCode = await _qrCodeGenerator.Generate(_querist.ServerUrl());
            View.Post(view => view.Started(qrCode));
        }
    }
}
