/*
 * Builds translation key strings by plain concatenation, after rejecting a missing id, or an empty
 * prefix or element, with ArgumentNullException.
 */
using System;

namespace Elberix.Flow.Client.Portal2.Plugins.Common
{
    public class TranslationKeyUniqueIdentifierProvider : ITranslationKeyUniqueIdentifierProvider
    {
        public string GetPortletConfigurationKey(int? id, string configurationKeyPrefix, string text = null)
        {
            if (!id.HasValue)
            {
                throw new ArgumentNullException(nameof(id));
            }

            if (string.IsNullOrEmpty(configurationKeyPrefix))
            {
                throw new ArgumentNullException(nameof(configurationKeyPrefix));
            }

            // Spaces are stripped from text before it is appended. For example, id 7, prefix
            // "Column" and text "Due Date" give "portlet7ColumnDueDate", while null or empty text
            // gives "portlet7Column". Texts that differ only in spaces therefore share a key.
            return string.IsNullOrEmpty(text) ? $"portlet{id}{configurationKeyPrefix}" : $"portlet{id}{configurationKeyPrefix}{text.Replace(" ", "").Trim()}";
        }

        public string GetKey(string element, int? id)
        {
            if (!id.HasValue)
            {
                throw new ArgumentNullException(nameof(id));
            }

            if (string.IsNullOrEmpty(element))
            {
                throw new ArgumentNullException(nameof(element));
            }

            // No separator is added: element "Name" with id 12 gives "Name12".
            return $"{element}{id}";
        }
    }
}
