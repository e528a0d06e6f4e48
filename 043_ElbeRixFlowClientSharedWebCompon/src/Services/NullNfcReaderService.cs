using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Shared.NFCReader;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.SharedWebComponents.Services;

/// <summary>
/// Used where no NFC hardware is reachable, so every caller sees the reader as unavailable.
/// </summary>
public class NullNfcReaderService : INfcReaderService
{
    public bool IsNfcReaderAvailable()
    {
        // The current platform does not have an NFC reader.
        return false;
    }

    /// <summary>
    /// Completes at once with None; the message is never shown.
    /// </summary>
    public Task<IMaybe<string>> TryRead(IMaybe<string> userInfoMessage)
    {
        // Because there is not NFC reader any read action is no successful.
        return Task.FromResult(Actually.No<string>());
    }
}
