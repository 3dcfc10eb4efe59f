/*
 * Marks a text box as invalid with a red two-pixel border and the error text as its tooltip, and
 * undoes that again.
 */
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;

namespace XEvraLix.Helpers
{
    public static class WpfHelper
    {

        public static void SetErrorStyleToTextbox(TextBox textBox, string toolTip)
        {
            textBox.BorderBrush = new SolidColorBrush(Colors.Red);
            textBox.BorderThickness = new Thickness(2);
            textBox.ToolTip = toolTip;
        }

        public static void SetNormalStyleToTextbox(TextBox textBox)
        {
            // ClearValue drops the local red brush so the styled or default border colour applies
            // again.
            textBox.ClearValue(TextBox.BorderBrushProperty);
            textBox.BorderThickness = new Thickness(1);
            textBox.ToolTip = null;
        }

    }
}
