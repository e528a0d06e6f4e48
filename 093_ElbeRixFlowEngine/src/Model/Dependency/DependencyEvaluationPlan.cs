using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Model.Dependency;

/// <summary>
/// Edges[i, j] is true when item i depends on item j; indexes match the template list the plan was
/// built from.
/// </summary>
public readonly record struct DependencyEvaluationPlan(IReadOnlyList<int> EvaluationOrder, HashSet<string> Dependencies, bool[,] Edges)
{
    /// <summary>
    /// Computes the transitive set of indexes that are affected if the value at <paramref name="startIndex"/> changes
    /// </summary>
    public ISet<int> GetAffectedIndexes(int startIndex)
    {
        // The start index is added only if some path leads back to it.
        HashSet<int> affected = [];
        Stack<int> updateStack = [];
        updateStack.Push(startIndex);

        while (updateStack.Count > 0)
        {
            int current = updateStack.Pop();

            for (int i = 0; i < EvaluationOrder.Count; i++)
            {
                // Walks dependants rather than dependencies; Add ensures each index is pushed
                // once, so cycles terminate.
                if (Edges[i, current] && affected.Add(i))
                {
                    updateStack.Push(i);
                }
            }
        }

        return affected;
    }
}
