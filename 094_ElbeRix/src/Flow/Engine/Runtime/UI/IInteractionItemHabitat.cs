/*
 * Exposes a filing assistant and finds interaction item templates by Guid, with the same lookup
 * signature as IContainInteractionItemTemplates.
 */
using System;
using ElbeRix.Flow.Engine.Model.UI;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public interface IInteractionItemHabitat
    {
        FilingAssistant FilingAssistant { get; }
        InteractionItemTemplate FindInteractionItemTemplate(Guid identity);
    }
}
