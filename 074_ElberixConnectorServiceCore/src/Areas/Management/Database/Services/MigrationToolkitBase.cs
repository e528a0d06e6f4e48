/*
 * Shares context handling among the database-specific migration toolkits. A context is built
 * lazily on first access to `DbContext`. The Current strategy resolves the configured context type
 * from a new service scope. The External strategy asks the factory provider for the target
 * database type and builds a context from the migration connection string. Derived classes supply
 * metadata, type conversion, connection testing, scripts and the data commit. The base class
 * offers a helper that converts raw rows through the metadata and converter, and disposes what it
 * created.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Elberix.Connector.Service.Core.Areas.Management.Database.DbContext;
using Elberix.Connector.Service.Core.Areas.Management.Database.Model;
using Elberix.Connector.Service.Core.DbContext;

namespace Elberix.Connector.Service.Core.Areas.Management.Database.Services;

public abstract class MigrationToolkitBase : IMigrationToolkit, IDisposable
{
	/// <summary>
	/// Reading this property is what triggers context creation, through `CreateDbContextInternal`.
	/// </summary>
	public ConnectorDbContextBase DbContext => lazyDbContext.Value;
	/// <summary>
	/// Left for derived classes to set. `ConvertToSqlDataTypes` dereferences it without a check, so
	/// it must be assigned before that is called.
	/// </summary>
	protected IDatabaseMetadataService? MetadataService;
	protected IDatabaseTypeConverter? DbTypeConverter;

	private bool isDisposed = false;
	private readonly DatabaseStrategyType databaseStrategyType;
	private readonly Type currentDbContextType;
	private readonly MigrationOptions? migrationOptions;
	private readonly IServiceScopeFactory serviceScopeFactory;
	private readonly IMigrationDbFactoryProvider migrationDbFactoryProvider;
	private readonly IConnectorServiceInformation serviceInformation;
	/// <summary>
	/// This field is not readonly because `Reset` swaps in a fresh `Lazy`, so the next access to
	/// `DbContext` builds a new context.
	/// </summary>
	private Lazy<ConnectorDbContextBase> lazyDbContext;

	protected MigrationToolkitBase(
		DatabaseStrategyType databaseStrategyType,
		Type currentDbContextType,
		MigrationOptions? migrationOptions,
		IServiceScopeFactory serviceScopeFactory,
		IMigrationDbFactoryProvider migrationDbFactoryProvider,
		IConnectorServiceInformation serviceInformation)
	{
		this.databaseStrategyType = databaseStrategyType;
		this.currentDbContextType = currentDbContextType;
		this.migrationOptions = migrationOptions;
		this.serviceScopeFactory = serviceScopeFactory;
		this.migrationDbFactoryProvider = migrationDbFactoryProvider;
		this.serviceInformation = serviceInformation;
		// The default `Lazy` mode runs the factory delegate once, even under concurrent first
		// access.
		lazyDbContext = new Lazy<ConnectorDbContextBase>(CreateDbContextInternal);
	}

	public void Reset()
	{
		// The previous context is not disposed here, and the cleared services are expected to be
		// set again before further use.
		lazyDbContext = new Lazy<ConnectorDbContextBase>(CreateDbContextInternal);
		DbTypeConverter = null;
		MetadataService = null;
	}

	private ConnectorDbContextBase CreateDbContextInternal()
	{
		return databaseStrategyType switch
		{
			DatabaseStrategyType.Current => CreateCurrentDbContext(),
			DatabaseStrategyType.External => CreateExternalDbContext(),
			_ => throw new ArgumentOutOfRangeException()
		};
	}

	private ConnectorDbContextBase CreateCurrentDbContext()
	{
		// The scope is not disposed here; the resolved context is returned on its own.
		var scope = serviceScopeFactory.CreateScope();

		return (ConnectorDbContextBase)scope.ServiceProvider.GetRequiredService(currentDbContextType);
	}

	private ConnectorDbContextBase CreateExternalDbContext()
	{
		// The External strategy requires migration options. If they are null, this line throws
		// before any factory lookup.
		var migrationDbContextFactory = migrationDbFactoryProvider.GetFactory(migrationOptions!.TargetDatabaseType);

		return migrationDbContextFactory.CreateDbContextForMigration(migrationOptions.ConnectionString, serviceInformation);
	}

	/// <summary>
	/// Applies pending migrations to whichever database the strategy selected; a context without
	/// migrations gets its schema from the model, as the service's own start does.
	/// </summary>
	public async Task InitializeDatabaseAsync()
	{
		if (DbContext.Database.GetMigrations().Any())
			await DbContext.Database.MigrateAsync();
		else
			await DbContext.Database.EnsureCreatedAsync();
	}

	/// <summary>
	/// Runs a data copy's statements as one batch. Their values are written into the text, so their braces
	/// are doubled: EF Core reads a raw SQL text as a format string.
	/// </summary>
	protected Task ExecuteStatementsAsync(string statements) =>
		DbContext.Database.ExecuteSqlRawAsync(statements.Replace("{", "{{").Replace("}", "}}"));

	/// <summary>
	/// Returns new lists with the same outer and inner order. Only each item's `Value` is replaced,
	/// by converting it to the column type that the metadata reports for its table and column.
	/// </summary>
	protected List<List<SqlRawDataItem>> ConvertToSqlDataTypes(List<List<SqlRawDataItem>> rawDataList)
	{
		var convertedDbDataList = new List<List<SqlRawDataItem>>();

		foreach (var rawDataChain in rawDataList)
		{
			var convertedRawData = new List<SqlRawDataItem>();

			foreach (var rawDataItem in rawDataChain)
			{
				var type = MetadataService!.GetColumnType(rawDataItem.TableName, rawDataItem.ColumnName);

				// The abstract getter is called here rather than the `DbTypeConverter` field, so
				// each derived class decides how the converter is supplied.
				var typedValue = GetDbTypeConverter().ToDatabaseType(rawDataItem.Value, type);

				convertedRawData.Add(new SqlRawDataItem
				{
					TableName = rawDataItem.TableName,
					ColumnName = rawDataItem.ColumnName,
					Value = typedValue
				});
			}
			convertedDbDataList.Add(convertedRawData);
		}

		return convertedDbDataList;
	}

    public abstract IDatabaseMetadataService GetMetadataService();
	public abstract IDatabaseTypeConverter GetDbTypeConverter();

	public abstract Task<bool> TestConnectionAsync();
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
    protected virtual void Dispose(bool disposing)
    {
        // Repeated calls do nothing after the first.
        if (isDisposed) return;

        if (disposing)
        {
            // Checking `IsValueCreated` avoids building a context only to dispose it.
            if (lazyDbContext.IsValueCreated)
            {
                lazyDbContext.Value.Dispose();
            }

            MetadataService?.Dispose();
        }
        isDisposed = true;
    }

	public abstract Task ExecutePreMigrationScriptAsync();
	public abstract Task ExecutePostMigrationScriptAsync();

	public abstract Task CommitMigrationRaw(List<List<SqlRawDataItem>> rawDataList);
}
