/*
 * Edits a datalogger address stored on a ReadDataloggerP2Telegram, which must be handed in through
 * SetTelegramServiceHandler before the address is read or written. The telegram's setter does the
 * checking: when it throws, the text box shows the message and the control remembers the refusal.
 * ValidateUI fails while either the WPF validation state of the text box or that remembered
 * refusal reports an error.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using EvraLix.Interfaces;
using EvraLix.Telegrams.LongTelegrams;

namespace XEvraLix.TelegramsControls
{
    public partial class XReadDataloggerP2 : UserControl, ITelegramUI
    {

        private ReadDataloggerP2Telegram _serviceHandler;
        /// <summary>
        /// True from a refused assignment until the next value the telegram accepts.
        /// </summary>
        private bool _isInputRefused;
        public XReadDataloggerP2()
        {

            InitializeComponent();

            this.DataContext = this;

        }

        public DateTime DateAndTime { get; set; }

        public String DataloggerAddress
        {
            get
            {
                return _serviceHandler.DataloggerAddress;
            }
            set
            {
                try
                {
                    // The flag is cleared only after this assignment succeeds; a throw skips
                    // straight to the catch, which sets the flag.
                    _serviceHandler.DataloggerAddress = value;
                    _isInputRefused = false;
                    Helpers.WpfHelper.SetNormalStyleToTextbox(tbDataloggerAddress);
                }
                catch (System.Exception exception)
                {
                    _isInputRefused = true;

                    // Notice an error in in the customer view.
                    Helpers.WpfHelper.SetErrorStyleToTextbox(tbDataloggerAddress, exception.Message);
                }
            }
        }


        public void SetTelegramServiceHandler(ITelegram telegrammHandler)
        {
            _serviceHandler = telegrammHandler as ReadDataloggerP2Telegram;
        }

        public bool ValidateUI()
        {
            Boolean hasError = false;
            // The validation flag is read on the text box's dispatcher thread and Invoke waits for
            // it, so ValidateUI works from any thread.
            tbDataloggerAddress.Dispatcher.Invoke(
                new Action(() => hasError = System.Windows.Controls.Validation.GetHasError(tbDataloggerAddress))
            );
            // A refused entry leaves the telegram's old index, so it must not be read.
            if (hasError == true || _isInputRefused)
            {
                return false;
            }

            return true;
        }
    }
}
