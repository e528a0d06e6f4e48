/*
 * Stores the reader's property dictionary as an XML string under one storage key and applies it to
 * the reader. Loading reads the stored entry, deserializes the string and parses it back into Java
 * objects. A missing entry, or one that parses to nothing, is replaced by the reader's defaults
 * plus fixed symbology overrides, and these are saved before they are returned. Every path uses
 * the shared manager's Reader, so the factory callback must have set it first. Async storage calls
 * are waited on synchronously.
 */
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Storage;
using Com.Honeywell.Aidc;
using Java.Util;
using Java.Lang;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Android.MVP.Scanner.Intermec
{
    public class IntermecProfileManager
    {
        /// <summary>
        /// Key of the single storage entry that holds the serialized profile. Changing it makes
        /// existing installs fall back to defaults on the next load.
        /// </summary>
        private const string IntermecProfileKey = "IntermecScannerSettings";

        private readonly IntermecManager _manager;
        private readonly IPersistentStorage _persistentStorage;
        private readonly ISerializer _serializer;

        public IntermecProfileManager(IntermecManager manager, IPersistentStorage persistentStorage, ISerializer serializer)
        {
            _manager = manager;
            _persistentStorage = persistentStorage;
            _serializer = serializer;
        }

        public void SetScannerProfile()
        {
            var profile = GetScannerProfile();
            
            // The whole loaded dictionary is applied first. The two single properties below are
            // set afterwards, so they win over any stored value for the same keys.
            _manager.Reader.SetProperties(profile);
            _manager.Reader.SetProperty("TRIG_CONTROL_MODE", "autoControl");
            _manager.Reader.SetProperty("DPR_LAUNCH_BROWSER", false);
        }

        /// <summary>
        /// Takes a snapshot of the reader's current properties, such as the changes made in the
        /// property editor, and blocks until the snapshot is written. Task.Run moves the async
        /// write onto the thread pool, so waiting on it does not depend on the calling thread's
        /// context.
        /// </summary>
        public void SaveEditedProfile() => Task.Run(() => SaveScannerProfile(_manager.Reader.AllProperties)).GetAwaiter().GetResult();

        public async Task SaveScannerProfile(IDictionary<string, Java.Lang.Object> profileProperties)
        {
            await _persistentStorage.WriteEntry(IntermecProfileKey, writer =>
            {
                // The dictionary is first turned into XML text, and the serializer then writes
                // that string. GetScannerProfile undoes the two steps in reverse order: it
                // deserializes the string, then parses the XML.
                _serializer.Serialize(PropertiesAsString(profileProperties), writer);
                return new ValueTask();
            });
        }

        private bool HasScannerProfile() => _persistentStorage.ContainsEntry(IntermecProfileKey);

        private IDictionary<string, Java.Lang.Object> GetScannerProfile()
        {
            // On first run no entry exists, so the defaults are built, written synchronously and
            // returned. The next load then reads them from storage.
            if (!HasScannerProfile())
            {
                var defaultProperties = GetDefaultScannerProfile();
                Task.Run(() => SaveScannerProfile(defaultProperties)).GetAwaiter().GetResult();
                return defaultProperties;
            }
            else
            {
                var profileStream = Task.Run(() =>  _persistentStorage.ReadEntry(IntermecProfileKey).AsTask()).GetAwaiter().GetResult();
                var profileString = _serializer.Deserialize<string>(profileStream);
                var profile = ParseProperties(profileString);
                // An empty result means the XML was missing, malformed or held no usable setting,
                // because ParseProperties returns an empty dictionary in each of those cases. The
                // stored entry is then overwritten with the defaults.
                if (profile.Count > 0) return profile;
                else
                {
                    var defaultProperties = GetDefaultScannerProfile();
                    Task.Run(() => SaveScannerProfile(defaultProperties)).GetAwaiter().GetResult();
                    return defaultProperties;
                }
            }
        }

        private IDictionary<string, Java.Lang.Object> GetDefaultScannerProfile()
        {
            // Starts from the reader's own defaults and overrides selected keys in that
            // dictionary. Keys not set below keep the reader's default values.
            var defaultProperties = _manager.Reader.AllDefaultProperties;
            // Code 128 enable and config
            defaultProperties["DEC_CODE128_ENABLED"] = new Java.Lang.Boolean(true);
            // Lengths are set as Java Integer and flags as Java Boolean, because
            // PropertiesAsString and ParseProperties round-trip only String, Integer and Boolean
            // values.
            defaultProperties["DEC_CODE128_MIN_LENGTH"] = new Java.Lang.Integer(1);
            defaultProperties["DEC_CODE128_MAX_LENGTH"] = new Java.Lang.Integer(80);

            // QR enable and config
            defaultProperties["DEC_QR_ENABLED"] = new Java.Lang.Boolean(true);

            // Code39 enable and config
            defaultProperties["DEC_CODE39_ENABLED"] = new Java.Lang.Boolean(true);
            defaultProperties["DEC_CODE39_MIN_LENGTH"] = new Java.Lang.Integer(1);

            // Code93 enable and config
            defaultProperties["DEC_CODE93_MAX_LENGTH"] = new Java.Lang.Integer(48);

            // Aztec enable and config
            defaultProperties["DEC_AZTEC_ENABLED"] = new Java.Lang.Boolean(true);
            defaultProperties["DEC_AZTEC_MIN_LENGTH"] = new Java.Lang.Integer(1);
            defaultProperties["DEC_AZTEC_MAX_LENGTH"] = new Java.Lang.Integer(3832);

            // Codabar enable and config
            defaultProperties["DEC_CODABAR_ENABLED"] = new Java.Lang.Boolean(true);
            defaultProperties["DEC_CODABAR_MIN_LENGTH"] = new Java.Lang.Integer(2);
            defaultProperties["DEC_CODABAR_MAX_LENGTH"] = new Java.Lang.Integer(60);

            // Datamatrix enable and config
            defaultProperties["DEC_DATAMATRIX_ENABLED"] = new Java.Lang.Boolean(true);
            defaultProperties["DEC_DATAMATRIX_MIN_LENGTH"] = new Java.Lang.Integer(1);
            defaultProperties["DEC_DATAMATRIX_MAX_LENGTH"] = new Java.Lang.Integer(3116);

            // EAN-13 enable and config
            defaultProperties["DEC_EAN13_ENABLED"] = new Java.Lang.Boolean(true);
            defaultProperties["DEC_EAN13_CHECK_DIGIT_TRANSMIT"] = new Java.Lang.Boolean(true);

            // EAN-8 enable and config
            defaultProperties["DEC_EAN8_ENABLED"] = new Java.Lang.Boolean(true);
            defaultProperties["DEC_EAN8_CHECK_DIGIT_TRANSMIT"] = new Java.Lang.Boolean(true);

            // GS1 128 enable and config
            defaultProperties["DEC_GS1_128_ENABLED"] = new Java.Lang.Boolean(true);
            defaultProperties["DEC_GS1_128_MIN_LENGTH"] = new Java.Lang.Integer(0);
            defaultProperties["DEC_GS1_128_MAX_LENGTH"] = new Java.Lang.Integer(80);

            // I2 of 5 enable and config
            defaultProperties["DEC_I25_ENABLED"] = new Java.Lang.Boolean(true);
            defaultProperties["DEC_I25_MIN_LENGTH"] = new Java.Lang.Integer(2);
            defaultProperties["DEC_I25_MAX_LENGTH"] = new Java.Lang.Integer(80);

            // UPC-A enable and config
            defaultProperties["DEC_UPCA_ENABLE"] = new Java.Lang.Boolean(true);
            defaultProperties["DEC_UPCA_NUMBER_SYSTEM_TRANSMIT"] = new Java.Lang.Boolean(true);
            defaultProperties["DEC_UPCA_CHECK_DIGIT_TRANSMIT"] = new Java.Lang.Boolean(true);

            // UPC-E0 enable and config
            defaultProperties["DEC_UPCE0_ENABLED"] = new Java.Lang.Boolean(true);

            // UPC-E1 enable and config
            defaultProperties["DEC_UPCE1_ENABLED"] = new Java.Lang.Boolean(true);

            // UPC-E0 enable and config
            defaultProperties["DEC_UPCE0_ENABLED"] = new Java.Lang.Boolean(true);

            // UPC-E1 enable and config
            defaultProperties["DEC_UPCE1_ENABLED"] = new Java.Lang.Boolean(false);

            return defaultProperties;
        }


        /// <summary>
        /// Builds a honeywellSettings root with one setting element per entry, using the key as an
        /// attribute and a child element named after the value type. For example, a Java Integer 80
        /// under DEC_CODE128_MAX_LENGTH becomes a setting element with key DEC_CODE128_MAX_LENGTH
        /// holding an integerValue child with text 80.
        /// </summary>
        private string PropertiesAsString(IDictionary<string, Java.Lang.Object> properties)
        {
            var doc = new XDocument(
                new XElement("honeywellSettings"));
            
            foreach (var (key, value) in properties)
            {
                var settingElement = new XElement("setting",
                    new XAttribute("key", key));

                if (value is Java.Lang.String)
                {
                    settingElement.Add(new XElement("stringValue", value));
                }
                else if (value is Java.Lang.Integer)
                {
                    settingElement.Add(new XElement("integerValue", value));
                }
                else if (value is Java.Lang.Boolean)
                {
                    settingElement.Add(new XElement("booleanValue", value.ToString()));
                }
                // A value of any other type still produces a setting element, but with no value
                // child. ParseProperties skips such elements, so that property is not restored.
                doc.Root?.Add(settingElement);
            }

            return doc.ToString();
        }

        /// <summary>
        /// Rebuilds Java objects from the XML that PropertiesAsString produces, picking the type by
        /// which value child is present. It reads the text of the whole setting element, which
        /// equals the child's text because the child is its only content. Settings with no key
        /// attribute or no known value child are skipped.
        /// </summary>
        private IDictionary<string, Java.Lang.Object> ParseProperties(string settings)
        {
            var properties = new Dictionary<string, Java.Lang.Object>();

            // Null or empty input returns an empty dictionary, which GetScannerProfile treats as
            // no profile.
            if (string.IsNullOrEmpty(settings)) return properties;

            // Any failure discards everything parsed so far. Examples are malformed XML, a
            // non-numeric integerValue, a booleanValue that is not a boolean, or a key that
            // appears twice and makes Add throw. The empty result then triggers a reset to the
            // defaults.
            try
            {
                var doc = XDocument.Parse(settings);

                // ensure the overall document structure is as expected
                if (doc.Root == null) return properties;

                foreach (var xmlElem in doc.Root.Elements("setting"))
                {
                    var keyAttr = xmlElem.Attribute("key");
                    if (keyAttr == null) continue;

                    var keyString = keyAttr.Value;
                    if (xmlElem.Element("stringValue") != null)
                    {
                        properties.Add(keyString, new Java.Lang.String(xmlElem.Value));
                    }
                    else if (xmlElem.Element("integerValue") != null)
                    {
                        properties.Add(keyString, new Java.Lang.Integer((int.Parse(xmlElem.Value))));
                    }
                    else if (xmlElem.Element("booleanValue") != null)
                    {
                        properties.Add(keyString, new Java.Lang.Boolean((XmlConvert.ToBoolean(xmlElem.Value))));
                    }
                }
                return properties;
            }
            catch
            {
                // on failure reset properties
                return new Dictionary<string, Java.Lang.Object>();
            }
        }
    }
}
