/*
 * Takes a color string and returns a contrasting RGB color string.
 */
using System;

namespace ElbeRix.Flow.Client.SharedWebComponents.Services
{
    public interface IColorHelper
    {
        String GetContrastRgbColor(String color);
    }
}
