/*
 * Callbacks for a signature pad: signing started, signature finished, and pad cleared.
 */
using AndroidX.Fragment.App;

#nullable enable

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.Signature.Fullscreen.Pad
{
    public interface IOnSignedListener
    {
        void OnStartSigning();
        void OnSigned();
        void OnClear();
    }
}
