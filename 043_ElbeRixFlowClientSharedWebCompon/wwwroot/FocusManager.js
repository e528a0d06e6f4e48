// Focuses or scrolls to an element by its id.
export function focusElement(id) {
    const element = document.getElementById(id);
    const target = element && (element.matches('input, textarea, button, [tabindex]') ? element : element.querySelector('input, textarea, button, [tabindex]'));
    (target || element)?.focus();
}

export function scrollToFragmentView(id) {
    document.getElementById(id)?.scrollIntoView({ block: 'nearest' });
}
