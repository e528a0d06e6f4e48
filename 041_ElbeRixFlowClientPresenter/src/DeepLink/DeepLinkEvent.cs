/*
 * Immutable record of one accepted deep link: the source URI, its type, the decoded query
 * parameters and the workflow GUID, which DeepLinkService sets to Guid.Empty when none was parsed.
 * The struct is readonly, but the dictionary it references can still be changed.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Presenter.DeepLink
{
    public readonly struct DeepLinkEvent
    {
        public Uri Uri { get; }
        public DeepLinkType Type { get; }
        public Dictionary<string, string> Parameters { get; }
        public Guid WorkflowIdentity { get; }


        public DeepLinkEvent(
            Uri uri,
            DeepLinkType type,
            Dictionary<string, string> parameters,
            Guid workflowIdentity)
        {
            Uri = uri;
            Type = type;
            Parameters = parameters;
            WorkflowIdentity = workflowIdentity;
        }
    }
}
