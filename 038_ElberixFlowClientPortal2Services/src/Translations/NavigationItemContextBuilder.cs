using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Dto.Exceptions;
using Elberix.Flow.Client.Portal2.Dto.Translations;
using System;
using System.Linq;

namespace Elberix.Flow.Client.Portal2.Services.Translations
{
    /// <summary>
    /// Context builder for navigation item.
    /// </summary>
    public class NavigationItemContextBuilder : IContextBuilder<NavigationItem>
    {
        /// <summary>
        /// The portal unit of work.
        /// </summary>
        private readonly IPortalUnitOfWork portalUnitOfWork;

        /// <summary>
        /// Initializes a new instance of the <see cref="NavigationItemContextBuilder" /> class.
        /// </summary>
        /// <param name="portalUnitOfWork">The portal unit of work.</param>
        /// <exception cref="ArgumentNullException">portalUnitOfWork</exception>
        public NavigationItemContextBuilder(IPortalUnitOfWork portalUnitOfWork)
        {
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
        }

        /// <summary>
        /// Builds context.
        /// </summary>
        /// <param name="item">The navigation item.</param>
        /// <returns>A context.</returns>
        public Context Build(NavigationItem item)
        {
            // A navigation item is the top level of the context, so only its own title and id are
            // set and the container and portlet slots stay null.
            return new Context(item.Title, item.Id, null, null, null, null);
        }

        /// <summary>
        /// Updates the specified navigation item.
        /// </summary>
        /// <param name="item">The navigation item.</param>
        public void Update(NavigationItem item)
        {
            // Every translation linked to this item keeps a copy of its title, so each copy must
            // be rewritten when the title changes.
            var translations = this.portalUnitOfWork.TranslationRepository
                .Get()
                .Where(x => x.NavigationItemId == item.Id);

            foreach (var translation in translations)
            {
                // Changes are made only to the tracked entities; they reach the database only when
                // the unit of work is committed.
                translation.NavigationItemTitle = item.Title;
            }
        }
    }
}
