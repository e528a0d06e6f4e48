/*
 * Gives an interaction item a FilingAssistant and a way to look up an InteractionItemTemplate by
 * Guid identity.
 */
using System;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public interface IInteractionItemHabitat
    {
        FilingAssistant FilingAssistant { get; }
        InteractionItemTemplate FindInteractionItemTemplate(Guid identity);
    }
}
