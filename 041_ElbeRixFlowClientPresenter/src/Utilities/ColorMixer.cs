/*
 * Colour helpers shared through a lazily created instance. CreateTextColor picks white or black
 * text from the background's relative luminance, which uses the sRGB linearisation and the
 * 0.2126/0.7152/0.0722 channel weights. AdjustBrightness moves the channels toward black for
 * negative factors and toward white for positive ones.
 */
namespace ElbeRix.Flow.Client.Presenter.Utilities
{
  using Flow.Client.Presenter.Values;
  using System;

  public class ColorMixer : IColorMixer
  {
    private static IColorMixer _colorMixer;

    public static IColorMixer Instance
    {
      get {
        return _colorMixer ?? (_colorMixer = new ColorMixer());
      }
    }

    public ColorCode CreateTextColor(ColorCode background)
    {
      var luminance = 0.2126 * AdjustSRGB(background.Red) + 0.7152 * AdjustSRGB(background.Green) + 0.0722 * AdjustSRGB(background.Blue);

      // the basic threshold for luminance is 0.179, but some colors, e.g. #FFFF00 have higher values and this is a tweak that works for most of them
      var threshold = 0.22;
      // White gives luminance 1.0, which is above 0.22, so it gets black text. Black gives 0, so
      // it gets white text.
      return luminance <= threshold ? ColorCode.White : ColorCode.Black;
    }

    private static double AdjustSRGB(int color)
    {
      var srgb = color / 255.0;

      return srgb < 0.03928 ? srgb / 12.92 : Math.Pow((srgb + 0.055) / 1.055, 2.4);
    }

    public ColorCode AdjustBrightness(ColorCode cc, float correctionFactor)
    {
      var red = (float)cc.Red;
      var green = (float)cc.Green;
      var blue = (float)cc.Blue;

      // Negative factors scale toward black. For example, -0.25 multiplies each channel by 0.75,
      // so red 200 becomes 150.
      if (correctionFactor < 0)
      {
        correctionFactor = 1 + correctionFactor;
        red *= correctionFactor;
        green *= correctionFactor;
        blue *= correctionFactor;
      }
      else
      {
        // Positive factors move each channel that fraction of the way to 255. For example, with
        // 0.5, red 100 becomes 155 × 0.5 + 100 = 177.5, which the cast turns into 177.
        red = (255 - red) * correctionFactor + red;
        green = (255 - green) * correctionFactor + green;
        blue = (255 - blue) * correctionFactor + blue;
      }

      // The int cast truncates, and the int constructor clamps to 0–255, so factors below -1 or
      // above 1 saturate instead of wrapping.
      return new ColorCode(
        (int)red,
        (int)green,
        (int)blue
        );
    }
  }
}
