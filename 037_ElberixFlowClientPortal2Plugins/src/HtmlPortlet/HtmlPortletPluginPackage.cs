namespace Elberix.Flow.Client.Portal2.Plugins.HtmlPortlet
{
    using System;
    using System.Collections.Generic;

    using Elberix.Flow.Client.Portal2.Dto.ImportExport;
    using Elberix.Flow.Client.Portal2.Dto.Translations;
    using Elberix.Flow.Client.Portal2.Plugins.Common;
    using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
    using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;

    /// <summary>
    /// Represents configuration for html portlet plugin.
    /// </summary>
    /// <seealso cref="PluginConfigurationBase" />
    public class HtmlPortletConfiguration : StandardDataSourceConfiguration
    {
        /// <summary>
        /// Gets or sets the html head value.
        /// </summary>
        /// <value>
        /// The html head value.
        /// </value>
        public string HeadValue { get; set; }

        /// <summary>
        /// Gets or sets the html body value.
        /// </summary>
        /// <value>
        /// The html body value.
        /// </value>
        public string BodyValue { get; set; }

        /// <summary>
        /// Gets or sets the script value.
        /// </summary>
        /// <value>
        /// The script value.
        /// </value>
        public string ScriptValue { get; set; }

        /// <summary>
        /// Gets or sets the page size.
        /// </summary>
        /// <value>
        /// The page size.
        /// </value>
        public int PageSize { get; set; } = 10;

        /// <summary>
        /// Defaults to false, so configurations saved without this flag deserialize with it false.
        /// </summary>
        public bool PaginationAvailable { get; set; }
    }

    /// <summary>
    /// Represents plugin for html portlet.
    /// </summary>
    /// <seealso cref="PluginPackageBase{T}" />
    public class HtmlPortletPluginPackage : PluginPackageBase<HtmlPortletConfiguration>
    {
        private readonly ITranslationKeyUniqueIdentifierProvider translationKeyUniqueIdentifierProvider;

        public HtmlPortletPluginPackage(ITranslationKeyUniqueIdentifierProvider translationKeyUniqueIdentifierProvider)
            : base("HtmlPortlet")
        {
            // Null is rejected at construction, so GetTranslations never runs without a provider.
            this.translationKeyUniqueIdentifierProvider = translationKeyUniqueIdentifierProvider ?? throw new ArgumentNullException(nameof(translationKeyUniqueIdentifierProvider));
        }

        /// <summary>
        /// Gets an enumerable collection of configuration translations for portlet.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="configuration">The configuration.</param>
        /// <returns>
        /// An enumerable collection of ConfigurationTranslation.
        /// </returns>
        /// <exception cref="Exception">Incorrect configuration.</exception>
        public override IEnumerable<ConfigurationTranslationDto> GetTranslations(int id, IPluginConfiguration configuration)
        {
            // Deferred like any iterator: a wrong configuration type throws only when the result
            // is first enumerated.
            if (configuration is not HtmlPortletConfiguration htmlConfiguration) throw new Exception("Incorrect configuration");

            // body
            var bodyValueKey = this.translationKeyUniqueIdentifierProvider.GetPortletConfigurationKey(id, "BodyValue");
            // Keys are built from string literals, so they stay stable if the properties are
            // renamed.
            yield return new ConfigurationTranslationDto(bodyValueKey, bodyValueKey, htmlConfiguration.BodyValue);

            // head
            var headValueKey = this.translationKeyUniqueIdentifierProvider.GetPortletConfigurationKey(id, "HeadValue");
            yield return new ConfigurationTranslationDto(headValueKey, headValueKey, htmlConfiguration.HeadValue);

            // script
            var scriptValueKey = this.translationKeyUniqueIdentifierProvider.GetPortletConfigurationKey(id, "ScriptValue");
            // Script text is translatable too. Order is body, head, script, with one entry each
            // even when a value is null.
            yield return new ConfigurationTranslationDto(scriptValueKey, scriptValueKey, htmlConfiguration.ScriptValue);
        }
    }
}
