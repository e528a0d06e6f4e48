/*
 * Page presenter for the unconnected view, exposing commands to connect using a string,
 * initialize, and request the QR scanner or NFC reader.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Unconnected
{
    public interface IUnconnectedViewPresenter : IPagePresenter<IUnconnectedView>
    {
        ActionStartableCommand<string> OnConnect { get; }
        IStartableCommand OnInitialize { get; }
        IUICommand OnRequestServerAddressQrScanner { get; }
        IUICommand OnRequestNfcReader { get; }
    }
}
