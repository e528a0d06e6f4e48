/*
 * Defines a theme's colors: primary and secondary as ExtendedColor, three text colors as
 * FontColor, and two backgrounds as plain ThemeColor. IsBase flags a base theme.
 */
using Elberix.Flow.Client.Portal2.Dto.Settings;

namespace Elberix.Flow.Client.Portal2.Dto.Themes;

public class BasePortalTheme
{
    public int Id { get; set; }
    public string Name { get; set; }
    public ExtendedColor PrimaryColor { get; set; }
    public ExtendedColor SecondaryColor { get; set; }
    public FontColor Text { get; set; }
    public FontColor PrimaryText{ get; set; }
    public FontColor SecondaryText { get; set; }
    public ThemeColor Background { get; set; }
    public ThemeColor DashboardBackground { get; set; }
    public bool IsBase { get; set; }
}
