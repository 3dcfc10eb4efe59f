/*
 * A user control that edits a secondary address. SecondaryAddress reads from and writes directly
 * into the SetSecondaryAdressTelegram. As a result, the telegram's setter decides what is valid,
 * and a thrown exception turns into error styling on the text box. ValidateUI writes nothing,
 * because accepted values already reached the telegram. It only reports the text box's WPF
 * validation state. SetTelegramServiceHandler must run before the property is used.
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
    /// Interaktionslogik für XSetSecondaryAddress.xaml
    /// </summary>
    public partial class XSetSecondaryAddress : UserControl, ITelegramUI
    {
        private SetSecondaryAdressTelegram _serviceHandler;
        public XSetSecondaryAddress()
        {
            InitializeComponent();
            DataContext = this;

        }

        public string SecondaryAddress {
            get
            {
                return _serviceHandler.SecondaryAddress;
            }
            set
            {
                try
                {
                    // If this throws, the normal style below is skipped and the catch marks the
                    // box as an error instead.
                    _serviceHandler.SecondaryAddress = value;
                    XEvraLix.Helpers.WpfHelper.SetNormalStyleToTextbox(tbSecondaryAddress);

                }
                catch (Exception e)
                {
                    // The exception is swallowed here, so its message appears only as the tooltip.
                    XEvraLix.Helpers.WpfHelper.SetErrorStyleToTextbox(tbSecondaryAddress, e.Message);
                }

            }
        }

        public void SetTelegramServiceHandler(ITelegram telegrammHandler)
        {
            _serviceHandler = (telegrammHandler as SetSecondaryAdressTelegram);
        }

        public bool ValidateUI()
        {
            bool hasError = false;
            // Read on the UI thread and synchronously, so the result is ready before the test even
            // when called from another thread.
            tbSecondaryAddress.Dispatcher.Invoke(
            new Action(() =>
            {
                hasError = System.Windows.Controls.Validation.GetHasError(tbSecondaryAddress);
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
