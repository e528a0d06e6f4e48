using NHibernate;
using Elberix.Flow.Client.Portal2.DAL.Entities;

namespace Elberix.Flow.Client.Portal2.DAL.Repositories
{
    /// <summary>
    /// Groups one repository per entity type with transaction and session control. The first six
    /// repository properties can be set, and the other five are read-only.
    /// </summary>
    public interface IPortalUnitOfWork
    {
        IRepositoryBase<Migration> MigrationRepository { get; set; }
        IRepositoryBase<PortalProperty> PortalPropertyRepository { get; set; }
        IRepositoryBase<NavigationItem> NavigationItemRepository { get; set; }
        IRepositoryBase<PortletContainer> PortletContainerRepository { get; set; }
        IRepositoryBase<Portlet> PortletRepository { get; set; }
        IRepositoryBase<FlowRoleToNavigationItem> FlowRoleToNavigationItemRepository { get; set; }
        IRepositoryBase<Lov> LovRepository { get; }
        IRepositoryBase<UserOnboardingStep> UserOnboardingStepRepository { get; }
        IRepositoryBase<Translation> TranslationRepository { get; }
        IRepositoryBase<TranslationValue> TranslationValueRepository { get; }
        IRepositoryBase<Theme> ThemeRepository { get; }
        void Commit();
        void Rollback();
        /// <summary>
        /// This is a plain method because the interface does not extend IDisposable, so a using
        /// statement cannot take the interface type.
        /// </summary>
        void Dispose();
        void Flush();
        ISession GetSession();
    }
}
