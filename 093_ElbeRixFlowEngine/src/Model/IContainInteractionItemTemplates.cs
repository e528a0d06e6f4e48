/*
 * Internal contract for finding an InteractionItemTemplate by its Guid identity.
 */
using System;
using ElbeRix.Flow.Engine.Model.UI;

namespace ElbeRix.Flow.Engine.Model
{
    internal interface IContainInteractionItemTemplates
    {
        InteractionItemTemplate FindInteractionItemTemplate(Guid identity);
    }
}
