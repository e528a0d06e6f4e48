/*
 * Saves the Honeywell reader's property profile and applies it to the reader. SetScannerProfile
 * loads the profile kept under one storage key and pushes it to the reader. If no usable profile
 * is stored, it builds defaults from the reader and saves them first. A profile is stored as an
 * XML string in which each setting keeps its key and a typed string, integer or boolean value, and
 * it is parsed back into Java objects. Every method that touches the reader needs
 * IntermecManager.Reader to be set already, and the async storage calls are waited on
 * synchronously.
 */
using Com.Honeywell.Aidc;
using ElbeRix.Flow.Client.Presenter.Scanner;
using System.Xml;
using System.Xml.Linq;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Storage;
using Android.Content;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Scanner.Intermec;

public class IntermecProfileManager
{
    /// <summary>
    /// One storage key shared by every save and load of the profile.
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
        // The stored profile is applied first, so the two properties set below always override
        // whatever it holds for them.
        _manager.Reader!.SetProperties(profile);
        
        _manager.Reader!.SetProperty("TRIG_CONTROL_MODE", "autoControl");
        _manager.Reader!.SetProperty("DPR_LAUNCH_BROWSER", false);
    }

    public void SaveEditedProfile()
    {
        // Saves the reader's current properties, including changes made in the property editor,
        // and blocks the caller until the write finishes.
        Task.Run(() => SaveScannerProfile(_manager.Reader!.AllProperties)).GetAwaiter().GetResult();
    }

    public async Task SaveScannerProfile(IDictionary<string, Java.Lang.Object> profileProperties)
    {
        // The properties are first turned into one XML string, and the serializer writes that
        // string into the entry.
        await _persistentStorage.WriteEntry(IntermecProfileKey, writer =>
        {
            _serializer.Serialize(PropertiesAsString(profileProperties), writer);
                
            return ValueTask.CompletedTask;
        });
    }

    private bool HasScannerProfile()
    {
        return _persistentStorage.ContainsEntry(IntermecProfileKey);
    }

    private IDictionary<string, Java.Lang.Object> GetScannerProfile()
    {
        if (HasScannerProfile())
        {
            // The read runs on the thread pool and the caller blocks until the stream is
            // available.
            var stream = Task.Run(() => _persistentStorage.ReadEntry(IntermecProfileKey).AsTask())
                .GetAwaiter().GetResult();
            var properties = _serializer.Deserialize<string>(stream);
            var profile = ParseProperties(properties);

            // An empty result means the stored text was empty, had no root, held no setting with a
            // known value kind, or failed to parse, for example a non-numeric integerValue. In
            // each of these cases the defaults are saved over it.
            if (profile.Count > 0)
                return profile;

            var defaultProperties = GetDefaultScannerProfile();
            Task.Run(() => SaveScannerProfile(defaultProperties)).GetAwaiter().GetResult();

            return defaultProperties;
        }
        else
        {
            var defaultProperties = GetDefaultScannerProfile();
            Task.Run(() => SaveScannerProfile(defaultProperties)).GetAwaiter().GetResult();
            return defaultProperties;
        }
    }
    
    private IDictionary<string, Java.Lang.Object> GetDefaultScannerProfile()
    {
        // Starts from the reader's own default property set and overrides only the keys below;
        // every other default passes through unchanged.
        var defaultProfile = _manager.Reader!.AllDefaultProperties;

        // enable Code128 symbology
        defaultProfile["DEC_CODE128_ENABLED"] = true;

        // set Code128 min/max length
        defaultProfile["DEC_CODE128_MIN_LENGTH"] = 1;
        defaultProfile["DEC_CODE128_MAX_LENGTH"] = 80;

        // enable QR codes
        defaultProfile["DEC_QR_ENABLED"] = true;

        // enable Code 39 symbology
        defaultProfile["DEC_CODE39_ENABLED"] = true;

        // set Code 39 min/max length
        defaultProfile["DEC_CODE39_MIN_LENGTH"] = 1;
        defaultProfile["DEC_CODE93_MAX_LENGTH"] = 48;

        // enable Aztec symbology
        defaultProfile["DEC_AZTEC_ENABLED"] = true;

        // set Aztec min/max length
        defaultProfile["DEC_AZTEC_MIN_LENGTH"] = 1;
        defaultProfile["DEC_AZTEC_MAX_LENGTH"] = 3832;

        // enable Codabar symbology
        defaultProfile["DEC_CODABAR_ENABLED"] = true;

        // set Codabar min/max length
        defaultProfile["DEC_CODABAR_MIN_LENGTH"] = 2;
        defaultProfile["DEC_CODABAR_MAX_LENGTH"] = 60;

        // enable Data Matrix symbology
        defaultProfile["DEC_DATAMATRIX_ENABLED"] = true;

        // set Data Matrix min/max length
        defaultProfile["DEC_DATAMATRIX_MIN_LENGTH"] = 1;
        defaultProfile["DEC_DATAMATRIX_MAX_LENGTH"] = 3116;

        // enable EAN-13 symbology
        defaultProfile["DEC_EAN13_ENABLED"] = true;

        // enable EAN-13 check digit transmit
        defaultProfile["DEC_EAN13_CHECK_DIGIT_TRANSMIT"] = true;

        // enable EAN-8 symbology
        defaultProfile["DEC_EAN8_ENABLED"] = true;

        // enable EAN-8 check digit transmit
        defaultProfile["DEC_EAN8_CHECK_DIGIT_TRANSMIT"] = true;

        // enable GS1 128 symbology
        defaultProfile["DEC_GS1_128_ENABLED"] = true;

        // set GS1 128 min/max length
        defaultProfile["DEC_GS1_128_MIN_LENGTH"] = 0;
        defaultProfile["DEC_GS1_128_MAX_LENGTH"] = 80;

        // enable Interleaved 25 symbology
        defaultProfile["DEC_I25_ENABLED"] = true;

        // set Interleaved 25 min/max length
        defaultProfile["DEC_I25_MIN_LENGTH"] = 2;
        defaultProfile["DEC_I25_MAX_LENGTH"] = 80;

        // enable UPC-A symbology
        defaultProfile["DEC_UPCA_ENABLE"] = true;

        // enable UPC-A number transmit
        defaultProfile["DEC_UPCA_NUMBER_SYSTEM_TRANSMIT"] = true;

        // enable UPC-A check digit transmit
        defaultProfile["DEC_UPCA_CHECK_DIGIT_TRANSMIT"] = true;

        // enable UPC-E symbology
        defaultProfile["DEC_UPCE0_ENABLED"] = true;

        // enable UPC-E1 symbology
        defaultProfile["DEC_UPCE1_ENABLED"] = true;

        // enable UPC-E0 symbology
        defaultProfile["DEC_UPCE0_ENABLED"] = true;

        // disable UPC-E1 symbology
        defaultProfile["DEC_UPCE1_ENABLED"] = false;

        // When a key is assigned twice the later write wins, so the returned profile has UPC-E0
        // enabled and UPC-E1 disabled.
        return defaultProfile;
    }
    
    private string PropertiesAsString(IDictionary<string, Java.Lang.Object> properties)
    {
        // Produces text of the form honeywellSettings > setting key="K" > integerValue 80, with
        // one setting element per property.
        var doc = new XDocument( 
            new XElement("honeywellSettings"));
        
        foreach (var (key, value) in properties)
        {
            var element = new XElement("setting", new XAttribute("key", key));
            
            // A value of any other Java type still produces a setting element but no value child,
            // so ParseProperties skips it on reload.
            if(value is Java.Lang.String)
                element.Add(new XElement("stringValue", value));
            else if(value is Java.Lang.Integer)
                element.Add(new XElement("integerValue", value));
            else if (value is Java.Lang.Boolean)
                element.Add(new XElement("booleanValue", value.ToString()));
            
            doc.Root?.Add(element);
        }
        
        return doc.ToString();
    }

    private IDictionary<string, Java.Lang.Object> ParseProperties(string settings)
    {
        var properties = new Dictionary<string, Java.Lang.Object>();
        
        // Null or empty text gives an empty dictionary, which GetScannerProfile treats as having
        // no profile.
        if(string.IsNullOrEmpty(settings))
            return properties;
        
        try
        {
            var doc = XDocument.Parse(settings);
            
            if(doc.Root == null)
                return properties;
            foreach (var element in doc.Root.Elements("setting"))
            {
                var attribute = element.Attribute("key");
                // A setting without a key attribute is skipped instead of failing the whole parse.
                if (attribute == null)
                    continue;
                
                var key = attribute.Value;
                
                // element.Value is the combined text of the setting, which for profiles written by
                // PropertiesAsString is the text of its one value child. The first value kind
                // found decides the Java type.
                if(element.Element("stringValue") != null)
                    properties.Add(key, new Java.Lang.String(element.Value));
                else if(element.Element("integerValue") != null)
                    properties.Add(key, Java.Lang.Integer.ValueOf(int.Parse(element.Value)));
                else if (element.Element("booleanValue") != null)
                    properties.Add(key, Java.Lang.Boolean.ValueOf(XmlConvert.ToBoolean(element.Value)));
            }

            return properties;
        }
        catch
        {
            // Any parse failure throws away every setting read so far and returns an empty
            // dictionary, so a partly corrupt profile falls back to the defaults as a whole.
            return new Dictionary<string, Java.Lang.Object>();
        }
    }
}
