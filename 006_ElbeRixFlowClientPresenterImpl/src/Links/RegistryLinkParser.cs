/*
 * Parses an absolute custom-scheme address into a link, treating the URI host as the first
 * segment. The segments and query parameters go to the link factory; text that is not an absolute
 * URI yields None.
 */
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Framework.Extensions;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl.Links;

public class RegistryLinkParser
{
    private readonly ILinkFactory _linkFactory;

    public RegistryLinkParser(ILinkFactory linkFactory)
    {
        _linkFactory = linkFactory;
    }

    public IMaybe<ILink> Parse(string address)
    {
        if (!Uri.TryCreate(address, UriKind.Absolute, out var uri))
        {
            return new None<ILink>();
        }

        var linkComponents = new LinkComponents(GetSegments(uri), uri.GetParameters());
        return _linkFactory.Build(linkComponents);
    }

    private static IReadOnlyList<string> GetSegments(Uri uri)
    {
        var segments = new List<string>();
        if (!string.IsNullOrEmpty(uri.Host))
        {
            segments.Add(uri.Host);
        }
        segments.AddRange(uri.Segments.Where(s => s != "/").Select(s => s.TrimEnd('/')));
        return segments;
    }
}
