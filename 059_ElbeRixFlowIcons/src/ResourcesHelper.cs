/*
 * Opens the MainIcons and StreamlineIcons resource tables embedded in this class's assembly. It
 * exposes each ResourceManager for icon building and keeps a resource set, fetched once in the
 * constructor, whose keys are listed as icon names.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;

namespace ElbeRix.Flow.Icons

{
    public class ResourcesHelper
    {
        private ResourceSet MainIconsResourceSet { get; }
        private ResourceSet StreamlineIconsResourceSet { get; }
        public ResourceManager MainIconsManager { get; }
        public ResourceManager StreamlineIconsManager { get; }

        /// <summary>
        /// Builds a new list of key names on each call.
        /// </summary>
        public List<string> MainIconsResources()
        {
            return MainIconsResourceSet.Cast<DictionaryEntry>().Select(kvp => kvp.Key.ToString()).ToList();
        }

        public List<string> StreamlineIconsResources()
        {
            return StreamlineIconsResourceSet.Cast<DictionaryEntry>().Select(kvp => kvp.Key.ToString()).ToList();
        }

        public ResourcesHelper()
        {
            var assembly = GetType().Assembly;
            MainIconsManager = new ResourceManager("ElbeRix.Flow.Icons.MainIcons", assembly);
            // Loads the set for the constructing thread's UI culture, creating it if needed and
            // falling back through parent cultures to the neutral resources.
            MainIconsResourceSet = MainIconsManager.GetResourceSet(CultureInfo.CurrentUICulture, true, true);
            StreamlineIconsManager = new ResourceManager("ElbeRix.Flow.Icons.StreamlineIcons", assembly);
            StreamlineIconsResourceSet = StreamlineIconsManager.GetResourceSet(CultureInfo.CurrentUICulture, true, true);
        }
    }
}
