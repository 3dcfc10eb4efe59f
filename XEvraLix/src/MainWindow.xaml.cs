/*
 * Connects the main window to the TelegramHandler singleton. The constructor loads the saved
 * meters, registers the built-in telegrams (those that take parameters each with their own
 * control) and the stored user telegrams, then sets the controls from the handler's current modes
 * and the saved settings. Button and selection handlers copy the user's choices into the handler,
 * some after making the highlighted meter active, and then start a handler action. The meter list
 * is saved after each change and again when the window closes. History text from the handler is
 * appended on the window's thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

using EvraLix.Containers;
using EvraLix.Events;
using EvraLix.ExternalCommunications;
using EvraLix.Handlers;
using EvraLix.Interfaces;
using EvraLix.Serialization;
using EvraLix.Settings;
using EvraLix.Telegrams;
using EvraLix.Telegrams.LongTelegrams;
using EvraLix.Telegrams.ShortTelegrams;
using EvraLix.Translation;
using XEvraLix.Configuration;
using XEvraLix.TelegramsControls;

namespace XEvraLix
{
    /// <summary>
    /// The main window: creates the telegrams with their controls, the meter list and the
    /// configuration panels, and hands the user's actions to the TelegramHandler.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            // The save handler is attached to the collection loaded here, so the load itself
            // triggers no save. Meters must implement INotifyCollectionChanged, or the cast
            // throws.
            Handler.Meters = MetersSerializer.LoadMeters();
            ((INotifyCollectionChanged)Handler.Meters).CollectionChanged += (sender, e) => ExportMeters();

            // The readout and both datalogger telegrams share MetersDataList, so all their results
            // show in one list, and bClearReadouts_Click empties all of them.
            Handler.AddTelegram(new ReadoutTelegram(Handler.MetersDataList));
            Handler.AddTelegram(new InitMBusTelegram());
            Handler.AddTelegram(new SelectMeterTelegram());
            Handler.AddTelegram(new SetPrimaryAdressTelegram(new XSetPrimaryAddress()));
            Handler.AddTelegram(new SetSecondaryAdressTelegram(new XSetSecondaryAddress()));
            Handler.AddTelegram(new SetBaudrateTelegram(new XSetBaudrate()));
            Handler.AddTelegram(new SetCustomerNumberTelegram(new XSetCustomerNumber()));
            Handler.AddTelegram(new SetDateTimeTelegram(new XSetDateTime()));
            Handler.AddTelegram(new SetActiveTariffResetMaximumTelegram(new XSetActiveTariffResetMaximum()));
            Handler.AddTelegram(new SetParameterSetTelegram(new XSetParameterSet()));
            Handler.AddTelegram(new SwitchS0Outputs(new XSwitchS0Outputs()));
            Handler.AddTelegram(new ReadDataloggerTelegram(Handler.MetersDataList, new XReadDatalogger()));
            Handler.AddTelegram(new ReadDataloggerP2Telegram(Handler.MetersDataList, new XReadDataloggerP2()));
            Handler.LoadUserTelegrams();

            // The named controls exist only after InitializeComponent, so the index assignments
            // below must follow it.
            InitializeComponent();
            DataContext = this;

            // Combo box positions match the enum values: position n selects value n, and the
            // selection handlers cast the index back.
            cbAddressingMode.SelectedIndex = (int)Handler.AddressingMode;
            cbReadoutMethod.SelectedIndex = (int)Handler.readoutMethod;
            // The saved value is a position in cbCommunicationMode, compared against
            // CommunicationTypeEnum in bSaveConfiguration_Click.
            cbCommunicationMode.SelectedIndex = GlobalSettings.Default.SelectedConfiguration;
            // Each configuration panel is paired with a translated title. bSaveConfiguration_Click
            // saves every panel in this list.
            lbConfigurations.ItemsSource = new List<UIConfiguration>
            {
                new UIConfiguration(TranslationManager.Instance.Translate("ComPort") as string, new ComPortConfiguration()),
                new UIConfiguration(TranslationManager.Instance.Translate("MBusTcpLogger") as string, new MBusLoggerConfiguration())
            };

            // The handler reports from timer threads; the text box is written on this window's thread.
            Handler.HistoryTextHandler += (sender, e) => Dispatcher.BeginInvoke(new Action<HistoryEventArgs>(AppendHistory), e);
        }

        public TelegramHandler Handler
        {
            get { return TelegramHandler.Instance; }
        }

        public RegistrationHandler Registration
        {
            get { return RegistrationHandler.Instance; }
        }

        private void AppendHistory(HistoryEventArgs e)
        {
            // A line break goes in only when there is text already, so the box never starts with
            // an empty line.
            if (e.NewLine && tbHistory.Text.Length > 0)
            {
                tbHistory.AppendText(Environment.NewLine);
            }
            tbHistory.AppendText(e.Text);
            tbHistory.ScrollToEnd();
        }

        /// <summary>
        /// Makes the selected meter the one the next telegrams go to.
        /// </summary>
        private void SelectMeter()
        {
            Meter meter = lvMeters.SelectedItem as Meter;
            // With no selection, the handler keeps its previous active meter and addresses, so the
            // next telegram goes to that meter.
            if (meter != null)
            {
                Handler.ActiveMeter = meter;
                Handler.PrimaryAddress = meter.PrimaryAddress;
                Handler.SecondaryAddress = meter.SecondaryAddress;
            }
        }

        private void cbAddressingMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Handler.AddressingMode = (MBusAddressingMode)cbAddressingMode.SelectedIndex;
        }

        private void bSearch_Click(object sender, RoutedEventArgs e)
        {
            // Copied again before the search so the handler uses the mode the combo box currently
            // shows.
            Handler.AddressingMode = (MBusAddressingMode)cbAddressingMode.SelectedIndex;
            Handler.SearchMeters();
        }

        private void bStopSearch_Click(object sender, RoutedEventArgs e)
        {
            Handler.StopSearch();
        }

        private void bDeleteMeter_Click(object sender, RoutedEventArgs e)
        {
            Meter meter = lvMeters.SelectedItem as Meter;
            if (meter != null)
            {
                // Removing raises CollectionChanged, which saves the meter list at once.
                Handler.Meters.Remove(meter);
            }
        }

        private void bReadSelected_Click(object sender, RoutedEventArgs e)
        {
            // Makes the selected meter active before the read starts.
            SelectMeter();
            Handler.SelectMeterBySecondaryAddr();
        }

        private void bReadAll_Click(object sender, RoutedEventArgs e)
        {
            Handler.ReadAllMetersBySecondaryAddr();
        }

        private void lbTelegrams_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ITelegram telegram = lbTelegrams.SelectedItem as ITelegram;
            // Telegrams without their own control return null, which empties the panel.
            ccTelegramUI.Content = telegram == null ? null : telegram.GetUserControl();
        }

        private void bSend_Click(object sender, RoutedEventArgs e)
        {
            Handler.AddressingMode = (MBusAddressingMode)cbAddressingMode.SelectedIndex;
            ITelegram telegram = lbTelegrams.SelectedItem as ITelegram;
            if (telegram != null)
            {
                SelectMeter();
                Handler.SendTelegram(telegram);
            }
        }

        private void bUserTelegrams_Click(object sender, RoutedEventArgs e)
        {
            new XUserTelegrams { Owner = this }.ShowDialog();
        }

        private void cbReadoutMethod_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Handler.readoutMethod = (TelegramHandler.ReadoutMethod)cbReadoutMethod.SelectedIndex;
        }

        private void bReadDataloggerSelected_Click(object sender, RoutedEventArgs e)
        {
            SelectMeter();
            // The active meter can be one selected earlier when nothing is highlighted now; it is
            // null only if no meter was ever selected.
            if (Handler.ActiveMeter != null)
            {
                Handler.SelectDataloggerMeterBySecondaryAddr();
            }
        }

        private void bReadDataloggerAll_Click(object sender, RoutedEventArgs e)
        {
            Handler.ReadAllDataloggerMetersBySecondaryAddr();
        }

        private void bStopDatalogger_Click(object sender, RoutedEventArgs e)
        {
            // Only sets the handler's flag. Nothing here waits for the readout to end.
            Handler.StopDataloggerReadout = true;
        }

        private void bExport_Click(object sender, RoutedEventArgs e)
        {
            ReadoutMeter readout = lbReadouts.SelectedItem as ReadoutMeter;
            if (readout == null)
            {
                return;
            }
            var dialog = new SaveFileDialog { Filter = "CSV|*.csv", InitialDirectory = Properties.Settings.Default.LastSelectedExportPath };
            // ShowDialog returns a nullable bool, so a closed or cancelled dialog counts as not
            // confirmed.
            if (dialog.ShowDialog(this) == true)
            {
                readout.Export(dialog.FileName);
                // Stores the folder so the next export dialog opens there.
                Properties.Settings.Default.LastSelectedExportPath = Path.GetDirectoryName(dialog.FileName);
                Properties.Settings.Default.Save();
            }
        }

        private void bClearReadouts_Click(object sender, RoutedEventArgs e)
        {
            // Clears the readouts of every telegram that shares this list.
            Handler.MetersDataList.Clear();
        }

        private void bClearHistory_Click(object sender, RoutedEventArgs e)
        {
            tbHistory.Clear();
        }

        private void bSaveConfiguration_Click(object sender, RoutedEventArgs e)
        {
            // All panels save before the selection is stored and the communication is set up
            // again, so InitExternalCommunication sees the new values.
            foreach (UIConfiguration configuration in lbConfigurations.Items)
            {
                configuration.UI.SaveConfiguration();
            }
            GlobalSettings.Default.SelectedConfiguration = cbCommunicationMode.SelectedIndex;
            GlobalSettings.Default.Save();
            Handler.InitExternalCommunication();
            // Only the logger connection is also reconnected here.
            if (GlobalSettings.Default.SelectedConfiguration == (int)CommunicationTypeEnum.MBusLoggerCommunication)
            {
                Handler.ReinitConnection();
            }
        }

        private void bRegister_Click(object sender, RoutedEventArgs e)
        {
            // The registration is sent only while tbEmail shows no validation error.
            if (!Validation.GetHasError(tbEmail))
            {
                Registration.RegisterOverWeb();
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The meters are saved before the handler is closed.
            ExportMeters();
            Handler.Close();
        }

        /// <summary>
        /// A failed save is shown, as in the other windows.
        /// </summary>
        private void ExportMeters()
        {
            // Any exception from the save is shown to the user instead of stopping the window.
            try
            {
                MetersSerializer.ExportMeters(Handler.Meters);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
