/*
 * Walks the step graph depth-first from each entry point during construction. The visited list
 * holds only the steps on the current path, sorted by hash code for binary search, so a step is
 * skipped only when it would close a loop; for example, A to B to A stops at the second A.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Model
{
    internal class WorkflowTraversal
    {
        public WorkflowTraversal(Workflow workflow)
        {
            foreach (WorkflowEntryPoint entry in workflow.EntryPoints)
                Traverse(null, entry, new List<WorkflowStep>() { Capacity = 2048 });
        }

        private void Traverse(WorkflowStep prevStep, WorkflowStep currentStep, List<WorkflowStep> visited)
        {
            int visitedIdx = visited.BinarySearch(currentStep, new ReferenceComparer());
            if (visitedIdx >= 0)
                return;

            visited.Insert(~visitedIdx, currentStep);

            foreach (WorkflowStep next in currentStep.ConnectedSteps)
                Traverse(currentStep, next, visited);

            // Nested calls insert and remove in matching pairs, so the list is back as it was
            // after the insert and ~visitedIdx still points at currentStep.
            visited.RemoveAt(~visitedIdx);
        }

        private class ReferenceComparer : IComparer<WorkflowStep>
        {
            public int Compare(WorkflowStep x, WorkflowStep y)
            {
                int a = x.GetHashCode();
                int b = y.GetHashCode();
                
                return a.CompareTo(b);
            }
        }
    }
}
