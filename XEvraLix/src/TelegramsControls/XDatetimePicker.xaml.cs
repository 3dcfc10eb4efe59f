/*
 * Lets the user pick a date and a time of day and writes their combination, cut to whole minutes,
 * into the shared TelegramHandler instance. Both pickers start at the current moment, and are set
 * to it again when the control loads. Each change of either picker re-runs ValidateUI, so the
 * shared value follows the input.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using EvraLix.Interfaces;
using EvraLix.Telegrams.LongTelegrams;
using EvraLix.Telegrams;

namespace XEvraLix.TelegramsControls
{
    public partial class XDateTImePicker : UserControl
    {

        private ReadDataloggerP2Telegram _serviceHandler;
        public XDateTImePicker()
        {

            InitializeComponent();

            this.DataContext = this;

            dlTimeUpDown.Value = DateTime.Now;
            dlDatePicker.SelectedDate = DateTime.Now;

            // Subscribed only after the initial values are set, so the assignments above do not
            // run ValidateUI through this handler.
            dlTimeUpDown.ValueChanged += new RoutedPropertyChangedEventHandler<object>(dlTimeUpDown_ValueChanged);

        }

        private void dlTimeUpDown_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            ValidateUI();
        }

        public DateTime DateAndTime { get; set; }

        public void SetTelegramServiceHandler(ITelegram telegrammHandler)
        {
            _serviceHandler = telegrammHandler as ReadDataloggerP2Telegram;
        }

        public bool ValidateUI()
        {
            // A cleared field gives no date to set.
            if (!dlDatePicker.SelectedDate.HasValue || !dlTimeUpDown.Value.HasValue)
            {
                return false;
            }
            // Year, month and day come from the date picker, and hour and minute from the time
            // picker, with seconds set to zero; a picked time of 14:37:52 gives 14:37:00 on the
            // picked day.
            DateTime dt = new DateTime(dlDatePicker.SelectedDate.Value.Year, dlDatePicker.SelectedDate.Value.Month,
            dlDatePicker.SelectedDate.Value.Day, dlTimeUpDown.Value.Value.Hour, dlTimeUpDown.Value.Value.Minute, 0);

            TelegramHandler.Instance.DateTime = dt;

            return true;
        }

        
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            dlTimeUpDown.Value = DateTime.Now;
            dlDatePicker.SelectedDate = DateTime.Now;
        }

        private void dlDatePicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            ValidateUI();
        }
    }
}
