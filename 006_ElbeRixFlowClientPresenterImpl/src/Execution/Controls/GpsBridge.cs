/*
 * Connects a LocationInputItem to the GPS control: prompt and failure text pass straight through,
 * and the item's string value is parsed into an optional GpsLocation on every read. Writing turns
 * the location back into a string with ToValueString, stores an empty string when no location is
 * given, then invokes the value-changed callback.
 */
using System;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Gps;
using ElbeRix.Flow.Client.Presenter.Shared.Gps;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls
{
    public class GpsBridge : IGpsQuerist, IGpsMutator
    {
        private readonly LocationInputItem _locationInputItem;
        private readonly Action _valueChangedAction;
        
        public GpsBridge(LocationInputItem locationInputItem, Action valueChangedAction)
        {
            _locationInputItem = locationInputItem;
            _valueChangedAction = valueChangedAction;
        }

        public string Prompt()
        {
            return _locationInputItem.Prompt;
        }

        public IMaybe<GpsLocation> Value()
        {
            return GpsLocation.Parse(_locationInputItem.Value);
        }

        public string FailureText()
        {
            return _locationInputItem.FailureText;
        }

        public void SetValue(IMaybe<GpsLocation> location)
        {
            _locationInputItem.Value = location.Select(loc => loc.ToValueString()).Otherwise(string.Empty);
            _valueChangedAction();
        }
    }
}
