/*
 * Checks NFC reader availability and tries a read, with an optional user message and an optional
 * result.
 */
using System.Threading.Tasks;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared.NFCReader
{
    public interface INfcReaderService
    {
        bool IsNfcReaderAvailable();
        Task<IMaybe<string>> TryRead(IMaybe<string> userInfoMessage);
    }
}
