/*
 * Which kind of client something applies to: all, native or web.
 */
namespace Elberix.Flow.Communication.DC.Administration
{
    public enum ClientType
    {
        All,
        Native,
        Web
    }
}
