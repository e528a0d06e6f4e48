/*
 * Immutable viewport size whose width and height drive layout evaluation.
 */
namespace ElbeRix.Flow.Client.Presenter.NavApp;

public sealed record NavAppViewport(float Width, float Height);
