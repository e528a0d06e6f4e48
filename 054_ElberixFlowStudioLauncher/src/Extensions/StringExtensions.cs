namespace Elberix.Flow.Studio.Launcher.Extensions
{
    using System;

    internal static class StringExtensions
    {
        internal static bool CompareUrl(this string left, string right)
        {
            return Uri.Compare(new Uri(left.TrimEnd('/')), new Uri(right.TrimEnd('/')), UriComponents.AbsoluteUri, UriFormat.UriEscaped, StringComparison.InvariantCultureIgnoreCase) == 0;
        }
    }
}
