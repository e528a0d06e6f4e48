/*
 * Kinds of link target: document, web, email, phone or address.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public enum LinkType
    {
        Document,
        Web,
        Email,
        Phone,
        Address
    }
}
