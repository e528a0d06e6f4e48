/*
 * Holds a pair of `TimedPoint` control points, set together through the chainable `Set`.
 */
namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls.Signature
{
    public class ControlTimedPoints
    {
        public TimedPoint ControlPointOne { get; private set; }
        public TimedPoint ControlPointTwo { get; private set; }

        public ControlTimedPoints Set(TimedPoint c1, TimedPoint c2)
        {
            ControlPointOne = c1;
            ControlPointTwo = c2;
            return this;
        }
    }
}
