namespace ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.Materialization
{
    /// <summary>
    /// Per-repeater materialization budget. Bounds the eager item count so containers with hundreds of
    /// component items no longer materialize all at once on first render.
    /// <para/>
    /// A repeater materializes its source items eagerly up to this cap. When the source holds
    /// more items than the cap, the remainder stays in the retained
    /// <see cref="RepeaterMaterializationState.Source"/>
    /// (store reuse) and the repeater becomes an on-demand / scroll-growable repeater instead
    /// of binding the whole set up-front.
    /// <para/>
    /// The count is per-repeater (per <see cref="global::Client.Glossary.NavAppElementId"/>).
    /// </summary>
    internal sealed record MaterializationBudget(int MaxItems)
    {
        /// <summary>Default eager cap.</summary>
        public const int DefaultCap = 50;

        /// <summary>
        /// Initial scroll materialization target, as a multiple of the scroll axis's main-axis span.
        /// Over-provisions so the container is taller than its viewport and the scroll reports an overflow
        /// rather than being mistaken for content that already fills it.
        /// </summary>
        public const int ViewportFillFactor = 2;

        /// <summary>Cap on the items a single materialization step adds; a longer source is materialized
        /// over several steps.</summary>
        public const int MaxChunk = 200;

        /// <summary>Slice used when a scroll slice cannot be estimated from the materialized extent, and the
        /// minimum estimated slice.</summary>
        public const int GrowSlice = 8;

        /// <summary>
        /// Fractional over-provision applied when estimating how many more items a scroll slice should
        /// bind, so marginal trigger overshoot does not cause a follow-up slice inside the same extension.
        /// </summary>
        public const float SliceOverProvisionFactor = 1.25f;

        /// <summary>Default cap instance.</summary>
        public static MaterializationBudget Cap { get; } = new(DefaultCap);

        /// <summary>Unlimited budget equivalent, effectively disables lazy materialization.</summary>
        public static MaterializationBudget Unbounded { get; } = new(int.MaxValue);
    }
}
