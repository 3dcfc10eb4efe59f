using System.Windows;
using EvraLix.Handlers;
using EvraLix.Translation;

namespace XEvraLix
{
    /// <summary>
    /// The program: sets the texts, re-sends an entered but unconfirmed registration, and opens
    /// the main window.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Emulator mode unless something sets another.
        /// </summary>
        public static AppType ApplicationType { get; set; } = AppType.AppTypeEmu;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            TranslationManager.Instance.TranslationProvider = new ResxTranslationProvider("EvraLix.Translation.Resources", typeof(TranslationManager).Assembly);
            _ = RegistrationHandler.Instance;
            new MainWindow().Show();
        }
    }
}
