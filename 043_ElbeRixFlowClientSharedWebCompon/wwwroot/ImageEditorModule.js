// Turns a streamed image into an address the image editor can open, and releases it again.
export async function get(stream) {
    const blob = new Blob([await stream.arrayBuffer()]);
    const reader = new FileReader();
    return await new Promise(resolve => { reader.onload = () => resolve(reader.result); reader.readAsDataURL(blob); });
}

export function remove(url) {
    if (url.startsWith('blob:')) URL.revokeObjectURL(url);
}

export function setFileInfo(id, name, extension) {
    const editor = document.getElementById(id);
    if (editor) editor.dataset.fileName = name + '.' + extension;
}
