/*
 * Builds short initials from an optional user name: the first letter of each of the first two
 * words, or else the first two letters of the only word. For example, "alpha beta" gives "ab",
 * "max" gives "ma", and "x" gives "x". An absent or blank name gives an empty string.
 */
using System;
using System.Linq;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl.Shared;

internal static class UserInitialsFormatter
{
    public static string From(IMaybe<string> userName)
    {
        if (!userName.TryGetValue(out var value) || string.IsNullOrWhiteSpace(value))
        {
            return string.Empty;
        }

        // A null separator splits on any whitespace, and empty entries are removed, so runs of
        // spaces give no empty words.
        var parts = value.Split((char[]?)null, StringSplitOptions.RemoveEmptyEntries);
        if (parts is [var first, var second, ..] &&
            first.Length > 0 &&
            second.Length > 0)
        {
            return $"{parts[0].AsSpan(0, 1)}{parts[1].AsSpan(0, 1)}";
        }

        var firstWord = parts.FirstOrDefault() ?? string.Empty;
        return firstWord.Length < 2 ? firstWord : firstWord[..2];
    }
}
