/*
 * Callbacks for the start of signing, a finished signature and a cleared pad.
 */
namespace ElbeRix.Flow.Client.Android.MVP.Execution.Controls.Signature.Fullscreen.Pad
{
    public interface IOnSignedListener
    {
        void OnStartSigning();

        void OnSigned();

        void OnClear();
    }
}
