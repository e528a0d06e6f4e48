/*
 * Saves a logo through a stream writer that the caller supplies, checks whether a logo exists, and
 * clears it.
 */
using System.IO;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Impl
{
    public interface ILogoStore
    {
        ValueTask SaveLogo(System.Func<Stream, ValueTask> writer);
        bool ContainsLogo();
        void ClearLogo();
    }
}
