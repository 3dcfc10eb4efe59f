/*
 * A settings panel for the serial port, the baud rate and the SndNke flag. On construction it
 * fills two combo boxes from the lists SerialPortCommunication reports, preselecting the entry
 * that matches the stored global setting, or the first entry if none matches. The check box starts
 * from the flag held by the TelegramHandler instance. SaveConfiguration writes the choices back to
 * the same places.
 */
namespace XEvraLix.Configuration
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    using EvraLix.ExternalCommunications;
    using EvraLix.Settings;
    using EvraLix.Telegrams;

    /// <summary>
    /// Interaction logic for ComPortConfiguration.xaml
    /// </summary>
    public partial class ComPortConfiguration : UserControl, IXConfiguration
    {
        public ComPortConfiguration()
        {
            this.InitializeComponent();
            this.FillBaudrateCombobox();
            this.FillComPortCombobox();
            this.cbSndNke.IsChecked = TelegramHandler.Instance.SendSndNke;
        }

        private void FillBaudrateCombobox()
        {
            this.cbBaudrate.Items.Clear();

            int itemIndex = 0;
            // Items are added in the order the list is enumerated, so position i in the list is
            // also index i in the combo box.
            for (int i = 0; i < SerialPortCommunication.AvailableBaudrates().Count(); i++)
            {
                this.cbBaudrate.Items.Add(SerialPortCommunication.AvailableBaudrates().ElementAt(i));
                if (GlobalSettings.Default.Baudrate == SerialPortCommunication.AvailableBaudrates().ElementAt(i))
                {
                    itemIndex = i;
                }
            }

            // This stays 0 when no rate matches the stored one, which selects the first listed
            // rate.
            this.cbBaudrate.SelectedIndex = itemIndex;
        }

        private void FillComPortCombobox()
        {
            this.cbComPort.Items.Clear();

            int itemIndex = 0;
            for (int i = 0; i < SerialPortCommunication.AvailableSerialPorts().Count(); i++)
            {
                this.cbComPort.Items.Add(SerialPortCommunication.AvailableSerialPorts().ElementAt(i));
                // Equals compares the stored port name with each listed name as a string.
                if (GlobalSettings.Default.ComPort.Equals(SerialPortCommunication.AvailableSerialPorts().ElementAt(i)))
                {
                    itemIndex = i;
                }
            }

            this.cbComPort.SelectedIndex = itemIndex;
        }

        public void SaveConfiguration()
        {
            int newBaudrate = 0;

            // If nothing is selected, for example when no ports were listed, the stored port is
            // kept.
            if (this.cbComPort.SelectedItem != null)
            {
                GlobalSettings.Default.ComPort = this.cbComPort.SelectedItem.ToString();
            }

            // The selected item is turned back into text and parsed as an int. If parsing fails,
            // the stored baud rate is left unchanged.
            if (int.TryParse(this.cbBaudrate.SelectedItem.ToString(), out newBaudrate))
            {
               GlobalSettings.Default.Baudrate = newBaudrate;
            }

            // IsChecked is a nullable bool, so an undetermined state leaves the handler's flag as
            // it was.
            if (this.cbSndNke.IsChecked.HasValue)
            {
                TelegramHandler.Instance.SendSndNke = (bool)this.cbSndNke.IsChecked;
            }
        }
    }
}
