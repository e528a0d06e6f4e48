/*
 * Point with coordinates and a millisecond UTC timestamp taken when `Set` is called;
 * `VelocityFrom` divides distance by elapsed time.
 */
namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls.Signature
{
    public class TimedPoint
    {
        public float X { get; private set; }
        public float Y { get; private set; }

        private long Tick { get; set; }

        public TimedPoint Set(float x, float y)
        {
            X = x;
            Y = y;
            Tick = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            return this;
        }

        public float VelocityFrom(TimedPoint start)
        {
            // Distance per millisecond between the two `Set` calls. With equal ticks the float
            // division gives infinity, or NaN when the points also coincide.
            return DistanceTo(start) / (Tick - start.Tick);
        }

        private float DistanceTo(TimedPoint point)
        {
            return (float)Math.Sqrt(Math.Pow(point.X - X, 2) + Math.Pow(point.Y - Y, 2));
        }
    }
}
