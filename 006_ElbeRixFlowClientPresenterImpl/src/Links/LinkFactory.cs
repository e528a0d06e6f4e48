/*
 * Turns the path segments and query parameters of a parsed address into a link value. Build
 * requires a leading "link" segment and picks the link kind from the second segment. The private
 * parsers check the remaining segments and fall back to malformed-link values when they don't
 * parse.
 */
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Impl.Execution.Diagnostic;
using ElbeRix.Flow.Client.Presenter.Link;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl.Links;

/// <summary>
/// Segments are path parts without slashes; Parameters are the address's query parameters, passed
/// unchanged into application links.
/// </summary>
public record LinkComponents(IReadOnlyList<string> Segments, IReadOnlyDictionary<string, string> Parameters);

public class LinkFactory : ILinkFactory
{
    public IMaybe<ILink> Build(LinkComponents linkComponents)
    {
        if (linkComponents.Segments.Count == 0)
        {
            return new None<ILink>();
        }

        // None means the address is not a link at all, while a recognized prefix always yields
        // Some, even for unsupported or malformed content.
        if (!linkComponents.Segments[0].Equals("link", StringComparison.InvariantCultureIgnoreCase))
        {
            return new None<ILink>();
        }

        string? commandWord = linkComponents.Segments.Count >= 2 ? linkComponents.Segments[1] : null;
        // The command word match is case-sensitive, unlike the "link" check; a missing second
        // segment gives null, which falls to UnsupportedLink.
        ILink link = commandWord switch
        {
            "run" => ParseApplicationLink(linkComponents.Segments, linkComponents.Parameters),
            "diagnostic" => ParseDiagnosticSessionLink(linkComponents.Segments),
            _ => new UnsupportedLink()
        };
        return new Some<ILink>(link);
    }

    private static ILink ParseDiagnosticSessionLink(IReadOnlyList<string> segments)
    {
        if (segments.Count <= 2 || !Guid.TryParse(segments[2], out var guid))
        {
            return new MalformedDiagnosticSessionLink();
        }

        return new DiagnosticSessionLink(new DiagnosticSessionId(guid));
    }

    private static ILink ParseApplicationLink(IReadOnlyList<string> segments, IReadOnlyDictionary<string, string> parameters)
    {
        // Needs at least five segments, e.g. link/run/{org}/{env}/{app} with three GUIDs; any
        // segments after the fifth are ignored.
        if (segments.Count > 4 && Guid.TryParse(segments[2], out var organizationId) && Guid.TryParse(segments[3], out var environmentId) && Guid.TryParse(segments[4], out var appId))
        {
            return new ApplicationLink(new OrganizationId(organizationId), new EnvironmentId(environmentId), new AppId(appId), parameters);
        }

        return new MalformedApplicationLink();
    }
}
