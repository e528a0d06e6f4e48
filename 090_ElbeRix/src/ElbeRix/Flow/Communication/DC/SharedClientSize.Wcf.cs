/*
 * Client size; Small is the zero value, so an unset size reads as Small, not None.
 */
namespace Elberix.Flow.Communication.DC
{
    public enum SharedClientSize
    {
        Small,
        Large,
        None
    }
}
