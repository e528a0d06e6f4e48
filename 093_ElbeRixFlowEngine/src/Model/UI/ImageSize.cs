/*
 * Holds a fixed width, height and sizing mode, all set once in the constructor and read-only
 * outside the class.
 */
namespace ElbeRix.Flow.Engine.Model.UI {
    public class ImageSize {
        public ImageSize(int width, int height, ImageSizeMode mode) {
            Width = width;
            Height = height;
            Mode = mode;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }
        public ImageSizeMode Mode { get; private set; }
    }
}
