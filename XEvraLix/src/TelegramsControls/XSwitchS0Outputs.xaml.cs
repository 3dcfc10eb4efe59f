/*
 * A user control with four S0 output selectors. Each selector's chosen index is stored as an int.
 * ValidateUI casts each int to S0State and writes all four into the SwitchS0Outputs telegram. It
 * always returns true. OutputStates supplies the translated choice texts in a fixed order.
 */
using EvraLix.Telegrams;
using EvraLix.Telegrams.LongTelegrams;
using EvraLix.Interfaces;
using EvraLix.Translation;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace XEvraLix.TelegramsControls
{
    /// <summary>
    /// Interaktionslogik für XSwitchS0Outputs.xaml
    /// </summary>
    public partial class XSwitchS0Outputs : UserControl, ITelegramUI
    {

        private SwitchS0Outputs _serviceHandler;
        public XSwitchS0Outputs()
        {
            InitializeComponent();
            DataContext = this;
        }

        public int SelectedS01State { get; set; }
        public int SelectedS02State { get; set; }
        public int SelectedS03State { get; set; }
        public int SelectedS04State { get; set; }


        public void SetTelegramServiceHandler(ITelegram telegrammHandler)
        {
            _serviceHandler = (telegrammHandler as SwitchS0Outputs);
        }



        public bool ValidateUI()
        {
   
            // The index is cast straight to the enum, so index 0 becomes the S0State with value 0
            // and so on; the order in OutputStates must match those values.
            _serviceHandler.S0Output1 = (S0State)SelectedS01State;
            _serviceHandler.S0Output2 = (S0State)SelectedS02State;
            _serviceHandler.S0Output3 = (S0State)SelectedS03State;
            _serviceHandler.S0Output4 = (S0State)SelectedS04State;

            return true;
        }

        public ICollection<string> OutputStates
        {
            get
            {
                // A new list is built and translated on each read: index 0 no change, 1 on, 2 off.
                var outputStates = new List<string> { TranslationManager.Instance.Translate("noChange") as string,
                                                   TranslationManager.Instance.Translate("on") as string,
                                                TranslationManager.Instance.Translate("off") as string};
               

                return outputStates;
            }
        }
    }
}
