using System.Text.RegularExpressions;

namespace ClassBuilder
{
    /// <summary>
    /// Helpers the code templates build C# source with: literals and identifiers made from the
    /// project's names.
    /// </summary>
    public static class CSharpCode
    {
        /// <summary>A verbatim string literal ("null" for null).</summary>
        public static string Literal(string value) => value == null ? "null" : "@\"" + value.Replace("\"", "\"\"") + "\"";

        /// <summary>Runs of characters a C# name can't hold become "_"; a leading digit gets "_" before it.</summary>
        public static string Identifier(string name)
        {
            var id = Regex.Replace(name ?? "noname", "[^0-9a-zA-Z_]+", "_");
            return char.IsDigit(id[0]) ? "_" + id : id;
        }
    }
}
