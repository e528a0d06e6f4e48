namespace ElbeRix.Flow.Client.Web.Svgs {
    /// <summary>
    /// The icon library the web client draws from, by icon name: "default" (the fallback of every
    /// unknown name) and the logo shown on the login page. Paths are the inner SVG of a 24 x 24 view.
    /// </summary>
    public class FlowIcons {
        public Dictionary<string, SvgIconData> Icons { get; } = new() {
            ["default"] = new SvgIconData { ViewBox = "0 0 24 24", Paths = "<rect x=\"4\" y=\"4\" width=\"16\" height=\"16\" rx=\"3\" stroke-width=\"1.5\"/><path d=\"M8 12h8M12 8v8\" stroke-width=\"1.5\"/>" },
            ["elberixflow_logo"] = new SvgIconData { ViewBox = "0 0 24 24", Paths = "<circle cx=\"12\" cy=\"12\" r=\"9\" fill=\"none\" stroke=\"black\" stroke-width=\"1.5\"/><path d=\"M7 12h7m0 0-3-3m3 3-3 3\" fill=\"none\" stroke=\"black\" stroke-width=\"1.5\"/>", HasFilledToReplace = true },
        };
    }
}
