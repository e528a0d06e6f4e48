/*
 * Models a workflow step that shows a user interaction items and a set of exits, and builds a
 * running instance of it. CreateInstance creates one item per template, keeps only the connections
 * whose condition holds as exits, and decides whether the step forwards on its own. Two
 * constructors rebuild the step from packed data or from a container. Both defer filling the
 * connection list to an action queued on the packing context, because each connection finds its
 * target step in the workflow by ID. Pack writes the same settings back out.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Flow.Engine.Model.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;
using ElbeRix.Framework.Extensions;
using ElbeRix.Framework.Localization;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Model
{
	public class UserStep : WorkflowStep, ICanBePacked, IContainInteractionItemTemplates, ITypeConvertable
	{
		public UserStep(
			Workflow workflow,
			IEnumerable<DataNode> dataSources,
			bool allowReloading,
			bool allowAutoForward,
			int autoForwardDelay,
			TemplateString autoForwardTemplate,
			bool preventGoingBack,
			UserStepSouvenirTemplate souvenirTemplate,
			params InteractionItemTemplate[] interactionItemTemplates
			)
			: base(workflow, dataSources)
		{
			// The params array is copied into a list, so the step holds its own list of templates.
			this.interactionItemTemplates = interactionItemTemplates.ToList();
			AllowReloading = allowReloading;
			AllowAutoForward = allowAutoForward;
			AutoForwardDelay = autoForwardDelay;
			AutoForwardTemplate = autoForwardTemplate;
			PreventGoingBack = preventGoingBack;
			souvenirTemplateOrNull = souvenirTemplate;
		}



		private readonly List<InteractionItemTemplate> interactionItemTemplates;
		private readonly List<UserStepConnection> connections = new List<UserStepConnection>();
		private readonly UserStepSouvenirTemplate souvenirTemplateOrNull;



		public IEnumerable<InteractionItemTemplate> InteractionItemTemplates	=> interactionItemTemplates;
		/// <summary>
		/// Exposes the mutable list itself; callers add connections here, and Disconnect removes
		/// them.
		/// </summary>
		public IList<UserStepConnection> Connections							=> connections;
		public UserStepSouvenirTemplate SouvenirTemplateOrNull					=> souvenirTemplateOrNull;
		public override IEnumerable<Connection> AllConnections					=> Connections;

		public bool AllowReloading { get; }
		public bool AllowAutoForward { get; }
		public bool PreventGoingBack { get; }
		public int AutoForwardDelay { get; }
		public TemplateString AutoForwardTemplate { get; }


		/// <summary>
		/// A connection of another type becomes null through the cast, so Remove fails and the
		/// exception is thrown, just as for one not in the list.
		/// </summary>
		public override void Disconnect(Connection connection)
		{
			var userStepConnection = connection as UserStepConnection;

			if (connections.Remove(userStepConnection) == false)
				throw new ProgrammerSanityException("Non-existing connection");
		}

		/// <summary>
		/// Linear search by Identity; with duplicate identities the first match wins.
		/// </summary>
		public InteractionItemTemplate FindInteractionItemTemplate(System.Guid identity)
		{
			var itemTemplateOrNull = InteractionItemTemplates.FirstOrDefault(i => i.Identity == identity);
			if (itemTemplateOrNull == null) throw new ProgrammerSanityException("The item with the given ID does not exist on the user step.");
			return itemTemplateOrNull;
		}

		protected override async Task<WorkflowStepInstance> CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext)
		{
			// One filing assistant over the context's Treasurer is wrapped in a single habitat
			// that every created item shares.
			var interactionItemsContext = new FilingAssistant(runtimeContext.Treasurer);
			var itemHabitat = new InteractionItemHabitat(interactionItemsContext, this);
			var interactionItems = await InteractionItemTemplates.SelectAsync(i => i.Create(trinkets, runtimeContext.LanguageCode, itemHabitat));

			var exits = await Connections
				.Select((c, i) => (connection: c, index: i))
				.ToAsyncEnumerable()
				.WhereAwait(async c => await c.connection.ShouldBeVisible(trinkets))
				.SelectAwait(async c => await UserStepExit.Create(c.connection, c.index, trinkets, runtimeContext))
				.ToListAsync();

			// Auto-forward is considered only when allowed and there is at most one visible exit
			// or some exit is the default. For example, two exits with one default and an empty
			// template give the delay; three exits with no default give none.
			var maximumTraversalCountOrNone = !(AllowAutoForward && (exits.Count <= 1 || exits.FirstOrNone(e => e.IsDefault).IsSome())) ? Actually.No<int>()
				: await ShouldAutoForward(trinkets, AutoForwardTemplate) ? new Maybe<int>(AutoForwardDelay)
				: Actually.No<int>();

			return new UserStepInstance(this, interactionItems, exits, maximumTraversalCountOrNone);
		}

		/// <summary>
		/// An empty template means always forward; otherwise the template is evaluated against the
		/// trinket space.
		/// </summary>
		private async ValueTask<bool> ShouldAutoForward(ITrinketSpace space, TemplateString autoForwardTemplate)
		{
			if (autoForwardTemplate.IsEmpty)
				return true;

			return await AutoForwardTemplate.TryIsTruthy(space);
		}

		/// <summary>
		/// Filled on the first call and kept afterwards, so connections added or removed later
		/// don't change the returned set.
		/// </summary>
		private HashSet<string> _cachedNamesOfUsedVariables;
		public override IEnumerable<string> GetNamesOfUsedVariables()
		{
			return _cachedNamesOfUsedVariables ?? (_cachedNamesOfUsedVariables = GetNamesOfUsedVariablesInternal().ToHashSet());
		}

		/// <summary>
		/// Names can repeat across the template, items and connections; the caller's HashSet
		/// removes the duplicates.
		/// </summary>
		private IEnumerable<string> GetNamesOfUsedVariablesInternal()
		{
			foreach (var variableName in AutoForwardTemplate.GetNamesOfUsedVariables())
				yield return variableName;

			foreach (var variableName in InteractionItemTemplates?.SelectMany(i => i.GetNamesOfUsedVariables()) ?? Enumerable.Empty<string>())
				yield return variableName;

			foreach (var variableName in Connections?.SelectMany(c => c.GetNamesOfUsedVariables()) ?? Enumerable.Empty<string>())
				yield return variableName;
		}

		public UserStep(PackedUserStep packed, PackingContext packingContext)
			: base(packed.Parent, packingContext)
		{
			var workflow = packingContext.Peek<Workflow>();

			interactionItemTemplates = Unpacker.UnpackMany<InteractionItemTemplate, Workflow>(packed.InteractionItems, packingContext, workflow).ToList();
			souvenirTemplateOrNull = Unpacker.Unpack<UserStepSouvenirTemplate>(packed.SouvenirTemplate, packingContext);
			// Data packed without these settings reads them as the JSON form's first version does:
			// no reloading, no auto-forward, a delay of 0, an empty template and going back allowed.
			AllowReloading = packed.AllowReloading;
			AllowAutoForward = packed.AllowAutoForward;
			// The delay is stored as a string. A missing value gives 0, and text that is not an
			// integer makes int.Parse throw.
			AutoForwardDelay = packed.AutoForwardDelay != null ? int.Parse(packed.AutoForwardDelay) : 0;
			// A missing template becomes Empty, so ShouldAutoForward treats it as unconditional.
			AutoForwardTemplate = Unpacker.Unpack<TemplateString>(packed.AutoForwardTemplate, packingContext) ?? TemplateString.Empty;
			PreventGoingBack = packed.PreventGoingBack;

			// If any row is unset (-1), every template is renumbered by list position, so rows 3,
			// -1, 5 become 0, 1, 2.
			if (interactionItemTemplates.Any(t => t.LayoutRow == -1))
				interactionItemTemplates.Each((t, i) => t.LayoutRow = i);

			packingContext.Queue(() => connections.AddRange(Unpacker.UnpackMany<UserStepConnection, Workflow>(packed.Connections, packingContext, workflow)));
		}

		public UserStep(UserStepContainer container, PackingContext context)
			: base(container.Parent, context)
		{
			interactionItemTemplates = container.InteractionItemTemplates.ToList();
			souvenirTemplateOrNull = container.SouvenirTemplate;
			AllowReloading = container.AllowReloading;
			AllowAutoForward = container.AllowAutoForward;
			AutoForwardDelay = container.AutoForwardDelay;
			AutoForwardTemplate = container.AutoForwardTemplate;
			PreventGoingBack = container.PreventGoingBack;

			context.Queue(() =>
			{
				var workflow = context.Peek<Workflow>();
				// Each target is resolved by TargetId in the workflow taken from the context when
				// the queued action runs.
				connections.AddRange(container.ConnectionContainers.Select(cc => new UserStepConnection(cc.Text, cc.Condition, workflow.FindWorkflowStep(cc.TargetId), cc.IsDefault, cc.IsAlwaysEnabled)));
			});
		}


		/// <summary>
		/// The delay is written as a string to match the int.Parse in the packed constructor;
		/// WithParent attaches the base step's packed form.
		/// </summary>
		public PackingContainer Pack(PackingContext packingContext) => new PackedUserStep
		{
			SouvenirTemplate = Packer.Pack(souvenirTemplateOrNull, packingContext),
			InteractionItems = Packer.PackMany(InteractionItemTemplates.Cast<ICanBePacked>(), packingContext),
			Connections = Packer.PackMany(Connections.Cast<ICanBePacked>(), packingContext),
			AllowReloading = AllowReloading,
			AllowAutoForward = AllowAutoForward,
			AutoForwardDelay = AutoForwardDelay.ToString(),
			AutoForwardTemplate = Packer.Pack(AutoForwardTemplate, packingContext),
			PreventGoingBack = PreventGoingBack,
		}.WithParent(PackWorkflowStep(packingContext));
	}


	/// <summary>
	/// An exit from a user step, with display text, an optional visibility condition and default
	/// and always-enabled flags.
	/// </summary>
	public class UserStepConnection : Connection, ICanBePacked, ITypeConvertable
	{
		/// <summary>
		/// Creates an unconditional connection that is neither default nor always enabled.
		/// </summary>
		public UserStepConnection(LocalizedTemplateString text, WorkflowStep target)
			: this(text, null, target, false, false)
		{
		}

		public UserStepConnection(LocalizedTemplateString text, TemplateString condition, WorkflowStep target, bool isDefault, bool isAlwaysEnabled)
			: base(target)
		{
			Condition = condition;
			Text = text;
			IsDefault = isDefault;
			IsAlwaysEnabled = isAlwaysEnabled;
		}



		/// <summary>
		/// A null or empty condition makes the connection visible without evaluating anything.
		/// </summary>
		internal async Task<bool> ShouldBeVisible(ITrinketSpace trinkets)
		{
			return TemplateString.IsNullOrEmpty(Condition) || await Condition.IsTruthy(trinkets);
		}


		public IEnumerable<string> GetNamesOfUsedVariables()
		{
			foreach (var variableName in Text.GetNamesOfUsedVariables())
				yield return variableName;

			foreach (var variableName in Condition.GetNamesOfUsedVariables())
				yield return variableName;
		}


		public LocalizedTemplateString Text { get; private set; }
		public TemplateString Condition { get; private set; }
		public bool IsDefault { get; private set; }
		public bool IsAlwaysEnabled { get; private set; }


		/// <summary>
		/// The condition is stored as its string form, with null kept as null. The target is stored
		/// as its GUID string, which Unpack parses and looks up in the workflow.
		/// </summary>
		public PackingContainer Pack(PackingContext packingContext) => new PackedUserStepConnection
		{
			Condition = (PackedString)Condition.IfNotNull(c => c.ToString()),
			Target = (PackedString)Target.Identity.ToString(),
			Text = Packer.Pack(Text, packingContext),
			IsDefault = (PackedBoolean)IsDefault,
			IsAlwaysEnabled = (PackedBoolean)IsAlwaysEnabled,
		};
		public static UserStepConnection Unpack(PackedUserStepConnection packed, PackingContext packingContext) => new UserStepConnection(
			Unpacker.Unpack<LocalizedTemplateString>(packed.Text, packingContext),
			(TemplateString)packed.Condition.IfNotNull(x => x.Value),
			packingContext.Peek<Workflow>().FindWorkflowStep(System.Guid.Parse((string)packed.Target)),
			(bool)packed.IsDefault,
			(bool)packed.IsAlwaysEnabled);
	}


	/// <summary>
	/// Pairs a localized title with a localized value; the souvenir template resolves both to
	/// strings.
	/// </summary>
	public class UserStepSouvenirBlurbTemplate : ICanBePacked, ITypeConvertable
	{
		public UserStepSouvenirBlurbTemplate(LocalizedTemplateString title, LocalizedTemplateString value)
		{
			Title = title;
			Value = value;
		}

		public LocalizedTemplateString Title { get; private set; }
		public LocalizedTemplateString Value { get; private set; }

		public UserStepSouvenirBlurbTemplate(PackedUserStepSouvenirBlurbTemplate packed, PackingContext context)
		{
			Title = Unpacker.Unpack<LocalizedTemplateString>(packed.Title, context);
			Value = Unpacker.Unpack<LocalizedTemplateString>(packed.Value, context);
		}

		public PackingContainer Pack(PackingContext context) => new PackedUserStepSouvenirBlurbTemplate
		{
			Title = Packer.Pack(Title, context),
			Value = Packer.Pack(Value, context),
		};
	}


	public class UserStepSouvenirTemplate : ICanBePacked, ITypeConvertable
	{
		public UserStepSouvenirTemplate(LocalizedTemplateString text, IEnumerable<UserStepSouvenirBlurbTemplate> blurbs)
		{
			Text = text;
			// Copies the blurbs into a list, so later changes to the source sequence are not seen.
			Blurbs = blurbs.ToList();
		}



		/// <summary>
		/// Resolves the text and each blurb's title and value for the language. The blurbs become
		/// pairs keyed by their resolved titles.
		/// </summary>
		public async Task<UserStepSouvenir> CreateSouvenir(ITrinketSpace trinkets, string languageCode) => new UserStepSouvenir
		(
			await Text.ResolveToString(trinkets, languageCode),
			await Blurbs.ToDictionaryPairAsync(b => b.Title.ResolveToString(trinkets, languageCode).AsTask(), b => b.Value.ResolveToString(trinkets, languageCode).AsTask())
		);


		public LocalizedTemplateString Text { get; }
		public IReadOnlyList<UserStepSouvenirBlurbTemplate> Blurbs { get; }

		public PackingContainer Pack(PackingContext context) => new PackedUserStepSouvenirTemplate
		{
			Text = Packer.Pack(Text, context),
			Blurbs = Packer.PackMany(Blurbs.Cast<ICanBePacked>(), context),
		};
		public UserStepSouvenirTemplate(PackedUserStepSouvenirTemplate packed, PackingContext context)
		{
			Text = Unpacker.Unpack<LocalizedTemplateString>(packed.Text, context);
			Blurbs = Unpacker.UnpackMany<UserStepSouvenirBlurbTemplate>(packed.Blurbs, context).ToList();
		}
	}
}
