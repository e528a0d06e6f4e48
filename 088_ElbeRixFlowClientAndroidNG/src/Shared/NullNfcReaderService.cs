/*
 * An INfcReaderService that always reports no reader; TryRead completes immediately with no value
 * and ignores its message argument.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Shared.NFCReader;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Shared
{
    public class NullNfcReaderService : INfcReaderService
    {
        public bool IsNfcReaderAvailable()
        {
            return false;
        }

        public Task<IMaybe<string>> TryRead(IMaybe<string> userInfoMessage)
        {
            return Task.FromResult(Actually.No<string>());
        }
    }
}
