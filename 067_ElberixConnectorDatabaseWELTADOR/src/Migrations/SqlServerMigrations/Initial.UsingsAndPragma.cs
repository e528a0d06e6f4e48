using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Elberix.Connector.Database.WELTADOR10.DbContext;
#nullable disable

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace Elberix.Connector.Database.WELTADOR10.Migrations.SqlServerMigrations
{
    /// <inheritdoc />
    public partial class Initial : Migration
    {
    }
}
