/*
 * A user control that collects a date from a date picker and a time from a time control. Both are
 * preset to the current time, once at construction and again on every Loaded. ValidateUI combines
 * the two into one value and writes it as UTC into the SetDateTimeTelegram. That telegram must be
 * set through SetTelegramServiceHandler first.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using EvraLix.Telegrams;
using EvraLix.Interfaces;
using EvraLix.Telegrams.LongTelegrams;
using EvraLix.Containers;
using EvraLix.Serialization;
using EvraLix.ExternalCommunications;
using EvraLix.Translation;

namespace XEvraLix.TelegramsControls
{
    /// <summary>
    /// Interaktionslogik für XSetDateTime.xaml
    /// </summary>
    public partial class XSetDateTime : UserControl, ITelegramUI
    {

        private SetDateTimeTelegram _serviceHandler;

        public XSetDateTime()
        {
            InitializeComponent();
            DataContext = this;

            timeUpDown.Value = DateTime.Now;
            datePicker.SelectedDate = DateTime.Now;
        }


        public DateTime DateAndTime { get; set; }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control is re-shown, so it starts from the current
            // time rather than the construction time.
            timeUpDown.Value = DateTime.Now;
            datePicker.SelectedDate = DateTime.Now;
        }

        public void SetTelegramServiceHandler(ITelegram telegrammHandler)
        {
            _serviceHandler = (telegrammHandler as SetDateTimeTelegram);
        }        

        public bool ValidateUI()
        {
            DateTime tmp;
            // The date comes from the picker and the hour and minute from the time control, with
            // seconds forced to 0. A cleared control gives no date to send.
            if (!datePicker.SelectedDate.HasValue || !timeUpDown.Value.HasValue)
            {
                return false;
            }
            tmp = new DateTime(datePicker.SelectedDate.Value.Year, datePicker.SelectedDate.Value.Month, datePicker.SelectedDate.Value.Day, timeUpDown.Value.Value.Hour, timeUpDown.Value.Value.Minute, 0);
            // The built value has unspecified kind, so ToUniversalTime treats it as local time;
            // e.g. 14:30 at UTC+1 becomes 13:30 UTC.
            tmp = tmp.ToUniversalTime();
            _serviceHandler.DateAndTime = tmp;
            return true;
        }
    }
}
