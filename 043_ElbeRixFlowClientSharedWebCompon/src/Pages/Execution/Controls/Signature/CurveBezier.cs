/*
 * Cubic Bézier curve over four `TimedPoint`s whose length is estimated by sampling points along
 * the curve; `Set` must be called before `Length`, since the points start unset.
 */
namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls.Signature
{
    public class CurveBezier
    {
        const int Steps = 10;

        public TimedPoint StartPoint { get; private set; }
        public TimedPoint ControlPointOne { get; private set; }
        public TimedPoint ControlPointTwo { get; private set; }
        public TimedPoint EndPoint { get; private set; }

        public CurveBezier Set(TimedPoint startPoint, TimedPoint controlPointOne, TimedPoint controlPointTwo, TimedPoint endPoint)
        {
            StartPoint = startPoint;
            ControlPointOne = controlPointOne;
            ControlPointTwo = controlPointTwo;
            EndPoint = endPoint;
            return this;
        }

        public double Length()
        {
            // The sum starts at 1, and each straight-line distance between consecutive samples is
            // added to it.
            double aggregated = 1;
            double xOld = 0, yOld = 0;

            // Samples t = 0, 0.1, … 0.9; the first sample only seeds the previous point. A
            // straight segment from (0,0) to (10,0) samples x = 0…9, giving 1 + 9 = 10.
            for (float i = 0; i < Steps; i++)
            {
                double x = Point(i / Steps, StartPoint.X, ControlPointOne.X, ControlPointTwo.X, EndPoint.X);
                double y = Point(i / Steps, StartPoint.Y, ControlPointOne.Y, ControlPointTwo.Y, EndPoint.Y);
                if (i > 0)
                {
                    double xDif = x - xOld, yDif = y - yOld;
                    aggregated += Math.Sqrt(((xDif * xDif) + (yDif * yDif)));
                }

                xOld = x;
                yOld = y;
            }

            return aggregated;
        }

        /// <summary>
        /// Cubic Bernstein form for one coordinate: t = 0 yields `start` and t = 1 yields `end`.
        /// </summary>
        private static double Point(float t, float start, float c1, float c2, float end)
        {
            return start * (1.0 - t) * (1.0 - t) * (1.0 - t)
                 + 3.0 * c1 * (1.0 - t) * (1.0 - t) * t
                 + 3.0 * c2 * (1.0 - t) * t * t
                 + end * t * t * t;
        }
    }
}
