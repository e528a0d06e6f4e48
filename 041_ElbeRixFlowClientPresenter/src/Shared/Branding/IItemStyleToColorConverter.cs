/*
 * Maps an ItemStyleCode to a ColorCode value.
 */
using ElbeRix.Flow.Client.Presenter.Values;

namespace ElbeRix.Flow.Client.Presenter.Shared.Branding
{
    public interface IItemStyleToColorConverter
    {
        ColorCode Convert(ItemStyleCode style);
    }
}
