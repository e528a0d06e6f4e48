/*
 * Groups repositories for the flow entities under one NHibernate session taken from a FlowSession.
 * The constructor makes sure a transaction is running on that session. Each repository property
 * builds its RepositoryBase on first read, and every repository is built on the same session. As a
 * result, work done through any of them shares one session and one transaction.
 */
namespace ElbeRix.Portal.DAL.Repositories
{
    using ElbeRix.Portal.DAL.Entities.Flow;
    using ElbeRix.Portal.DAL.NHibernateConfiguration;
    using System.Data;

    public class FlowUnitOfWork : UnitOfWorkBase
    {
        /// <summary>
        /// Each repository field stays null until its property is first read. From then on it holds
        /// the single instance returned for the life of this unit of work.
        /// </summary>
        private RepositoryBase<EnvironmentConnectorSettings> environmentConnectorSettingsRepository;
        private RepositoryBase<EnvironmentConnectors> environmentConnectorsRepository;
		private RepositoryBase<SessionPasswords> sessionPasswordsRepository;
        private RepositoryBase<Connectors> connectorsRepository;
        private RepositoryBase<Environments> environmentsRepository;
        private RepositoryBase<RootRole> rootRoleRepository;
        private RepositoryBase<Role> roleRepository;
        private RepositoryBase<UserRole> userRoleRepository;
        private RepositoryBase<User> userRepository;

        /// <summary>
        /// Creates transaction
        /// </summary>
        /// <param name="flowSession">Flow session object</param>
        public FlowUnitOfWork(FlowSession flowSession)
        {
            // The session is fetched once here. Every repository created later is bound to this
            // same session object.
            this.session = flowSession.GetSession();

            // An already active transaction is left in place rather than restarted, so the
            // existing transaction stays in effect. A new transaction is begun only when none is
            // active.
            if (!this.session.Transaction.IsActive)
            {
                // Under ReadCommitted, queries see only rows that other transactions have already
                // committed.
                this.session.BeginTransaction(IsolationLevel.ReadCommitted);
            }
        }

        public RepositoryBase<Environments> EnvironmentsRepository
        {
            get
            {
                // On the first read the field is null and a repository is created. Every later
                // read returns that same instance.
                if (this.environmentsRepository == null)
                {
                    this.environmentsRepository = new RepositoryBase<Environments>(this.session);
                }

                return this.environmentsRepository;
            }
        }

        public RepositoryBase<User> UserRepository
        {
            get
            {
                if (this.userRepository == null)
                {
                    this.userRepository = new RepositoryBase<User>(this.session);
                }

                return this.userRepository;
            }
        }

        public RepositoryBase<Role> RoleRepository
        {
            get
            {
                if (this.roleRepository == null)
                {
                    this.roleRepository = new RepositoryBase<Role>(this.session);
                }

                return this.roleRepository;
            }
        }

        public RepositoryBase<RootRole> RootRoleRepository
        {
            get
            {
                if (this.rootRoleRepository == null)
                {
                    this.rootRoleRepository = new RepositoryBase<RootRole>(this.session);
                }

                return this.rootRoleRepository;
            }
        }

        /// <summary>
        /// Gets user role repository
        /// </summary>
        public RepositoryBase<UserRole> UserRoleRepository
        {
            get
            {
                if (this.userRoleRepository == null)
                {
                    this.userRoleRepository = new RepositoryBase<UserRole>(this.session);
                }

                return this.userRoleRepository;
            }
        }

		/// <summary>
		/// Built lazily on the shared session in the same way as the other repository properties.
		/// </summary>
		public RepositoryBase<SessionPasswords> SessionPasswordsRepository
		{
			get
			{
				if (this.sessionPasswordsRepository == null)
				{
					this.sessionPasswordsRepository = new RepositoryBase<SessionPasswords>(this.session);
				}

				return this.sessionPasswordsRepository;
			}
		}
		/// <summary>
		/// Returns the repository held in environmentConnectorSettingsRepository, created on first
		/// read like the others.
		/// </summary>
		public RepositoryBase<EnvironmentConnectorSettings> EnvironmentConnectorSettingsConnectorSettingsRepository
        {
            get
            {
                if (this.environmentConnectorSettingsRepository == null)
                {
                    this.environmentConnectorSettingsRepository = new RepositoryBase<EnvironmentConnectorSettings>(this.session);
                }

                return this.environmentConnectorSettingsRepository;
            }
        }

        /// <summary>
        /// Built lazily on the shared session, so its changes join the transaction started in the
        /// constructor.
        /// </summary>
        public RepositoryBase<EnvironmentConnectors> EnvironmentConnectorsRepository
        {
            get
            {
                if (this.environmentConnectorsRepository == null)
                {
                    this.environmentConnectorsRepository = new RepositoryBase<EnvironmentConnectors>(this.session);
                }

                return this.environmentConnectorsRepository;
            }
        }

        /// <summary>
        /// The last of the lazily built repositories. Like the rest, it is created at most once per
        /// FlowUnitOfWork instance.
        /// </summary>
        public RepositoryBase<Connectors> ConnectorsRepository
        {
            get
            {
                if (this.connectorsRepository == null)
                {
                    this.connectorsRepository = new RepositoryBase<Connectors>(this.session);
                }

                return this.connectorsRepository;
            }
        }
    }
}
