/*
 * Maps a resource string to a resolved icon.
 */
namespace ElbeRix.Flow.Client.Android.MVP.Shared.Graphics
{
    public interface IIconResolver
    {
        ResolvedIcon Resolve(string resource);
    }
}
