/*
 * Pairs an Id with an OrderId; both default to zero when unset.
 */
namespace ElbeRix.Portal.Web.Models
{
    public class OrderViewModel
    {
        public int Id { get; set; }

        public int OrderId { get; set; }
    }
}
