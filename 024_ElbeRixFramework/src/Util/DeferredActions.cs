/*
 * Holds actions until Initialize supplies a context, then runs them first-in first-out with it;
 * later Run calls execute immediately.
 */
namespace ElbeRix.Framework.Util;

public sealed class DeferredActions<TContext>
{
    private readonly Queue<Action<TContext>> _pending = new Queue<Action<TContext>>();
    private IMaybe<TContext> _context = Actually.No<TContext>();
    private bool _isDraining;

    public void Initialize(TContext context)
    {
        _context = Actually.Yes(context);
        Drain();
    }

    public void Run(Action<TContext> action)
    {
        _pending.Enqueue(action);
        Drain();
    }

    private void Drain()
    {
        // An action that calls Run only enqueues; the outer loop runs the new action next,
        // preserving order.
        if (_isDraining)
        {
            return;
        }

        _isDraining = true;

        try
        {
            while (_context.TryGetValue(out TContext context) && _pending.TryDequeue(out Action<TContext>? action))
            {
                action(context);
            }
        }
        finally
        {
            // If an action throws, the remaining actions stay queued for the next Run or
            // Initialize.
            _isDraining = false;
        }
    }
}
