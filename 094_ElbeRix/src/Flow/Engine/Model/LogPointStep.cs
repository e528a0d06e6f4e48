/*
 * Defines a workflow step that holds a name and a list of variable usages. At run time it creates
 * a LogPointInstance, and for storage it converts to and from PackedLogPointStep.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model
{
	public class LogPointStep : SingleConnectionStep, ICanBePacked
	{
		public string Name { get; private set; }
		public VariableUsage[] Variables { get; private set; }

		public LogPointStep(Workflow workflow, string name, IEnumerable<VariableUsage> usages) : base(workflow)
		{
			Name = name;
			// The usages are copied into an array, so the step keeps a fixed snapshot of them; a
			// null sequence makes ToArray throw.
			Variables = usages.ToArray();
		}

		public override WorkflowStepInstance CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext)
		{
			return new LogPointInstance(this);
		}

		public override IEnumerable<string> GetNamesOfUsedVariables()
		{
			yield break;
		}


		public LogPointStep(PackedLogPointStep packed, PackingContext context) : base(packed.Parent, context)
		{
			Name = packed.Name;
			// Each usage is rebuilt from the type-and-path string that Pack writes, so
			// ParseWithType and ToTypeAndPathString must stay inverses of each other. The base
			// data comes from the parent container that Pack attaches with WithParent.
			Variables = packed.Variables.Thing.Select(u => VariableUsage.ParseWithType(u)).ToArray();
		}

		public PackingContainer Pack(PackingContext packingContext)
		{
			return new PackedLogPointStep
			{
				Name = new PackedString(Name),
				Variables = new PackedObject<List<string>>(Variables.Select(u => u.ToTypeAndPathString()).ToList())
			}
			.WithParent(PackSingleConnectionStep(packingContext));
		}
	}
}
