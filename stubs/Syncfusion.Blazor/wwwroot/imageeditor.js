// Stand-in image editor script: the image on a canvas, freehand red strokes drawn with the pointer; the
// editor's (007) calls by its element's id (dataId): Reset from the toolbar; no other tool is drawn.
const state = new WeakMap();

export async function open(canvas, url) {
    const image = new Image();
    image.src = url;
    await image.decode();
    canvas.width = image.naturalWidth;
    canvas.height = image.naturalHeight;
    state.set(canvas, image);
    reset(canvas);
    const context = canvas.getContext('2d');
    let drawing = false;
    const point = e => {
        const box = canvas.getBoundingClientRect();
        return [(e.clientX - box.left) * canvas.width / box.width, (e.clientY - box.top) * canvas.height / box.height];
    };
    canvas.onpointerdown = e => { drawing = true; context.beginPath(); context.moveTo(...point(e)); };
    canvas.onpointermove = e => { if (drawing) { context.lineTo(...point(e)); context.stroke(); } };
    canvas.onpointerup = canvas.onpointerleave = () => { drawing = false; };
}

export function reset(canvas) {
    const context = canvas.getContext('2d');
    context.drawImage(state.get(canvas), 0, 0);
    context.strokeStyle = '#e53935';
    context.lineWidth = Math.max(3, canvas.width / 150);
    context.lineCap = 'round';
}

export async function getImageData(canvas) {
    const blob = await new Promise(resolve => canvas.toBlob(resolve, 'image/png'));
    return new Uint8Array(await blob.arrayBuffer());
}

export function initialize(dataId, element, attributes, delegates, dotnet) {
    return false;
}

export function toolbarClicked(dataId, action) {
    const canvas = document.getElementById(dataId)?.querySelector('canvas');
    if (action === 'reset' && canvas && state.has(canvas)) {
        reset(canvas);
    }
}

export function onPropertyChanged() {
}

export function toolbarCreated() {
}

export function quickAccessToolbarClicked() {
}

export function getFrameSettings() {
    return { type: 'None', size: 20 };
}
