using System.Text;

namespace ElbeRix.Flow.Client.Presenter.Utilities
{
    /// <summary>
    /// Joins strings into one stored string and splits it back. A delimiter or escape character
    /// inside a part is escaped, so joined strings can be joined again and split level by level.
    /// </summary>
    public static class DelimitedString
    {
        private const char Delimiter = ';';
        private const char Escape = '\\';

        public static string Join(params string[] parts) => JoinEnumerable(parts);

        public static string JoinEnumerable(IEnumerable<string> parts) =>
            string.Join(Delimiter, parts.Select(p => (p ?? string.Empty)
                .Replace(Escape.ToString(), new string(Escape, 2))
                .Replace(Delimiter.ToString(), Escape.ToString() + Delimiter)));

        public static string[] Split(string joined)
        {
            var parts = new List<string>();
            var current = new StringBuilder();
            for (var i = 0; i < joined.Length; i++)
            {
                var c = joined[i];
                if (c == Escape && i + 1 < joined.Length)
                    current.Append(joined[++i]);
                else if (c == Delimiter)
                {
                    parts.Add(current.ToString());
                    current.Clear();
                }
                else
                    current.Append(c);
            }

            parts.Add(current.ToString());
            return parts.ToArray();
        }
    }
}
