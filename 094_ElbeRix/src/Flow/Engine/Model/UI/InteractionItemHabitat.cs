using System;
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Engine.Model.UI {
	/// <summary>A small "object habitat" for interaction items.</summary>
	/// <remarks>
	/// <para>Interaction-item templates sometimes need access to the workflow
	/// runner or other objects in order to be created.  An
	/// {@link InteractionItemHabitat} is passed into the {@link
	/// InteractionItemTemplate#create} method for this purpose.</para>
	/// <para>Some types of interaction-item templates need more access
	/// than others.  Currently we require access to {@link
	/// FilingAssistant}s (in order to support compound presentations), and
	/// {@link InteractionItemTemplate}s.</para>
	/// </remarks>
	class InteractionItemHabitat : IInteractionItemHabitat {
	/// <summary>
	/// Holds the two references as given and checks neither; a null container only fails later,
	/// when FindInteractionItemTemplate is called.
	/// </summary>
	public InteractionItemHabitat(FilingAssistant filingAssistant, IContainInteractionItemTemplates container) {
	  this.filingAssistant = filingAssistant;
	  this.container = container;
	}

	public FilingAssistant FilingAssistant { get { return filingAssistant; } }

	/// <summary>
	/// Lookup is handed straight to the container, so what comes back for an unknown identity is
	/// whatever the container returns.
	/// </summary>
	public InteractionItemTemplate FindInteractionItemTemplate(Guid identity) {
	  return container.FindInteractionItemTemplate(identity);
	}

	readonly FilingAssistant filingAssistant;
	readonly IContainInteractionItemTemplates container;
	}
}
