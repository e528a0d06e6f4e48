/*
 * Adds every parameter from the sequence to the command's parameter collection, in enumeration
 * order.
 */
using System.Data;
using System.Collections.Generic;

namespace ElbeRix.Extensions
{
    public static class IDbCommandEx
    {
        public static void AddParameters(this IDbCommand command, IEnumerable<IDbDataParameter> parameters)
        {
            foreach(IDbDataParameter param in parameters)
            {
                command.Parameters.Add(param);
            }
        }
    }
}
