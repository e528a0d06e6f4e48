// Widths of texts drawn in a font, for sizing grid columns.
const context = document.createElement('canvas').getContext('2d');

export function measureTextWidths(texts, font, letterSpacing) {
    context.font = font;
    if ('letterSpacing' in context) context.letterSpacing = letterSpacing;
    return texts.map(t => context.measureText(t ?? '').width);
}
