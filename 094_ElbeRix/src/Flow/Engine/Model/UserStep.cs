/*
 * Models a workflow step that shows interaction items to a user and offers a list of exits. It
 * holds item templates, ordered outgoing connections and an optional souvenir template.
 * CreateInstance turns every item template into a runtime item that shares one
 * InteractionItemHabitat. It turns the visible connections into exits that keep their original
 * positions. Pack serializes the souvenir, items and connections beneath the data from
 * PackWorkflowStep.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model
{
	/// <summary>
	/// The UserStep workflow step used to display a step’s UI and accept user input.
	/// </summary>
	public class UserStep : WorkflowStep, ICanBePacked, IContainInteractionItemTemplates
	{
		/// <summary>
		/// Copied from the constructor array, so later changes to that array do not reach the step.
		/// </summary>
		readonly List<InteractionItemTemplate> interactionItemTemplates;
		/// <summary>
		/// Callers edit exits through Connections. Order matters because each connection's position
		/// becomes its exit index.
		/// </summary>
		readonly List<UserStepConnection> connections = new List<UserStepConnection>();
		/// <summary>
		/// May be null, and is handed to Packer.Pack as is.
		/// </summary>
		readonly UserStepSouvenirTemplate souvenirTemplateOrNull;



		public UserStep(Workflow workflow, params InteractionItemTemplate[] interactionItemTemplates) : 
			this(workflow, null, interactionItemTemplates) { }

		public UserStep(Workflow workflow, UserStepSouvenirTemplate souvenirTemplate, 
			params InteractionItemTemplate[] interactionItemTemplates) : base(workflow)
		{
			this.interactionItemTemplates = interactionItemTemplates.ToList();
			this.souvenirTemplateOrNull = souvenirTemplate;
		}

		public IEnumerable<InteractionItemTemplate> InteractionItemTemplates { get { return interactionItemTemplates; } }
		public IList<UserStepConnection> Connections { get { return connections; } }
		public UserStepSouvenirTemplate SouvenirTemplateOrNull { get { return souvenirTemplateOrNull; } }
		public override IEnumerable<Connection> AllConnections { get { return Connections.Cast<Connection>(); } }

		public override void Disconnect(Connection connection)
		{
			var userStepConnection = connection as UserStepConnection;
			// An argument of another connection type becomes null through as. A connection not
			// found in the list raises a ProgrammerSanityException.
			if(!connections.Remove(userStepConnection)) throw new ProgrammerSanityException("Non-existing connection");
		}

		public InteractionItemTemplate FindInteractionItemTemplate(System.Guid identity)
		{
			// Linear search by Identity that throws instead of returning null.
			var item = InteractionItemTemplates.FirstOrDefault(i => i.Identity == identity);
			if(item == null) throw new ProgrammerSanityException("The item with the given ID does not exist on the user step.");
			return item;
		}

		/// <summary>
		/// The index is taken before filtering. For connections A, B and C where B is hidden, the
		/// exits get indexes 0 and 2. The Select calls are deferred, so conditions are evaluated
		/// when UserStepInstance enumerates them.
		/// </summary>
		public override WorkflowStepInstance CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext)
		{
			var filingAssistant = new FilingAssistant(runtimeContext.Treasurer);
			var habitat = new InteractionItemHabitat(filingAssistant, this);
			return new UserStepInstance(this,
				InteractionItemTemplates.Select(i => i.Create(trinkets, runtimeContext.LanguageCode, habitat)),
				Connections.Select((c, i) => new {Index = i, Connection = c})
				.Where(c => c.Connection.ShouldBeVisible(trinkets))
				.Select(c => UserStepExit.Create(c.Connection, c.Index, trinkets, runtimeContext)));
		}

		public override IEnumerable<string> GetNamesOfUsedVariables()
		{
			var usedVariables = new List<string>();
			foreach (var item in interactionItemTemplates)
				usedVariables.AddRange(item.GetNamesOfUsedVariables());
			// Only item templates contribute names. Distinct drops a name reported by several
			// items.
			return usedVariables.Distinct();
		}

		public PackingContainer Pack(PackingContext packingContext)
		{
			var packed = new PackedUserStep
			{
				SouvenirTemplate = Packer.Pack(souvenirTemplateOrNull, packingContext),
				InteractionItems = Packer.PackMany(InteractionItemTemplates.Cast<ICanBePacked>(), packingContext),
				Connections = Packer.PackMany(Connections.Cast<ICanBePacked>(), packingContext)
			};
			return packed.WithParent(PackWorkflowStep(packingContext));
		}
	}
}
