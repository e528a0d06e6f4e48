/*
 * Delay choices for auto-forwarding, each tagged with a FriendlyName display label.
 */
using System;
using ElbeRix.Framework;
using ElbeRix.Flow.Engine.Model.UI;

namespace ElbeRix.Flow.Engine.Model
{
    public enum AutoForwardDelay
    {
        /// <summary>
        /// The stored values are ordinal codes from 0 to 4, not durations: OneSecond is stored as 2
        /// and TwoSeconds as 3.
        /// </summary>
        [FriendlyName("Instant")]
        Instant = 0,
        [FriendlyName("Half second")]
        HalfSecond = 1,
        [FriendlyName("One second")]
        OneSecond = 2,
        [FriendlyName("Two seconds")]
        TwoSeconds = 3,
        [FriendlyName("Four seconds")]
        FourSeconds = 4
    }
}
