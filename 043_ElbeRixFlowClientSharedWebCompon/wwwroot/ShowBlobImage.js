// Shows a streamed image, or an image address, in the img element with the id.
export async function setImage(id, stream) {
    const blob = new Blob([await stream.arrayBuffer()]);
    setImageSrc(id, URL.createObjectURL(blob));
}

export function setImageSrc(id, src) {
    const image = document.getElementById(id);
    if (image) image.src = src;
}
