/*
 * Groups repositories for the portal entities around one NHibernate session and transaction. The
 * constructor opens a session through IPortalSession and starts a read-committed transaction
 * unless one is already active, and the base class then commits, rolls back and disposes that
 * session. Each repository is created on first access over the shared session and can be replaced
 * through its setter, so work done through any of the repositories lands in the same transaction.
 */
namespace Elberix.Flow.Client.Portal2.DAL.Repositories;

using Entities;
using NHibernateConfiguration;

public class PortalUnitOfWork : UnitOfWorkBase, IPortalUnitOfWork
{
    public PortalUnitOfWork(IPortalSession portalSession)
    {
        // Open must run before Session is read, because Session stays null until then.
        portalSession.Open();
        session = portalSession.Session;

        // A session fresh from Open has no active transaction, so this starts one; the check
        // leaves a transaction that is already running untouched.
        if (!session.Transaction.IsActive)
        {
            session.BeginTransaction(System.Data.IsolationLevel.ReadCommitted);
        }
    }

    /// <summary>
    /// This constructor leaves session null, so a getter would pass null to RepositoryBase, which
    /// throws ArgumentNullException; every repository used must then be assigned through its
    /// setter.
    /// </summary>
    public PortalUnitOfWork() { }

    /// <summary>
    /// Null until first read; the getter keeps the repository it builds, and setting null makes the
    /// next read build a fresh one over the current session.
    /// </summary>
    private IRepositoryBase<Migration>? _migrationRepository;
    public IRepositoryBase<Migration> MigrationRepository { 
        get { return _migrationRepository ?? (_migrationRepository = new RepositoryBase<Migration>(session)); } 
        set { _migrationRepository = value; }
    }

    private IRepositoryBase<PortalProperty>? _portalPropertyRepository;
    public IRepositoryBase<PortalProperty> PortalPropertyRepository {
        get { return _portalPropertyRepository ?? (_portalPropertyRepository = new RepositoryBase<PortalProperty>(session)); }
        set { _portalPropertyRepository = value; }
    }

    private IRepositoryBase<NavigationItem>? _navigationItemRepository;
    public IRepositoryBase<NavigationItem> NavigationItemRepository
    {
        get { return _navigationItemRepository ?? (_navigationItemRepository = new RepositoryBase<NavigationItem>(session)); }
        set { _navigationItemRepository = value; }
    }

    private IRepositoryBase<PortletContainer>? _portletContainerRepository;
    public IRepositoryBase<PortletContainer> PortletContainerRepository
    {
        get { return _portletContainerRepository ?? (_portletContainerRepository = new RepositoryBase<PortletContainer>(session)); }
        set { _portletContainerRepository = value; }
    }

    private IRepositoryBase<Portlet>? _portletRepository;
    public IRepositoryBase<Portlet> PortletRepository
    {
        get { return _portletRepository ?? (_portletRepository = new RepositoryBase<Portlet>(session)); }
        set { _portletRepository = value; }
    }

    private IRepositoryBase<FlowRoleToNavigationItem>? _flowRoleToNavigationItemRepository;
    public IRepositoryBase<FlowRoleToNavigationItem> FlowRoleToNavigationItemRepository
    {
        get { return _flowRoleToNavigationItemRepository ?? (_flowRoleToNavigationItemRepository = new RepositoryBase<FlowRoleToNavigationItem>(session)); }
        set { _flowRoleToNavigationItemRepository = value; }
    }

    private IRepositoryBase<Lov>? _lovRepository;
    public IRepositoryBase<Lov> LovRepository
    {
        get { return _lovRepository ?? (_lovRepository = new RepositoryBase<Lov>(session)); }
        set { _lovRepository = value; }
    }

    private IRepositoryBase<UserOnboardingStep>? _userOnboardingStepRepository;
    public IRepositoryBase<UserOnboardingStep> UserOnboardingStepRepository
    {
        get { return _userOnboardingStepRepository ?? (_userOnboardingStepRepository = new RepositoryBase<UserOnboardingStep>(session)); }
        set { _userOnboardingStepRepository = value; }
    }

    private IRepositoryBase<Translation>? _translationRepository;
    public IRepositoryBase<Translation> TranslationRepository
    {
        get { return _translationRepository ?? (_translationRepository = new RepositoryBase<Translation>(session)); }
        set { _translationRepository = value; }
    }

    private IRepositoryBase<TranslationValue>? _translationValueRepository;
    public IRepositoryBase<TranslationValue> TranslationValueRepository
    {
        get { return _translationValueRepository ?? (_translationValueRepository = new RepositoryBase<TranslationValue>(session)); }
        set { _translationValueRepository = value; }
    }

    private IRepositoryBase<Theme>? _themeRepository;
    public IRepositoryBase<Theme> ThemeRepository
    {
        get { return _themeRepository ?? (_themeRepository = new RepositoryBase<Theme>(session)); }
        set { _themeRepository = value; }
    }
}
