/*
 * Collects translation entries for record view groups and their record views, then writes keys
 * back, all under the "GroupName" prefix. A group is keyed by its name, with the usual pair of
 * stored and derived keys. Each record view is keyed by the group name joined to the record view's
 * column, with the record view's name as text. On Set, group keys follow changes, while record
 * view keys are always derived again and ignore changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elberix.Flow.Client.Portal2.Dto.Translations;
using Elberix.Flow.Client.Portal2.Plugins.RecordView;

namespace Elberix.Flow.Client.Portal2.Plugins.Common.Translations
{
    public class RecordViewGroupsTranslationBuilder<T> : IConfigurationTranslationBuilder<T>
        where T : RecordViewGroup
    {
        private readonly ITranslationKeyUniqueIdentifierProvider translationKeyUniqueIdentifierProvider;

        public RecordViewGroupsTranslationBuilder(ITranslationKeyUniqueIdentifierProvider translationKeyUniqueIdentifierProvider)
        {
            this.translationKeyUniqueIdentifierProvider = translationKeyUniqueIdentifierProvider ?? throw new ArgumentNullException(nameof(translationKeyUniqueIdentifierProvider));
        }

        public IEnumerable<ConfigurationTranslationDto> Get(int id, IEnumerable<T> collection)
        {
            var translations = new List<ConfigurationTranslationDto>();

            foreach (var group in collection)
            {
                if (string.IsNullOrEmpty(group.TranslationKey))
                {
                    var key = translationKeyUniqueIdentifierProvider.GetPortletConfigurationKey(id, "GroupName", group.Name);
                    translations.Add(new ConfigurationTranslationDto(key, key, group.Name));
                }
                else
                {
                    translations.Add(new ConfigurationTranslationDto(
                        group.TranslationKey,
                        translationKeyUniqueIdentifierProvider.GetPortletConfigurationKey(id, "GroupName", group.Name),
                        group.Name));
                }

                // One entry per record view follows its group's entry, always with previous and
                // current keys equal.
                foreach (var recordView in group.RecordViews)
                {
                    // For example, id 4, group "Main Info" and column "Owner" give
                    // "portlet4GroupNameMainInfoOwner". Renaming the group changes every record
                    // view key under it.
                    var key = translationKeyUniqueIdentifierProvider.GetPortletConfigurationKey(id, "GroupName", group.Name + recordView.Column);
                    translations.Add(new ConfigurationTranslationDto(key, key, recordView.Name));
                }
            }

            return translations;
        }

        public void Set(int id, IEnumerable<T> collection, IEnumerable<ConfigurationTranslationDto> changes)
        {
            // Copied once; only the group lookups read it.
            var changesList = changes.ToList();

            foreach (var group in collection)
            {
                if (string.IsNullOrEmpty(group.TranslationKey))
                {
                    // Matches the derived key Get reported for a group that had none.
                    group.TranslationKey = translationKeyUniqueIdentifierProvider.GetPortletConfigurationKey(id, "GroupName", group.Name);
                }
                else
                {
                    // Throws unless a change has this stored group key as its previous key;
                    // groups sharing a key take the first match.
                    group.TranslationKey = changesList.First(x => x.PreviousTranslationKey == group.TranslationKey).CurrentTranslationKey;
                }

                foreach (var recordView in group.RecordViews)
                {
                    // Rebuilt from the group name as it stands, so this runs whether or not the
                    // group key came from changes.
                    recordView.TranslationKey = translationKeyUniqueIdentifierProvider.GetPortletConfigurationKey(id, "GroupName", group.Name + recordView.Column);
                }
            }
        }
    }
}
