/*
 * Resolves a translation key to an object and lists the available languages.
 */
using System.Globalization;
using System.Collections.Generic;

namespace EvraLix.Translation
{
    public interface ITranslationProvider
    {
        object Translate(string key);
        IEnumerable<CultureInfo> Languages { get; }
    }
}
