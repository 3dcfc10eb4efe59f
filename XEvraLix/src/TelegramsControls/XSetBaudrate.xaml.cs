/*
 * Reads a baud rate from a combo box's text and copies it onto a SetBaudrateTelegram in
 * ValidateUI, which otherwise always succeeds.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using EvraLix.Interfaces;
using EvraLix.Telegrams.LongTelegrams;


namespace XEvraLix.TelegramsControls
{
    public partial class XSetBaudrate : UserControl, ITelegramUI
    {
        private SetBaudrateTelegram _serviceHandler;

        public XSetBaudrate()
        {
            InitializeComponent();

        }


        public Int32 NewBaudrate
        {
            get
            {
                // "9600" gives 9600; empty or non-numeric text makes Int32.Parse throw, and the
                // exception leaves ValidateUI instead of producing false.
                return Int32.Parse(cbNewBaudrate.Text);
            }
        }

        public void SetTelegramServiceHandler(ITelegram telegrammHandler)
        {
            _serviceHandler = telegrammHandler as SetBaudrateTelegram;
        }

        public bool ValidateUI()
        {
            _serviceHandler.Baudrate = this.NewBaudrate;
            return true;
        }
    }
}
