/*
 * Combines a date picker and a time picker into a local DateTime and hands it to a
 * ReadDataloggerTelegram when ValidateUI runs. Both pickers start at the current moment at
 * construction and again on each load. SetTelegramServiceHandler must be called before ValidateUI.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using EvraLix.Interfaces;
using EvraLix.Telegrams.LongTelegrams;

namespace XEvraLix.TelegramsControls
{
    public partial class XReadDatalogger : UserControl, ITelegramUI
    {

        private ReadDataloggerTelegram _serviceHandler;


        public XReadDatalogger()
        {

            InitializeComponent();

            this.DataContext = this;

            timeUpDown.Value = DateTime.Now;
            datePicker.SelectedDate = DateTime.Now;


        }


        public DateTime DateAndTime { get; set; }

        public void SetTelegramServiceHandler(ITelegram telegrammHandler)
        {
            _serviceHandler = telegrammHandler as ReadDataloggerTelegram;
        }

        public bool ValidateUI()
        {
            // If either picker is cleared, the telegram keeps its previous value and validation
            // fails.
            if (!datePicker.SelectedDate.HasValue || !timeUpDown.Value.HasValue)
            {
                return false;
            }
            // Seconds are dropped and the kind is marked Local: 09:05:41 on the picked day becomes
            // 09:05:00 local time.
            DateTime dt = new DateTime(datePicker.SelectedDate.Value.Year, datePicker.SelectedDate.Value.Month,
            datePicker.SelectedDate.Value.Day, timeUpDown.Value.Value.Hour, timeUpDown.Value.Value.Minute, 0, DateTimeKind.Local);

            _serviceHandler.DateAndTime = dt;

            return true;
        }

        
         
        /// <summary>
        /// Loaded can fire again when the control re-enters the visual tree, and each time any
        /// earlier choice is reset to the current moment.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            timeUpDown.Value = DateTime.Now;
            datePicker.SelectedDate = DateTime.Now;
        }

    }
}
