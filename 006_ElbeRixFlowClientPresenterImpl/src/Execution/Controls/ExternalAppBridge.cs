/*
 * Exposes an external app launcher item to the presenter. It picks the launch URI for each client
 * platform, serializes the item's input trinket space to JSON, and gathers the values the external
 * app sends back. Callback values go into a dictionary that is created on first use.
 * SetSuccessStatus records the outcome and is the only member that raises the value-changed
 * callback.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Framework.Util;
using ElbeRix.Framework.Json;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ExternalApp;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls
{
    public class ExternalAppBridge : IExternalAppQuerist, IExternalAppMutator
    {
        private readonly ExternalAppLauncherItem _item;
        private readonly Func<Guid> _getCurrentJobIdentity;
        private readonly Action _valueChangedAction;

        public ExternalAppBridge(ExternalAppLauncherItem item, Func<Guid> getCurrentJobIdentity,
            Action valueChangedAction)
        {
            _item = item;
            _getCurrentJobIdentity = getCurrentJobIdentity;
            _valueChangedAction = valueChangedAction;
        }

        public Guid Id()
        {
            return _item.Template.Identity;
        }

        public bool AutoRun()
        {
            return _item.AutoRun;
        }

        public bool HasRunBefore()
        {
            return _item.HasRunBefore;
        }

        public bool AllowMultipleRuns()
        {
            return _item.AllowMultipleInvokes;
        }

        public string Icon()
        {
            return _item.IconString;
        }

        public string Prompt()
        {
            return _item.Title;
        }

        /// <summary>
        /// The item's asynchronous text is run through BlockableTask and waited on, so this call
        /// blocks its thread until the text is ready. SmallText works the same way.
        /// </summary>
        public string LargeText()
        {
            return BlockableTask.Run(() => _item.GetLargeText().AsTask()).GetAwaiter().GetResult();
        }

        public string SmallText()
        {
            return BlockableTask.Run(() => _item.GetSmallText().AsTask()).GetAwaiter().GetResult();
        }

        /// <summary>
        /// A client that is not Android, iOS or UWP gets an empty string.
        /// </summary>
        public string Uri(ExternalClient client)
        {
            switch (client)
            {
                case ExternalClient.Android: return _item.AndroidUri;
                case ExternalClient.Ios: return _item.IosUri;
                case ExternalClient.Uwp: return _item.UwpUri;
            }

            return string.Empty;
        }

        public System.Collections.Generic.IEnumerable<string> ExternalCallbackKeys()
        {
            return _item.ExternalAppCallbackKeys;
        }

        public System.Collections.Generic.IDictionary<string, string> ExternalCallbackValues()
        {
            return _item.ExternalAppCallbackValues;
        }

        public bool HasAnyExternalInputNames()
        {
            return _item.ExternalAppInputTrinketSpace.Names.Any();
        }

        /// <summary>
        /// Each call builds a new StringWriter holding the serialized input space, and the caller
        /// owns it.
        /// </summary>
        public System.IO.StringWriter JsonTextWriter()
        {
            var jsonSerializer = new JsonTrinketSerializer(new JsonTrinketEngineConverter());

            var stringWriter = new System.IO.StringWriter();
            jsonSerializer.Serialize(_item.ExternalAppInputTrinketSpace, stringWriter);

            return stringWriter;
        }

        public Guid ExecutionIdentity()
        {
            return _getCurrentJobIdentity();
        }

        /// <summary>
        /// The dictionary is created on first use. Dictionary.Add throws ArgumentException when the
        /// key is already present.
        /// </summary>
        public void AddValue(string key, string value)
        {
            if (_item.ExternalAppCallbackValues == null)
            {
                _item.ExternalAppCallbackValues = new System.Collections.Generic.Dictionary<string, string>();
            }
            _item.ExternalAppCallbackValues.Add(key, value);
        }

        /// <summary>
        /// Only a successful run sets HasRunBefore, and a failed run leaves it as it was. The
        /// callback fires for both outcomes.
        /// </summary>
        public void SetSuccessStatus(bool status)
        {
            if (_item.ExternalAppCallbackValues == null)
            {
                _item.ExternalAppCallbackValues = new System.Collections.Generic.Dictionary<string, string>();
            }
            _item.IsSuccess = status;
            if (status)
            {
                _item.HasRunBefore = true;
            }
            _valueChangedAction();
        }

        /// <summary>
        /// Resets the stored values and the success flag without raising the value-changed
        /// callback. HasRunBefore stays as it was.
        /// </summary>
        public void ClearCallbackValues()
        {
            _item.ExternalAppCallbackValues.Clear();
            _item.IsSuccess = false;
        }
    }
}
