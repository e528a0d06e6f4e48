/*
 * Contract that applies a list of tab order DTOs.
 */
using System.Collections.Generic;
using ElbeRix.Portal.DTO;

namespace ElbeRix.Portal.Services.Order
{
    public interface ITabOrderService
    {
        void ApplyTabOrder(IList<OrderDto> tabOrders);
    }
}
