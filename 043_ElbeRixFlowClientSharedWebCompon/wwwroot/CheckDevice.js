// Whether the page runs on a phone or tablet; clicks an element by its id.
export function isDevice() {
    return /Android|iPhone|iPad|iPod|Mobile/i.test(navigator.userAgent);
}

export function onClickElement(id) {
    document.getElementById(id)?.click();
}
