/*
 * Describes one created sub-task errand: whether it can be removed, an optional execution Guid and
 * its parent ErrandContainer. All three are set only by the constructor.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers
{
    using System;

    public class CreatedSubTaskErrandContainer
    {
        public CreatedSubTaskErrandContainer(
            bool isRemovable,
            System.Guid? executionIdentity,
            ErrandContainer parent)
        {
            this.IsRemovable = isRemovable;
            this.ExecutionIdentity = executionIdentity;
            this.Parent = parent;
        }

        public bool IsRemovable { get; private set; }

        public Guid? ExecutionIdentity { get; private set; }

        public ErrandContainer Parent { get; private set; }
    }
}
