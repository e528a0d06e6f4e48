/*
 * Abstract base for interaction templates that produce several output variables, which subclasses
 * list through GetOutputVariables. Each instance gets a new Guid identity unless one is passed in.
 * Packing adds an empty PackedInputInteractionItemTemplate layer over the base state.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI
{
	public abstract class MultiInputInteractionItemTemplate : InteractionItemTemplate
	{
		public abstract IEnumerable<WorkflowVariable> GetOutputVariables(WorkflowVariableCollection input);

		protected MultiInputInteractionItemTemplate(Guid identity) : base(identity) { }
		/// <summary>
		/// Every parameterless construction creates a distinct identity.
		/// </summary>
		protected MultiInputInteractionItemTemplate() : this(Guid.NewGuid()) { }

		protected PackedInputInteractionItemTemplate Pack(PackingContext context)
		{
			return new PackedInputInteractionItemTemplate().WithParent(base.Pack(context));
		}

		/// <summary>
		/// Only packed.Parent reaches the base constructor, because this layer packs no fields of
		/// its own.
		/// </summary>
		protected MultiInputInteractionItemTemplate(PackedInputInteractionItemTemplate packed, PackingContext context)
			: base(packed.Parent)
		{
		}
	}
}
