// Hands every key pressed on the page to the client's key event service.
export function initialize(service) {
    const listener = e => service.invokeMethodAsync('OnKeyEventDown',
        { key: e.key, code: e.code, ctrlKey: e.ctrlKey, altKey: e.altKey, shiftKey: e.shiftKey, metaKey: e.metaKey, repeat: e.repeat, type: e.type }, -1);
    document.addEventListener('keydown', listener);
    return { dispose: () => document.removeEventListener('keydown', listener) };
}
