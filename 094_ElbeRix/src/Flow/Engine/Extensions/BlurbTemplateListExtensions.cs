/*
 * Turns model blurb templates into runtime blurb templates, resolving each title and value for one
 * language code. A null input yields an empty sequence, and Select defers each translation until
 * the result is enumerated.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Engine.Extensions
{
    public static class BlurbTemplateListExtensions
    {
        public static IEnumerable<BlurbTemplate> ToBlurbRuntimeList(this IEnumerable<SubTaskItemBlurbTemplate> blurbModelTemplates, string languageCode)
        {
            return blurbModelTemplates?.Select((bt) => new BlurbTemplate(bt.Title.GetTranslationOrDefault(languageCode), bt.Value.GetTranslationOrDefault(languageCode))) ?? Enumerable.Empty<BlurbTemplate>();
        }
    }
}
