/*
 * View contract for a link, plus the LinkType enum it uses.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Link
{

    public interface ILinkView
    {
        void Initialize(string large, string small, LinkType type);
    }

    public enum LinkType
    {
        Document,
        Web,
        Email,
        Phone,
        Address,
        /// <summary>
        /// Call, Website, Map and Mail reuse earlier values, so Call equals Phone (3) at run time;
        /// Video, Flow and WebExternal continue explicitly at 5, 6 and 7 after Address, which is 4.
        /// </summary>
        Call = Phone,
        Website = Web,
        Video = 5,
        Flow = 6,
        Map = Address,
        Mail = Email,
        WebExternal = 7
    }
}
