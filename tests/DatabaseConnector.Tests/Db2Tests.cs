/*
 * Tests the connector service end to end and in parts. The first test configures a host through
 * its Create page, then runs a script, an iterated script, queries and a failing query through the
 * execution queue, against a SQLite file named as the database. Other tests check the conversion
 * of named bind variables, that a credentials test leaves the submitted password alone, and the
 * migrations, both run on SQLite files and scripted offline for SQL Server. Most tests get their
 * host from ConnectorHost.Start; the first builds its own so it can prepare the database file
 * before starting.
 */
using Bunit;
using Elberix.Connector.Database.Db2.Areas.Configuration.Model;
using Elberix.Connector.Database.Db2.Areas.Configuration.Pages;
using Elberix.Connector.Database.Db2.Areas.Operations;
using Elberix.Connector.Database.Db2.DbContext;
using Elberix.Connector.Service.Core;
using Elberix.Connector.Service.Core.Areas.Configuration.Repositories;
using Elberix.Connector.Service.Core.Areas.Configuration.Services;
using Elberix.Connector.Service.Core.Areas.Execution.Services;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Shared.Execution;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using System.Text.RegularExpressions;

/// <summary>
/// The DB2 connector service's own host (in-process, on SQLite), its database a SQLite file behind the
/// DB2 provider stand-in.
/// </summary>
public class Db2Tests
{
    [Fact]
    public async Task ConfiguredOnItsPageItRunsACommandAQueryAndAScriptAndReportsASyntaxError()
    {
        // The target database is a SQLite file holding an empty person table, and its path is
        // entered below as the database name.
        var folder = Directory.CreateTempSubdirectory("db2").FullName;
        var database = Path.Combine(folder, "SAMPLE.db");
        using (var connection = new SqliteConnection($"Data Source={database}"))
        {
            connection.Open();
            new SqliteCommand("CREATE TABLE person (id INTEGER, name TEXT)", connection).ExecuteNonQuery();
        }
        // Port 0 and a store file in the same temporary folder keep this host apart from any
        // other.
        using var host = Infrastructure.CreateHostBuilder<Elberix.Connector.Database.Db2.Startup>(["--urls", "http://127.0.0.1:0",
            "--ConnectionStrings:LocalDb", $"Data Source={Path.Combine(folder, "connector.db")}"]).Build();
        using (var scope = host.Services.CreateScope())
            scope.ServiceProvider.GetRequiredService<DatabaseConnectorSqliteDbContext>().Database.EnsureCreated();
        await host.StartAsync();

        var repository = host.Services.GetRequiredService<IConfigurationRepository<Db2DatabaseConnectorConfiguration>>();
        await using (var context = new BunitContext())
        {
            context.JSInterop.Mode = JSRuntimeMode.Loose;
            using var scope = host.Services.CreateScope();
            context.Services.AddFallbackServiceProvider(scope.ServiceProvider);
            context.Services.AddScoped<Radzen.DialogService>().AddScoped<Radzen.NotificationService>();
            context.AddAuthorization().SetAuthorized("admin");
            var page = context.Render<Create>();
            // Change raises each input's change event, which is how the bound form fields receive
            // their values.
            foreach (var (name, value) in new[] { ("ConfigName", "sample"), ("Hostname", "127.0.0.1"), ("DatabaseName", database), ("Username", "db2inst1") })
                page.Find($"input[name={name}]").Change(value);
            page.Find("form").Submit();
            // The page cancels its request when it closes: it stays open until the configuration is stored.
            for (var i = 0; i < 150 && (await repository.GetAllConfigurationsAsync(default)).Count == 0; i++)
                await Task.Delay(200);
        }
        // Single fails unless the form stored exactly one configuration.
        var configuration = (await repository.GetAllConfigurationsAsync(default)).Single();
        Assert.Equal(database, configuration.DatabaseName);

        var queue = host.Services.GetRequiredService<IExecutionQueueService>();
        // A fresh id with the internal partner; the same context goes with every request below.
        var requestContext = host.Services.GetRequiredService<IRequestContextFactory>().CreateContext(Guid.NewGuid(), Elberix.Connector.Service.Core.Areas.Partner.Model.Partner.InternalPartner);
        // Sends one request and waits for its response. kind is the operation element's opening
        // text, attributes included, and only its first word closes the element, so "script
        // iterator='people'" gives <script iterator='people' ...>...</script>. TargetName becomes
        // the key of the result array in the response, as the expected JSON below shows.
        Task<ExecutionResponseMessage> Run(string kind, string code, string parameters = "{}") => queue.AddSynchronousRequestAndWaitForResponse(new ExecutionRequestMessage
        {
            CorrelationId = Guid.NewGuid(), CreationTime = DateTime.UtcNow, FlowUser = "admin", ConnectorId = configuration.Id, TargetName = "result",
            Parameters = parameters, OperationInformation = $"<{kind} xmlns='http://elberix.se/connector/database/1.0'><code>{code}</code></{kind.Split(' ')[0]}>"
        }, requestContext, default);

        Assert.False((await Run("script", "INSERT INTO person VALUES (1, 'Anna')")).HasFailed);
        // The iterator attribute names the parameter array, and the statement is expected to run
        // once per element with :id and :name taken from it, inserting rows 2 and 3.
        Assert.False((await Run("script iterator='people'", "INSERT INTO person VALUES (:id, :name)", "{\"people\":[{\"id\":2,\"name\":\"Bo\"},{\"id\":3,\"name\":\"Cy\"}]}")).HasFailed);
        // Only row 3 matches, so the array holds one object keyed by the selected column.
        Assert.Equal("{\"result\":[{\"name\":\"Cy\"}]}", (await Run("query", "SELECT name FROM person WHERE id = :id", "{\"id\":3}")).Response);
        // A null parameter put into the text as {note} adds nothing.
        Assert.Equal("{\"result\":[{\"name\":\"Cy\"}]}", (await Run("query", "SELECT name FROM person WHERE id = :id{note}", "{\"id\":3,\"note\":null}")).Response);
        // Values put in as {name}, in a literal or bare, are bound: a quote in one is kept as text.
        Assert.Equal("{\"result\":[{\"name\":\"Dee's Cy\"}]}", (await Run("query", "SELECT '{note} ' || name AS name FROM person WHERE id = {id}", "{\"id\":3,\"note\":\"Dee's\"}")).Response);
        // A misspelled keyword must come back as a failed response whose error message carries
        // SQLite's syntax error text.
        var error = await Run("query", "SELEC name FROM person");
        Assert.True(error.HasFailed);
        Assert.Contains("syntax error", error.ErrorMessage);
        // Stopped explicitly; the using declaration disposes the host afterwards.
        await host.StopAsync();
    }

    [Fact]
    public void AnApostropheInACommentDoesNotHideTheBindVariablesAfterIt()
    {
        // Named :id and :name become ? in order of appearance, and order receives their names in
        // that same order. The apostrophes sit inside a block comment and a line comment. Read as
        // string quotes, they would make the rest look like a literal, and the bind variables
        // would stay unconverted.
        var text = DatabaseLanguage.ConvertToPositionalParameters("INSERT INTO person /* Dee's row */ VALUES (:id, :name) -- it's new", out var order);
        Assert.Equal("INSERT INTO person /* Dee's row */ VALUES (?, ?) -- it's new", text);
        Assert.Equal(["id", "name"], order);
    }

    [Fact]
    public async Task ThePlaceholderPasswordIsNotReplacedByTheStoredOneForAnEditedHost()
    {
        await using var service = await ConnectorHost.Start<Elberix.Connector.Database.Db2.Startup, DatabaseConnectorSqliteDbContext>();
        var context = service.Get<IRequestContextFactory>().CreateInternalAdHocContext();
        var stored = new Db2DatabaseConnectorConfiguration { Name = "sample", HostName = "db.example", DatabaseName = "SAMPLE", Username = "db2inst1", Password = "secret" };
        var repository = service.Get<IConfigurationRepository<Db2DatabaseConnectorConfiguration>>();
        await repository.AddConfigurationAsync(stored, "admin", [], context, default);
        // Same Id as the stored row but another host, with a fixed GUID string as the password.
        var edited = new Db2DatabaseConnectorConfiguration { Id = (await repository.GetAllConfigurationsAsync(default)).Single().Id, Name = "sample", HostName = "other.example", DatabaseName = "SAMPLE", Username = "db2inst1", Password = "FD7BA789-4D47-434B-8BF1-7100F3164298" };

        // The result is not checked; only what the call does to edited matters.
        await service.Get<IConfigurationValidationService<Db2DatabaseConnectorConfiguration>>().TestCredentialsAsync(edited, "admin", context, default);

        // The connection to the edited host is built from this object: the stored password must not be in it.
        Assert.NotEqual("secret", edited.Password);
    }

    [Fact]
    public async Task RollingBackTheInitialSqliteMigrationDropsTheTablesItCreated()
    {
        await using var service = await ConnectorHost.Start<Elberix.Connector.Database.Db2.Startup, DatabaseConnectorSqliteDbContext>();
        // A second SQLite file, apart from the host's own store, so the migrations start from an
        // empty database.
        var database = $"Data Source={Path.Combine(service.Folder, "migrated.db")}";
        var options = new DbContextOptionsBuilder<DatabaseConnectorSqliteDbContext>().UseSqlite(database)
            .ConfigureWarnings(w => w.Ignore(RelationalEventId.PendingModelChangesWarning)).Options;
        // ActivatorUtilities takes the options given here and fills any other constructor
        // parameters from the host's services.
        using (var context = ActivatorUtilities.CreateInstance<DatabaseConnectorSqliteDbContext>(service.Host.Services, options))
        {
            var migrator = context.GetService<IMigrator>();
            // Applies migrations up to the initial one, then target 0 reverts every applied
            // migration.
            migrator.Migrate("20230905103410_Initial");
            migrator.Migrate("0");
        }
        using var connection = new SqliteConnection(database);
        connection.Open();
        // ExecuteScalar returns the count as a long, hence 0L; none of the three tables may
        // remain.
        Assert.Equal(0L, new SqliteCommand("SELECT count(*) FROM sqlite_master WHERE name IN ('TrackingFormats', 'DatabaseListeners', 'DatabaseConnectorsSettingsProperties')", connection).ExecuteScalar());
    }

    [Fact]
    public async Task TheInitialSqlServerMigrationCreatesTheTablesItReferencesAndDrops()
    {
        await using var service = await ConnectorHost.Start<Elberix.Connector.Database.Db2.Startup, DatabaseConnectorSqliteDbContext>();
        // The SQL Server provider needs a connection string, but GenerateScript never opens it.
        var options = new DbContextOptionsBuilder<DatabaseConnectorDbContext>().UseSqlServer("Server=127.0.0.1").Options;
        using var context = ActivatorUtilities.CreateInstance<DatabaseConnectorDbContext>(service.Host.Services, options);
        // The scripts are written without a server: no SQL Server can be had here.
        var migrator = context.GetService<IMigrator>();
        // null starts from an empty database; the down script runs from the initial migration back
        // to none.
        var up = migrator.GenerateScript(null, "20230905103420_Initial");
        var down = migrator.GenerateScript("20230905103420_Initial", "0");

        // Names of created tables; the negative lookahead leaves out the migrations history table.
        var created = Regex.Matches(up, @"CREATE TABLE \[(?!__EFMigrationsHistory)(\w+)\]").Select(m => m.Groups[1].Value).ToList();
        // For each foreign key, the referenced table's CREATE TABLE must come before the
        // REFERENCES clause. IndexOf gives -1 when that statement is missing, which falls outside
        // 0..m.Index.
        Assert.All(Regex.Matches(up, @"REFERENCES \[(\w+)\]"), m => Assert.InRange(up.IndexOf($"CREATE TABLE [{m.Groups[1].Value}]"), 0, m.Index));
        // Sorting both lists compares them as multisets: each created table must be dropped
        // exactly once, in any order.
        Assert.Equal(created.Order(), Regex.Matches(down, @"DROP TABLE \[(\w+)\]").Select(m => m.Groups[1].Value).Order());
    }

    [Fact]
    public async Task TheTrackingFormatsMigrationKeepsTheSettingsIdBesideTheNewListenerId()
    {
        await using var service = await ConnectorHost.Start<Elberix.Connector.Database.Db2.Startup, DatabaseConnectorSqliteDbContext>();
        var database = $"Data Source={Path.Combine(service.Folder, "migrated.db")}";
        var options = new DbContextOptionsBuilder<DatabaseConnectorSqliteDbContext>().UseSqlite(database)
            .ConfigureWarnings(w => w.Ignore(RelationalEventId.PendingModelChangesWarning)).Options;
        using var context = ActivatorUtilities.CreateInstance<DatabaseConnectorSqliteDbContext>(service.Host.Services, options);
        var migrator = context.GetService<IMigrator>();
        migrator.Migrate("20230905103410_Initial");
        // A settings row, a listener row and a tracking format row all use id 5, with the format
        // tied to settings row 5 before the later migrations run.
        context.Database.ExecuteSqlRaw("INSERT INTO DatabaseConnectorsSettingsProperties (Id, ConnectorInstanceId) VALUES (5, 'db'); " +
            "INSERT INTO DatabaseListeners (Id, ConnectorInstanceId, ConnectorInstanceName, ConnectorInstanceType, Disabled) VALUES (5, 'db', 'db', 'db2', 0); " +
            "INSERT INTO TrackingFormats (DatabaseConnectorsSettingsPropertyId, FormatType, FormatText, Parameter, ParameterValue, Method) VALUES (5, 1, 'f', 'p', 'v', 'm')");
        // Applies every migration after the initial one, up to the tracking-formats unique index
        // migration.
        migrator.Migrate("20230910072544_TrackingFormatsUniqueIndex");

        // SqlQueryRaw for a scalar type reads a column named Value, so the first SELECT aliases
        // it. UNION ALL keeps both rows, so [5, 5] means the settings id survived and the listener
        // id was set to the same value.
        Assert.Equal([5, 5], context.Database.SqlQueryRaw<int>("SELECT DatabaseConnectorsSettingsPropertyId AS Value FROM TrackingFormats UNION ALL SELECT DatabaseListenerId FROM TrackingFormats").ToList());
    }
}
