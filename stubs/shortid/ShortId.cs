// Stand-in for the shortid package, which NuGet does not serve here. It holds only the members
// that 038 Elberix.Flow.Client.Portal2.Services and 011 Elberix.Flow.Client.Portal2.MigrationEngine
// call: a random id of the asked length from letters, optionally with digits and '_'/'-', drawn
// with a cryptographic random source (thread-safe).
using System.Security.Cryptography;
using shortid.Configuration;

namespace shortid
{
    public static class ShortId
    {
        private const string Letters = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
        private const string Numbers = "0123456789";
        private const string Specials = "_-";

        /// <summary>
        /// Returns a random id made as the options say.
        /// </summary>
        public static string Generate(GenerationOptions options)
        {
            ArgumentNullException.ThrowIfNull(options);
            var characters = Letters + (options.UseNumbers ? Numbers : "") + (options.UseSpecialCharacters ? Specials : "");
            return RandomNumberGenerator.GetString(characters, options.Length);
        }
    }
}

namespace shortid.Configuration
{
    public class GenerationOptions
    {
        public GenerationOptions(bool useNumbers = false, bool useSpecialCharacters = true, int length = 8)
        {
            UseNumbers = useNumbers;
            UseSpecialCharacters = useSpecialCharacters;
            Length = length;
        }

        public bool UseNumbers { get; }
        public bool UseSpecialCharacters { get; }
        public int Length { get; }
    }
}
