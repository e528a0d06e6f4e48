/*
 * List display options; Inline and Full alias the values of Open and Closed.
 */
namespace ElbeRix.Flow.Engine.Model.UI
{
    public enum ListSelectionInlineOption
    {
        Automatic = 0,
        Open = 1,
        Closed = 2,
        Inline = Open,
        Full = Closed
    }
}
