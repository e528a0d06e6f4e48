/*
 * Builds one Autofac container for all tests from the portal's service assemblies, deleting
 * portal-data and running installation and then migration first. Tests work through In, which
 * opens a new lifetime scope per call, so each call gets its own unit of work and reads what
 * earlier calls committed. The last test calls two query string builders without the container.
 */
using Autofac;
using ElbeRix.Flow.Connector.Database;
using ElbeRix.Portal.DAL.Entities.Portal;
using ElbeRix.Portal.DAL.NHibernateConfiguration;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.Interfaces;
using ElbeRix.Portal.MigrationEngine.Installation;
using ElbeRix.Portal.MigrationEngine.Migration;
using ElbeRix.Portal.PortletPlugin;
using ElbeRix.Portal.Services;
using ElbeRix.Portal.Services.Portal;
using ElbeRix.Portal.Services.Query;
using ElbeRix.Portal.Services.Query.QueryBuilders;
using ElbeRix.Portal.Services.Query.QueryBuilders.Search;
using ElbeRix.Portal.TranslationEngine;

namespace Net48.Tests;

/// <summary>
/// The portal's services joined as the web app's bootstrapper joins them, on a fresh SQLite database
/// under the PortalDataPath of App.config; the tests on it run one at a time.
/// </summary>
[Collection("Portal database")]
public class PortalTests
{
    internal static readonly IContainer Container = Build();

    static IContainer Build()
    {
        // Removing the folder a previous run left means installation always starts from an empty
        // database; the path is relative to the working directory.
        if (Directory.Exists("portal-data"))
            Directory.Delete("portal-data", true);
        ServiceMapping.RegistersMappings();
        var builder = new ContainerBuilder();
        // Each type in the four assemblies is registered as itself and as every interface it
        // implements, with Autofac's default of a new instance per resolution.
        builder.RegisterAssemblyTypes(typeof(ServiceMapping).Assembly, typeof(LanguageService).Assembly,
                typeof(MigrationExecutor).Assembly, typeof(VersionService).Assembly)
            .AsSelf().AsImplementedInterfaces();
        builder.RegisterType<PortalSession>();
        builder.RegisterType<PortalSqlServerSession>();
        // Unit-of-work types are shared within one lifetime scope, so services resolved in one In
        // call share one unit of work.
        builder.RegisterType<PortalUnitOfWork>().AsSelf().InstancePerLifetimeScope();
        builder.RegisterType<PortalSqlServerUnitOfWork>().AsSelf().InstancePerLifetimeScope();
        var container = builder.Build();
        // Installation and migration each get their own scope, disposed before the next step, so
        // migration starts with a fresh unit of work.
        using (var scope = container.BeginLifetimeScope())
            scope.Resolve<IInstallationExecutor>().Execute();
        using (var scope = container.BeginLifetimeScope())
            scope.Resolve<IMigrationExecutor>().Execute();
        return container;
    }

    /// <summary>
    /// The scope is disposed as soon as work returns, so the result must not depend on it; tests
    /// that only assert return 0 to fit the Func signature.
    /// </summary>
    internal static T In<T>(Func<ILifetimeScope, T> work)
    {
        using var scope = Container.BeginLifetimeScope();
        return work(scope);
    }

    [Fact]
    public void FreshDatabaseIsMigratedAndHoldsAPortalWithTabsSectionsContainersAndPortlets()
    {
        // Each level goes in its own scope, parented by the id the previous Add returned; the
        // tab's parent is the portal identifier.
        var tabId = In(s => s.Resolve<IHierarchicalEntityService<TabDto>>().Add(s.Resolve<IPortalService>().GetPortalIdentifier(),
            new TabDto { Code = Guid.NewGuid(), Title = "Orders", InternalName = "orders", FlowRoles = new List<string>() }));
        var sectionId = In(s => s.Resolve<IHierarchicalEntityService<SectionDto>>().Add(tabId, new SectionDto()));
        var containerId = In(s => s.Resolve<IHierarchicalEntityService<PortletContainerDto>>().Add(sectionId,
            new PortletContainerDto { Title = "Overview", InternalName = "overview", Layout = "Row" }));
        In(s => s.Resolve<IHierarchicalEntityService<PortletDto>>().Add(containerId,
            new PortletDto { Title = "Open orders", InternalName = "open", PortletType = "Html", Content = "<p>3</p>" }));

        In(s =>
        {
            Assert.True(s.Resolve<IVersionService>().IsPortalUpToDate());
            // Reading in a new scope checks what was stored; each Single fails if its level holds
            // more than one entry.
            var tab = s.Resolve<IPortalService>().Get<PortalDto>().Tabs.Single(x => x.InternalName == "orders");
            var portlet = tab.Sections.Single().PortletContainers.Single().Portlets.Single();
            Assert.Equal(("Open orders", "<p>3</p>"), (portlet.Title, portlet.Content));
            return 0;
        });
    }

    [Fact]
    public void APageOfTranslationsSortedByValueIsTakenFromTheWholeSortedList()
    {
        In(s =>
        {
            var unitOfWork = s.Resolve<PortalUnitOfWork>();
            foreach (var i in new[] { 7, 2, 11, 4, 9, 0, 5, 10, 1, 8, 3, 6 })
            {
                var translation = new Translation { Code = $"sorted-{i}", OriginalValue = $"Text {i}", TranslationType = ElbeRix.Portal.DAL.Enums.TranslationType.SystemLabel };
                // The 00 format pads to two digits, so text order equals number order: Value 02
                // before Value 10, where Value 2 would come after Value 10.
                translation.TranslationValues = [new TranslationValue { Language = "xx", Value = $"Value {i:00}", Translation = translation }];
                unitOfWork.TranslationRepository.Add(translation);
            }
            unitOfWork.Commit();
            return 0;
        });

        // Skip 3, Take 3 over Value 00 to Value 11 ascending yields Value 03 to Value 05; the
        // shuffled insert order makes this depend on sorting before skipping.
        var pagination = new PaginationDto
        {
            Skip = 3, Take = 3,
            Search = [new SearchPredicateDto { Key = "Language", Value = "xx" }],
            Sort = [new SortPredicateDto { Code = "Value", Order = SortOrder.asc }]
        };
        var page = In(s => s.Resolve<ITranslationService>().Get(pagination, null, false).Select(x => x.Value).ToList());
        Assert.Equal(["Value 03", "Value 04", "Value 05"], page);
    }

    [Fact]
    public void AWildcardFilterLeavesTheQuotesOfOtherLiteralsAndABooleanNotEqualTakesItsValue()
    {
        // '%x%' has no placeholder and stays as written, while '%{k}%' with its quotes becomes the
        // one parameter @p1.
        var query = new QueryParametrizationService().Parametrize("select * from t where a like '%x%' and b like '%{k}%'", null,
            new ParameterListBuilder(DatabaseType.SqlServer), new Dictionary<string, string> { ["k"] = "v" });
        Assert.Equal("select * from t where a like '%x%' and b like @p1", query);

        // With the Boolean editor the text False is written as 0 and not-equal as <>.
        var predicate = new SearchPredicateDto { Key = "ACTIVE", Value = "False", Operator = SearchOperator.NotEqual, Editor = EditorType.Boolean };
        Assert.Equal(" WHERE ACTIVE <> '0'", new Db2SearchPredicateBuilder().StringifySearchPredicates([predicate]));
    }
}
