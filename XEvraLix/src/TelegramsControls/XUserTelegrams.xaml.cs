/*
 * A window for creating, deleting and editing user telegrams. They are held in the shared
 * UserTelegramHandler. Each add or delete is applied both to that handler's list and to the global
 * TelegramHandler telegram list. The type box and the selected telegram's frame type are kept in
 * step in both directions. UpdateDetailsVisibility and UpdateShortLongTelegramStuff show or hide
 * the detail panels and set the window height. The list is exported after a delete and again
 * whenever the window closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using EvraLix.Serialization;
using EvraLix.Telegrams;
using EvraLix.Containers;
using EvraLix.Handlers;
using EvraLix.Translation;




namespace XEvraLix.TelegramsControls
{
    /// <summary>
    /// Interaktionslogik für XUserTelegrams.xaml
    /// </summary>
    public partial class XUserTelegrams : Window
    {
        public XUserTelegrams()
        {
            InitializeComponent();
            DataContext = this;
            // Items are added in code, so index 0 is the short frame and 1 the long frame; every
            // index check below depends on this order.
            cbTelegramType.Items.Clear();
            cbTelegramType.Items.Add(TranslationManager.Instance.Translate("shortText"));
            cbTelegramType.Items.Add(TranslationManager.Instance.Translate("longText")); 
            // Only now can the type box take the selected telegram's index.
            UpdateDetailsVisibility();
        }

        void UpdateDetailsVisibility()
        {
            // With no selection, the details are hidden and the height is 100. Otherwise the
            // height is 550, which UpdateShortLongTelegramStuff lowers to 400 for a short frame.
            if (Handler.SelectedUserTelegram == null)
            {
                panelTelegramDetails.Visibility = Visibility.Collapsed;
                Height = 100;
            }
            else
            {
                panelTelegramDetails.Visibility = Visibility.Visible;
                Height = 550;
            }

            // A changed SelectedIndex raises cbTelegramType_SelectionChanged, which writes the same
            // type back; an unchanged one raises nothing, so the panels are updated here.
            if (Handler.SelectedUserTelegram != null)
            {
                if (Handler.SelectedUserTelegram.TelegrammType == TelegrammTypeEnum.LongFrame)
                {
                    cbTelegramType.SelectedIndex = 1;
                }
                else
                {
                    cbTelegramType.SelectedIndex = 0;
                }
                UpdateShortLongTelegramStuff();
            }


        }

   

        public UserTelegramHandler Handler
        {
            get
            {
                // Each read returns the shared instance, so the list and selection are the same
                // objects other code sees.
                return UserTelegramHandler.Instance;
            }
        }

        private void bDeleteUserTelegram_Click(object sender, RoutedEventArgs e)
        {
            if (Handler.SelectedUserTelegram == null)
            {
                return;
            }

            // %1 in the translated question is replaced by the selected telegram's name.
            if(MessageBox.Show((TranslationManager.Instance.Translate("askDeleteUserTelegram") as string).Replace("%1", Handler.SelectedUserTelegram.Name),TranslationManager.Instance.Translate("deleteUserTelegram") as string, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                try
                {
                    // Removed from the global list and the user list, then saved at once; an
                    // exception shows its message and skips the remaining steps.
                    TelegramHandler.Instance.Telegrams.Remove(Handler.SelectedUserTelegram);
                    Handler.UserTelegrams.Remove(Handler.SelectedUserTelegram);
                    UserTelegramSerializer.ExportUserTelegrams(Handler.UserTelegrams);
                    // Selects the first remaining telegram, or null when none is left.
                    cbUserTelegrams.SelectedItem = Handler.UserTelegrams.FirstOrDefault();
                }
                catch (Exception ex)
                {

                    MessageBox.Show(ex.Message);
                }

            }

            // Runs after No as well, so the panels match whatever is selected now.
            UpdateDetailsVisibility();
        }

        private void bAddUserTelegram_Click(object sender, RoutedEventArgs e)
        {
            var newTelegram = new UserTelegram();
            // A new telegram starts with one data block holding an empty byte list.
            MBusData mbusData = new MBusData();
            mbusData.Data = new List<byte>();
            newTelegram.Data.Add(mbusData);
            // Numbered from the current count, e.g. with 2 telegrams the name is "User Telegram
            // 3"; after deletions it can equal an existing name.
            newTelegram.Name = "User Telegram " + (Handler.UserTelegrams.Count + 1).ToString();


            Handler.UserTelegrams.Add(newTelegram);

            Handler.SelectedUserTelegram = newTelegram;
            cbUserTelegrams.SelectedItem = newTelegram;
            // UpdateDetailsVisibility below sees the long frame and sets the type box to index 1.
            newTelegram.TelegrammType = TelegrammTypeEnum.LongFrame;
            // The new telegram is saved only when the window closes.
            TelegramHandler.Instance.Telegrams.Add(newTelegram);

            UpdateDetailsVisibility();
        }

        private void bSave_Click(object sender, RoutedEventArgs e)
        {
                // Saving happens in Window_Closing, which also runs when the window is closed any
                // other way.
                Close();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {

            try
            {
                // An export error is shown, but closing is not cancelled.
                UserTelegramSerializer.ExportUserTelegrams(Handler.UserTelegrams);
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message);
            }

        }

        private void cbTelegramType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Panels follow the new index first; then the selected telegram's type is set from it,
            // with 0 meaning short and any other index long.
            UpdateShortLongTelegramStuff();
            if (Handler.SelectedUserTelegram != null)
            {
                if (cbTelegramType.SelectedIndex == 0)
                {
                    Handler.SelectedUserTelegram.TelegrammType = TelegrammTypeEnum.ShortFrame;
                }
                else
                {
                    Handler.SelectedUserTelegram.TelegrammType = TelegrammTypeEnum.LongFrame;
                }
            }
        }

        void UpdateShortLongTelegramStuff()
        {
            if (cbTelegramType.SelectedIndex == 0) //short
            {
                panelLength1.Visibility = Visibility.Collapsed;
                panelLength2.Visibility = Visibility.Collapsed;
                panelStart2.Visibility = Visibility.Collapsed;
                panelCiField.Visibility = Visibility.Collapsed;
                panelData.Visibility = Visibility.Collapsed;
                // A short frame hides both lengths, the second start, the CI field and data, and
                // shows 10 as the start text; the long frame shows them with 68.
                tbMbusStart1.Text = "10";
                // These heights override the 550 set by UpdateDetailsVisibility.
                Height = 400;
            }
            else
            {
                panelLength1.Visibility = Visibility.Visible;
                panelLength2.Visibility = Visibility.Visible;
                panelStart2.Visibility = Visibility.Visible;
                panelCiField.Visibility = Visibility.Visible;
                panelData.Visibility = Visibility.Visible;
                tbMbusStart1.Text = "68";
                Height = 550;
            }
        }

        private void cbUserTelegrams_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Handler.SelectedUserTelegram == null)
            {
                return;
            }

            // Only a changed index raises cbTelegramType_SelectionChanged, which then updates the
            // panels.
            if (Handler.SelectedUserTelegram.TelegrammType == TelegrammTypeEnum.ShortFrame)
            {
                cbTelegramType.SelectedIndex = 0;
            }
            else
            {
                cbTelegramType.SelectedIndex = 1;
            }


        }
    }
}
