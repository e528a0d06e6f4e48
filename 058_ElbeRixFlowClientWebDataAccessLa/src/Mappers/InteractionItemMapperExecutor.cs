using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls;
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers
{
    /// <summary>
    /// Runs the first interaction item mapper that takes an item. An item no mapper takes becomes a
    /// NotSupportedControl, so controls and items keep the same order; only input items are written back.
    /// </summary>
    public class InteractionItemMapperExecutor : IInteractionItemMapperExecutor
    {
        private readonly IEnumerable<IMapper<InteractionItem, WebBaseControl>> mappers;

        public InteractionItemMapperExecutor(IEnumerable<IMapper<InteractionItem, WebBaseControl>> mappers)
        {
            this.mappers = mappers.ToList();
        }

        public IEnumerable<WebBaseControl> MapFrom(IEnumerable<InteractionItem> froms)
        {
            return froms.Select(from => mappers.FirstOrDefault(m => m.ShouldMapFrom(from))?.MapFrom(from) ?? new NotSupportedControl()).ToList();
        }

        public void MapTo(IEnumerable<WebBaseControl> from, IEnumerable<InteractionItem> to)
        {
            foreach (var (control, item) in from.Zip(to, (control, item) => (control, item)))
            {
                if (item is InputInteractionItem)
                {
                    mappers.FirstOrDefault(m => m.ShouldMapFrom(item) && m.ShouldMapTo(control))?.MapTo(control, item);
                }
            }
        }
    }
}
