/*
 * Runs portal startup as one unit of work: migrations, the input data feed load and the
 * translation build run in that order, then all changes are committed together. Any exception
 * rolls the unit of work back, is logged and rethrown to the caller.
 */
using System;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.MigrationEngine;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Services.InputDataFeed;
using Elberix.Flow.Client.Portal2.Services.Translations;

namespace Elberix.Flow.Client.Portal2.Web.Api.Misc
{
  public class PortalBootstrapper : IPortalBootstrapper
  {
    private readonly IPortalUnitOfWork portalUnitOfWork;
    private readonly IInputDataFeed inputDataFeed;
    private readonly IMigrationExecutor migrationExecutor;
    private readonly IPortalTranslationBuilder portalTranslationBuilder;
    private readonly ILog logger;

    /// <summary>
    /// Every dependency is required; a null argument fails construction with ArgumentNullException.
    /// </summary>
    public PortalBootstrapper(IPortalUnitOfWork portalUnitOfWork, IInputDataFeed inputDataFeed, IMigrationExecutor migrationExecutor, IPortalTranslationBuilder portalTranslationBuilder, ILog logger)
    {
      this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
      this.inputDataFeed = inputDataFeed ?? throw new ArgumentNullException(nameof(inputDataFeed));
      this.migrationExecutor = migrationExecutor ?? throw new ArgumentNullException(nameof(migrationExecutor));
      this.portalTranslationBuilder = portalTranslationBuilder ?? throw new ArgumentNullException(nameof(portalTranslationBuilder));
      this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
    }
    public void Run()
    {
      try
      {
        migrationExecutor.Execute();
        inputDataFeed.Load();
        portalTranslationBuilder.Build();
        // Commit comes last so a failure in any earlier step leaves nothing committed.
        portalUnitOfWork.Commit();
      }
      catch (Exception exception)
      {
        portalUnitOfWork.Rollback();
        logger.Error("Error in Portal Bootstrapper: " + exception.Message);
        // Bare throw rethrows with the original stack trace; the log line holds only the message.
        throw;
      }
    }
  }
}
