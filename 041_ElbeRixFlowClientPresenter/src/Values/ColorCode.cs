/*
 * Immutable RGB colour packed into one 24-bit value, with red in bits 16–23, green in bits 8–15
 * and blue in bits 0–7. Equality and hashing compare only that packed value. Parse accepts only
 * "#RRGGBB" strings and returns an empty maybe for anything else.
 */
namespace ElbeRix.Flow.Client.Presenter.Values
{
  using ElbeRix.Framework.Util;
  using System;
  using System.Globalization;
  using System.Text.RegularExpressions;

  public readonly struct ColorCode : IEquatable<ColorCode>
  {
    public static ColorCode White { get { return new ColorCode(255, 255, 255); } }

    public static ColorCode Black { get { return new ColorCode(0, 0, 0); } }

    private readonly uint _value;

    public ColorCode(int red, int green, int blue)
    {
      // Each channel is clamped before packing. For example, (300, -5, 128) packs as 0xFF0080.
      this._value = (uint)(Normalize(red) << 16) | (uint)Normalize(green) << 8 | Normalize(blue);
    }

    public ColorCode(byte red, byte green, byte blue)
    {
      this._value = (uint)(red << 16) | (uint)green << 8 | blue;
    }

    /// <summary>
    /// The byte cast keeps the low 8 bits, which after the shift hold exactly this channel.
    /// </summary>
    public byte Red
    { get { return (byte)(this._value >> 16); } }

    public byte Green
    { get { return (byte)(this._value >> 8); } }

    public byte Blue
    { get { return (byte)(this._value >> 0); } }

    public override bool Equals(object obj)
    {
      if ( obj is ColorCode )
      {
        var cc = (ColorCode)obj;
        return this._value == cc._value;
      }

      return false;
    }

    public bool Equals(ColorCode other)
    {
      return this._value == other._value;
    }

    public override int GetHashCode()
    {
      return this._value.GetHashCode();
    }

    private static byte Normalize(int value)
      => value < 0
      ? (byte)0
      : value > 255
      ? (byte)255
      : (byte)value;

    /// <summary>
    /// Requires a "#" followed by exactly six hex digits, so shorthand like "#FFF" and eight-digit
    /// forms with alpha are rejected.
    /// </summary>
    public static bool CanParse(string value)
      => !string.IsNullOrEmpty(value) && Regex.IsMatch(value, "^#[0-9A-Fa-f]{6}$");

    public static IMaybe<ColorCode> Parse(string value)
    {
      if ( !CanParse(value) )
        return Actually.No<ColorCode>();

      try
      {
        // CanParse has already guaranteed the length and hex digits, so each substring is two
        // valid hex digits.
        var red = byte.Parse(value.Substring(1, 2), NumberStyles.HexNumber);
        var green = byte.Parse(value.Substring(3, 2), NumberStyles.HexNumber);
        var blue = byte.Parse(value.Substring(5, 2), NumberStyles.HexNumber);
        return Actually.Yes(new ColorCode(red, green, blue));
      }
      catch
      {
        return Actually.No<ColorCode>();
      }
    }
  }
}
