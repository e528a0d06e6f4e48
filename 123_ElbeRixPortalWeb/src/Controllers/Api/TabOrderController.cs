/*
 * Applies a tab order sent by the client. Each OrderViewModel is mapped to an OrderDto, and the
 * whole list goes to the tab order service in one call, behind PortalSessionActionFilter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;
using AutoMapper;
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.PortletPlugin.Filters;
using ElbeRix.Portal.Services.Order;
using ElbeRix.Portal.Web.Models;

namespace ElbeRix.Portal.Web.Controllers.Api
{
    [PortalSessionActionFilter]
    public class TabOrderController : ApiController
    {
        private readonly ITabOrderService _tabOrderService;

        public TabOrderController(ITabOrderService tabOrderService)
        {
            if (tabOrderService == null)
                throw new ArgumentNullException("tabOrderService");

            _tabOrderService = tabOrderService;
        }
        public void Post(List<OrderViewModel> tabOrders)
        {
            // A null list makes Select throw ArgumentNullException before the service is called.
            _tabOrderService.ApplyTabOrder(tabOrders.Select(Mapper.Map<OrderDto>).ToList());
        }
    }
}
