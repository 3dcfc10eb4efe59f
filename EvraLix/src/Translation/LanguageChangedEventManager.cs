/*
 * Connects listeners to TranslationManager.LanguageChanged through the WPF weak event pattern.
 * AddListener registers each listener with the shared manager instance. The WeakEventManager base
 * calls StartListening when the first listener for a source arrives and StopListening when the
 * last one goes. OnLanguageChanged passes each event on to the listeners that are still alive.
 */
using System;
using System.Windows;

namespace EvraLix.Translation
{
    /// <summary>
    /// Delivers TranslationManager.LanguageChanged to weak listeners, so a listener such as a
    /// translated text in the UI is not kept alive by the manager.
    /// </summary>
    public class LanguageChangedEventManager : WeakEventManager
    {
        public static void AddListener(TranslationManager source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedAddListener(source, listener);
        }

        /// <summary>
        /// The first use creates the manager and registers it with the base class, so later calls
        /// share it.
        /// </summary>
        private static LanguageChangedEventManager CurrentManager
        {
            get
            {
                Type managerType = typeof(LanguageChangedEventManager);
                var manager = (LanguageChangedEventManager)GetCurrentManager(managerType);
                if (manager == null)
                {
                    manager = new LanguageChangedEventManager();
                    SetCurrentManager(managerType, manager);
                }
                return manager;
            }
        }

        /// <summary>
        /// The cast holds because AddListener only accepts a TranslationManager as source.
        /// </summary>
        protected override void StartListening(object source)
        {
            ((TranslationManager)source).LanguageChanged += OnLanguageChanged;
        }

        protected override void StopListening(object source)
        {
            ((TranslationManager)source).LanguageChanged -= OnLanguageChanged;
        }

        private void OnLanguageChanged(object sender, EventArgs e)
        {
            // The base class calls ReceiveWeakEvent on each live listener of this sender.
            DeliverEvent(sender, e);
        }
    }
}
