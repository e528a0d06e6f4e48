/*
 * Carries the four HTTP header groups, each replaceable, and a list of child header carriers, so
 * header settings form a tree.
 */
using ElbeRix.Flow.Connector.Rest.Configuration.Headers;
using System.Collections.Generic;

namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    public interface IHttpHeaders
    {
        GeneralHeaders GeneralHeaders { get; set; }

        RequestHeaders RequestHeaders { get; set; }

        EntityHeaders EntityHeaders { get; set; }

        ResponseHeaders ResponseHeaders { get; set; }

        List<IHttpHeaders> Children { get; }
    }
}
