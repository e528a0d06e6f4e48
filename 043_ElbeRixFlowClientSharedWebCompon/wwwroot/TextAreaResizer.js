// Lets a text area grow with its text.
export function initialize(id) {
    const area = document.getElementById(id);
    if (!area) return null;
    const fit = () => { area.style.height = 'auto'; area.style.height = area.scrollHeight + 'px'; };
    area.addEventListener('input', fit);
    fit();
    return { dispose: () => area.removeEventListener('input', fit) };
}
