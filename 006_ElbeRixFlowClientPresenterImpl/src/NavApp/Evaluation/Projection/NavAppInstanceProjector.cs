/*
 * Projects a resolved element tree into element instances for one viewport. ProjectRoot builds a
 * flex tree from the resolved root and the configs, runs the root layout pass at the viewport's
 * width and height, then hands the tree and its layout to ElementInstanceBuilder.
 */
using ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.LayoutPass;
using ElbeRix.Flow.Client.Presenter.NavApp;

namespace ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.Projection;

internal sealed class NavAppInstanceProjector
{
    private readonly LayoutPassRunner _layoutPassRunner;
    private readonly ElementInstanceBuilder _instanceBuilder;
    private readonly NavAppComponentSizeProvider _componentSizes;

    public NavAppInstanceProjector(
        LayoutPassRunner layoutPassRunner,
        ElementInstanceBuilder instanceBuilder,
        NavAppComponentSizeProvider componentSizes)
    {
        _layoutPassRunner = layoutPassRunner;
        _instanceBuilder = instanceBuilder;
        _componentSizes = componentSizes;
    }

    public IElementInstance? ProjectRoot(
        Impl.NavApp.Evaluation.ResolvedTree.ResolvedElement resolvedRoot,
        IReadOnlyDictionary<global::Client.Glossary.NavAppElementId, Impl.NavApp.Evaluation.ResolvedTree.ElementConfig> configs,
        NavAppViewport viewport)
    {
        var tree = new FlexTreeBuilder(configs, _componentSizes, null);
        var buildNode = tree.BuildRoot(resolvedRoot);
        // When the tree builder yields no root node, there is no instance and the layout pass is
        // skipped.
        if (buildNode is null)
        {
            return null;
        }

        var layout = _layoutPassRunner.RootPass(buildNode.FlexNode, viewport.Width, viewport.Height);
        return _instanceBuilder.Build(buildNode, layout, configs);
    }
}
