// Reports the window's width to the client whenever it changes.
export function initialize(service) {
    const report = () => service.invokeMethodAsync('WindowSize', window.innerWidth);
    window.addEventListener('resize', report);
    return { size: () => window.innerWidth, dispose: () => window.removeEventListener('resize', report) };
}
