/*
 * Groups one repository for each portal entity with transaction control through Commit, Rollback
 * and Flush. It also gives direct access to the NHibernate session, so work done through several
 * repositories can be completed together.
 */
using NHibernate;
using ElbeRix.Portal.DAL.Entities.Portal;

namespace ElbeRix.Portal.DAL.Repositories
{
    public interface IPortalUnitOfWork
    {
        RepositoryBase<Command> CommandRepository { get; }
        RepositoryBase<FlowGroupTab> FlowGroupTabRepository { get; }
        RepositoryBase<GlobalVariable> GlobalVariableRepository { get; }
        RepositoryBase<Lov> LovRepository { get; }
        RepositoryBase<Plugin> PluginRepository { get; }
        RepositoryBase<PortalProperty> PortalPropertyRepository { get; }
        RepositoryBase<Entities.Portal.Portal> PortalRepository { get; }
        RepositoryBase<PortletContainer> PortletContainerRepository { get; }
        RepositoryBase<PortletProperty> PortletPropertyRepository { get; }
        RepositoryBase<Portlet> PortletRepository { get; }
        RepositoryBase<Query> QueryRepository { get; }
        RepositoryBase<Section> SectionRepository { get; }
        /// <summary>
        /// Only TabRepository is typed as the IRepositoryBase interface. The others expose the
        /// concrete RepositoryBase class.
        /// </summary>
        IRepositoryBase<Tab> TabRepository { get; }
        RepositoryBase<Translation> TranslationRepository { get; }
        RepositoryBase<TranslationValue> TranslationValueRepository { get; }

        void Commit();

        void Rollback();

        ISession GetSession();

        void Flush();
    }
}
