/*
 * Builds a dependency evaluation plan for interaction item templates. Each input item other than a
 * grid produces the variable named by its output name, and each item depends on the symbols used
 * by its source, its prompt and its hide condition. The generic topological sorter orders the
 * items from these two functions. If an ordering exists, it is wrapped with the sorter's edge
 * matrix and the output variable names of the items the sorter reports as dependencies.
 */
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Model.Dependency;

public static class InteractionDependencySorter
{
    public static IMaybe<DependencyEvaluationPlan> GetEvaluationPlan(IReadOnlyList<InteractionItemTemplate> templates)
    {
        var sorter = TopologicalSorter.CreateSorter(templates, GetItemOutputVariable, GetDependencies);

        // Choose keeps only the items that yield a variable name, so grid and non-input items drop
        // out of the dependency name set.
        return sorter.GetOrdering().Select(order => new DependencyEvaluationPlan(order, sorter.GetDependencies().Choose(x => GetItemOutputVariable(templates[x])).ToHashSet(), sorter.Edges));
    }

    /// <summary>
    /// The grid arm comes first, so grid templates produce no variable even if they are input
    /// templates; only the remaining input templates expose OutputVariableName.
    /// </summary>
    static IMaybe<string> GetItemOutputVariable(InteractionItemTemplate template) => template switch
    {
        GridItemTemplate or not InputInteractionItemTemplate => Actually.No<string>(),
        _ => Actually.Yes(((InputInteractionItemTemplate)template).OutputVariableName),
    };

    static IEnumerable<string> GetDependencies(InteractionItemTemplate template)
    {
        foreach (var symbol in template switch
        {
            ListSelectionItemTemplate x => x.Source.AllSymbols,
            ListPresentationItemTemplate x => x.Source.AllSymbols,
            MenuSelectionItemTemplate x => x.Source.AllSymbols,
            ImageSelectionItemTemplate x => GetDependencies(x),
            FileGalleryItemTemplate x => GetDependencies(x),
            _ => [],
        })
            yield return symbol;

        // Hide-condition symbols are added for every template type, so an item whose visibility
        // reads another item's output is ordered after that item.
        foreach (var symbol in template.ConditionToHideTemplate.AllSymbols)
            yield return symbol;
    }

    /// <summary>
    /// Image selections also depend on symbols in the prompt's default translation.
    /// </summary>
    static IEnumerable<string> GetDependencies(ImageSelectionItemTemplate imageSelection)
    {
        foreach (var symbol in imageSelection.Source.AllSymbols)
            yield return symbol;

        foreach (var symbol in imageSelection.Prompt.GetTranslationOrDefault().AllSymbols)
            yield return symbol;
    }

    static IEnumerable<string> GetDependencies(FileGalleryItemTemplate fileGalleryItem)
    {
        foreach (var symbol in fileGalleryItem.Source.AllSymbols)
            yield return symbol;

        foreach (var symbol in fileGalleryItem.Prompt.GetTranslationOrDefault().AllSymbols)
            yield return symbol;
    }
}
