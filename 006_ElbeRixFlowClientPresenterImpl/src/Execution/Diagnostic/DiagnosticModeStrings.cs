/*
 * Supplies the diagnostic-mode messages the presenter shows by forwarding each property read to
 * the Translations object given at construction.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Diagnostic
{
	public class DiagnosticModeStrings : IDiagnosticModeStrings
	{
		/// <summary>
		/// Queried on every property read instead of copied at construction, so each getter returns
		/// whatever Translations holds at that moment.
		/// </summary>
		readonly Translations _translations;

		public DiagnosticModeStrings(Translations translations)
		{
			_translations = translations;
		}

		#region IStrings implementation
		public string AppIsInADifferentOrganizationText {
			get {
				return _translations.AppIsInADifferentOrganizationText;
			}
		}

		public string InDevSwitchToLaunchAppText {
			get {
				return _translations.InDevSwitchToLaunchAppText;
			}
		}

		public string TryToStartDiagnosticWithMalformedLinkText {
			get {
				return _translations.TryToStartDiagnosticWithMalformedLinkText;
			}
		}
		#endregion
	}
}
