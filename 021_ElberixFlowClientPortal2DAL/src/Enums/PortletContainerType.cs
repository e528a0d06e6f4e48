/*
 * Lists container layouts. Default and Clipboard are aliases that share the values of Basic and
 * AttachedHorizontally, 0 and 1.
 */
namespace Elberix.Flow.Client.Portal2.DAL.Enums
{
    public enum PortletContainerType
    {
        Basic,
        AttachedHorizontally,
        AttachedVertically,
        Stacked,
        Default = Basic,
        Clipboard = AttachedHorizontally,
        Full,
        StaticContent,
        NormalHeaderless,
        DIV,
        TAB,
        ROW,
        GRID
    }
}
