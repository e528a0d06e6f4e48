/*
 * Copies new display positions onto portlets. The ids in the given list pick which portlets are
 * loaded, each loaded portlet takes the OrderId of its matching entry and is updated, and the unit
 * of work is committed once after the loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.DTO;
using NHibernate.Linq;

namespace ElbeRix.Portal.Services.Order
{
    public class PortletOrderService : IPortletOrderService
    {
        private readonly PortalUnitOfWork _portalUnitOfWork;

        public PortletOrderService(PortalUnitOfWork portalUnitOfWork)
        {
            _portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
        }

        public void ApplyTabOrder(IList<OrderDto> portletOrders)
        {
            // An empty list returns at once, so nothing is queried and Commit is not called.
            if (portletOrders.Count <= 0)
            {
                return;
            }

            // A hash set keeps the Contains test cheap when the repository query is filtered.
            var ids = portletOrders.Select(x => x.Id).ToHashSet();

            var portlets = _portalUnitOfWork.PortletRepository.Get().Where(x => ids.Contains(x.Id));

            foreach (var portlet in portlets)
            {
                // If the list holds the same id twice, First uses the earliest entry.
                portlet.OrderId = portletOrders.First(x => x.Id == portlet.Id).OrderId;
                _portalUnitOfWork.PortletRepository.Update(portlet);
            }

            _portalUnitOfWork.Commit();
        }
    }
}
