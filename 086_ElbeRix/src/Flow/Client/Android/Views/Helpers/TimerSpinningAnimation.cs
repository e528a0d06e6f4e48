/*
 * Animates a RadialProgressView by moving its value one step per timer tick until it reaches the
 * minimum (counting down) or the maximum (counting up). It then stops and disposes the timer and
 * raises TimerSpinningAnimationComplete. Both constructors multiply the caller's range by ten, so
 * each whole unit takes ten ticks, and the label divides by ten again. One constructor configures
 * a given view, the other creates one. Nothing moves until StartTimer is called. Elapsed runs on
 * thread-pool threads, because the timer has no SynchronizingObject.
 */
using System;
using System.Timers;
using Android.Content;
using Android.Graphics;
using ElbeRix.Flow.Client.Android.Helpers;

namespace ElbeRix.Flow.Client.Android.Views.Helpers
{
    public class TimerSpinningAnimation
    {
        public readonly global::RadialProgress.RadialProgressView ProgressView;

        private readonly bool countDown;
        private Timer timer;
        private readonly int timerInterval;
        private readonly float minProgressValue;
        private readonly float maxProgressValue;

        public event EventHandler TimerSpinningAnimationComplete;

        public TimerSpinningAnimation(global::RadialProgress.RadialProgressView progressView,
            bool countDown, float minProgressValue = 0f, float maxProgressValue = 1f)
        {
            // Example: min 0 and max 3 become 0 and 30, so counting up takes 30 ticks from the
            // starting value 0.
            maxProgressValue *= 10;
            minProgressValue *= 10;
            ProgressView = progressView;
            // Counting down starts full at the scaled maximum; counting up starts empty at the
            // scaled minimum.
            ProgressView.Value = countDown ? maxProgressValue : minProgressValue;
            ProgressView.MinValue = minProgressValue;
            ProgressView.MaxValue = maxProgressValue;
            // The label shows whole caller units, not the scaled tick count.
            ProgressView.LabelTextDelegate = LabelTextFunc;
            this.countDown = countDown;
            this.minProgressValue = minProgressValue;
            this.maxProgressValue = maxProgressValue;
            // The tick interval in milliseconds equals the scaled max value; a max of 1 gives
            // 10 ms in either direction.
            timerInterval = (int) maxProgressValue;
        }

        public TimerSpinningAnimation(Context context, bool countDown, global::RadialProgress.RadialProgressViewStyle radialProgressViewStyle,
            Color color, float minProgressValue = 0f, float maxProgressValue = 1f)
        {
            maxProgressValue *= 10;
            minProgressValue *= 10;
            ProgressView = new global::RadialProgress.RadialProgressView(context, minProgressValue, maxProgressValue,
                radialProgressViewStyle, color, LabelTextFunc)
                {
                    Value = countDown ? maxProgressValue : minProgressValue
                };
            // With max 5 the interval is 50 ms and there are 50 ticks, so a full run lasts about
            // 2.5 seconds.
            timerInterval = (int) maxProgressValue;
            ProgressView.Value = countDown ? maxProgressValue : minProgressValue;
            this.countDown = countDown;
            this.minProgressValue = minProgressValue;
            this.maxProgressValue = maxProgressValue;
        }

        public void StartTimer()
        {
            // Each call builds a new timer; the tick handlers stop and dispose whichever timer the
            // field holds at that moment.
            timer = new Timer
            {
                Interval = timerInterval
            };

            timer.Elapsed += OnTimedEvent;
            timer.Enabled = true;
        }

        private static string LabelTextFunc(float f)
        {
            //remove unwanted decimals
            float valueToShow = float.Parse((f / 10f).ToString());
            // The int cast truncates, so 27 scaled ticks show as 2.7 and are labelled "2" until
            // the value reaches 30.
            return ((int) valueToShow).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        private void OnTimedEvent(object sender, ElapsedEventArgs e)
        {
            if (countDown)
            {
                CountDown();
            }
            else
            {
                CountUp();
            }
        }

        private void CountUp()
        {
            // The stop test is exact equality, so the scaled distance between start and bound has
            // to be a whole number of steps. For example, 0 to 30 is reached on the 31st tick,
            // which stops instead of stepping.
            if (ProgressView.Value == maxProgressValue)
            {
                timer.Stop();
                timer.Dispose();
                Done();
            }
            else
            {
                ProgressView.Value = ProgressView.Value + 1;
            }
        }

        private void CountDown()
        {
            // Mirror of CountUp: a countdown from 30 reaches 0 after 30 decrements and completes
            // on the next tick.
            if (ProgressView.Value == minProgressValue)
            {
                timer.Stop();
                timer.Dispose();
                Done();
            }
            else
            {
                ProgressView.Value = ProgressView.Value - 1;
            }
        }

        private void Done()
        {
            // Subscribers get this instance as sender and null event args, on the timer's thread.
            TimerSpinningAnimationComplete?.Invoke(this, null);
        }
    }
}
