/*
 * Speedometer settings built on the KPI configuration, with the scale limits kept as strings and a
 * nested color configuration. Each constructor creates its nested object or list, so a new
 * speedometer has an empty color rule list instead of null.
 */
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Plugins.Kpi;

namespace Elberix.Flow.Client.Portal2.Plugins.Speedometer;

public class SpeedometerColorConfiguration
{
    public string ScaleColor { get; set; }
    public string SecondScaleColor { get; set; }
    public string PointerColor { get; set; }
    public bool ScaleTextColor { get; set; }
    public List<SpeedometerColorRule> SpeedometerColorRules { get; set; }

    public SpeedometerColorConfiguration() => SpeedometerColorRules = new List<SpeedometerColorRule>();
}

public class SpeedometerColorRule
{
    /// <summary>
    /// Start, End and Color are plain strings, and nothing here parses or checks the range they
    /// describe.
    /// </summary>
    public string Start { get; set; }
    public string End { get; set; }
    public string Color { get; set; }
}

public class SpeedometerConfiguration : KpiConfiguration
{
    public string               Max               { get; set; }
    public string               Min               { get; set; }
    public string               Step              { get; set; }
    public SpeedometerColorConfiguration SpeedometerColor { get; set; }

    public SpeedometerConfiguration() => SpeedometerColor = new SpeedometerColorConfiguration();
}
