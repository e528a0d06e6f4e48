/*
 * Records a GPS position as the text "lat, lon" in Value. SayHello fills it from the location
 * service, or empties it when no position is found. The Value setter parses that text into
 * Coordinates and raises change notifications for DisplayText and IsComplete. Output sends the
 * text itself under the model's target key. Both the formatting and the parsing use the en-GB
 * culture, so the decimal separator is always "." and a comma only ever separates latitude from
 * longitude.
 */
namespace ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Threading.Tasks;
    using Cirrious.MvvmCross.Plugins.Location;
    using Client.Core.Services.Interfaces;
    using Common.Step.Controls;
    using Connector.Data;
    using Cirrious.CrossCore;
    using LocationInput = Common.Step.Controls.LocationInput;

    public class LocationInputViewModel : ControlViewModelBase
    {
        private readonly string target;
        private string failureText;
        private MvxCoordinates coordinates;
        private string value;

        public LocationInputViewModel(LocationInput model)
        {
            Text = model.Text;
            FailureText = model.FailureText;
            AllowFailure = model.AllowFailure;
            target = model.Target;
            // Any non-empty model value must hold two comma-separated numbers, because the Value
            // setter parses it here in the constructor.
            Value = model.Value;
        }

        public string Text { get; private set; }


        public string FailureText
        {
            get
            {
                // A null or empty failure text falls back to "GPS Error".
                if (string.IsNullOrEmpty(this.failureText))
                {
                    return "GPS Error";
                }
                return this.failureText;
            }
            set
            {
                this.failureText = value;
            }
        }
        public bool AllowFailure { get; set; }


        /// <summary>
        /// Parses with the current culture, unlike the Value setter. Example: "52.5, 13.4" gives
        /// 52° 30' 0" for latitude and 13° 24' 0" for longitude, joined by ", ".
        /// </summary>
        private string MakeDegrees(string coords)
        {
            if (coords == null)
            {
                throw new ArgumentNullException(coords);
            }
            if (!coords.Contains(","))
            {
                throw new ArgumentException("Coords must be in format lat, long");
            }

            double lat = double.Parse(coords.Split(',')[0].Trim());
            double lon = double.Parse(coords.Split(',')[1].Trim());

            return ToDegrees(lat) + ", " + ToDegrees(lon);
        }

        private string ToDegrees(double coord)
        {
            // Rounding to whole seconds first means the minutes and seconds parts can never reach
            // 60. Example: -33.25 gives -119700 s, then degrees -33, remainder 900 s, so 15
            // minutes and 0 seconds.
            int seconds = (int)Math.Round(coord * 3600);
            int degrees = seconds / 3600;
            // Abs keeps the minus sign on the degrees part only.
            seconds = Math.Abs(seconds % 3600);
            int minutes = seconds / 60;
            seconds %= 60;

            return string.Format("{0}° {1}' {2}\"", degrees, minutes, seconds);
        }

        public async override Task SayHello()
        {
            // A null result means no fix was obtained.
            var location = await Mvx.Resolve<ILocationService>().GetCurrentLocationOrNull(5000);

            if (location != null)
            {
                // en-GB puts "." in the numbers, so the ", " between them is the only comma and
                // the setter's Split(',') finds exactly two parts.
                Value = location.Coordinates.Latitude.ToString(CultureInfo.CreateSpecificCulture("en-GB")) + ", " + location.Coordinates.Longitude.ToString(CultureInfo.CreateSpecificCulture("en-GB"));
            }
            else
            {
                // An empty value clears Coordinates and leaves the step complete only when
                // AllowFailure is set.
                this.Value = "";
            }
        }

        public MvxCoordinates Coordinates
        {
            get
            {
                return this.coordinates;
            }
            set
            {
                this.coordinates = value;
                this.RaisePropertyChanged(() => Coordinates);
            }
        }

        public string DisplayText
        {
            get
            {
                // The prompt text is shown until a location exists.
                return !string.IsNullOrEmpty(Value) ? Value : Text;
            }
        }

        public string Value
        {
            get { return this.value; }
            set
            {
                this.value = value;

                if (!string.IsNullOrEmpty(value))
                {
                    // The value must contain a comma, because Split(',')[1] needs a second part.
                    var lat = double.Parse(value.Split(',')[0].Trim(), CultureInfo.CreateSpecificCulture("en-GB"));
                    var lon = double.Parse(value.Split(',')[1].Trim(), CultureInfo.CreateSpecificCulture("en-GB"));

                    Coordinates = new MvxCoordinates { Latitude = lat, Longitude = lon };
                }
                else
                {
                    Coordinates = null;
                }

                // Coordinates is already updated by the time these notifications fire.
                RaisePropertyChanged(() => Value);
                RaisePropertyChanged(() => DisplayText);
                RaisePropertyChanged(() => this.IsComplete);
            }
        }

        public override bool IsComplete
        {
            // AllowFailure lets the step finish even when no position was found.
            get { return !string.IsNullOrEmpty(Value) || AllowFailure; }
        }

        public override KeyValuePair<string, Trinket> Output
        {
            // The text form is sent, not Coordinates. It is the empty string after a failed
            // lookup.
            get { return new KeyValuePair<string, Trinket>(target, new StringTrinket(this.Value)); }
        }

        public override bool IsInputControl
        {
            get
            {
                return false;
            }
        }
    }
}
