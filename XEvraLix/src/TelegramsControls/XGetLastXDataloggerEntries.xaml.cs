/*
 * Binds a customer-number text box to a SetCustomerNumberTelegram that the caller hands in through
 * SetTelegramServiceHandler, which must happen before CustomerNumber is read or written. The
 * telegram's setter decides whether a value is accepted, and a refusal puts its message on the
 * text box. ValidateUI then reports only the text box's WPF validation state.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using EvraLix.Interfaces;
using EvraLix.Telegrams.LongTelegrams;

namespace XEvraLix.TelegramsControls
{
    public partial class XGetLastXDataloggerEntries : UserControl, ITelegramUI
    {

        private SetCustomerNumberTelegram _serviceHandler;

        public XGetLastXDataloggerEntries()
        {

            InitializeComponent();

            this.DataContext = this;

        }

        public String CustomerNumber
        {
            get
            {
                return _serviceHandler.CustomerNumber;
            }
            set
            {
                try
                {
                    _serviceHandler.CustomerNumber = value;
                    Helpers.WpfHelper.SetNormalStyleToTextbox(tbCustomerNumber);
                }
                catch (System.Exception exception)
                {
                    // Notice an error in in the customer view.
                    Helpers.WpfHelper.SetErrorStyleToTextbox(tbCustomerNumber, exception.Message);
                }
            }
        }


        public void SetTelegramServiceHandler(ITelegram telegrammHandler)
        {
            // The as-cast leaves the field null for any other telegram type, and both
            // CustomerNumber accessors then throw.
            _serviceHandler = telegrammHandler as SetCustomerNumberTelegram;
        }

        public bool ValidateUI()
        {
            Boolean hasError = false;
            // The flag is read through the text box's dispatcher, so this check can be called off
            // the UI thread; Invoke blocks until the flag has been read.
            tbCustomerNumber.Dispatcher.Invoke(
                new Action(() => hasError = System.Windows.Controls.Validation.GetHasError(tbCustomerNumber))
            );
            if (hasError == true)
            {
                return false;
            }

            return true;
        }
    }
}
