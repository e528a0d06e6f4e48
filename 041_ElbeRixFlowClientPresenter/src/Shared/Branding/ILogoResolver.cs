/*
 * Resolves a TOutput input at a width and height into a TInput.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared.Branding
{
    public interface ILogoResolver<out TInput, in TOutput>
    {
        TInput Resolve(TOutput input, int width, int height);
    }
}
