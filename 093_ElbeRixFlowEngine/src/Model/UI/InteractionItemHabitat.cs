/*
 * Gives a created item access to a filing assistant and lets it look up templates by identity,
 * passing each lookup to the container supplied at construction.
 */
using System;
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Engine.Model.UI {
    internal class InteractionItemHabitat : IInteractionItemHabitat {
        private readonly IContainInteractionItemTemplates _container;

        public InteractionItemHabitat(FilingAssistant filingAssistant, IContainInteractionItemTemplates container) {
            this.FilingAssistant = filingAssistant;

            _container = container;
        }

        public FilingAssistant FilingAssistant { get; }

        public InteractionItemTemplate FindInteractionItemTemplate(Guid identity) {
            return _container.FindInteractionItemTemplate(identity);
        }
    }
}
