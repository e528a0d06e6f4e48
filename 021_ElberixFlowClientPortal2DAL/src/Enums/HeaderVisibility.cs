/*
 * Holds three lowercase header visibility strings as static readonly fields, not enum values.
 */
namespace Elberix.Flow.Client.Portal2.DAL.Enums
{
    public static class HeaderVisibility
    {
        public static readonly string HIDDEN = "hidden";
        public static readonly string AUTO_HIDE = "auto_hide";  
        public static readonly string VISIBLE = "visible";
    }
}
