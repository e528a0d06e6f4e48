using System;
using Elberix.Flow.Client.Portal2.Dto.Exceptions;

namespace Elberix.Flow.Client.Portal2.Services
{
    /// <summary>
    /// Provider for unique identification.
    /// </summary>
    public class UniqueIdentifierProvider : IUniqueIdentifierProvider
    {
        /// <summary>
        /// Gets next identifier counter.
        /// </summary>
        private IUniqueIdentifierService uniqueIdentifierService;

        /// <summary>
        /// Dependency injection for given service
        /// </summary>
        /// <param name="uniqueIdentifierService">The unique identifier service.</param>
        /// <exception cref="System.ArgumentNullException">uniqueIdentifierService</exception>
        public void SetUniqueIdentifierProvider(IUniqueIdentifierService uniqueIdentifierService)
        {
            this.uniqueIdentifierService = uniqueIdentifierService ?? throw new ArgumentNullException(nameof(uniqueIdentifierService));
        }

        /// <summary>
        /// Creates unique identifier based on title.
        /// </summary>
        /// <param name="title">Title</param>
        /// <param name="currentUniqueIdentifier">Current unique identifier.</param>
        /// <returns>Unique identifier.</returns>
        /// <exception cref="UniqueIdentifierException">Cannot setup unique identifier</exception>
        public string CreateUniqueIdentifier(string title, string currentUniqueIdentifier)
        {
            // A null or empty title is rejected before any existing identifier is considered, so
            // even a caller that already has an identifier must pass a title.
            if (string.IsNullOrEmpty(title))
            {
                throw new UniqueIdentifierException("Cannot setup unique identifier");
            }

            if (!string.IsNullOrEmpty(currentUniqueIdentifier))
            {
                // An identifier that is already set is returned unchanged, so renaming the title
                // later never changes it.
                return currentUniqueIdentifier;
            }

            // All spaces are removed, not only the outer ones, so "My Page" becomes "MyPage"; the
            // Trim afterwards affects only other whitespace such as tabs.
            title = title.Replace(" ", "").Trim();
            var nextCounter = this.uniqueIdentifierService.GetNextMaxCounter(title);

            // A counter of zero or less leaves the bare title; otherwise the counter is appended,
            // so "MyPage" with counter 2 becomes "MyPage2".
            if (nextCounter > 0)
            {
                title = title + nextCounter.ToString();
            }

            return title;
        }
    }
}
