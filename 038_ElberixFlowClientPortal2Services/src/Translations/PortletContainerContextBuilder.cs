using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.DAL.Enums;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Dto.Exceptions;
using Elberix.Flow.Client.Portal2.Dto.Translations;
using System;
using System.Linq;

namespace Elberix.Flow.Client.Portal2.Services.Translations
{
    /// <summary>
    /// Context builder for navigation container.
    /// </summary>
    public class PortletContainerContextBuilder : IContextBuilder<PortletContainer>
    {
        /// <summary>
        /// The portal unit of work
        /// </summary>
        private readonly IPortalUnitOfWork portalUnitOfWork;

        /// <summary>
        /// Initializes a new instance of the <see cref="PortletContainerContextBuilder" /> class.
        /// </summary>
        /// <param name="portalUnitOfWork">The portal unit of work.</param>
        /// <exception cref="ArgumentNullException">portalUnitOfWork</exception>
        public PortletContainerContextBuilder(IPortalUnitOfWork portalUnitOfWork)
        {
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
        }

        /// <summary>
        /// Builds context.
        /// </summary>
        /// <param name="item">The portlet container item.</param>
        /// <returns>A context.</returns>
        public Context Build(PortletContainer item)
        {
            // Single requires exactly one navigation item that holds this container; a container
            // with none, or shared by two, throws InvalidOperationException.
            var navigationItem = this.portalUnitOfWork.NavigationItemRepository
                .Get()
                .Where(x => x.PortletContainers.Any(y => y.Id == item.Id))
                .Single();

            // The context carries the parent navigation item and the container itself, with the
            // portlet slots left null.
            return new Context(navigationItem.Title, navigationItem.Id, item.Title, item.Id, null, null);
        }

        /// <summary>
        /// Updates the specified portlet container item.
        /// </summary>
        /// <param name="item">The portlet conatiner item.</param>
        public void Update(PortletContainer item)
        {
            // Each translation linked to this container keeps a copy of its title, so all copies
            // are rewritten.
            var translations = this.portalUnitOfWork.TranslationRepository
                .Get()
                .Where(x => x.PortletContainerId == item.Id);

            foreach (var translation in translations)
            {
                translation.PortletContainerTitle = item.Title;
            }
        }
    }
}
