/*
 * Opens the stored logo as a stream and reports whether one exists.
 */
using ElbeRix.Framework.Util;
using System.IO;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Impl
{
    public interface IStreamLogoResolver
    {
        ValueTask<Stream> GetLogoStream();
        bool ContainsLogo();
    }
}
