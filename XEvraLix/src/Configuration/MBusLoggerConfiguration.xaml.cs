namespace XEvraLix.Configuration
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Navigation;

    using EvraLix.Settings;

    /// <summary>
    /// Interaction logic for MBusLoggerConfiguration.xaml
    /// </summary>
    public partial class MBusLoggerConfiguration : UserControl, IXConfiguration
    {
        /// <summary>
        /// Shows the saved logger address, port and admin password as text.
        /// </summary>
        public MBusLoggerConfiguration()
        {
            this.InitializeComponent();
            this.tbLoggerAddr.Text = GlobalSettings.Default.LoggerAddress;
            this.tbLoggerPort.Text = GlobalSettings.Default.LoggerPort;
            this.tbAdminPassword.Text = GlobalSettings.Default.LoggerAdminPwd;
          
            // hide information box if not in emulator mode
            if (App.ApplicationType != AppType.AppTypeEmu)
            {
                // Collapsed rather than hidden, so the box takes no space outside emulator mode.
                this.gbInformations.Visibility = Visibility.Collapsed;
            }
        }

        public void SaveConfiguration()
        {
            // Stored as entered, with no check of address or port format.
            GlobalSettings.Default.LoggerAddress = this.tbLoggerAddr.Text;
            GlobalSettings.Default.LoggerPort = this.tbLoggerPort.Text;
            GlobalSettings.Default.LoggerAdminPwd = this.tbAdminPassword.Text;
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // starts the registered application for the link
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri));

            // Marks the navigation as handled once the link has been passed to the registered
            // application.
            e.Handled = true;
        }
    }
}
