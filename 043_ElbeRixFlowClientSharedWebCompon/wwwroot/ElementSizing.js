// Reports the width of the element with the class to the component.
export function getElementSizeAsync(className, component) {
    const element = document.getElementsByClassName(className)[0];
    component.invokeMethodAsync('GetElementSizeResponse', Math.round(element ? element.clientWidth : window.innerWidth));
}
