/*
 * Asynchronously encodes a string as a QR image in the caller's bitmap type.
 */
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.EnvironmentInfo
{
    public interface IQrCodeGenerator<TBitmap>
    {
        Task<TBitmap> Generate(string value);
    }
}
