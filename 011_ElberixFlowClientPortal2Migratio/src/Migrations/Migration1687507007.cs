/*
 * Migration that marks every record view inside every group of each "RecordView" portlet
 * configuration as editable. It round-trips the stored JSON through RecordViewConfiguration.
 */
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Plugins.RecordView;
using Newtonsoft.Json;
using System;
using System.Linq;

namespace Elberix.Flow.Client.Portal2.MigrationEngine.Migrations
{
    public class Migration1687507007 : IMigration
    {
        private readonly IPortalUnitOfWork portalUnitOfWork;

        public int MigrationTimeStamp => 1687507007;

        public Migration1687507007(
            IPortalUnitOfWork portalUnitOfWork
            )
        {
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
        }

        public void Execute()
        {
            var portlets = portalUnitOfWork.PortletRepository.Get().Where(p => p.PortletType == "RecordView");

            foreach (var portlet in portlets)
            {
                // A portlet with no stored configuration is left untouched.
                if(portlet.Configuration != null)
                {
                    var configuration = JsonConvert.DeserializeObject<RecordViewConfiguration>(portlet.Configuration);
                    // The null-conditional calls skip a null configuration, a null Groups list or
                    // a null RecordViews list instead of throwing, so partly filled configurations
                    // pass through.
                    configuration?.Groups?.ForEach(group =>
                    {
                        group.RecordViews?.ForEach(view =>
                        {
                            view.IsEditable = true;
                        });
                    });
                    // The configuration is rewritten even when nothing in it was changed.
                    portlet.Configuration = JsonConvert.SerializeObject(configuration);
                }
            }
        }
    }
}
