/*
 * A user control for choosing a parameter set. The choice itself lives in the shared
 * ParameterHandler instance, which Handler exposes. ValidateUI therefore always succeeds and
 * writes nothing to the telegram. The edit button opens the management dialog and then re-selects
 * the handler's selected set in the combo box.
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
using EvraLix.Handlers;

namespace XEvraLix.TelegramsControls
{
    /// <summary>
    /// Interaktionslogik für XSetParameterSet.xaml
    /// </summary>
    public partial class XSetParameterSet : UserControl, ITelegramUI
    {
        private SetParameterSetTelegram _serviceHandler;

        public XSetParameterSet()
        {
            InitializeComponent();
            DataContext = this;

        }

        public DateTime DateAndTime { get; set; }
        

        public void SetTelegramServiceHandler(ITelegram telegrammHandler)
        {
            _serviceHandler = (telegrammHandler as SetParameterSetTelegram);
        }

       

        public bool ValidateUI()
        {
            return true;      
        }

        public ParameterHandler Handler
        {
            get
            {
                return ParameterHandler.Instance;
            }
        }

        private void bParameterSetEdit_Click(object sender, RoutedEventArgs e)
        {
            XManageParameterSets manParamSet = new XManageParameterSets();
            // ShowDialog blocks until the dialog closes, so the lookup below sees its changes.
            manParamSet.ShowDialog();
            int i = 0;
            int selection = 0;
            // Finds the index of the item that is the same reference as the handler's selection;
            // with no match it stays 0. E.g. items A, B, C with B selected give 1.
            foreach (var item in cbParameterSets.Items)
            {
                if (item == Handler.SelectedParameterSet)
                {
                    selection = i;
                }
                i++;
            }
            // Passing through 0 first makes the next assignment a real change whenever the target
            // index is not 0, so selection handling runs again even if that index was already set.
            cbParameterSets.SelectedIndex = 0;
            cbParameterSets.SelectedIndex = selection;
        }
    }
}
