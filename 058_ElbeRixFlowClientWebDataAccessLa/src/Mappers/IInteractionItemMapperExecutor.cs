/*
 * Maps engine InteractionItems to web controls. MapTo writes the controls back into the existing
 * items and returns nothing.
 */
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers
{
    public interface IInteractionItemMapperExecutor
    {
        IEnumerable<WebBaseControl> MapFrom(IEnumerable<InteractionItem> froms);

        void MapTo(IEnumerable<WebBaseControl> from, IEnumerable<InteractionItem> to);
    }
}
