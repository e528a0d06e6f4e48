using Elberix.Flow.Client.Portal2.DAL.Repositories;
using System;
using System.Linq;

namespace Elberix.Flow.Client.Portal2.Services.Translations
{
    /// <summary>
    /// Portal translation builder.
    /// </summary>
    public class PortalTranslationBuilder : IPortalTranslationBuilder
    {
        /// <summary>
        /// The portal unit of work.
        /// </summary>
        private readonly IPortalUnitOfWork portalUnitOfWork;

        /// <summary>
        /// The service for portal translation.
        /// </summary>
        private readonly ITranslationService<string> portalTranslationService;

        /// <summary>
        /// The service for navigation item translation.
        /// </summary>
        private readonly ITranslationService<DAL.Entities.NavigationItem> navigationItemTranslationService;

        /// <summary>
        /// The service for navigation container translation.
        /// </summary>
        private readonly ITranslationService<DAL.Entities.PortletContainer> portletContainerTranslationService;

        /// <summary>
        /// The service for portlet translation.
        /// </summary>
        private readonly ITranslationService<DAL.Entities.Portlet> portletTranslationService;

        /// <summary>
        /// Initializes a new instance of the <see cref="PortalTranslationBuilder" /> class.
        /// </summary>
        /// <param name="portalUnitOfWork">The portal unit of work.</param>
        /// <param name="portalTranslationService">The service for portal translation.</param>
        /// <param name="navigationItemTranslationService">The service for navigation item translation.</param>
        /// <param name="portletContainerTranslationService">The service for navigation container translation.</param>
        /// <param name="portletTranslationService">The service for portlet translation.</param>
        /// <exception cref="ArgumentNullException">
        /// portalUnitOfWork
        /// or
        /// portalTranslationService
        /// or
        /// navigationItemTranslationService
        /// or
        /// portletContainerTranslationService
        /// or
        /// portletTranslationService
        /// </exception>
        public PortalTranslationBuilder(
            IPortalUnitOfWork portalUnitOfWork,
            ITranslationService<string> portalTranslationService,
            ITranslationService<DAL.Entities.NavigationItem> navigationItemTranslationService,
            ITranslationService<DAL.Entities.PortletContainer> portletContainerTranslationService,
            ITranslationService<DAL.Entities.Portlet> portletTranslationService)
        {
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
            this.portalTranslationService = portalTranslationService ?? throw new ArgumentNullException(nameof(portalTranslationService));
            this.navigationItemTranslationService = navigationItemTranslationService ?? throw new ArgumentNullException(nameof(navigationItemTranslationService));
            this.portletContainerTranslationService = portletContainerTranslationService ?? throw new ArgumentNullException(nameof(portletContainerTranslationService));
            this.portletTranslationService = portletTranslationService ?? throw new ArgumentNullException(nameof(portletTranslationService));
        }

        /// <summary>
        /// Builds translations.
        /// </summary>
        public void Build()
        {
            // Building is all or nothing: if even one translation exists, nothing is added, so
            // this is meant only for the first population.
            if (this.portalUnitOfWork.TranslationRepository.Get().Count() != 0)
            {
                // Only able to build translations when no translations are present.
                return;
            }

            /* PORTAL TITLE */
            // get portal property key "Text" and add that value to be translated
            var title = this.portalUnitOfWork.PortalPropertyRepository.Get()
                .Where(x => x.PropertyKey == "Text")
                .Select(x => x.PropertyValue)
                .Single();
            // Single throws unless exactly one "Text" property exists, and no translations are
            // written before that check succeeds.
            this.portalTranslationService.Add(title);

            /* NAVIGATION ITEM */
            var navigationItems = this.portalUnitOfWork.NavigationItemRepository.Get().ToList();
            // ToList materialises the items before any translations are added, so adding
            // translations cannot change what is being enumerated.
            foreach (var navigationItem in navigationItems)
            {
                this.navigationItemTranslationService.Add(navigationItem);
            }

            /* PORTLET CONTAINER */
            var portletContainers = this.portalUnitOfWork.PortletContainerRepository.Get()
                .Where(x => x.Title != null && x.Title != string.Empty).ToList();
            // Containers with a null or empty title are skipped, because a translation needs
            // source text. A container that is not linked to exactly one navigation item makes its
            // context builder throw.
            foreach (var portletContainer in portletContainers)
            {
                this.portletContainerTranslationService.Add(portletContainer);
            }

            /* PORTLET */
            var portlets = this.portalUnitOfWork.PortletRepository.Get()
                .Where(x => x.PortletState == DAL.Enums.PortletState.Ok).ToList();
            // Only portlets in the Ok state are translated; portlets in any other state get no
            // entry until they are added elsewhere.
            foreach (var portlet in portlets)
            {
                this.portletTranslationService.Add(portlet);
            }
        }
    }
}
