/*
 * Contract that applies a list of portlet order DTOs.
 */
using System.Collections.Generic;
using ElbeRix.Portal.DTO;

namespace ElbeRix.Portal.Services.Order
{
    public interface IPortletOrderService
    {
        void ApplyTabOrder(IList<OrderDto> portletOrders);
    }
}
