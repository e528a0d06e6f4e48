/*
 * Turns the rows a QueryBuilder returns into domain objects through a caller-supplied conversion.
 * ConvertAll loads every matching row into a list. ConvertSingle returns default (null for
 * reference types) when no row matches.
 */
using ElbeRix.Flow.Server.DataSource.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Server.DataSource.Crud
{
    internal static class QueryBuilderExtensions
    {
        public static List<TDomain> ConvertAll<T, TDomain>(this QueryBuilder<T> builder, Func<T, TDomain> convert)
        {
            return builder.QueryAll().Select(convert).ToList();
        }

        public static TDomain ConvertSingle<T, TDomain>(this QueryBuilder<T> builder, Func<T, TDomain> convert)
        {
            return builder.QuerySingle().Select(convert).Otherwise(() => default);
        }
    }
}
