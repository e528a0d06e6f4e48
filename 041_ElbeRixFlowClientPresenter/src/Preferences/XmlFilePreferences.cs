/*
 * Reads administrator preferences and scanner profiles from an XML document. TryParse parses the
 * text, reads every preference property once so that a malformed value fails at once, reads the
 * two scanner profiles and wraps everything with the modification time. Any exception yields None.
 * Each preference property looks up a child of the root by name and converts its text to a bool,
 * int or string, paired with a locked flag taken from an attribute.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using ElbeRix.Flow.Client.Presenter.Scanner;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Preferences
{
    public class XmlFilePreferences : IPreferences<AdministratorPreference>
    {
        private readonly XDocument _document;

        public static IMaybe<PreferencesDownloadResult> TryParse(string data, DateTimeOffset lastModified)
        {
            try
            {
                var document = XDocument.Parse(data);
                var preferences = new XmlFilePreferences(document);
                // Reading each public property through reflection runs every Find, so a bad value
                // such as "yes" for a boolean or "abc" for an integer throws here. The catch below
                // turns it into None, instead of it surfacing later from a getter. Properties
                // added later are covered without extra code.
                Array.ForEach(typeof(XmlFilePreferences).GetProperties(), p => p.GetValue(preferences));
                var scanners = ParseScannerSettings(document);
                return (new PreferencesDownloadResult(preferences, scanners, lastModified)).ToSome();
            }
            catch
            {
                // XML syntax errors, preference conversion errors and scanner value errors all end
                // here as None, and no detail is kept about which one occurred.
                return Actually.No<PreferencesDownloadResult>();
            }
        }

        private static ScannerPreferences ParseScannerSettings(
            XDocument document)
        {
            var scannerPreferences = new ScannerPreferences();
            // A missing profile element leaves that scanner's settings as they were constructed.
            ParseScannerValues(scannerPreferences.Intermec, document.Root.Element("intermecProfile").ToMaybe());
            ParseScannerValues(scannerPreferences.Symbol, document.Root.Element("symbolProfile").ToMaybe());

            return scannerPreferences;
        }

        private static void ParseScannerValues(ScannerPreference settings, IMaybe<XElement> element)
        {
            element.IfSome(e =>
            {
                e.Elements().ForEach(child =>
                {
                    // Children that lack a name or a value attribute, or whose element name is not
                    // one of the three below, are skipped silently.
                    if (child.Attribute("name").ToMaybe().TryGetValue(out var name) &&
                        child.Attribute("value").ToMaybe().TryGetValue(out var value))
                    {
                        if (child.Name == "booleanPref")
                        {
                            // bool.Parse accepts only true or false, in any case, so a value like
                            // "1" throws and makes the whole TryParse return None.
                            settings.AddSetting(name.Value, bool.Parse(value.Value));
                        }
                        else if (child.Name == "integerPref")
                        {
                            settings.AddSetting(name.Value, int.Parse(value.Value));
                        }
                        else if (child.Name == "stringPref")
                        {
                            settings.AddSetting(name.Value, value.Value);
                        }
                    }
                });
            });
        }

        private XmlFilePreferences(XDocument document)
        {
            _document = document;
        }

        /// <summary>
        /// Each property queries the document again on every access, with nothing cached. The
        /// element name is the key, so &lt;rowsPerPage&gt;12&lt;/rowsPerPage&gt; gives the int 12.
        /// </summary>
        public AdministratorPreference LanguageCode => FindString("language");

        public AdministratorPreference ReloadMenuAutomatically => FindBoolean("autoReloadMenu");

        public AdministratorPreference KeyboardCompatibility => FindBoolean("keyboardCompat");

        public AdministratorPreference KeepAlive => FindBoolean("httpKeepAlive");

        public AdministratorPreference ErrorVibrate => FindBoolean("vibrateOnError");

        public AdministratorPreference ErrorSound => FindBoolean("soundOnError");

        public AdministratorPreference CheckpointSound => FindBoolean("soundOnCheckpoint");

        public AdministratorPreference CameraGpsPosition => FindBoolean("includeGpsPositionInPictures");

        public AdministratorPreference ShowWorkflowAnimations => FindBoolean("showWorkflowAnimations");

        public AdministratorPreference AutoFocusInputField => FindBoolean("autoFocusInputField");

        public AdministratorPreference StaticTextFocusable => FindBoolean("staticTextFocusable");

        public AdministratorPreference FullscreenMode => FindBoolean("fullscreenMode");

        public AdministratorPreference NumberOfGridRows => FindInt("rowsPerPage");

        public AdministratorPreference Suffix => FindString("suffix");

        public AdministratorPreference WedgeListenerMode => FindInt("wedgemode");

        public AdministratorPreference UserStepExpandedPerDefault => FindBoolean("userStepExpandedPerDefault");

        public AdministratorPreference ScrollBarSize => FindInt("scrollBarSize");

        public AdministratorPreference PerformanceMeasurementMode => FindBoolean("performanceMeasurementMode");

        public AdministratorPreference MachineStepConnectionTimeout => FindInt("machineStepConnectionTimeout");

        private static AdministratorPreference Find(XDocument document, string preference, Func<string, Either<int, bool, string>> convert)
        {
            // A missing element gives AdministratorPreference.Empty. A present one is converted
            // with no catch, so conversion errors reach the caller.
            return document.Root
                .Element(preference)
                .ToMaybe()
                .Select(e => new AdministratorPreference(convert(e.Value).ToSome(), IsLocked(e)))
                .Otherwise(AdministratorPreference.Empty);
        }

        private static bool IsLocked(XElement preferenceElement)
        {
            try
            {
                // A missing attribute counts as false, and an unparsable one such as "yes" is
                // swallowed as false too.
                return XmlConvert.ToBoolean(preferenceElement.Attribute("locked")?.Value ?? "false");
            }
            catch
            {
                return false;
            }
        }

        private AdministratorPreference FindBoolean(string preference)
        {
            // XmlConvert.ToBoolean accepts only lower-case true, false, 1 and 0. That is a
            // different rule from the bool.Parse used for scanner settings.
            return Find(_document, preference, s => XmlConvert.ToBoolean(s));
        }

        private AdministratorPreference FindString(string preference)
        {
            return Find(_document, preference, s => s);
        }

        private AdministratorPreference FindInt(string preference)
        {
            return Find(_document, preference, s => int.Parse(s));
        }
    }
}
