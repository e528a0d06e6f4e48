// Reports the width of the element with the id to the component's method when it changes.
export function initialize(id, component, method) {
    const element = document.getElementById(id) || document.body;
    const observer = new ResizeObserver(() => component.invokeMethodAsync(method, Math.round(element.clientWidth)));
    observer.observe(element);
    return { dispose: () => observer.disconnect() };
}
