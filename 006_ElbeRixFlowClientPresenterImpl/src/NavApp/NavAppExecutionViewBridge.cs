/*
 * Connects a view to a nav-app execution that is created on first use and then cached.
 * EvaluateLayoutElements lays out the first workflow step's root element for a viewport. It then
 * replaces the shared tree, the scroll-container handles and the in-flight set under a lock, and
 * bumps a generation counter. RequestScrollableExtension extends one scroll container at a time
 * and drops duplicate requests. It also discards results whose generation no longer matches.
 * Failures come back as NavAppError values rather than exceptions.
 */
using System.Collections.Concurrent;
using Client.Core.Execution;
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.NavApp;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Flow.Strings;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;


namespace ElbeRix.Flow.Client.Presenter.Impl.NavApp;

public class NavAppExecutionViewBridge : INavAppExecutionViewQuerist, INavAppExecutionViewMutator
{
    private readonly INavAppExecutionFactory _navAppExecutionFactory;
    private readonly INavAppLayoutEvaluator _layoutEvaluator;
    private readonly NavAppExecutionStartParameters _startParameters;
    
    /// <summary>
    /// Serializes execution creation so that concurrent callers do not each call the factory.
    /// </summary>
    private readonly SemaphoreSlim _executionSemaphore = new(1, 1);
    private NavAppExecution? _execution;
    
    /// <summary>
    /// Guards _currentRoot, _handlesById, _inFlightExtensions and _layoutGeneration; it is held
    /// only for short updates and never across an await.
    /// </summary>
    private readonly Lock _stateLock = new();
    private IElementInstance? _currentRoot;
    /// <summary>
    /// Scroll containers of the current tree, keyed by element id; each full layout replaces it
    /// wholesale and extensions add to it.
    /// </summary>
    private Dictionary<NavAppElementId, ScrollContainerHandle> _handlesById = new();
    private readonly HashSet<NavAppElementId> _inFlightExtensions = [];
    /// <summary>
    /// Incremented by every full layout; extensions compare it with their captured value to detect
    /// that their tree was replaced while they awaited.
    /// </summary>
    private int _layoutGeneration;

    public NavAppExecutionViewBridge(
        NavAppExecutionStartParameters startParameters,
        INavAppExecutionFactory navAppExecutionFactory,
        INavAppLayoutEvaluator layoutEvaluator
    )
    {
        _startParameters = startParameters;
        _navAppExecutionFactory = navAppExecutionFactory;
        _layoutEvaluator = layoutEvaluator;
    }

    public async Task<Result<IElementInstance, NavAppError>> EvaluateLayoutElements(
        float viewportWidth,
        float viewportHeight
    )
    {
        if (!(await GetExecution()).TryGetSuccessOrFailure(out var execution, out var executionError))
            return executionError;
        
        try
        {
            // Any exception here, including an empty step list, ends in the catch as UnknownError
            // and leaves the previous state untouched.
            var evaluationResult = await _layoutEvaluator.EvaluateFull(
                execution.NavAppWorkflow.Steps[0].Configuration.RootElement,
                new NavAppViewport(viewportWidth, viewportHeight)
            );
            
            using (_stateLock.EnterScope())
            {
                _currentRoot = evaluationResult.Root;
                _handlesById = evaluationResult.ScrollContainers.ToDictionary(handle => handle.Id);
                _inFlightExtensions.Clear();
                _layoutGeneration++;
            }
            
            return Result<IElementInstance, NavAppError>.Success(evaluationResult.Root);
        }
        catch (Exception)
        {
            return NavAppError.UnknownError;
        }
    }

    public void SetToggleState(NavAppElementId elementId, bool value)
    {
        
    }

    public async Task<Result<ScrollableExtensionOutcome, NavAppError>>
        RequestScrollableExtension(NavAppElementId scrollContainerId)
    {
        ScrollContainerHandle handle;
        int generation;
        // An unknown id or a container already being extended yields CoalescedNoop; Add both tests
        // for and marks the container as in flight in one step.
        using (_stateLock.EnterScope())
        {
            if (!_handlesById.TryGetValue(scrollContainerId, out var h))
                return new ScrollableExtensionOutcome.CoalescedNoop();
            if (h.IsExhausted)
                return new ScrollableExtensionOutcome.Exhausted(scrollContainerId);
            if (!_inFlightExtensions.Add(scrollContainerId))
                return new ScrollableExtensionOutcome.CoalescedNoop();
            
            handle = h;
            generation = _layoutGeneration;
        }

        try
        {
            var extension = await _layoutEvaluator.ExtendScrollableSubtree(handle);
            
            using (_stateLock.EnterScope())
            {
                // A full layout finished meanwhile, so this extension belongs to a discarded tree.
                if (generation != _layoutGeneration)
                    return new ScrollableExtensionOutcome.CoalescedNoop();
                // Splices the extended container into the stored tree, and a null root stays null;
                // new handles overwrite any existing handle with the same id.
                _currentRoot = _currentRoot?.Replace(extension.NewInstance);
                foreach (var newHandle in extension.NewScrollContainers)
                {
                    _handlesById[newHandle.Id] = newHandle;
                }
            }
            
            // Mutations take precedence, so an extension that both changes the layout and is
            // exhausted reports Extended.
            if (extension.Mutations.Count > 0)
                return new ScrollableExtensionOutcome.Extended(scrollContainerId, extension.Mutations, extension.NewInstance);
            
            return extension.IsExhausted
                ? new ScrollableExtensionOutcome.Exhausted(scrollContainerId)
                : (ScrollableExtensionOutcome)new ScrollableExtensionOutcome.CoalescedNoop();
        }
        catch (Exception)
        {
            return NavAppError.UnknownError;
        }
        finally
        {
            // Example: a request starts at generation 3 and a full layout moves the counter to 4.
            // That layout already cleared the set, so nothing is removed here. An entry re-added
            // by a new request under generation 4 is therefore not freed by mistake.
            using (_stateLock.EnterScope())
                if (generation == _layoutGeneration)
                    _inFlightExtensions.Remove(scrollContainerId);
        }
    }

    public async Task<Result<NavAppExecutionStartInfo, NavAppError>> GetStartInfo()
    {
        return (await GetExecution()).Match<Result<NavAppExecutionStartInfo, NavAppError>>(
            execution =>
            {
                // A color that cannot be parsed falls back to white.
                var color = ColorCode.Parse(execution.Color);

                return new NavAppExecutionStartInfo(
                    execution.Title,
                    color.TryGetValue(out var colorCode) ? colorCode : ColorCode.White
                );
            },
            error => error
        );
    }

    private async Task<Result<NavAppExecution, NavAppError>> GetExecution()
    {
        if (_startParameters == null)
            return NavAppError.InvalidIdentifier;

        try
        {
            await _executionSemaphore.WaitAsync();
            // The execution is created once and then reused; if the factory throws, nothing is
            // cached, the caller gets InvalidIdentifier, and the next call tries again.
            return _execution ??= await _navAppExecutionFactory
                .CreateNavAppExecution(_startParameters.AppVersionReference, _startParameters.ApplicationPackageId);
        }
        catch (Exception)
        {
            return NavAppError.InvalidIdentifier;
        }
        finally
        {
            _executionSemaphore.Release();
        }
    }
}
