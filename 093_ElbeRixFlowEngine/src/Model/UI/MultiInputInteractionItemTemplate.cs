/*
 * Abstract base for interaction templates that write several output variables rather than one,
 * each subclass listing them through GetOutputVariables. The parameterless constructor gives each
 * new instance a fresh Guid identity. Pack adds no fields of its own and only wraps the base
 * packing result. The packed constructor passes just the parent data to the base and ignores the
 * context.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI
{
	public abstract class MultiInputInteractionItemTemplate : InteractionItemTemplate
	{
		public abstract IEnumerable<WorkflowVariable> GetOutputVariables(WorkflowVariableCollection input);

		protected MultiInputInteractionItemTemplate(Guid identity) : base(identity)
		{
		}

		protected MultiInputInteractionItemTemplate() : this(Guid.NewGuid())
		{
		}

		protected PackedInputInteractionItemTemplate Pack(PackingContext context)
		{
			return new PackedInputInteractionItemTemplate().WithParent(base.Pack(context));
		}

		protected MultiInputInteractionItemTemplate(PackedInputInteractionItemTemplate packed, PackingContext context) : base(packed.Parent)
		{
		}

		protected MultiInputInteractionItemTemplate(MultiInputInteractionItemTemplateContainer container, PackingContext context) : base(container.Parent, context)
		{
		}
	}
}
