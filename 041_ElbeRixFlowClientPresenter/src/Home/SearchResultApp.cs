/*
 * Value-type record pairing a package id with an app id, compared by value.
 */
using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.Home;

public record struct SearchResultApp(ApplicationPackageId PackageId, AppId AppId);
