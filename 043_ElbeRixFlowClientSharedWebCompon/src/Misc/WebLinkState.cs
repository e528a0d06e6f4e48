/*
 * Holds the execution link parsed at startup, if there is one. Clear replaces it with an empty
 * maybe, so later readers see no link.
 */
using ElbeRix.Flow.Client.SharedWebComponents.Misc.Link;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.SharedWebComponents.Misc
{
    public class WebLinkState
    {
        public IMaybe<ExecutionWebLink> ExecutionWebLink { get; private set; }
        public WebLinkState(IMaybe<ExecutionWebLink> executionWebLink)
        {
            ExecutionWebLink = executionWebLink;
        }

        public void Clear() 
        {
            ExecutionWebLink = new None<ExecutionWebLink>();
        }
    }
}
