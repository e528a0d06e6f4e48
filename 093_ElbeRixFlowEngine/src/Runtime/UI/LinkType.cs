/*
 * Link kinds; Call aliases Phone and Website aliases Web, so each pair shares a value.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public enum LinkType
    {
        Document = 0,
        Web = 1,
        Email = 2,
        Phone = 3,
        Address = 4,
        Call = Phone,
        Website = Web,
        Video = 5,
        Flow = 6
    }
}
