// Asks the list for more items whenever its last-item marker comes into view.
export function initialize(marker, component) {
    if (!marker || !('IntersectionObserver' in window)) return { isSuccessful: () => false };
    const observer = new IntersectionObserver(entries => {
        if (entries.some(e => e.isIntersecting)) component.invokeMethodAsync('LoadMoreItems');
    });
    observer.observe(marker);
    return {
        isSuccessful: () => true,
        onNewItems: () => { observer.unobserve(marker); observer.observe(marker); },
        dispose: () => observer.disconnect()
    };
}
