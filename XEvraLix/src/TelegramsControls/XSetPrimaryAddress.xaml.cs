/*
 * A user control for a primary address. PrimaryAddress holds the byte the UI produces. ValidateUI
 * checks the text box's WPF validation state on the UI thread. Only when there is no error does it
 * copy that byte into the SetPrimaryAdressTelegram.
 */
using System;
using System.Windows;
using System.Windows.Controls;


using EvraLix.Telegrams;
using EvraLix.Interfaces;
using EvraLix.Telegrams.LongTelegrams;

namespace XEvraLix.TelegramsControls
{
    /// <summary>
    /// Interaktionslogik für XSetPrimaryAddress.xaml
    /// </summary>
    public partial class XSetPrimaryAddress : UserControl, ITelegramUI
    {
        private SetPrimaryAdressTelegram _serviceHandler;
        public XSetPrimaryAddress()
        {
            InitializeComponent();
            DataContext = this;
        }

        public byte PrimaryAddress { get; set; }
        public void SetTelegramServiceHandler(ITelegram telegrammHandler)
        {
            _serviceHandler = (telegrammHandler as SetPrimaryAdressTelegram);
        }

        public bool ValidateUI()
        {
            bool hasError = false;
            // Invoke is synchronous, so hasError is final before the check below.
            tbPrimAddr.Dispatcher.Invoke(
            new Action(() =>
            {
                hasError = System.Windows.Controls.Validation.GetHasError(tbPrimAddr);
            })
           );

            if (hasError)
            {
                return false;
            }
            else
            {
                // The telegram receives the address only here, after the check, and never from the
                // property setter.
                _serviceHandler.PrimaryAddress = PrimaryAddress;
            }
            return true;
        }
    }
}
