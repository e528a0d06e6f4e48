/*
 * Builder contract for reading and writing translations over a collection of configuration items.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Elberix.Flow.Client.Portal2.Dto.Translations;
using Elberix.Flow.Client.Portal2.Plugins.Common.Tooltip;

namespace Elberix.Flow.Client.Portal2.Plugins.Common.Translations
{
    /// <summary>
    /// Because T is contravariant (in), a builder for a base type can be used where a builder for a
    /// derived item type is expected.
    /// </summary>
    public interface IConfigurationTranslationBuilder<in T>
    {
        IEnumerable<ConfigurationTranslationDto> Get(int id, IEnumerable<T> collection);

        void Set(int id, IEnumerable<T> collection, IEnumerable<ConfigurationTranslationDto> changes);
    }
}
