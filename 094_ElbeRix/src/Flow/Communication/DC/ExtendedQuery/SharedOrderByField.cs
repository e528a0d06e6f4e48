/*
 * Names one field to sort query results by, and whether the order is ascending.
 */
using System.Linq.Expressions;

namespace ElbeRix.Flow.Communication.DC.ExtendedQuery
{
	public class SharedOrderByField
	{
		public string Name { get; set; }
		public bool Asc { get; set; }
	}
}
