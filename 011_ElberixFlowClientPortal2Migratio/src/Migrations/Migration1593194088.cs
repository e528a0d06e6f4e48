/*
 * Moves every portlet of type "RecordView" from a flat list of record views to a list of groups,
 * by rewriting the JSON in its Configuration. Each configuration string is read twice. The old
 * shape supplies the record views, and the new shape carries every other setting across unchanged.
 * All old record views are then placed in one new group, which becomes the only entry in Groups.
 * The result is serialized back onto the same portlet entity.
 */
namespace Elberix.Flow.Client.Portal2.MigrationEngine.Migrations
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using DAL.Entities;
    using DAL.Repositories;
    using Newtonsoft.Json;
    using Plugins.Interfaces;
    using Plugins.RecordView;
    using Services;

    public class Migration1593194088 : IMigration
    {
        private readonly IExecuteRawSqlService executeRawSqlService;
        private readonly IPortalUnitOfWork portalUnitOfWork;

        public int MigrationTimeStamp => 1593194088;

        public Migration1593194088(IExecuteRawSqlService executeRawSqlService, IPortalUnitOfWork portalUnitOfWork)
        {
            this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
            this.portalUnitOfWork = portalUnitOfWork;
        }

        public void Execute()
        {
            // The type match is an exact, case-sensitive string comparison, so portlets whose type
            // is spelled any other way are left alone.
            foreach (Portlet portlet in portalUnitOfWork.PortletRepository.Get().Where(p => p.PortletType == "RecordView"))
            {
                // The old shape is read only for its RecordViews list.
                RecordViewConfigurationOld oldConfiguration =
                    JsonConvert.DeserializeObject<RecordViewConfigurationOld>(portlet.Configuration);
                // The same JSON is read again as the new shape, so settings that both shapes share
                // survive the round trip.
                RecordViewConfiguration newConfiguration =
                    JsonConvert.DeserializeObject<RecordViewConfiguration>(portlet.Configuration);
                var newGroup = new RecordViewGroup();
                newGroup.RecordViews.AddRange(oldConfiguration.RecordViews);
                // This overwrites any Groups the new-shape read produced, so every RecordView
                // portlet ends with exactly one group.
                newConfiguration.Groups = new List<RecordViewGroup> { newGroup };
                portlet.Configuration = JsonConvert.SerializeObject(newConfiguration);
            }
        }
    }
}
