using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls
{
    /// <summary>
    /// An input control that has options to read out scanned codes from the our camera or from NFC tags
    /// </summary>
    public interface IExternalInputControlPresenter
    {
        /// <summary>
        /// Each command starts one scanner, the camera or the NFC reader; the scanned code is then
        /// read into the control.
        /// </summary>
        IUICommand OnRequestCameraScanner { get; }
        IUICommand OnRequestNfcReader { get; }
    }
}
