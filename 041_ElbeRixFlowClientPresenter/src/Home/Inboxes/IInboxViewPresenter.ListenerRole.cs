/*
 * Adds the diagnostic-stop listener role to the inbox presenter interface. Also defines
 * InboxTransition, which pairs an app version reference with a transition context. Its factory
 * checks three nullable raw values and builds the record only when all of them are valid.
 */
using System.Diagnostics.CodeAnalysis;
using ElbeRix.Flow.Client.Presenter.Execution;
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling.Launch;
using ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;
using ElbeRix.Flow.Client.Presenter.Settings;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Home.Inboxes;

/// <summary>
/// The inbox screen's actions stand in IInboxViewPresenter.cs; this part adds its listener role.
/// </summary>
public partial interface IInboxViewPresenter : IPresenter,
	IDiagnosticConnectionStopListener
{
}

public record InboxTransition(
	AppVersionReference Reference,
	InboxTransitionContext Context)
{
	public static bool TryCreateTransition(
		Guid? inboxId,
		Guid? inboxVersion,
		int? inboxContext,
		[MaybeNullWhen(false)] out InboxTransition transition)
	{
		// A missing value, or a context integer with no matching InboxTransitionContext member,
		// rejects the input. In that case transition is null, as the MaybeNullWhen attribute
		// declares.
		if (inboxId is null || inboxVersion is null || inboxContext is null ||
			Enum.IsDefined(typeof(InboxTransitionContext), inboxContext.Value) is not true)
		{
			transition = null;
			return false;
		}
		
		transition = new InboxTransition(
			new AppVersionReference(new AppId(inboxId.Value), new AppVersion(inboxVersion.Value)),
			(InboxTransitionContext)inboxContext.Value);
		
		return true;
	}
}
