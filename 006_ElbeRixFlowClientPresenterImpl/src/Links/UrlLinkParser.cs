/*
 * Parses an absolute web address into a link from its path segments alone, so the host is ignored
 * and the path itself must start with "link".
 */
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Framework.Extensions;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl.Links;

public class UrlLinkParser
{
    private readonly ILinkFactory _linkFactory;

    public UrlLinkParser(ILinkFactory linkFactory)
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

    private static string[] GetSegments(Uri uri)
    {
        return uri.Segments.Where(s => s != "/").Select(s => s.TrimEnd('/')).ToArray();
    }
}
