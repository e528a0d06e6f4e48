/*
 * Gives access to the portal entity repositories through IPortalUnitOfWork, all bound to one
 * session taken from a PortalSession. The constructor makes sure that session has an active
 * read-committed transaction, so every save, update or delete made through any repository joins
 * the same transaction. Each repository is built on first access and cached in its field, so
 * repeated reads of a property return the same instance. Changes are written by Commit, or
 * discarded by Rollback, both inherited from UnitOfWorkBase; Dispose then disposes the session.
 */
using System.Data;
using ElbeRix.Portal.DAL.Entities.Portal;
using ElbeRix.Portal.DAL.NHibernateConfiguration;

namespace ElbeRix.Portal.DAL.Repositories
{
	public class PortalUnitOfWork : UnitOfWorkBase, IPortalUnitOfWork
	{
		private RepositoryBase<Entities.Portal.Portal> _portalRepository = null;
		/// <summary>
		/// Built on first read and kept in the field, so each unit of work holds at most one
		/// repository per entity type, all sharing the session.
		/// </summary>
		public RepositoryBase<Entities.Portal.Portal> PortalRepository { get { return _portalRepository ?? (_portalRepository = new RepositoryBase<Entities.Portal.Portal>(session)); } }

		private RepositoryBase<Entities.Portal.PortalProperty> _portalPropertyRepository = null;
		public RepositoryBase<Entities.Portal.PortalProperty> PortalPropertyRepository { get { return _portalPropertyRepository ?? (_portalPropertyRepository = new RepositoryBase<Entities.Portal.PortalProperty>(session)); } }

		private IRepositoryBase<Entities.Portal.Tab> _tabRepository = null;
		/// <summary>
		/// Unlike the other properties, this one is typed as IRepositoryBase, so callers see only
		/// the members that interface declares; the object is still a RepositoryBase over the same
		/// session.
		/// </summary>
		public IRepositoryBase<Entities.Portal.Tab> TabRepository { get { return _tabRepository ?? (_tabRepository = new RepositoryBase<Entities.Portal.Tab>(session)); } }

		private RepositoryBase<Entities.Portal.Section> _sectionRepository = null;
		public RepositoryBase<Entities.Portal.Section> SectionRepository { get { return _sectionRepository ?? (_sectionRepository = new RepositoryBase<Entities.Portal.Section>(session)); } }

		private RepositoryBase<Entities.Portal.Portlet> _portletRepository = null;
		public RepositoryBase<Entities.Portal.Portlet> PortletRepository { get { return _portletRepository ?? (_portletRepository = new RepositoryBase<Entities.Portal.Portlet>(session)); } }

		private RepositoryBase<Entities.Portal.PortletProperty> _portletPropertyRepository = null;
		public RepositoryBase<Entities.Portal.PortletProperty> PortletPropertyRepository { get { return _portletPropertyRepository ?? (_portletPropertyRepository = new RepositoryBase<Entities.Portal.PortletProperty>(session)); } }

		private RepositoryBase<Entities.Portal.PortletContainer> _portletContainerRepository = null;
		public RepositoryBase<Entities.Portal.PortletContainer> PortletContainerRepository { get { return _portletContainerRepository ?? (_portletContainerRepository = new RepositoryBase<Entities.Portal.PortletContainer>(session)); } }

		private RepositoryBase<Entities.Portal.Plugin> _pluginRepository = null;
		public RepositoryBase<Entities.Portal.Plugin> PluginRepository { get { return _pluginRepository ?? (_pluginRepository = new RepositoryBase<Entities.Portal.Plugin>(session)); } }

		private RepositoryBase<Entities.Portal.Command> _commandRepository = null;
		public RepositoryBase<Entities.Portal.Command> CommandRepository { get { return _commandRepository ?? (_commandRepository = new RepositoryBase<Entities.Portal.Command>(session)); } }

		private RepositoryBase<Entities.Portal.FlowGroupTab> _flowGroupTabRepository = null;
		public RepositoryBase<Entities.Portal.FlowGroupTab> FlowGroupTabRepository { get { return _flowGroupTabRepository ?? (_flowGroupTabRepository = new RepositoryBase<Entities.Portal.FlowGroupTab>(session)); } }

		private RepositoryBase<Entities.Portal.FlowGroupRole> _flowGroupRoleRepository = null;
		/// <summary>
		/// PortalSqlServerUnitOfWork has no repository for FlowGroupRole; this property exists only
		/// here.
		/// </summary>
		public RepositoryBase<Entities.Portal.FlowGroupRole> FlowGroupRoleRepository { get { return _flowGroupRoleRepository ?? (_flowGroupRoleRepository = new RepositoryBase<Entities.Portal.FlowGroupRole>(session)); } }

		private RepositoryBase<Entities.Portal.Lov> _lovRepository = null;
		public RepositoryBase<Entities.Portal.Lov> LovRepository { get { return _lovRepository ?? (_lovRepository = new RepositoryBase<Entities.Portal.Lov>(session)); } }

		private RepositoryBase<Entities.Portal.Query> _queryRepository = null;
		public RepositoryBase<Entities.Portal.Query> QueryRepository { get { return _queryRepository ?? (_queryRepository = new RepositoryBase<Entities.Portal.Query>(session)); } }

		private RepositoryBase<Entities.Portal.Translation> _translationRepository = null;
		public RepositoryBase<Entities.Portal.Translation> TranslationRepository { get { return _translationRepository ?? (_translationRepository = new RepositoryBase<Entities.Portal.Translation>(session)); } }

		private RepositoryBase<Entities.Portal.TranslationValue> _translationValueRepository = null;
		public RepositoryBase<Entities.Portal.TranslationValue> TranslationValueRepository { get { return _translationValueRepository ?? (_translationValueRepository = new RepositoryBase<Entities.Portal.TranslationValue>(session)); } }

		private RepositoryBase<Entities.Portal.GlobalVariable> _globalVariableRepository = null;
		public RepositoryBase<Entities.Portal.GlobalVariable> GlobalVariableRepository { get { return _globalVariableRepository ?? (_globalVariableRepository = new RepositoryBase<Entities.Portal.GlobalVariable>(session)); } }

		/// <summary>
		/// The PortalSession passed in gives up its session to this object, and disposing the unit
		/// of work disposes that session.
		/// </summary>
		public PortalUnitOfWork(PortalSession portalSession)
		{
			// There is no null check here, unlike PortalSqlServerUnitOfWork; PortalSession opens a
			// session in its constructor, so Session is set whenever that construction succeeded.
			session = portalSession.Session;
			// A transaction already active on the session is reused rather than nested; otherwise
			// a ReadCommitted one is started so that Commit has an active transaction to complete.
			if (!session.Transaction.IsActive)
			{
				session.BeginTransaction(IsolationLevel.ReadCommitted);
			}
		}
	}
}
