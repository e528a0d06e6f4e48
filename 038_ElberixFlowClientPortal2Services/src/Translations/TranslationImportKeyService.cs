/*
 * Turns a translation's key from the id its entity has in the current database back to the id it
 * had in the exported data, so imported rows can be matched with exported keys. The key prefix
 * picks which foreign id to read and which import-mapper lookup to use. The method returns null
 * when the prefix is unknown, the entity id is missing, or the mapper gives no old id.
 */
using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Mappers;
using System;

namespace Elberix.Flow.Client.Portal2.Services.Translations
{
    public class TranslationImportKeyService : ITranslationImportKeyService
    {
        private readonly IImportMapper importMapper;

        public TranslationImportKeyService(IImportMapper importMapper)
        {
            this.importMapper = importMapper ?? throw new ArgumentNullException(nameof(importMapper));
        }

        public string UpdateTranslationKey(Translation translation)
        {
            string keyPrefix = null;
            int? oldId = null;
            int? currentId = null;

            if (translation.TranslationKey.StartsWith("navigationItem"))
            {
                keyPrefix = "navigationItem";
                currentId = translation.NavigationItemId;
                if (currentId == null)
                {
                    return null;
                }
                oldId = importMapper.GetNavigationItemOldIdValue(currentId.Value);
            }
            else if (translation.TranslationKey.StartsWith("portletContainer"))
            {
                // This check must come before the "portlet" branch, because every key starting
                // with "portletContainer" also starts with "portlet" and would otherwise be
                // handled as a portlet.
                keyPrefix = "portletContainer";
                currentId = translation.PortletContainerId;
                if (currentId == null)
                {
                    return null;
                }
                oldId = importMapper.GetPortletContainerOldIdValue(currentId.Value);
            }
            else if (translation.TranslationKey.StartsWith("portlet"))
            {
                keyPrefix = "portlet";
                currentId = translation.PortletId;
                if (currentId == null)
                {
                    return null;
                }
                oldId = importMapper.GetPortletOldIdValue(currentId.Value);
            }

            // A null prefix here means the key matched none of the three prefixes.
            if (string.IsNullOrWhiteSpace(keyPrefix) || oldId == null)
            {
                return null;
            }

            // For example, the key "portlet12Title" with PortletId 12 and old id 5 becomes
            // "portlet5Title". Replace swaps every occurrence of the prefix followed by the id,
            // not only the leading one.
            return translation.TranslationKey.Replace($"{keyPrefix}{currentId}", $"{keyPrefix}{oldId}");
        }
    }
}
