/*
 * Immutable record pairing an app version reference with an application package id.
 */
using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.NavApp;

public record NavAppExecutionStartParameters(
AppVersionReference AppVersionReference, ApplicationPackageId ApplicationPackageId);
