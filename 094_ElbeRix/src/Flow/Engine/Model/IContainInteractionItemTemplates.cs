/*
 * Finds interaction item templates by Guid identity; the interface is internal because it has no
 * access modifier.
 */
using System;
using ElbeRix.Flow.Engine.Model.UI;

namespace ElbeRix.Flow.Engine.Model
{
    interface IContainInteractionItemTemplates
    {
        InteractionItemTemplate FindInteractionItemTemplate(Guid identity);
    }
}
