/*
 * Asynchronously builds branding info for bitmap type TBitmap.
 */
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Shared.Branding
{
    public interface IBrandingInfoFactory<TBitmap>
    {
        Task<BrandingInfo<TBitmap>> GetBrandingInfo();
    }
}
