/*
 * Receives the server details first and the QR bitmap later; TBitmap is contravariant.
 */
namespace ElbeRix.Flow.Client.Presenter.EnvironmentInfo
{
    public interface IEnvironmentInfoView<in TBitmap>
    {
        void Initialize(string serverName, string serverVersion, string serverUrl);
        void Started(TBitmap qrCode);
    }
}
