/*
 * Adds each given parameter to the command's collection in enumeration order.
 */
using System.Collections.Generic;
using System.Data;

namespace Elberix.Connector.Database.Shared
{
	internal static class IDbCommandExtensions
	{
		public static void AddParameters(this IDbCommand command, IEnumerable<IDbDataParameter> parameters)
		{
			foreach (var parameter in parameters)
			{
				command.Parameters.Add(parameter);
			}
		}
	}
}
