/*
 * Runs after portlets are imported and rewrites references between portlets. Exported ids are
 * replaced with the new ids stored in importObjectsMapper.PortletIdsDictionary. The first pass
 * rebuilds the sender lists of imported portlets and drops senders whose old id has no mapping.
 * The second pass lets the plugin package of each portlet with a CardList property remap ids held
 * in its own data.
 */
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Portal.Services.ImportExport
{
    public class PortletIdsImportDataUpdater : IPortalElementImportDataUpdater
    {
        private readonly IEnumerable<IPluginPackage> packages;
        private readonly PortalUnitOfWork portalUnitOfWork;
        private readonly ImportObjectsMapper importObjectsMapper;

        public PortletIdsImportDataUpdater(
            PortalUnitOfWork portalUnitOfWork,
            ImportObjectsMapper importObjectsMapper,
            IEnumerable<IPluginPackage> packages
            )
        {
            this.packages = packages;
            this.portalUnitOfWork = portalUnitOfWork 
                ?? throw new System.ArgumentNullException("portalUnitOfWork");
            this.importObjectsMapper = importObjectsMapper ?? throw new System.ArgumentNullException("importObjectsMapper");
        }

        public void Update()
        {
            // The dictionary's Values are new ids, so this picks portlets created by the import
            // that have senders.
            foreach (var portlet in portalUnitOfWork.PortletRepository.Get().Where(x =>
                    importObjectsMapper.PortletIdsDictionary.Values.Contains(x.Id) && x.Senders.Any()).ToList())
            {
                // The old sender ids are copied before Clear empties the collection.
                var senderIds = portlet.Senders.Select(x => x.SenderId).ToList();
                portlet.Senders.Clear();
                foreach (var senderId in senderIds)
                {
                    // Unmapped senders are dropped. For example, senders 5 and 9 with the mapping
                    // {5→42} leave only sender 42.
                    if (importObjectsMapper.PortletIdsDictionary.ContainsKey(senderId))
                    {
                        portlet.Senders.Add(new DAL.Entities.Portal.PortletSender()
                        {
                            SenderId = importObjectsMapper.PortletIdsDictionary[senderId]
                        });
                    }
                }
            }
            // This pass covers every portlet with a CardList property, imported or not. Single
            // throws unless exactly one package matches the portlet's type.
            foreach (var portlet in portalUnitOfWork.PortletRepository.Get().Where(x => x.Properties.Any(z=>z.PropertyKey == "CardList"))
                .ToList())
            {
                packages.Single(x => x.Code == portlet.PortletType).SetNewPortletIds(portlet.Id, importObjectsMapper.PortletIdsDictionary);
            }
        }
    }
}
