/*
 * Extends LovBase with a configuration string and one key/value pair, keyed by a Guid Id.
 */
using NHibernate.Mapping.ByCode.Conformist;
using System.Data.SqlTypes;

namespace Elberix.Flow.Client.Portal2.DAL.Entities
{
    public class Lov : LovBase
	{
		public virtual string Configuration { get; set; }
		public virtual string Key { get; set; }
		public virtual string Value { get; set; }
    }
}
