/*
 * XAML markup extension that turns a translation key into a binding to the Value of a new
 * TranslationData for that key. The displayed text therefore refreshes when the language changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Data;


namespace XEvraLix.Translation
{
    public class TranslateExtension : MarkupExtension
    {
        public TranslateExtension(string key)
        {
            _key = key;
        }

        /// <summary>
        /// Lets XAML tooling map Key back to the constructor parameter.
        /// </summary>
        [ConstructorArgumentAttribute("key")]
        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }

        private string _key;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {

            //
            // Create a binding to the TranslationData
            //

            var binding = new Binding("Value");
            binding.Source = new TranslationData(_key);

            // Applied to a dependency property, this yields a live binding expression; elsewhere,
            // for example inside templates, it yields the binding itself.
            return binding.ProvideValue(serviceProvider);

        }
    }
}
