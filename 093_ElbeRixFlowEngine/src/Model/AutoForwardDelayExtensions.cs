/*
 * Converts an auto-forward delay setting into a number of milliseconds.
 */
namespace ElbeRix.Flow.Engine.Model
{
    public static class AutoForwardDelayExtensions
    {
        public static int ToMilliseconds(this AutoForwardDelay delay)
        {
            switch (delay)
            {
                // For example, HalfSecond maps to 500 and TwoSeconds maps to 2000.
                case AutoForwardDelay.Instant:
                    return 0;
                case AutoForwardDelay.HalfSecond:
                    return 500;
                case AutoForwardDelay.OneSecond:
                    return 1000;
                case AutoForwardDelay.TwoSeconds:
                    return 2000;
                case AutoForwardDelay.FourSeconds:
                    return 4000;
                // Any other enum value falls back to 0 milliseconds, the same as Instant.
                default:
                    return 0;
            }
        }
    }
}
