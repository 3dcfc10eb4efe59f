/*
 * Window for editing the ParameterHandler singleton's list of AllaLix parameter sets: adding,
 * deleting and switching the selected set. After each change it refreshes a bytes-used display
 * against a limit of 240, which also enables or disables the save button, and the parameter set id
 * text. Deleting a set exports the list at once, and closing the window in any way exports it
 * again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using EvraLix.Handlers;
using EvraLix.Serialization;
using EvraLix.Translation;
using EvraLix.Containers.EMU;
using System.Linq;
using System.ComponentModel;

namespace XEvraLix.TelegramsControls
{
    public partial class XManageParameterSets : System.Windows.Window
    {

        public XManageParameterSets()
        {
            InitializeComponent();
            // Set before the two updates below, so that bindings against Handler resolve from this
            // window.
            this.DataContext = this;

            // Show the correct value for bytesused
            UpdateBytesUsed();
            // Show the correct value for parameterSetId
            UpdateParameterSetId();

        }

        /// <summary>
        /// Always returns the same singleton, so every binding and handler here works on one shared
        /// list and selection.
        /// </summary>
        public ParameterHandler Handler
        {
            get
            {
                return ParameterHandler.Instance;
            }
        }

        private void bDeleteParameterSet_Click(object sender, RoutedEventArgs e)
        {

            // Cannot delete default parameter set
            if (Handler.SelectedParameterSet.IsDefault)
            {
                MessageBox.Show(TranslationManager.Instance.Translate("canNotDeleteDefaultParameterSet") as String);
                return;
            }

            // Do ask the user, before his work is deleted
            MessageBoxResult res = MessageBox.Show((TranslationManager.Instance.Translate("askDeleteParameterSet") as String).Replace("%1", Handler.SelectedParameterSet.Name), TranslationManager.Instance.Translate("deleteParameterSet") as String, MessageBoxButton.YesNo, MessageBoxImage.Question);

            if (res == MessageBoxResult.Yes)
            {
                try
                {
                    // The removal is written out immediately, so it persists even if the window is
                    // later closed with an export error.
                    Handler.ParameterSets.Remove(Handler.SelectedParameterSet);
                    ParameterSetSerializer.ExportParameterSets(Handler.ParameterSets);

                    // Selects the first remaining set; if the list is now empty, First throws and
                    // its message is shown by the catch below.
                    cbParameterSets.SelectedItem = Handler.ParameterSets.First<AllaLix>();

                }
                catch (System.Exception exception)
                {
                    MessageBox.Show(exception.Message);
                }
            }
        }

        /// <summary>
        /// Ticking a box can change both the byte count and the id, so both displays are refreshed.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // Update bytes used
            this.UpdateBytesUsed();

            // Update parameterSetId
            this.UpdateParameterSetId();
        }

        private void UpdateParameterSetId()
        {
            this.tbParameterSetId.Text = Handler.GetParameterSetId();
        }

        private void UpdateBytesUsed()
        {
            // Update bytes used
            int bytesUsed = Handler.BytesUsed;
            String translatedBytes = TranslationManager.Instance.Translate("bytesUsed") as String;
            // The text reads the translated label, then the count, then "/240"; 250 bytes shows
            // "250/240" in red with saving disabled, while exactly 240 still allows saving.
            translatedBytes = translatedBytes + bytesUsed.ToString() + "/240";
            lBytesUsedText.Text = translatedBytes;
            // Check for availability of space for parameter set
            if (bytesUsed > 240)
            {
                // Disable save button
                bParameterSetSave.IsEnabled = false;
                lBytesUsedText.Foreground = Brushes.Red;
            }
            else
            {
                // Enable save button
                bParameterSetSave.IsEnabled = true;
                lBytesUsedText.Foreground = Brushes.Black;
            }
        }

        private void bAddParameterSet_Click(object sender, RoutedEventArgs e)
        {

            AllaLix parameterSet = new AllaLix();
            // The name is built from the list size, so a fourth set is named "Parameter Set 4".
            parameterSet.Name = "Parameter Set " + (Handler.ParameterSets.Count + 1);
            Handler.ParameterSets.Add(parameterSet);

            Handler.SelectedParameterSet = parameterSet;

            cbParameterSets.SelectedItem = parameterSet;

            // The new set is selected in both the handler and the combo box before
            // InitParameterSet fills it.
            parameterSet.InitParameterSet();

        }

        private void bParameterSetSave_Click(object sender, RoutedEventArgs e)
        {
            // Closing raises Window_Closing, which performs the export, so this button adds no
            // export of its own.
            Close();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Export all parameter sets to the file given.
            try
            {
                // An export error is only shown; the close is not cancelled because e.Cancel is
                // never set.
                ParameterSetSerializer.ExportParameterSets(Handler.ParameterSets);
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
            }
        }

        private void cbParameterSets_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateBytesUsed();
            UpdateParameterSetId();
        }
    }
}
