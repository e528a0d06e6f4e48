// Collects the keys typed outside input fields (a scanner typing into the page) and hands them
// over when the typing pauses.
export function initialize(component, listen) {
    let keys = [];
    let timer;
    const listener = e => {
        if (!listen || e.target.closest('input, textarea')) return;
        keys.push(e.key);
        clearTimeout(timer);
        timer = setTimeout(() => { component.invokeMethodAsync('OnKeyboardValue', keys); keys = []; }, 100);
    };
    document.addEventListener('keydown', listener);
    return { dispose: () => document.removeEventListener('keydown', listener) };
}
