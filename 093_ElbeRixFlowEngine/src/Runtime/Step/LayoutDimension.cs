/*
 * Column layouts whose values equal their column counts: 1, 2 and 4.
 */
namespace ElbeRix.Flow.Engine.Runtime.Step
{
    public enum LayoutDimension
    {
        OneColumn = 1,
        TwoColumns = 2,
        FourColumn = 4
    }
}
