namespace Elberix.Flow.Client.Portal2.Plugins.HtmlTable
{
    using System;
    using System.Collections.Generic;

    using Elberix.Flow.Client.Portal2.Dto.Translations;
    using Elberix.Flow.Client.Portal2.Plugins.Common;
    using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
    using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;
    using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.DataSource;

    /// <summary>
    /// Represents configuration for html table plugin.
    /// </summary>
    /// <seealso cref="PluginConfigurationBase" />
    public class HtmlTableConfiguration : StandardDataSourceConfiguration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HtmlTableConfiguration"/> class.
        /// </summary>
        public HtmlTableConfiguration()
        {
            // Created here so both the empty configuration object and JSON without this section
            // give a non-null presentation configuration.
            this.DefaultPresentationConfiguration = new DefaultPresentationConfiguration();
        }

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
        /// Gets or sets the page size.
        /// </summary>
        /// <value>
        /// The page size.
        /// </value>
        public int PageSize { get; set; } = 10;

        /// <summary>
        /// Gets or sets the default presentation configuration.
        /// </summary>
        /// <value>
        /// The default presentation configuration.
        /// </value>
        public DefaultPresentationConfiguration DefaultPresentationConfiguration { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="HtmlTableConfiguration"/> is div.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is div; otherwise, <c>false</c>.
        /// </value>
        public bool IsDiv { get; set; }
    }

    /// <summary>
    /// Represents plugin for html table.
    /// </summary>
    /// <seealso cref="PluginPackageBase{T}" />
    public class HtmlTablePluginPackage : PluginPackageBase<HtmlTableConfiguration>
    {
        /// <summary>
        /// Supplies the per-portlet translation keys used by GetTranslations.
        /// </summary>
        private readonly ITranslationKeyUniqueIdentifierProvider translationKeyUniqueIdentifierProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="HtmlTablePluginPackage"/> class.
        /// </summary>
        /// <param name="translationKeyUniqueIdentifierProvider">The translation key unique identifier provider.</param>
        public HtmlTablePluginPackage(ITranslationKeyUniqueIdentifierProvider translationKeyUniqueIdentifierProvider)
            : base("HtmlTable")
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
        /// <exception cref="Exception">Incorrect configuration</exception>
        public override IEnumerable<ConfigurationTranslationDto> GetTranslations(int id, IPluginConfiguration configuration)
        {
            // This is an iterator method, so the type check and its exception happen only when the
            // result is first enumerated, not when GetTranslations is called.
            if (configuration is not HtmlTableConfiguration htmlConfiguration) throw new Exception("Incorrect configuration");

            // body
            var bodyValueKey = this.translationKeyUniqueIdentifierProvider.GetPortletConfigurationKey(id, "BodyValue");
            // The key is also passed as the entry's second argument. The property name is given as
            // a string literal, so renaming the property does not change the key. Entries come in
            // a fixed order, body then head, one each even when a value is null.
            yield return new ConfigurationTranslationDto(bodyValueKey, bodyValueKey, htmlConfiguration.BodyValue);

            // head
            var headValueKey = this.translationKeyUniqueIdentifierProvider.GetPortletConfigurationKey(id, "HeadValue");
            yield return new ConfigurationTranslationDto(headValueKey, headValueKey, htmlConfiguration.HeadValue);
        }
    }
}
