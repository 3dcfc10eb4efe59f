using System;

namespace EvraLix.Translation
{
    /// <summary>
    /// Single access point for translated texts. The program sets the provider at start.
    /// </summary>
    public class TranslationManager
    {
        private static TranslationManager _translationManager;

        public event EventHandler LanguageChanged;

        public static TranslationManager Instance
        {
            get
            {
                if (_translationManager == null)
                {
                    _translationManager = new TranslationManager();
                }
                return _translationManager;
            }
        }

        public ITranslationProvider TranslationProvider { get; set; }

        /// <summary>
        /// Returns the key itself when there is no provider or no text, so callers can always
        /// concatenate and measure the result.
        /// </summary>
        public object Translate(string key)
        {
            if (TranslationProvider != null)
            {
                object translatedValue = TranslationProvider.Translate(key);
                if (translatedValue != null)
                {
                    return translatedValue;
                }
            }
            return key;
        }
    }
}
