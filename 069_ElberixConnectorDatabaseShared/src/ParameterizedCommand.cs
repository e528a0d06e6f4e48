/*
 * Pairs command text with the parameters built for it; each wrapper keeps the provider parameter
 * next to the bare variable name.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Elberix.Connector.Database.Shared
{
	public class ParameterizedCommand
	{
		public string CommandText { get; set; }
		public IEnumerable<ParameterWrapper> Parameters { get; set; }

		public class ParameterWrapper
		{
			public IDbDataParameter DbParameter { get; set; }
			public string Name { get; set; }

			/// <summary>
			/// Shows name, provider type and size; an output parameter shows size 32000.
			/// </summary>
			public override string ToString()
			{
				return String.Format("{0} ({1} [{2}])", Name, DbParameter.DbType, DbParameter.Size);
			}
		}
	}
}
