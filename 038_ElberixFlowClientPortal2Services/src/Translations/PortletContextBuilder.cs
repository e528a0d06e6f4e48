using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Dto.Translations;
using System;
using System.Linq;

namespace Elberix.Flow.Client.Portal2.Services.Translations
{
    /// <summary>
    /// Context builder for portlet.
    /// </summary>
    public partial class PortletContextBuilder : IContextBuilder<Portlet>
    {
        /// <summary>
        /// The portal unit of work
        /// </summary>
        private readonly IPortalUnitOfWork portalUnitOfWork;

        /// <summary>
        /// Initializes a new instance of the <see cref="PortletContextBuilder" /> class.
        /// </summary>
        /// <param name="portalUnitOfWork">The portal unit of work.</param>
        /// <exception cref="ArgumentNullException">portalUnitOfWork</exception>
        public PortletContextBuilder(IPortalUnitOfWork portalUnitOfWork)
        {
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
        }

        /// <summary>
        /// Builds context.
        /// </summary>
        /// <param name="item">The portlet item.</param>
        /// <returns>A context.</returns>
        public Context Build(Portlet item)
        {
            // Each portlet must sit in exactly one container, and that container in exactly one
            // navigation item, or Single throws.
            var portletContainer = this.portalUnitOfWork.PortletContainerRepository
                .Get()
                .Where(x => x.Portlets.Any(y => y.Id == item.Id))
                .Single();

            var navigationItem = this.portalUnitOfWork.NavigationItemRepository
                .Get()
                .Where(x => x.PortletContainers.Any(y => y.Id == portletContainer.Id))
                .Single();

            // The portlet's context fills all three levels: navigation item, container and
            // portlet.
            return new Context(navigationItem.Title, navigationItem.Id, portletContainer.Title, portletContainer.Id, item.Title, item.Id);
        }

        /// <summary>
        /// Updates the specified portlet item.
        /// </summary>
        /// <param name="item">The portlet item.</param>
        public void Update(Portlet item)
        {
            var translations = this.portalUnitOfWork.TranslationRepository
                .Get()
                .Where(x => x.PortletId == item.Id);

            foreach (var translation in translations)
            {
                translation.PortletTitle = item.Title;
            }
        }
    }
}
