/*
 * A user control that edits a customer number. CustomerNumber reads from and writes straight into
 * the SetCustomerNumberTelegram. The telegram therefore does the checking: if its setter throws,
 * the text box is styled as an error instead. SetTelegramServiceHandler must be called before the
 * property is first read or written. ValidateUI only reports the WPF validation state of the text
 * box.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using EvraLix.Telegrams;
using EvraLix.Interfaces;

using EvraLix.Telegrams.LongTelegrams;




namespace XEvraLix.TelegramsControls
{
    /// <summary>
    /// Interaktionslogik für XSetCustomerNumber.xaml
    /// </summary>
    public partial class XSetCustomerNumber : UserControl, ITelegramUI
    {

        private SetCustomerNumberTelegram _serviceHandler;
        public XSetCustomerNumber()
        {
            InitializeComponent();
            DataContext = this;

        }

        public string CustomerNumber {
            get
            {
                return _serviceHandler.CustomerNumber;
            }
            set
            {
                try
                {
                    _serviceHandler.CustomerNumber = value;
                    XEvraLix.Helpers.WpfHelper.SetNormalStyleToTextbox(tbCustomerNumber);
                    
                }
                catch (Exception e)
                {
                    // The exception message becomes the tooltip, so the user sees why the telegram
                    // rejected the text; the exception is not passed on to the binding.
                    XEvraLix.Helpers.WpfHelper.SetErrorStyleToTextbox(tbCustomerNumber, e.Message);
                }
                
            }
        }

        public void SetTelegramServiceHandler(ITelegram telegrammHandler)
        {
            // The as cast yields null for any other telegram type, and CustomerNumber then fails
            // on first use.
            _serviceHandler = (telegrammHandler as SetCustomerNumberTelegram);
        }

        public bool ValidateUI()
        {
            bool hasError = false;
            // Invoke runs synchronously on the UI thread, so hasError is set before it is tested,
            // even when ValidateUI is called from another thread.
            tbCustomerNumber.Dispatcher.Invoke(
            new Action(() =>
            {
                hasError = System.Windows.Controls.Validation.GetHasError(tbCustomerNumber);
            })
            );

            if (hasError)
            {
                return false;
            }
          
            return true;
        }
    }
}
