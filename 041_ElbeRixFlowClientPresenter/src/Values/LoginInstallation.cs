/*
 * Named installation targets that a login can point at.
 */
namespace ElbeRix.Flow.Client.Presenter.Values;

public enum LoginInstallation
{
	Trunk,
	Qa,
	Live,
	Stage
}
