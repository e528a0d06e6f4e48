/*
 * Replaces the nullable AutoHideHeader flag on portlet containers with the HeaderVisibility value.
 * A new text column is added first. Then each container that has a flag is mapped: true becomes
 * HIDDEN, false becomes VISIBLE, and the old flag is cleared to null. Containers whose flag is
 * already null keep a null HeaderVisibility and are not updated. A single Flush at the end writes
 * all the changes.
 */
#pragma warning disable S3236 // Caller information arguments should not be provided explicitly
namespace Elberix.Flow.Client.Portal2.MigrationEngine.Migrations
{
    using System;
    using System.Runtime.CompilerServices;
    using DAL.Entities;
    using DAL.Enums;
    using DAL.Repositories;
    using Misc.NcJsonConverter;
    using Plugins.Interfaces;
    using Services;

    public class Migration1664889391 : IMigration
    {
        private readonly IPortalUnitOfWork portalUnitOfWork;
        private readonly IExecuteRawSqlService executeRawSqlService;
        private readonly INcJsonConverter converter;

        public int MigrationTimeStamp => 1664889391;

        public Migration1664889391(
            IPortalUnitOfWork portalUnitOfWork,
            INcJsonConverter converter,
            IExecuteRawSqlService executeRawSqlService)
        {
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
            this.converter = converter ?? throw new ArgumentNullException(nameof(converter));
            this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
        }

        public void Execute()
        {
            // The column is added before the loop, because the entity updates below write to it.
            // Using nameof ties the table and column names to the entity class.
            this.executeRawSqlService.Execute($"ALTER TABLE {nameof(PortletContainer)} ADD {nameof(PortletContainer.HeaderVisibility)} TEXT");

            foreach (PortletContainer portletContainer in this.portalUnitOfWork.PortletContainerRepository.Get())
            {
                // A null flag means the container is skipped entirely.
                if (portletContainer.AutoHideHeader.HasValue)
                {
                    if (portletContainer.AutoHideHeader.Value)
                    {
                        // A true flag maps to HIDDEN.
                        portletContainer.HeaderVisibility = HeaderVisibility.HIDDEN;
                    }
                    else
                    {
                        // A false flag maps to VISIBLE.
                        portletContainer.HeaderVisibility = HeaderVisibility.VISIBLE;
                    }

                    // Clearing the flag means the loop skips this container on any later run, so
                    // its HeaderVisibility is not mapped a second time.
                    portletContainer.AutoHideHeader = null;
                    this.portalUnitOfWork.PortletContainerRepository.Update(portletContainer);
                }
            }

            // All queued container updates are written in this one call.
            this.portalUnitOfWork.Flush();
        }
    }
}
