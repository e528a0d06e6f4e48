/*
 * ComponentStepContainer is an immutable holder for the values decoded from JSON, kept until the
 * internal ComponentStep constructor reads them. Parent carries the base-class data, which that
 * constructor passes on to its base.
 */
using System;

namespace ElbeRix.Flow.Engine.Model.TypeConverters.Containers
{
    internal class ComponentStepContainer
    {
        public ComponentStepContainer(Guid componentId, string parameterExpression, string targetVariableName, SingleConnectionStepContainer parent)
        {
            ComponentId = componentId;
            ParameterExpression = parameterExpression;
            TargetVariableName = targetVariableName;
            Parent = parent;
        }

        public Guid ComponentId { get; }
        public string ParameterExpression { get; }
        public string TargetVariableName { get; }
        public SingleConnectionStepContainer Parent { get; }
    }
}
