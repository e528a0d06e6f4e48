/*
 * Exposes a link item's large and small texts, its address and its kind to the presenter,
 * translating the engine's link kind into the presenter's own enum.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Link;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Framework;
using LinkType = ElbeRix.Flow.Client.Presenter.Execution.Controls.Link.LinkType;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls
{
    public class LinkBridge : ILinkQuerist
    {
        private readonly LinkItem _item;

        public LinkBridge(LinkItem item)
        {
            _item = item;
        }

        public string LargeText()
        {
            return _item.LargeText;
        }

        public string SmallText()
        {
            return _item.SmallText;
        }

        public string LinkAddress()
        {
            return _item.URI;
        }

        /// <summary>
        /// Both enums share the name LinkType, so the alias at the top binds the bare name to the
        /// presenter enum and the engine values are spelled out in full.
        /// </summary>
        public LinkType Type()
        {
            switch (_item.Type)
            {
                case ElbeRix.Flow.Engine.Runtime.UI.LinkType.Call:
                    return LinkType.Call;
                case ElbeRix.Flow.Engine.Runtime.UI.LinkType.Video:
                    return LinkType.Video;
                case ElbeRix.Flow.Engine.Runtime.UI.LinkType.Website:
                    return LinkType.Website;
                case ElbeRix.Flow.Engine.Runtime.UI.LinkType.Email:
                    return LinkType.Email;
                case ElbeRix.Flow.Engine.Runtime.UI.LinkType.Flow:
                    return LinkType.Flow;
                default:
                    // Any engine link kind without a matching case throws
                    // ProgrammerSanityException rather than falling back to a default, so a new
                    // kind needs its own case here.
                    throw new ProgrammerSanityException("Not implemented type");
            }
        }
    }
}
