// Stand-in for DevAge (SourceGrid's drawing and forms library; not served here): the members the
// project's code uses. The designer controls (048) import the DevAge.Drawing namespace; the
// installer (060) aligns text with ContentAlignment and uses the controls in Controls.cs.
namespace DevAge.Drawing
{
    public enum ContentAlignment
    {
        TopLeft = 1,
        TopCenter = 2,
        TopRight = 4,
        MiddleLeft = 16,
        MiddleCenter = 32,
        MiddleRight = 64,
        BottomLeft = 256,
        BottomCenter = 512,
        BottomRight = 1024,
    }
}
