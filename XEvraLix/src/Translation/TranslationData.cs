/*
 * Serves as a per-key binding source whose Value is the current translation from
 * TranslationManager. It registers as a weak listener with LanguageChangedEventManager, so the
 * manager does not keep it alive. Each language change raises PropertyChanged for Value, and bound
 * targets then read Value again and get the new text.
 */
using System;
using System.Windows;
using EvraLix.Translation;

namespace XEvraLix.Translation
{
    public class TranslationData : IWeakEventListener, System.ComponentModel.INotifyPropertyChanged
    {
        public TranslationData(string key)
        {
            _key = key;
            LanguageChangedEventManager.AddListener(TranslationManager.Instance, this);
        }

        ~TranslationData()
        {
        }

        public object Value
        {
            get
            {
                // The translation is looked up on every read; nothing is cached, so a notification
                // is all that is needed to show a new language.
                return TranslationManager.Instance.Translate(_key);
            }
        }

        private string _key;

        //
        // IWeakEventListener Member
        //

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Only events delivered through LanguageChangedEventManager are handled.
            if (managerType == typeof(LanguageChangedEventManager))
            {
                this.OnLanguageChanged(sender, e);
                return true;
            }
            else
            {
                return false;
            }
        }

        private void OnLanguageChanged(object sender, EventArgs e)
        {
            // With no subscriber attached there is nothing to notify.
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Value"));
        }


        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }
}
