// Shows or hides the page's scroll bar by a class on the body.
export function SetBodyCss(name, state) {
    document.body.classList.toggle(name + '-hide', state === 'hide');
    return true;
}
