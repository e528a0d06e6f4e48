using Microsoft.Extensions.Configuration;
using NHibernate;
using NHibernate.Caches.CoreMemoryCache;
using NHibernate.Cfg;
using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.DAL.Mappings;
using Configuration = NHibernate.Cfg.Configuration;

namespace Elberix.Flow.Client.Portal2.DAL.NHibernateConfiguration
{
	/// <summary>
	/// Declares a holder for one NHibernate ISession, exposed through Session, along with an Open
	/// method.
	/// </summary>
	public interface IPortalSession
    {
        ISession Session { get; }
        void Open();
	}
}
