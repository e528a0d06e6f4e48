/*
 * Layout column counts whose numeric values equal the count, so a cast gives 1, 2 or 4.
 */
namespace ElbeRix.Flow.Engine.Runtime.Step
{
    public enum LayoutDimension
    {
		OneColumn=1,
		TwoColumns=2,
        FourColumn=4
    }
}
