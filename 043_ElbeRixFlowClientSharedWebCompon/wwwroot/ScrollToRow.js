// Scrolls the element with the id into view.
export function ScrollToFragment(id) {
    document.getElementById(id)?.scrollIntoView({ block: 'nearest' });
}
