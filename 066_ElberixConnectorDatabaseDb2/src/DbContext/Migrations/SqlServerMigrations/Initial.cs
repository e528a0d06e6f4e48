/*
 * Declares a partial Entity Framework Core migration class with an empty public constructor.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Elberix.Connector.Database.Db2.DbContext;

#nullable disable

namespace Elberix.Connector.Database.Db2.DbContext.Migrations.SqlServerMigrations
{
    public partial class Initial : Migration
    {
        /// <summary>
        /// EF Core creates migration instances through a public parameterless constructor, so this
        /// one must stay public and argument-free.
        /// </summary>
        public Initial()
        {
        }
    }
}
