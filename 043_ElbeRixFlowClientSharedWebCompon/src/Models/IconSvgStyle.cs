/*
 * Wraps a single style string for an SVG icon as a value record.
 */
namespace ElbeRix.Flow.Client.SharedWebComponents.Models;

public record IconSvgStyle(string Style);
