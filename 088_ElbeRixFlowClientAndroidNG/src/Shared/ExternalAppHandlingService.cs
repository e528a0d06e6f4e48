/*
 * Launches another app for a flow step and routes its answer back to the current user step
 * presenter. LaunchExternalApp resolves a target string from the client settings; a JSON object
 * string becomes an explicit intent with typed extras, anything else a view intent on that URI.
 * The control and identity ids are saved before the activity starts, and the result, whether from
 * OnActivityResultHandler or DeepLinkResult, is matched to the control id read back from that
 * state service. Errors are shown as dialogs on the top activity; with no top activity nothing
 * happens.
 */
using System;
using System.Text.Json;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using Android.Content;
using AndroidX.AppCompat.App;
using AndroidX.Core.App;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ExternalApp;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Shared
{
	public class ExternalAppHandlingService : IExternalHandlingService
	{
		readonly ITopActivity _topActivity;
		readonly ExternalClient _externalClient;
		readonly IExternalStateService _externalStateService;
		/// <summary>
		/// Request code that links StartActivityForResult to OnActivityResultHandler; other codes
		/// are left to other handlers.
		/// </summary>
		const int ExternalAppRequestResultKey = 45632;
		readonly IExternalAppServiceStrings _externalAppServiceStrings;

		public ExternalAppHandlingService(ITopActivity topActivity, ExternalClient externalClient, IExternalStateService externalStateService, IExternalAppServiceStrings externalAppServiceStrings)
		{
			_topActivity = topActivity;
			_externalClient = externalClient;
			_externalStateService = externalStateService;
			_externalAppServiceStrings = externalAppServiceStrings;
		}

		public void LaunchExternalApp(Guid id, Guid identity, Func<ExternalClient, string> resolveUri)
		{
			_topActivity.Get().IfSome(activity =>
			{
				try
				{
					var uri = resolveUri.Invoke(_externalClient);
					// An empty result ends in the ArgumentNullException handler, whose dialog
					// title is the parameter name "uri".
					if (string.IsNullOrEmpty(uri)) throw new System.ArgumentNullException("uri", _externalAppServiceStrings.MissingConfiguration);

					var intent = CreateIntentFromJson(uri);
					// JSON parsing runs first; only a string that does not look like a JSON object
					// falls back to URI parsing.
					intent.IfNone(() =>
					{
						intent = CreateIntentFromUri(uri);
					});
					intent.IfSome(i =>
					{
						try
						{
							// State is saved before starting so the returning result can be tied
							// to this control.
							_externalStateService.SaveState(id, identity);
							activity.StartActivityForResult(i, ExternalAppRequestResultKey);
						}
						catch
						{
							// Starting fails when no installed app can handle the intent, which is
							// reported as a missing app.
							new Dialog.DialogViewer(activity).ShowMessageDialog(_externalAppServiceStrings.Error, _externalAppServiceStrings.RequestedAppNotInstalledError, Actually.No<string>(), () => { }, true);
						}
					});
				}
				catch (UriFormatException ex)
				{
					new Dialog.DialogViewer(activity).ShowMessageDialog(_externalAppServiceStrings.InvalidUri, ex.Message, Actually.No<string>(), () => { }, true);
				}
				catch (ArgumentNullException ex)
				{
					new Dialog.DialogViewer(activity).ShowMessageDialog(ex.ParamName, ex.Message, Actually.No<string>(), () => { }, true);
				}
				catch (Exception ex)
				{
					new Dialog.DialogViewer(activity).ShowMessageDialog(_externalAppServiceStrings.Error, ex.Message, Actually.No<string>(), () => { }, true);
				}
			});
		}
		
		private IMaybe<Intent> CreateIntentFromUri(string uri)
		{
			// UriBuilder assumes the http scheme when the string names none and throws
			// UriFormatException on unparseable input.
			var uriBuilder = new UriBuilder(uri);
			// Parsing and re-serializing the query re-encodes its values before the Android URI is
			// built.
			var query = HttpUtility.ParseQueryString(uriBuilder.Query);
			uriBuilder.Query = query.ToString();
			return new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(uriBuilder.ToString())).ToSome();
		}

		private IMaybe<Intent> CreateIntentFromJson(string uri)
		{
			// Only strings starting with '{' and ending with '}' are read as intent JSON; others
			// return none so the caller tries URI parsing.
			if (string.IsNullOrEmpty(uri) || !uri.StartsWith('{') || !uri.EndsWith('}')) return Actually.No<Intent>();

		    // Default serializer settings match property names case-sensitively, so JSON keys must
		    // be spelled as in ExternalAppIntentModel.
		    var intentModel = JsonSerializer.Deserialize<ExternalAppIntentModel>(uri);

			if (intentModel == null) return Actually.No<Intent>();

			var intent = new Intent(intentModel.IntentAction);
			// Setting the package makes the intent explicit, targeting only that app.
			intent.SetPackage(intentModel.PackageName);

			intentModel.BundleBoolParams.ForEach(param => intent.PutExtra(param.Key, param.Value));
			intentModel.BundleBoolArrayParams.ForEach(param => intent.PutExtra(param.Key, param.Value));
			intentModel.BundleArrayListExtra.ForEach(param => intent.PutStringArrayListExtra(param.Key, param.Value));
			intentModel.BundleByteArrayParams.ForEach(param => intent.PutExtra(param.Key, param.Value));
			intentModel.BundleFloatArrayParams.ForEach(param => intent.PutExtra(param.Key, param.Value));
			intentModel.BundleFloatParams.ForEach(param => intent.PutExtra(param.Key, param.Value));
			intentModel.BundleIntArrayParams.ForEach(param => intent.PutExtra(param.Key, param.Value));
			intentModel.BundleIntParams.ForEach(param => intent.PutExtra(param.Key, param.Value));
			intentModel.BundleStringArray.ForEach(param => intent.PutExtra(param.Key, param.Value));
			intentModel.BundleStringParams.ForEach(param => intent.PutExtra(param.Key, param.Value));
			return intent.ToSome();
		}

		/// <summary>
		/// Copies the written JSON text to the clipboard of the top activity.
		/// </summary>
		public void SaveJson(StringWriter jsonWriter) => _topActivity.Get().IfSome(a => 
		{
			var clipboardManager = (ClipboardManager)a.GetSystemService(Context.ClipboardService);
			clipboardManager.Text = jsonWriter.ToString();
		});

		public bool OnActivityResultHandler(int requestCode, global::Android.App.Result resultCode, Intent data, IMaybe<IUserStepPresenter> currentUserStepPresenter)
		{
			if (requestCode != ExternalAppRequestResultKey) return false;

			// Without a stored control id the result is still consumed, and no presenter is
			// notified.
			if (_externalStateService.TryGetControlId(out Guid id))
			{
				currentUserStepPresenter.IfSome(presenter =>
				{
					// Every extra is read with GetString, which yields null for values that are
					// not strings; missing data or extras give an empty dictionary.
					var result = data?.Extras?.KeySet()?.ToDictionary(k => k, k => data.Extras.GetString(k)) ?? new Dictionary<string, string>();
					presenter.OnExternalAppResult.Start(new ExternalAppResultModel(true, result, id));
				});
			}
			return true;
		}

		/// <summary>
		/// Delivers a result that came back through a deep link, using the same stored control id
		/// as activity results.
		/// </summary>
		public void DeepLinkResult(bool result, Dictionary<string, string> @params, IMaybe<IUserStepPresenter> presenter)
		{
			if (_externalStateService.TryGetControlId(out Guid id))
			{
				presenter.IfSome(p => p.OnExternalAppResult.Start(new ExternalAppResultModel(result, @params, id)));
			}
		}
	}

	/// <summary>
	/// JSON shape accepted by CreateIntentFromJson; each dictionary maps extra names to values and
	/// starts empty, so omitted sections add no extras.
	/// </summary>
	class ExternalAppIntentModel
	{
		public string IntentAction { get; set; }
				
		public string PackageName { get; set; }

		public Dictionary<string, int> BundleIntParams { get; set; } = new Dictionary<string, int>();

		public Dictionary<string, int[]> BundleIntArrayParams { get; set; } = new Dictionary<string, int[]>();

		public Dictionary<string, float> BundleFloatParams { get; set; } = new Dictionary<string, float>();

		public Dictionary<string, float[]> BundleFloatArrayParams { get; set; } = new Dictionary<string, float[]>();

		public Dictionary<string, string> BundleStringParams { get; set; } = new Dictionary<string, string>();

		public Dictionary<string, string[]> BundleStringArray { get; set; } = new Dictionary<string, string[]>();

		public Dictionary<string, bool> BundleBoolParams { get; set; } = new Dictionary<string, bool>();

		public Dictionary<string, bool[]> BundleBoolArrayParams { get; set; } = new Dictionary<string, bool[]>();

		public Dictionary<string, List<string>> BundleArrayListExtra { get; set; } = new Dictionary<string, List<string>>();

		public Dictionary<string, string> BundleByteArrayParams { get; set; } = new Dictionary<string, string>();
	}
}
