/*
 * Describes one chart series by the variable column it reads and whether it is active. Each
 * instance gets a fresh random identity.
 */
using System;
using System.Runtime.CompilerServices;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
	public class ChartDataSerieTemplate : ITypeConvertable
	{
		public ChartDataSerieTemplate(VariableUsage valueColumn, bool active)
		{
			Identity = Guid.NewGuid();
			ValueColumn = valueColumn;
			Active = active;
		}

		public Guid Identity { get; }

		public VariableUsage ValueColumn { get; }

		public bool Active { get; }

		public ChartDataSerieTemplate(ChartDataSerieContainer container)
		{
			// A container without a column leaves ValueColumn null rather than parsing it.
			ValueColumn = container.ValueColumn != null ? VariableUsage.ParseWithType(container.ValueColumn) : null;
			Active = container.Active;
			// Identity is regenerated, so two templates built from the same container never share
			// it.
			Identity = Guid.NewGuid();
		}
	}

}
