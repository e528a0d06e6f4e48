/*
 * Public contract to find an InteractionItemTemplate by its Guid identity.
 */
using System;

namespace ElbeRix.Flow.Engine.Model.UI
{
    public interface IInteractionItemTemplateContainer
    {
        InteractionItemTemplate FindInteractionItemTemplate(Guid identity);
    }    
}
