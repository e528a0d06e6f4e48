/*
 * Lists three alignment positions: Start is 0, Center 1, End 2.
 */
namespace Elberix.Flow.Client.Portal2.DAL.Enums
{
    public enum Alignment
    {
        Start,
        Center,
        End
    }
}
