using System;

namespace Elberix.Connector.Shared
{
    /// <summary>
    /// A service wrapping .Net Guid.
    /// </summary>
    public interface IGuidService
    {
        /// <summary>
        /// Creates a new non-nullable GUID.
        /// </summary>
        /// <returns>A random GUID.</returns>
        Guid NewGuid();

        /// <summary>
        /// Parses the provided GUID string.
        /// </summary>
        /// <param name="input">A string to parse as a GUID.</param>
        /// <returns>The parsed GUID.</returns>
        /// <exception cref="ArgumentNullException">Thrown if the string is empty or null.</exception>
        /// <exception cref="FormatException">Thrown if the string could not be parsed.</exception>
        /// <exception cref="OverflowException">Thrown if the parsed GUID would not fit the GUID struct type.</exception>
        Guid Parse(string input);

        /// <summary>
        /// Parses the provided GUID string.
        /// </summary>
        /// <param name="input">A string to parse as a GUID.</param>
        /// <param name="result">The guid if parsing succeeds, or an empty GUID if it fails.</param>
        /// <returns>True if successful and otherwise false.</returns>
        bool TryParse(string input, out Guid result);
    }
}
