/*
 * Copies new order positions from a list of id and OrderId pairs onto every tab in the repository,
 * then commits once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.DTO;

namespace ElbeRix.Portal.Services.Order
{
    public class TabOrderService : ITabOrderService
    {
        private readonly PortalUnitOfWork _portalUnitOfWork;

        public TabOrderService(PortalUnitOfWork portalUnitOfWork)
        {
            _portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
        }

        public void ApplyTabOrder(IList<OrderDto> tabOrders)
        {
            // Every stored tab must have an entry in tabOrders. For a missing id, First throws
            // InvalidOperationException, and the throw happens before Commit runs.
            foreach (var tab in _portalUnitOfWork.TabRepository.Get().ToList())
            {
                tab.OrderId = tabOrders.First(x => x.Id == tab.Id).OrderId;
                _portalUnitOfWork.TabRepository.Update(tab);
            }

            _portalUnitOfWork.Commit();
        }
    }
}
