/*
 * Holds the values shared by every workflow step: identity and lane identity as Guids, the
 * designer label and its data nodes. The private setters are assigned only in the constructor, and
 * the data nodes collection is kept as the reference passed in.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Model.TypeConverters.Containers
{
    public class WorkflowStepContainer
	{
        public WorkflowStepContainer(
			Guid identity,
			string designerLabel,
			Guid laneIdentity,
			IReadOnlyCollection<DataNode> dataNodes
		)
		{
			Identity = identity;
			DesignerLabel = designerLabel;
			LaneIdentity = laneIdentity;
			DataNodes = dataNodes;
		}

        public Guid Identity { get; private set; }

        public string DesignerLabel { get; private set; }

        public Guid LaneIdentity { get; private set; }

        public IReadOnlyCollection<DataNode> DataNodes { get; private set; }
    }
}
