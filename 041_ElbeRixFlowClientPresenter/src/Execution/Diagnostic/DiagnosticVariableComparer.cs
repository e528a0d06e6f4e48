namespace ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;

public abstract class DiagnosticVariableComparer : IComparer<object>
{
    public bool IsSortingDescending { get; set; }

    public int Compare(object? x, object? y)
    {
        // Nulls sort before any value. Two variables are ordered by tree position; other
        // comparable objects use their own CompareTo, and anything else falls back to ToString.
        return (x, y) switch { 
            (not null, not null) => x switch {
                DiagnosticVariable a when y is DiagnosticVariable b => CompareVariablesWithTreeStructure(a, b),
                IComparable comparable when y is IComparable => comparable.CompareTo(y),
                _ => string.Compare(x.ToString(), y.ToString(), StringComparison.InvariantCulture)
            }, 
            (null, null) => 0,
            (null, _) => -1,
            (_, null) => 1
        };
    }

    /// <summary>
    /// Compare variables considering the whole tree structure.
    /// </summary>
    private int CompareVariablesWithTreeStructure(DiagnosticVariable a, DiagnosticVariable b)
    {
        // if actually the same variable
        if (a == b)
        {
            // Records compare by value, so two distinct objects with equal members also return 0
            // here.
            return 0;
        }

        // determine if there are 2 different variables, but both parents to a same variable
        // i.e if they are "siblings" in the variable
        (DiagnosticVariable? ancestor, DiagnosticVariable? a2, DiagnosticVariable? b2) = GetClosestCommonAncestor(a, b);


        // if they have a common ancestor variable
        if (a == ancestor)
        {
            // An ancestor always sorts before its descendants unless sorting is descending, so
            // parents stay directly above their children.
            return IsSortingDescending ? 1 : -1;
        }
        if (b == ancestor)
        {
            return IsSortingDescending ? -1 : 1;
        }
        // Both null means the two variables have no common root. Returning 0 leaves trees with
        // different roots unordered against each other.
        if (a2 == null || b2 == null)
        {
            return 0;
        }
        // if a and b are sibling to eachother a2 will be the actual child the recursion is based upon
        // and a2 will be a a sibling with b2 constituting the actual comparision.
        return CompareVariablesOnSameLevel(a2, b2);
    }

    /// <summary>
    /// Determine the closest common ancestor of 2 different variables a and b. If the 2 trees contain the
    /// variables a and b respectively, the two trees are definitely not the same since they contain different
    /// variables, however they may contain variables with the same path but not the same object and this case is
    /// accounted for in the alorithm. Furthermore if the two trees don't have a common ancestor the searchresult
    /// ancestor tuple item will be null. If they do, the search results will be the ancestor of the variables
    /// a, b, ancestor sibling a and ancestor sibling b.
    /// </summary>
    private static (DiagnosticVariable? Ancestor, DiagnosticVariable? ANext, DiagnosticVariable? BNext) GetClosestCommonAncestor(DiagnosticVariable a, DiagnosticVariable b)
    {
        
        // Each stack holds the root on top and the variable itself at the bottom, so popping walks
        // from the root down.
        Stack<DiagnosticVariable> pathToFromA = FullPathFromRoot(a);
        Stack<DiagnosticVariable> pathFromB = FullPathFromRoot(b);

        DiagnosticVariable? ancestor = null;

        // Determine common ancestor(equal paths from root) gobbling up
        // said ancestors in the stacks until an uncommon ancestor is peeked
        while (pathToFromA.TryPeek(out DiagnosticVariable? curA) && pathFromB.TryPeek(out DiagnosticVariable? curB) && curA == curB)
        {
            ancestor = pathToFromA.Pop();
            pathFromB.Pop();
        }

        // The next nodes are the children of that ancestor on each path. They are siblings, and
        // the level-specific comparison orders them.
        return (ancestor, pathToFromA.TryPop(out DiagnosticVariable? a2) ? a2 : null, pathFromB.TryPop(out DiagnosticVariable? b2) ? b2 : null);
    }

    /// <summary>
    /// Compose a stack of instances of DiagnosticVariable's that forms a path from
    /// the argument leafVariable that belongs to a DiagnosticVariable structure/tree
    /// to the root node that belongs to the same DiagnosticVariable structure/tree.
    /// </summary>
    private static Stack<DiagnosticVariable> FullPathFromRoot(DiagnosticVariable leafVariable)
    {
        // The variable itself goes in first, so it ends up at the bottom of the stack.
        var path = new Stack<DiagnosticVariable>([leafVariable]);

        while (path.TryPeek(out DiagnosticVariable? cur) && cur.Parent != null)
        {
            path.Push(cur.Parent);
        }

        return path;
    }

    protected abstract int CompareVariablesOnSameLevel(DiagnosticVariable a, DiagnosticVariable b);
}
