using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;

namespace EvraLix.Translation
{
    /// <summary>
    /// Implements the ITranslationProvider-interface by getting
    /// strings from the properties of a ResX object
    /// </summary>
    public class ResxTranslationProvider : ITranslationProvider
    {
        private readonly ResourceManager _resourceManager;

        /// <summary>
        /// Create a new provider
        /// </summary>
        /// <param name="baseName">The Resource basename (i.e. Strings)</param>
        /// <param name="assembly">The assembly containing the resources (i.e. MBusSimulatorLib)</param>
        public ResxTranslationProvider(string baseName, Assembly assembly)
        {
            _resourceManager = new ResourceManager(baseName, assembly);
        }

        /// <summary>
        /// Translate a key by requesting the corresponding property from the ResX object
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public object Translate(string key)
        {
            // GetString looks up the current UI culture and falls back to the neutral resources;
            // it returns null for an unknown key.
            return _resourceManager.GetString(key);
        }

        /// <summary>
        /// The culture names that are supported (returned by Languages)
        /// </summary>
        private string[] _cultureNames = new string[] { "de", "en" };

        /// <summary>
        /// Each enumeration yields new CultureInfo objects for "de" and then "en", so callers
        /// should compare cultures by Name rather than by reference.
        /// </summary>
        public IEnumerable<CultureInfo> Languages
        {
            get
            {
                foreach (var cultureInfo in _cultureNames)
                    yield return new CultureInfo(cultureInfo);
            }
        }
    }
}
