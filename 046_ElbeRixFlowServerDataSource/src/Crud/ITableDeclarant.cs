/*
 * Pairs two stores, Store and Archive, with separate lists of table declarations for each.
 */
using ElbeRix.Flow.Server.DataSource.Migration;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.DataSource.Crud
{
    public interface ITableDeclarant
    {
        IEnumerable<TableDeclaration> DeclareTables();

        IEnumerable<TableDeclaration> DeclareArchives();
        ICrudStore Store { get; }

        ICrudStore Archive { get; }
    }
}
