/*
 * Checks that FixToFormat adds a leading zero to a one-digit hour, in both a 24-hour and an AM/PM
 * format.
 */
using ElbeRix.Flow.Client.SharedWebComponents.Helpers.TimeFormat;

namespace WebClient.Tests;

public class DoubleDigitTimeFormatterTests
{
    [Theory]
    [InlineData("HH:mm", "7:30", "07:30")]
    [InlineData("h:mm tt", "9:05 PM", "09:05 PM")]
    public void PadsASingleDigitHourTypedBeforeTheSeparator(string format, string typed, string expected) =>
        Assert.Equal(expected, new DoubleDigitTimeFormatter(format, "AM", "PM").FixToFormat(typed));
}
