/*
 * Builds a step's interaction items in the order a DependencyEvaluationPlan gives, so each item
 * can read the outputs of the input items it depends on. After an item is created, an input item
 * whose output variable is in the plan's dependencies has its output added to an environment
 * layered over the caller's, and later templates are created against that environment. Init starts
 * from the templates. Reload and output change rebuild from the previous items and carry their
 * state over, either merging every item or only those the plan marks as affected. Both return the
 * items together with the environment that holds the outputs.
 */
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI;
using Engine.Scripting2;
using Engine.Scripting2.Runtime;

namespace ElbeRix.Flow.Engine.Model.Dependency;

public static class InteractionItemDependenciesCreator
{
    /// <summary>
    /// Items are stored at their template index, not at their position in the evaluation order, so
    /// callers can match them to templates by position.
    /// </summary>
    public static async ValueTask<IReadOnlyList<InteractionItem>> CreateItemsOnInit(IEnvironment<Value> environment, IExecutionContext context, IInteractionItemHabitat habitat, IReadOnlyList<InteractionItemTemplate> templates, DependencyEvaluationPlan plan)
    {
        Dictionary<string, Value> variables = new();
        IEnvironment<Value> values = environment.Extend(new DictionaryEnvironment<Value>(variables, false));
        InteractionItem[] items = new InteractionItem[templates.Count];
        foreach (int i in plan.EvaluationOrder)
        {
            InteractionItem item = await templates[i].Create(values, habitat);
            items[i] = item;
            // Only outputs that some item depends on are evaluated; any other output is left out
            // of the environment.
            if (item is InputInteractionItem inputItem && plan.Dependencies.Contains(inputItem.OutputVariableName))
            {
                // If reading the output throws, the variable is still bound, to a null value, so
                // dependent templates still find the name.
                NamedValue? namedValue; try { NamedValue value = await inputItem.Output(values, context); namedValue = value; }
                catch { namedValue = new NamedValue(inputItem.OutputVariableName, ValueFactory.Instance.Null()); }
                // Add throws if two evaluated input items share an output variable name.
                variables.Add(namedValue.Value.Name, namedValue.Value.Value);
            }
        }
        return items;
    }

    public static ValueTask<(IReadOnlyList<InteractionItem>, IEnvironment<Value>)> CreateItemsOnReload(IEnvironment<Value> values, IExecutionContext context, IInteractionItemHabitat habitat, IReadOnlyList<InteractionItem> previousItems, DependencyEvaluationPlan plan)
    {
        return CreateItemsOnChange(
            values,
            context,
            habitat,
            previousItems,
            plan,
            AlwaysMerge);
    }

    /// <summary>
    /// On reload, state is merged into every rebuilt item.
    /// </summary>
    private static bool AlwaysMerge(int index) => true;

    public static ValueTask<(IReadOnlyList<InteractionItem>, IEnvironment<Value>)> CreateItemsOnOutputChange(IEnvironment<Value> values, IExecutionContext context, IInteractionItemHabitat habitat, IReadOnlyList<InteractionItem> previousItems, int indexOfChange, DependencyEvaluationPlan plan)
    {
        // Only items the plan marks as affected by the changed index go through MergeFrom; all the
        // others go through SetValueFrom.
        ISet<int> set = plan.GetAffectedIndexes(indexOfChange);
        return CreateItemsOnChange(
            values,
            context,
            habitat,
            previousItems,
            plan,
            set.Contains
        );
    }

    private static async ValueTask<(IReadOnlyList<InteractionItem>, IEnvironment<Value>)> CreateItemsOnChange(IEnvironment<Value> values, IExecutionContext context, IInteractionItemHabitat habitat, IReadOnlyList<InteractionItem> previousItems, DependencyEvaluationPlan plan, Func<int, bool> mergeItemOnIndex)
    {
        MutableEnvironment<Value> mutableEnv = new(0);
        IEnvironment<Value> env = values.Extend(mutableEnv);
        InteractionItem[] array = new InteractionItem[previousItems.Count];
        foreach (int i in plan.EvaluationOrder)
        {
            // Each item is rebuilt from its own template against the current environment, so
            // templates that depend on earlier outputs see the values just written.
            InteractionItem item = previousItems[i];
            InteractionItem target = await item.Template.Create(env, habitat);
            if (mergeItemOnIndex(i)) await target.MergeFrom(item); else await target.SetValueFrom(item);
            array[i] = target;
            if (target is InputInteractionItem inputItem && plan.Dependencies.Contains(inputItem.OutputVariableName))
            {
                NamedValue? namedValue; try { NamedValue value = await inputItem.Output(env, context); namedValue = value; }
                catch { namedValue = new NamedValue(inputItem.OutputVariableName, ValueFactory.Instance.Null()); }
                // The environment holding these outputs is returned with the items so the caller
                // keeps the refreshed values.
                mutableEnv.Write(namedValue.Value.Name, namedValue.Value.Value);
            }
        }
        return (array, env);
    }
}
